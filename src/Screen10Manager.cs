/*
 * Drives one pipe-maze screen as a state machine over hero animation sequences. OnStartScreen
 * picks a walk-in state from screen10State.EnterFrom, and SetState starts the matching one-shot
 * hero sequence and sound. OnSequenceEnd is subscribed to the hero clip's on_stop_play and
 * advances the state when a sequence ends. In a Ready state the three arrow images are shown, and
 * OnUIPress turns a press into GoDown, GoLeft or GoRight. Depending on which Ready state the hero
 * is in, the screen either finishes at once or first plays an exit sequence whose end finishes it.
 */
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using GAF.Assets;
using GAFInternal.Core;

public class Screen10Manager : ScreenBaseScript {

    /// <summary>
    /// Walk-in states last until their sequence ends. The three Ready states wait for an arrow
    /// press. Go states either finish the screen or play a transition whose end finishes it.
    /// </summary>
    enum SCREEN_STATE
    {
        None = 0,
        WalkInBottom,
        WalkInFromLeft,
        WalkInFromRight,
        ShowRedLight,
        ReadyOnBottom,
        GoDown,
        GoLeft,
        GoRight,
        ReadyOnLeft,
        ReadyOnRight
    }

    SCREEN_STATE mState = SCREEN_STATE.None;

    GAFBakedMovieClip mHeroGAFMovieClip;
    GAFBakedMovieClip mRedGAFMovieClip;

    GameObject mUIGoLeftImage;
    GameObject mUIGoDownImage;
    GameObject mUIGoRightImage;

    enum ExitDirection
    {
        Right,
        Left,
        Bottom,
    }

    /// <summary>
    /// Set only before the shared exit sequences p3_left_out and p3_right_out. Each of these serves
    /// two directions, so OnSequenceEnd reads this field to choose which finish to send.
    /// </summary>
    ExitDirection mExitDirection;

	// Use this for initialization
    void Start()
    {
		mScreenIndex = 11;
        InitBaseScript();

		mUIGoLeftImage = GameObject.Find("UI_AL10GoLeftImage");
        mUIGoDownImage = GameObject.Find("UI_AD10GoDownImage");
        mUIGoRightImage = GameObject.Find("UI_AR10GoRightImage");

        mHeroGAFMovieClip = GameObject.Find("hero10_baked").GetComponent<GAFBakedMovieClip>();
		mRedGAFMovieClip = GameObject.Find ("red10a_baked").GetComponent<GAFBakedMovieClip>();

		// Only the hero clip is subscribed, so only the end of a hero sequence advances the state.
		mHeroGAFMovieClip.on_stop_play += OnSequenceEnd;

        StartCommon();
    }

    public override void OnStartScreen()
    {
        HandleMarksOnUI();

		TurnOffAllMarks ();
		mBackgroundImage.SetActive(true);

		// If EnterFrom is none of these three values, the state stays None and nothing plays.
		if (Singleton<GameManager>.Instance.screen10State.EnterFrom == GameManager.Screen10State.EnterFromEnum.Bottom)
		{
			SetState (SCREEN_STATE.WalkInBottom);
		}
		else if (Singleton<GameManager>.Instance.screen10State.EnterFrom == GameManager.Screen10State.EnterFromEnum.Left)
		{
			// Destroy on the GAFBakedMovieClip removes that component; the red clip is only shown
			// on a bottom entry.
			Destroy (mRedGAFMovieClip);
			SetState (SCREEN_STATE.WalkInFromLeft);
		}
		else if (Singleton<GameManager>.Instance.screen10State.EnterFrom == GameManager.Screen10State.EnterFromEnum.Right)
		{
			Destroy (mRedGAFMovieClip);
			SetState (SCREEN_STATE.WalkInFromRight);
		}

        SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN10__ENTER, 0);
    }

    void SetState(SCREEN_STATE newState)
    {
        // Requesting the current state again is ignored, so pressing the same arrow twice does
        // nothing the second time.
        if (mState != newState)
        {
            Debug.Log("Screen state from: " + mState + " to: " + newState);
            SCREEN_STATE nextState = SCREEN_STATE.None;

            switch (newState)
            {
                case SCREEN_STATE.WalkInBottom:
                ShowONGoingAnimation();
                mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                mHeroGAFMovieClip.setSequence("p3_in", true);
                Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_grab_after_jump, false, 0.5f, 1f);

                // FirstTimeOnScreen is still true here; OnSequenceEnd clears it when p3_in ends.
                // The red clip therefore loops its p3_in only during the first bottom entry.
                if (Singleton<GameManager>.Instance.screen10State.FirstTimeOnScreen)
                {
                    mRedGAFMovieClip.settings.wrapMode = GAFWrapMode.Loop;
                    mRedGAFMovieClip.setSequence("p3_in", true);
                    Singleton<AudioManager>.Instance.PlaySound3(AudioManager.Sound_pipes_red, false, 2f, 1f);
                }
                else
                {
                    Destroy(mRedGAFMovieClip);
                }
                
                break;
                case SCREEN_STATE.WalkInFromLeft:
                ShowONGoingAnimation();
                mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                mHeroGAFMovieClip.setSequence("p3_in_left", true);
                Destroy(mRedGAFMovieClip);
                Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 0f, 1f);
                break;
                case SCREEN_STATE.WalkInFromRight:
                ShowONGoingAnimation();
                mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                mHeroGAFMovieClip.setSequence("p3_in_right", true);
                Destroy(mRedGAFMovieClip);
                Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 0, 1f);
                break;
                case SCREEN_STATE.ShowRedLight:
                ShowONGoingAnimation();

                mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                mHeroGAFMovieClip.setSequence("p3_red", true);

                mRedGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                mRedGAFMovieClip.setSequence("p3_red", true);
                break;
                // All three Ready states share this setup; which one is current decides what each
                // arrow does in the Go cases below.
                case SCREEN_STATE.ReadyOnBottom:
                case SCREEN_STATE.ReadyOnLeft:
                case SCREEN_STATE.ReadyOnRight:
                Singleton<AudioManager>.Instance.StopSound2();
                mUIGoDownImage.SetActive(true);
                mUIGoLeftImage.SetActive(true);
                mUIGoRightImage.SetActive(true);
                HideOnGoingAnimation();
                break;
                case SCREEN_STATE.GoDown:
                // mState still holds the previous Ready state here because it is assigned after
                // the switch. From the bottom, going down finishes at once, with screen9 set to
                // enter from Top. From either side, the out sequence plays first with exit Bottom.
                if (mState == SCREEN_STATE.ReadyOnBottom)
                {
					Singleton<GameManager>.Instance.screen9State.EnterFrom = GameManager.Screen9State.EnterFromEnum.Top;
                    SendScreenFinishedEvent(false, 10, true);
                }
                else if (mState == SCREEN_STATE.ReadyOnLeft)
                {
                    mExitDirection = ExitDirection.Bottom;
                    mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                    mHeroGAFMovieClip.setSequence("p3_left_out", true);
                    Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 0f, 1f);
                }
                else if (mState == SCREEN_STATE.ReadyOnRight)
                {
                    mExitDirection = ExitDirection.Bottom;
                    mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                    mHeroGAFMovieClip.setSequence("p3_right_out", true);
                    Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 0f, 1f);
                }
                break;
                case SCREEN_STATE.GoLeft:
                ShowONGoingAnimation();
                // From the bottom the hero plays p3_down_left and OnSequenceEnd finishes. From the
                // left the screen finishes at once. From the right the hero crosses via
                // p3_right_out with exit Left.
                if (mState == SCREEN_STATE.ReadyOnBottom)
                {
                    mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                    mHeroGAFMovieClip.setSequence("p3_down_left", true);
                    Singleton<AudioManager>.Instance.PlaySound(AudioManager.Sound_pipes_jump_and_hang);
                    Singleton<AudioManager>.Instance.PlaySound3(AudioManager.Sound_pipes_crawl_loop, true, 3.2f, 1f);
                }
                else if (mState == SCREEN_STATE.ReadyOnLeft)
                {
                    SendScreenFinishedEvent(false, 12, true);
                }
                else if (mState == SCREEN_STATE.ReadyOnRight)
                {
                    mExitDirection = ExitDirection.Left;
                    mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                    mHeroGAFMovieClip.setSequence("p3_right_out", true);
                    Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 0, 1f);
                }
                break;
                case SCREEN_STATE.GoRight:
                ShowONGoingAnimation();
                // Mirrors GoLeft: from the right it finishes at once with screen12 set to enter
                // from Left; the other two states play p3_down_right or p3_left_out first.
                if (mState == SCREEN_STATE.ReadyOnBottom)
                {
                    mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                    mHeroGAFMovieClip.setSequence("p3_down_right", true);
                    Singleton<AudioManager>.Instance.PlaySound(AudioManager.Sound_pipes_jump_and_hang);
                    Singleton<AudioManager>.Instance.PlaySound3(AudioManager.Sound_pipes_crawl_loop, true, 3.2f, 1f);
                }
                else if (mState == SCREEN_STATE.ReadyOnLeft)
                {
                    mExitDirection = ExitDirection.Right;
                    mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
                    mHeroGAFMovieClip.setSequence("p3_left_out", true);
                    Singleton<AudioManager>.Instance.PlaySound2(AudioManager.Sound_pipes_crawl_loop, true, 0f, 1f);
                }
                else if (mState == SCREEN_STATE.ReadyOnRight)
                {
					Singleton<GameManager>.Instance.screen12State.EnterFrom = GameManager.Screen12State.EnterFromEnum.Left;
                    SendScreenFinishedEvent(false, 13, true);
                }
                break;
            }
              
            mState = newState;

            // The hint checks run after mState is updated, so they see the new state.
            CheckPicHintActivation();
            CheckBHintActivation();

            if (nextState != SCREEN_STATE.None)
            {
                SetState(nextState);
            }
        }
    }

    public override void OnUIPress(GameObject UIObject)
    {
        // Arrows are matched by object against the images found in Start; presses on any other
        // object are ignored.
        if (UIObject.Equals(mUIGoDownImage))
        {
            SetState(SCREEN_STATE.GoDown);
        }
        else if (UIObject.Equals(mUIGoLeftImage))
        {
            SetState(SCREEN_STATE.GoLeft);
        }
        else if (UIObject.Equals(mUIGoRightImage))
        {
            SetState(SCREEN_STATE.GoRight);
        }
    }

    /// <summary>
    /// The activated argument does not affect the result: owning S7_Wheel selects the maze-to-wheel
    /// hint, otherwise the maze map hint.
    /// </summary>
    public override int GetPicHintIndex(bool activated)
    {
        int hintIndex = 0;

        if (Singleton<ItemsManager>.Instance.HaveItem(ItemsManager.GAME_ITEMS.S7_Wheel))
        {
			hintIndex = HintsManager.SCREEN7__MAZE_TO_WHEEL;
        }
        else
        {
			hintIndex = HintsManager.SCREENX__MAZE_MAP;
        }
          
        return hintIndex;
    }
	void OnSequenceEnd(IGAFMovieClip movieClip)
	{
		// The name of the sequence that just stopped identifies the finished transition; any other
		// name changes nothing.
		string sequence = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());

		if (sequence == "p3_in") {
			// On the first bottom entry the flag is cleared and the red light plays; later bottom
			// entries go straight to ReadyOnBottom.
			if (Singleton<GameManager>.Instance.screen10State.FirstTimeOnScreen) {
				Singleton<GameManager>.Instance.screen10State.FirstTimeOnScreen = false;
				SetState (SCREEN_STATE.ShowRedLight);
			}
			else {
                SetState (SCREEN_STATE.ReadyOnBottom);
			}
		} else if (sequence == "p3_red") {
			// The red clip's p3_red was started together with the hero's, so once the hero's ends
			// the red component is removed.
			Destroy (mRedGAFMovieClip);
			SetState (SCREEN_STATE.ReadyOnBottom);
		} else if (sequence == "p3_down_left") {
			SendScreenFinishedEvent(false, 12, true);
		} else if (sequence == "p3_down_right") {
			Singleton<GameManager>.Instance.screen12State.EnterFrom = GameManager.Screen12State.EnterFromEnum.Left;
			SendScreenFinishedEvent(false, 13, true);
		} else if (sequence == "p3_right_out") {
            // p3_right_out serves both GoLeft and GoDown from ReadyOnRight; mExitDirection, set in
            // SetState, picks the target.
            if (mExitDirection == ExitDirection.Left)
            {
                SendScreenFinishedEvent(false, 12, true);
            }
            else if (mExitDirection == ExitDirection.Bottom)
            {
                Singleton<GameManager>.Instance.screen9State.EnterFrom = GameManager.Screen9State.EnterFromEnum.Top;
                SendScreenFinishedEvent(false, 10, true);
            }
      
		} else if (sequence == "p3_in_left") {
			SetState (SCREEN_STATE.ReadyOnLeft);
		} else if (sequence == "p3_in_right") {
			SetState (SCREEN_STATE.ReadyOnRight);
        } else if (sequence == "p3_left_out") {
            // Example: in ReadyOnLeft, pressing right calls SetState(GoRight), which sets exit
            // Right and plays p3_left_out. When that sequence ends, screen12 is set to enter from
            // Left and the finish is sent with 13.
            if (mExitDirection == ExitDirection.Right)
            {
                Singleton<GameManager>.Instance.screen12State.EnterFrom = GameManager.Screen12State.EnterFromEnum.Left;
                SendScreenFinishedEvent(false, 13, true);
            }
            else if (mExitDirection == ExitDirection.Bottom)
            { 
                Singleton<GameManager>.Instance.screen9State.EnterFrom = GameManager.Screen9State.EnterFromEnum.Top;
                SendScreenFinishedEvent(false, 10, true);
            }

        }
	}

}
