/*
 * Sets up and runs one animated screen. On start it caches three baked GAF clips and moves the
 * cloud clip to a random x each time it stops. When the screen opens it plays its animation, logs
 * an entry event, loops wind sound and starts an eight-second timer. When the timer ends it either
 * shows the rating dialog and waits for its close event before creating the continuation canvas,
 * or creates that canvas at once. Closing stops the sound and reports time spent.
 */
using System;
using UnityEngine;
using System.Collections;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class Screen35Manager : ScreenBaseScript
{
    private enum SCREEN_STATE
    {
        None,
        StartShow
    }

    private SCREEN_STATE mState = SCREEN_STATE.None;

    private GAFBakedMovieClip mHeroGAFMovieClip;
    private GAFBakedMovieClip mCloudsGAFMovieClip;
    private GAFBakedMovieClip mWeeshGAFMovieClip;

    void Start()
    {
        mScreenIndex = 36;
        DoNotShowHints = true;
        InitBaseScript();

        mHeroGAFMovieClip = GameObject.Find("hero35_baked").GetComponent<GAFBakedMovieClip>();
        mCloudsGAFMovieClip = GameObject.Find("cloud35_baked").GetComponent<GAFBakedMovieClip>();
        mWeeshGAFMovieClip = GameObject.Find("weesh35_baked").GetComponent<GAFBakedMovieClip>();

        // Each time the cloud clip stops, it jumps to a random x in [-4, 4) while keeping its y.
        mCloudsGAFMovieClip.on_stop_play += delegate(IGAFMovieClip movieClip)
        {
            float x = UnityEngine.Random.Range(-4.0f, 4.0f);
            mCloudsGAFMovieClip.gameObject.transform.localPosition = new Vector2(x, mCloudsGAFMovieClip.gameObject.transform.localPosition.y);
        };

        StartCommon();
    }


    private void OnRateUsClosed(object obj)
    {
        // Stops listening before creating the canvas, so a later close event does not run this
        // handler again.
        EventManagerScript.Instance.StopListening("event__wfruclose", OnRateUsClosed);
        Object.Instantiate(Resources.Load("ToBeContinuedCanvas"));
    }

    override public void OnStartScreen()
    {
        HandleMarksOnUI();
        TurnOffAllMarks();

        mBackgroundImage.SetActive(true);
        SetState(SCREEN_STATE.StartShow);
        SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN35__ENTER, 0);

        // The coroutine belongs to this MonoBehaviour, so disabling or destroying the object
        // during the wait stops it before it finishes.
        StartCoroutine(EndGame());

        AudioManager.Instance.PlaySound2(AudioManager.Sound_s35_wind_sound, true, 0.0f, 1.0f);
    }

    private IEnumerator EndGame()
    {
        yield return new WaitForSeconds(8.0f);

        // A true result means the dialog is up, so the canvas is deferred to its close event.
        if (RateUsCanvasScript.ShowRateUsDialogIfNeeded())
        {
            EventManagerScript.Instance.StartListening("event__wfruclose", OnRateUsClosed);
        }
        else
        {
            Object.Instantiate(Resources.Load("ToBeContinuedCanvas"));
        }
    }

    override public void OnPrepareToCloseScreen()
    {
        AudioManager.Instance.StopSound2();
        // Seconds since the shared counter; the cast truncates, e.g. 12.9 is sent as 12.
        float screenTime = Time.time - GameManager.Instance.screenTimeCounter;
        AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)screenTime);
        base.OnPrepareToCloseScreen();
    }

    private void SetState(SCREEN_STATE newState)
    {
        // Setting the current state again does nothing, so the animation and hint checks run only
        // on a real change.
        if (mState != newState)
        {
            Debug.Log("Screen state from: " + mState + " to: " + newState);

            SCREEN_STATE nextState = SCREEN_STATE.None;

            switch (newState)
            {
                case SCREEN_STATE.StartShow:
                    {
                        ShowONGoingAnimation();
                        break;
                    }
            }

            mState = newState;

            CheckPicHintActivation();
            CheckBHintActivation();

            if (nextState != SCREEN_STATE.None)
            {
                SetState(nextState);
            }
        }
    }
}
