/*
 * Plays a five-part intro by showing one child part at a time. Parts 1 and 2 play through animator
 * states and are switched by the public OnAnimation1Finished and OnAnimation2Finished callbacks.
 * From part 3 on, chained coroutines advance the movie after fixed waits; the last one sends the
 * screen timing and the finished event. OnSkipMovie stops those coroutines and sends the same
 * events plus a skip flow event. Start looks up the children by name, and OnStartScreen resets
 * which parts are visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroMovieScreenManager : ScreenBaseScript
{
    /// <summary>
    /// These stay null until Start finds direct children with the matching names. A missing child
    /// leaves its field null, and OnStartScreen then throws NullReferenceException.
    /// </summary>
    GameObject mFirstPart;
    GameObject mSecondPart;
    GameObject mThirdPart;
    GameObject mForthPart;
    GameObject mFifthPart;

    GameObject mSkipCanvas;

    Animator animator;

    void Start()
    {
        mScreenIndex = 1;
        DoNotShowHints = true;

        GeneralUtilsScript.ReplaceLocalizedText("SkipButtonText", LangScript.getString("INTRO_MOVIE__SKIP"));
        GeneralUtilsScript.ReplaceLocalizedText("IMText1", LangScript.getString("INTRO_MOVIE__TEXT1"));
        GeneralUtilsScript.ReplaceLocalizedText("IMText2", LangScript.getString("INTRO_MOVIE__TEXT2"));
        GeneralUtilsScript.ReplaceLocalizedText("IMText3", LangScript.getString("INTRO_MOVIE__TEXT3"));
        GeneralUtilsScript.ReplaceLocalizedText("IMText4", LangScript.getString("INTRO_MOVIE__TEXT4"));
        GeneralUtilsScript.ReplaceLocalizedText("IMText5", LangScript.getString("INTRO_MOVIE__TEXT5"));
        
        // Only direct children are checked, and each one is matched against the six expected
        // names.
        for (int i = 0; i < this.gameObject.transform.childCount; i++) {
            if (this.gameObject.transform.GetChild(i).name == "FirstPart") {
                mFirstPart = this.gameObject.transform.GetChild(i).gameObject;
            }
            else if (this.gameObject.transform.GetChild(i).name == "SecondPart") {
                mSecondPart = this.gameObject.transform.GetChild(i).gameObject;
            }
            else if (this.gameObject.transform.GetChild(i).name == "ThirdPart") {
                mThirdPart = this.gameObject.transform.GetChild(i).gameObject;
            }
            else if (this.gameObject.transform.GetChild(i).name == "ForthPart") {
                mForthPart = this.gameObject.transform.GetChild(i).gameObject;
            }
            else if (this.gameObject.transform.GetChild(i).name == "FifthPart") {
                mFifthPart = this.gameObject.transform.GetChild(i).gameObject;
            }
            else if (this.gameObject.transform.GetChild(i).name == "Canvas") {
                mSkipCanvas = this.gameObject.transform.GetChild(i).gameObject;
                // The skip canvas stays hidden until OnStartScreen shows it.
                mSkipCanvas.SetActive(false);
            }
        }

        animator = GetComponent<Animator>();
        
        // Called only after the child references are filled.
        StartCommon();
	}

    public override void OnStartScreen()
    {
        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(this.gameObject.name);
        // Both finish paths, OnSkipMovie and MoviePart5, measure screen time from this shared
        // start value.
        Singleton<GameManager>.Instance.screenTimeCounter = Time.time;

        mSkipCanvas.SetActive(true);
        mFirstPart.SetActive(true);
        mSecondPart.SetActive(false);
        mThirdPart.SetActive(false);
        mForthPart.SetActive(false);	
	    mFifthPart.SetActive(false);
	    Singleton<AudioManager>.Instance.PlayBackgroundMusicScreen(-1);
    }

    public void OnAnimation1Finished() {
        Debug.Log("Starting intro movie part 2");
        mFirstPart.SetActive(false);
        mSecondPart.SetActive(true);
        // Part 2 is driven by the animator state; reaching part 3 needs OnAnimation2Finished.
        animator.Play("IntroMovieAnimation2");
    }

    public void OnAnimation2Finished() {
        Debug.Log("Starting intro movie part 3");
        mSecondPart.SetActive(false);
        mThirdPart.SetActive(true);
        // From part 3 on, timing comes from coroutines, so StopAllCoroutines in OnSkipMovie can
        // halt the rest of the movie.
        StartCoroutine(MoviePart3());
    }

    /// <summary>
    /// Stops the movie's coroutines, so MoviePart5 cannot send a second timing and finished event.
    /// </summary>
    public void OnSkipMovie() {
        StopAllCoroutines();
        mSkipCanvas.SetActive(false);
        // The time is truncated to whole seconds; for example, 7.9 s is reported as 7.
        float screenTime = Time.time - Singleton<GameManager>.Instance.screenTimeCounter;
        Singleton<AnalyticsUtils>.Instance.SendScreenTiming(this.gameObject.name, (long)screenTime);
        SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__INTRO_MOVIE__SKIP, (long)screenTime);
        SendScreenFinishedEvent(false, -1, false);
    }

    /// <summary>
    /// If OnAnimation2Finished runs at time T, part 4 appears at T+3 s, part 5 at T+6 s, and the
    /// finished event is sent at T+10 s.
    /// </summary>
    IEnumerator MoviePart3() {
        yield return new WaitForSeconds(3f);
        Debug.Log("Starting intro movie part 4");
        mThirdPart.SetActive(false);
        mForthPart.SetActive(true);
        StartCoroutine(MoviePart4());
    }

    IEnumerator MoviePart4() {
        yield return new WaitForSeconds(3f);
        Debug.Log("Starting intro movie part 5");
        mForthPart.SetActive(false);
        mFifthPart.SetActive(true);
        StartCoroutine(MoviePart5());
    }

    IEnumerator MoviePart5() {
        yield return new WaitForSeconds(4f);
        float screenTime = Time.time - Singleton<GameManager>.Instance.screenTimeCounter;
        Singleton<AnalyticsUtils>.Instance.SendScreenTiming(this.gameObject.name, (long)screenTime);
        SendScreenFinishedEvent(false, -1, false);
    }
}
