/*
 * Runs one puzzle screen as a state machine: presses on UI hotspots call SetState, which starts
 * baked GAF animation sequences and sounds, and the end callbacks of the hero and box clips
 * advance to the next state. The hero goes to the stairs and back, rides the elevator, and after
 * leaving it the elevator is flagged as not working, which opens a five-button symbol puzzle in a
 * box. Matching the winning combination plays the ending and reports the screen finished. Start
 * must run first to find scene objects and hook the callbacks, then OnStartScreen begins the flow
 * at Open. The hint index given to the hints system depends on the current state and on flags set
 * during the puzzle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using GAFInternal.Core;


public class Screen4Manager : ScreenBaseScript
{
	private GAFBakedMovieClip mHeroGAFMovieClip;
	private GAFBakedMovieClip mLightGAFMovieClip;
	private GAFBakedMovieClip mElevatorGAFMovieClip;
	private GAFBakedMovieClip mBoxGAFMovieClip;

	/// <summary>
	/// Hotspot objects found by name in Start; OnUIPress compares the pressed object against each
	/// of them to pick the next state.
	/// </summary>
	private GameObject mUIGoToStairsLeftPositionImage;
	private GameObject mUIStairsPositionImage;
	private GameObject mUIElevatorPositionImage;
	private GameObject mUIElevatorOutPositionImage;
	private GameObject mUIElevatorGamePositionImage;
	/// <summary>
	/// The puzzle arrays are parallel and index-aligned over five buttons: mUIGameButtonsImage[i]
	/// receives the press, mUIButtonsImage[i] shows its symbol, and mGameButtonStates[i] holds its
	/// current symbol index.
	/// </summary>
	private GameObject[] mUIGameButtonsImage;
	private GameObject mUIGameButtonCloseImage;

	private GameObject mGameButtonsCanvas;
	private Image[] mUIButtonsImage;

	private Sprite[] mSymbolsSprite;
	/// <summary>
	/// Each button state is a symbol index from 0 to 4, used directly to index mSymbolsSprite. The
	/// win array is the solved combination and the need-help array is a second combination that
	/// marks the player for the half-solution hint.
	/// </summary>
	private int[] mGameButtonStates;
	private int[] mGameButtonWinStates;
	private int[] mGameButtonNeedHelpStates;

	/// <summary>
	/// Set once the hero enters the elevator and never cleared, so every later NearElevator offers
	/// the puzzle hotspot instead of the elevator hotspot.
	/// </summary>
	private bool mBElevatorNotWorking;
	
	private bool mBWinGame;

	/// <summary>
	/// These three flags only feed GetPicHintIndex.
	/// </summary>
	private bool mPlayedBoxGameAtLeastOnce;
	private bool mStateUserNeedHelpWithRiddleOrder;
	private bool mStateUserHasSeenFirstRiddleHint;

	/// <summary>
	/// States that start an animation wait for that clip's on_stop_play callback to move on; the
	/// rest show hotspots and wait for a press.
	/// </summary>
	private enum SCREEN_STATE
	{
		None = 0,
		Open = 1,
		WaitingStart = 2,
		GoToStairs = 3,
		NearStrairs = 4,
		StarisAfraid = 5,
		GoToElevator = 6,
		NearElevator = 7,
		GetInElevator = 8,
		InElevator = 9,
		GettingOutOfElevator = 10,
		TryFixElevator = 11,
		PlayGame = 12,
		StartGame = 13,
		CloseGame = 14,
		BackFromGame = 15,
		GoInElevatorEnd = 16,
		WinGame = 17
	}

	private SCREEN_STATE mState;

	// Use this for initialization
	private void Start ()
	{
		mScreenIndex = 5;

		InitBaseScript();

		mUIGoToStairsLeftPositionImage = GameObject.Find("UIGoToStairsLeftPositionImage");
		mUIStairsPositionImage = GameObject.Find("UIStairsPositionImage");
		mUIElevatorPositionImage = GameObject.Find("UIElevatorPositionImage");
		mUIElevatorOutPositionImage = GameObject.Find("UIElevatorOutPositionImage");
		mUIElevatorGamePositionImage = GameObject.Find("UIElevatorGamePositionImage");

		mUIGameButtonsImage = new GameObject[5];
		for (int i = 0; i < mUIGameButtonsImage.Length; ++i)
		{
			mUIGameButtonsImage[i] = GameObject.Find("NM_GameButton" + i + "Image");
		}

		mUIGameButtonCloseImage = GameObject.Find("NM_GameButtonCloseImage");

		mUIButtonsImage = new Image[5];
		for (int i = 0; i < mUIButtonsImage.Length; ++i)
		{
			mUIButtonsImage[i] = GameObject.Find("Game" + i + "Image").GetComponent<Image>();
		}

		mGameButtonsCanvas = GameObject.Find("GameButtonsCanvas");
		// Hidden until StartGame, once the box's "in" sequence has finished.
		mGameButtonsCanvas.SetActive(false);

		mSymbolsSprite = new Sprite[5];
		for (int i = 0; i < mSymbolsSprite.Length; ++i)
		{
			mSymbolsSprite[i] = Resources.Load<Sprite> ("symbol" + i);
		}
		mGameButtonStates = new int[5];
		mGameButtonWinStates = new int[] {0, 1, 4, 3, 2};
		mGameButtonNeedHelpStates = new int[] {1, 2, 0, 3, 4};

		mHeroGAFMovieClip = GameObject.Find("hero4_baked").GetComponent<GAFBakedMovieClip>();
		mLightGAFMovieClip = GameObject.Find("light4_baked").GetComponent<GAFBakedMovieClip>();
		mElevatorGAFMovieClip = GameObject.Find("elevator4_baked").GetComponent<GAFBakedMovieClip>();
		mBoxGAFMovieClip = GameObject.Find("box4_baked").GetComponent<GAFBakedMovieClip>();
		mBoxGAFMovieClip.gameObject.SetActive(false);

		// Maps the name of the hero sequence that just ended to the next state. Every hero
		// sequence is played with wrap mode Once, so each one ends and fires this callback.
		mHeroGAFMovieClip.on_stop_play += (IGAFMovieClip movieClip) =>
		{
			string sequenceName = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());
			if (sequenceName == "open")
			{
				SetState(SCREEN_STATE.WaitingStart);
			}
			else if (sequenceName == "goStairs")
			{
				SetState(SCREEN_STATE.StarisAfraid);
			}
			else if (sequenceName == "noStairs")
			{
				SetState(SCREEN_STATE.NearStrairs);
			}
			else if (sequenceName == "elevator1")
			{
				SetState(SCREEN_STATE.NearElevator);
			}
			else if (sequenceName == "enterElevator")
			{
				SetState(SCREEN_STATE.InElevator);
			}
			else if (sequenceName == "outElevator")
			{
				SetState(SCREEN_STATE.NearElevator);
				// A new blast loop starts each time the hero leaves the elevator; it stops itself
				// once the state moves away from NearElevator.
				StartCoroutine(ShowBlast());
			}
			else if (sequenceName == "goGame")
			{
				SetState(SCREEN_STATE.PlayGame);
			}
			else if (sequenceName == "outGame")
			{
				if (mBWinGame)
				{
					SetState(SCREEN_STATE.GoInElevatorEnd);
				}
				else
				{
					// A "outGame" without a win returns to the broken elevator, where the puzzle
					// hotspot is offered again.
					SetState(SCREEN_STATE.NearElevator);
				}
			}
			else if (sequenceName == "finish")
			{
				//End timing for screen
				float totalScreenTime = Time.time - GameManager.Instance.screenTimeCounter;

				AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)totalScreenTime);

				if (RateUsCanvasScript.ShowRateUsDialogIfNeeded())
				{
					// The finished event is sent from OnRateUsClosed once the dialog reports it
					// closed; otherwise it is sent at once.
					EventManagerScript.Instance.StartListening("event__wfruclose", OnRateUsClosed);
				}
				else
				{
					SendScreenFinishedEvent(true);
				}
			}
		};

		// The box's "in" ending opens the puzzle buttons and its "out" ending, played only after a
		// win, starts the final elevator sequence.
		mBoxGAFMovieClip.on_stop_play += (IGAFMovieClip movieClip) =>
		{
			string sequenceName = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());
			if (sequenceName == "in")
			{
				SetState(SCREEN_STATE.StartGame);
			}
			else if (sequenceName == "out")
			{
				SetState(SCREEN_STATE.GoInElevatorEnd);
			}
		};

		mBElevatorNotWorking = false;
		
		mBWinGame = false;

		mPlayedBoxGameAtLeastOnce = false;
		mStateUserNeedHelpWithRiddleOrder = false;
		mStateUserHasSeenFirstRiddleHint = false;

		StartCommon();
    }

	private void OnRateUsClosed(object obj)
	{
		// Unsubscribes before finishing so a later close event does not send the finished event a
		// second time.
		EventManagerScript.Instance.StopListening("event__wfruclose", OnRateUsClosed);
	
		SendScreenFinishedEvent(true);
	}
	
	public override void OnStartScreen()
	{
		AnalyticsUtils.Instance.SendScreenEvent(gameObject.name);

		//Start listening to screen time
		GameManager.Instance.screenTimeCounter = Time.time;

		// Called before TurnOffAllMarks so the marks are set up and then all hidden; each state
		// turns on only the hotspots it needs.
		HandleMarksOnUI();
		TurnOffAllMarks();

		mBackgroundImage.SetActive(true);

		SetState(SCREEN_STATE.Open);
		
		AudioManager.Instance.PlayBackgroundMusicScreen();
	}

	private void SetState(SCREEN_STATE newState)
	{
		// Setting the current state again does nothing, so repeated presses do not restart an
		// animation. mState is assigned only after the switch, so inside the switch it still holds
		// the previous state.
		if (mState != newState)
		{
			Debug.Log("Screen state from: " + mState + " to: " + newState);

			SCREEN_STATE nextState = SCREEN_STATE.None;

			switch (newState)
			{
			case SCREEN_STATE.Open:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("open");

				mLightGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mLightGAFMovieClip.setSequence("open");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_open);

				// Each state that starts an animation calls ShowONGoingAnimation, and the state
				// its callback leads to calls HideOnGoingAnimation.
				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.WaitingStart:
				mUIGoToStairsLeftPositionImage.SetActive(true);

				HideOnGoingAnimation();
				break;
			case SCREEN_STATE.GoToStairs:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("goStairs");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_goStairs);

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.NearStrairs:
				mUIStairsPositionImage.SetActive(true);
				mUIElevatorPositionImage.SetActive(true);

				HideOnGoingAnimation();
				break;
			case SCREEN_STATE.StarisAfraid:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("noStairs");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_noStairs);

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.GoToElevator:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("elevator1");

				mElevatorGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mElevatorGAFMovieClip.setSequence("elevator1");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_elevator1);

				SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN4__ORDER_ELEVATOR);

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.NearElevator:
				// Before entering the elevator this shows the elevator hotspot; afterwards it
				// shows the puzzle hotspot instead and plays one blast right away, with ShowBlast
				// repeating it.
				mUIElevatorPositionImage.SetActive(!mBElevatorNotWorking);
				mUIElevatorGamePositionImage.SetActive(mBElevatorNotWorking);

				HideOnGoingAnimation();

				if (mBElevatorNotWorking)
				{
					mElevatorGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
					mElevatorGAFMovieClip.setSequence("blast");

					AudioManager.Instance.PlaySound(AudioManager.Sound_s4_blast);
				}
				break;
			case SCREEN_STATE.GetInElevator:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("enterElevator");

				mElevatorGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mElevatorGAFMovieClip.setSequence("enterElevator");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_enterElevator);

				// Set here, as the ride begins, so the NearElevator that follows "outElevator"
				// already sees the elevator as not working.
				mBElevatorNotWorking = true;

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.InElevator:
				mUIElevatorOutPositionImage.SetActive(true);

				HideOnGoingAnimation();
				break;
			case SCREEN_STATE.GettingOutOfElevator:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("outElevator");

				mElevatorGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mElevatorGAFMovieClip.setSequence("outElevator");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_outElevator);

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.TryFixElevator:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("goGame");

				SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN4__PLAY_RIDDLE);

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_goGame);

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.PlayGame:
				mBoxGAFMovieClip.gameObject.SetActive(true);
				
				mBoxGAFMovieClip.enabled = false;
				mBoxGAFMovieClip.enabled = true;

				mBoxGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mBoxGAFMovieClip.setSequence("in");

				// Once set, GetPicHintIndex moves from the elevator hint to the lock hint, unless
				// a higher-priority case applies.
				mPlayedBoxGameAtLeastOnce = true;

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.StartGame:
				// The button states are not reset here or on close, so symbols chosen before
				// closing remain when the puzzle is opened again.
				mGameButtonsCanvas.SetActive(true);
				for (int i = 0; i < mUIGameButtonsImage.Length; ++i)
				{
					mUIGameButtonsImage[i].SetActive(true);
				}
				mUIGameButtonCloseImage.SetActive(true);

				
				HideOnGoingAnimation();
				break;
			case SCREEN_STATE.CloseGame:
				for (int i = 0; i < mUIGameButtonsImage.Length; ++i)
				{
					mUIGameButtonsImage[i].SetActive(false);
				}
				mUIGameButtonCloseImage.SetActive(false);
				mGameButtonsCanvas.SetActive(false);
				// Deactivates the box so that PlayGame must reactivate it and replay "in" the next
				// time.
				mBoxGAFMovieClip.gameObject.SetActive(false);

				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("outGame");

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.WinGame:
				mBoxGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				// Its end triggers GoInElevatorEnd through the box callback; the hero's "outGame"
				// is not played on this path.
				mBoxGAFMovieClip.setSequence("out");

				for (int i = 0; i < mUIGameButtonsImage.Length; ++i)
				{
					mUIGameButtonsImage[i].SetActive(false);
				}
				mUIGameButtonCloseImage.SetActive(false);
				mGameButtonsCanvas.SetActive(false);

				SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN4__RIDDLE_SOLVED);

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_finish_bells);

				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.BackFromGame:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("outGame");
				ShowONGoingAnimation();
				break;
			case SCREEN_STATE.GoInElevatorEnd:
				mHeroGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mHeroGAFMovieClip.setSequence("finish");

				mElevatorGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mElevatorGAFMovieClip.setSequence("finish");
				ShowONGoingAnimation();
				
				AudioManager.Instance.PlaySound2(AudioManager.Sound_s4_finish_elevator, false, 2.0f);
				break;
			}

			// Recorded before the hint checks so they run against the new state.
			mState = newState;

			CheckPicHintActivation();
			CheckBHintActivation();

			if(nextState != SCREEN_STATE.None)
			{
				SetState(nextState);
			}
		}
	}

	private IEnumerator ShowBlast()
	{
		//Wait, show blast effect randomly
		while (mState == SCREEN_STATE.NearElevator)
		{
			float waitPeriod = UnityEngine.Random.Range(10.0f, 15.0f);
			yield return new WaitForSeconds(waitPeriod);

			// Checked again after the wait because a press during the delay may have changed the
			// state, and then no blast should play.
			if (mState == SCREEN_STATE.NearElevator)
			{
				mElevatorGAFMovieClip.settings.wrapMode = GAFWrapMode.Once;
				mElevatorGAFMovieClip.setSequence("blast");

				AudioManager.Instance.PlaySound(AudioManager.Sound_s4_blast);	
			}
		}
	}

	//UI BUTTONS clicked
	public override void OnUIPress(GameObject UIObject)
	{
		if (UIObject.Equals(mUIGoToStairsLeftPositionImage))
		{
			SetState(SCREEN_STATE.GoToStairs);
		}
		else if (UIObject.Equals(mUIStairsPositionImage))
		{
			SetState(SCREEN_STATE.StarisAfraid);
		}
		else if (UIObject.Equals(mUIElevatorPositionImage))
		{
			// The same hotspot does two jobs: from near the stairs it walks the hero to the
			// elevator, and from any other state it starts the ride.
			if (mState == SCREEN_STATE.NearStrairs)
			{
				SetState(SCREEN_STATE.GoToElevator);
			}
			else
			{
				SetState(SCREEN_STATE.GetInElevator);
			}
		}
		else if (UIObject.Equals(mUIElevatorOutPositionImage))
		{
			SetState(SCREEN_STATE.GettingOutOfElevator);
		}
		else if (UIObject.Equals(mUIElevatorGamePositionImage))
		{
			SetState(SCREEN_STATE.TryFixElevator);
		}
		else if (UIObject.Equals(mUIGameButtonCloseImage))
		{
			SetState(SCREEN_STATE.CloseGame);
		}
		else
		{
			// Any press not matching a named hotspot is looked up among the five puzzle buttons;
			// presses on other objects are ignored.
			for (int i = 0; i < mUIGameButtonsImage.Length; ++i)
			{
				if (UIObject.Equals(mUIGameButtonsImage[i]))
				{
					PlayButton(i);
					break;
				}
			}	
		}
	}

	//Playing the board game
	void PlayButton(int buttonIndex)
	{
		AudioManager.Instance.PlaySound(AudioManager.Sound_s4_game_click);
		
		// Each press moves the button to the next symbol, wrapping from 4 back to 0, e.g. 3
		// becomes 4 and then 0. That index picks the sprite shown.
		mGameButtonStates[buttonIndex]++;
		if (mGameButtonStates[buttonIndex] == 5)
		{
			mGameButtonStates[buttonIndex] = 0;
		}
		mUIButtonsImage[buttonIndex].sprite = mSymbolsSprite[mGameButtonStates[buttonIndex]];

		//Check state of game
		bool win = true;
		// The puzzle is solved only when all five states equal {0, 1, 4, 3, 2} in order.
		for (int i = 0; i < mGameButtonStates.Length; ++i)
		{
			if (mGameButtonStates[i] != mGameButtonWinStates[i])
			{
				win = false;
				break;
			}
		}

		if (win)
		{
			mBWinGame = true;
			SetState(SCREEN_STATE.WinGame);
		}
		else
		{
			// If not solved, an exact match with {1, 2, 0, 3, 4} sets the need-help flag, and any
			// other combination clears it again. The analytics event fires on every press that
			// leaves the buttons in that combination.
			bool needHelp = true;
			for (int i = 0; i < mGameButtonStates.Length; ++i)
			{
				if (mGameButtonStates[i] != mGameButtonNeedHelpStates[i])
				{
					needHelp = false;
					break;
				}
			}

			mStateUserNeedHelpWithRiddleOrder = needHelp;

			//Analytics event
			if (mStateUserNeedHelpWithRiddleOrder)
			{
				SendGameFlowEventWithCheck(AnalyticsUtils.FLOW__SCREEN4__RIDDLE_ALMOST_SOLVED);
			}
		}
	}

	//HintsInterface
	//Return a sprite index according to the game state
	public override int GetPicHintIndex(bool activated)
	{
		// Cases are checked in priority order and the first match wins. Zero is returned when none
		// applies, for example while walking to the stairs.
		int hintIndex = 0;

		if (mState == SCREEN_STATE.InElevator)
		{
			hintIndex = HintsManager.SCREEN4__IN_ELEVATOR;
		}
		else if(mStateUserNeedHelpWithRiddleOrder || mStateUserHasSeenFirstRiddleHint)
		{
			hintIndex = HintsManager.SCREEN4__HALF_SOLUTION;
		}
		else if (mPlayedBoxGameAtLeastOnce)
		{
			hintIndex = HintsManager.SCREEN4__KEY_UNLOCKS_LOCK;

			//The user saw the hint, no need to prompt him again
			if (activated)
			{
				// Only an activated request marks the lock hint as seen; afterwards the
				// half-solution hint is returned instead, even if the need-help flag is cleared.
				mStateUserHasSeenFirstRiddleHint = true;
			}
		}
		else if (mState == SCREEN_STATE.NearElevator && mBElevatorNotWorking)
		{
			// Reached only when the box puzzle has never been opened, so the elevator hint is
			// repeated while the hero stands by the broken elevator.
			hintIndex = HintsManager.SCREEN4__IN_ELEVATOR;
		}

		return hintIndex;
	}
}
