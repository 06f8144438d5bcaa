/*
 * Runs the opening screen. Start localizes the labels and finds buttons, images and canvases by
 * object name. OnStartScreen shows Play alone or Continue and New Game, sets the sound toggle from
 * saved data, and subscribes to the opening movie's stop event and to sign-in events.
 * OnPrepareToCloseScreen removes those subscriptions. About and Back both play the movie's "close"
 * sequence, and the visible canvases are swapped only when that sequence stops. Popup answers
 * arrive as EventManagerScript events, and each handler removes itself. A hidden developer panel
 * opens on the fifth settings tap and wires buttons that jump straight to screens.
 */
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using GAFInternal.Core;

public class OpeningScreenManager: ScreenBaseScript {
	private GameObject mPlayButton;
	private GameObject mContinueButton;
	private GameObject mNewGameButton;

	private GameObject mSoundOnPressImage;
	private GameObject mSoundOffPressImage;
	private GameObject mAboutCanvas;
	private GameObject mOpeningCanvas;
	private GameObject mSettingsPanel;
	private GameObject mSettingsCanvas;
	private GameObject mGPGSignInButton;
	private GameObject mGPGAcheivmentsButton;
	private SettingsCanvasScript mSettingsCanvasScript;
	private uint mDevSettingsCounter;

	// Use this for initialization
	private void Start(){
		mScreenIndex = 0;
		DoNotShowHints = true;
		GeneralUtilsScript.ReplaceLocalizedText("PlayButtonText", LangScript.getString("OPEN_SCREEN__PLAY"));
		GeneralUtilsScript.ReplaceLocalizedText("ContinueButtonText", LangScript.getString("OPEN_SCREEN__CONTINUE_GAME"));
		GeneralUtilsScript.ReplaceLocalizedText("NewButtonText", LangScript.getString("OPEN_SCREEN__NEW_GAME"));
		GeneralUtilsScript.ReplaceLocalizedText("AboutBack", LangScript.getString("OPEN_SCREEN__BACK"));
		GeneralUtilsScript.ReplaceLocalizedText("DevelopmentTitle", LangScript.getString("OPEN_SCREEN__DEVELOPER_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("MusicTitle", LangScript.getString("OPEN_SCREEN__MUSIC_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("ArtTitle", LangScript.getString("OPEN_SCREEN__ART_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("PublisherTitle", LangScript.getString("OPEN_SCREEN__PUBLISHER_TITLE"));
		GeneralUtilsScript.ReplaceLocalizedText("PrivacyPolicyButtonText", LangScript.getString("PRIVACY_POLICY__PRIVACY_BUTTON"));
		GeneralUtilsScript.ReplaceLocalizedText("LicenseAgreementButtonText", LangScript.getString("PRIVACY_POLICY__LICENSE_BUTTON"));
		// OnUIShowSettings opens the developer panel only when this counter equals exactly 5.
		mDevSettingsCounter = 0;
		// Without includeInactive, GetComponentsInChildren skips inactive objects, so these
		// buttons must be active at Start. Any name that is not found leaves its field null.
		Button[] lButtons = GetComponentsInChildren<Button>();
		for (int i = 0; i < lButtons.Length; i++) {
			if (lButtons[i].gameObject.name == "PlayButton") {
				mPlayButton = lButtons[i].gameObject;
			}
			else if (lButtons[i].gameObject.name == "ContinueButton") {
				mContinueButton = lButtons[i].gameObject;
			}
			else if (lButtons[i].gameObject.name == "NewGameButton") {
				mNewGameButton = lButtons[i].gameObject;
			}
			else if (lButtons[i].gameObject.name == "GPGSignIn") {
				mGPGSignInButton = lButtons[i].gameObject;
			}
			else if (lButtons[i].gameObject.name == "GPGSignAcheivements") {
				mGPGAcheivmentsButton = lButtons[i].gameObject;
			}
		}

		Image[] lImages = GetComponentsInChildren<Image>();
		for (int i = 0; i < lImages.Length; i++) {
			if (lImages[i].gameObject.name == "SoundOnImage") {
				// The parent object is stored, so toggling hides the whole pressable button and
				// not just its icon.
				mSoundOnPressImage = lImages[i].gameObject.transform.parent.gameObject;
			}
			else if (lImages[i].gameObject.name == "SoundOffImage") {
				mSoundOffPressImage = lImages[i].gameObject.transform.parent.gameObject;
			}
		}

		Text[] lTexts = GetComponentsInChildren<Text>();
		for (int i = 0; i < lTexts.Length; i++) {
			if (lTexts[i].gameObject.name == "VersionNumberText") {
				lTexts[i].text = LangScript.getString("OPEN_SCREEN__VERSION") + " " + Application.version;
			}
		}

		// GameObject.Find only finds active objects, so AboutCanvas and SettingsPanel must start
		// active. They are looked up first and hidden afterwards; reversing that order would make
		// both lookups return null.
		mAboutCanvas = GameObject.Find("AboutCanvas");
		mAboutCanvas.SetActive(false);

		mOpeningCanvas = GameObject.Find("OpeningCanvas");
		mSettingsCanvas = GameObject.Find("SettingsCanvas");
		mSettingsCanvasScript = mSettingsCanvas.GetComponent<SettingsCanvasScript>();
		mSettingsPanel = GameObject.Find("SettingsPanel");
		mSettingsPanel.SetActive(false);
		StartCommon();
	}

	// Update is called once per frame
	private void Update () {
		// While the new-game or privacy popup is open, the empty branches swallow Escape, so it
		// cannot also trigger Back or the quit prompt behind them.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (GameManager.Instance.popupsManager.NewGameQuestionPopupOpen) {

			}
			else if (GameManager.Instance.popupsManager.PrivacyPolicyPopupOpen) {

			}
			else if (mAboutCanvas.activeInHierarchy) {
				OnUIBackPressed();
			}
			else if (!mSettingsCanvasScript.SettingsAreOpen && !GameManager.Instance.popupsManager.RUSureExitPopupOpen) {
				// This listener is removed in OnRUSurePopupClosed. The prompt's open flag stays set
				// until it is gone, so it is added once per prompt.
				EventManagerScript.Instance.StartListening("event__quitAfterClose", OnRUSurePopupClosed);
				RUSureQuitMessageCanvasScript.ShowPopup();
			}
		}
	}

	private void OnRUSurePopupClosed(object obj) {
		EventManagerScript.Instance.StopListening("event__quitAfterClose", OnRUSurePopupClosed);
		// The event payload must be a boxed bool, and the cast throws on anything else. The app
		// quits only on true.
		bool lClose = (bool)obj;
		if (lClose) {
			Application.Quit();
		}
	}

	public override void OnStartScreen () {
		AnalyticsUtils.Instance.SendScreenEvent(gameObject.name);
		// A lastScreenPlayed of 0 leaves only Play visible. Any other value hides Play and keeps
		// Continue and New Game.
		if (GameManager.Instance.playerData.general.lastScreenPlayed == 0) {
			Debug.Log("Show only play option");
			mContinueButton.SetActive(false);
			mNewGameButton.SetActive(false);
		}
		else {
			mPlayButton.SetActive(false);
		}

		AudioManager.Instance.PlayBackgroundMusicScreen(-1);
		// The developer buttons are rewired only if the panel is already open.
		// OnPrepareToCloseScreen removes their listeners under the same condition, so each add is
		// matched by a removal.
		if (AppConfigurationScript.DEV_SETTINGS_VISIBLE && mSettingsPanel.activeSelf) {
			PrepareDevSettings();
		}

		mSoundOnPressImage.SetActive(GameManager.Instance.playerData.general.mSoundsEnabled);
		mSoundOffPressImage.SetActive(!GameManager.Instance.playerData.general.mSoundsEnabled);

		// This handler is removed in OnPrepareToCloseScreen. Without that removal, re-entering the
		// screen would add it again and toggle the canvases twice per stop.
		ScreensManager.Instance.mOpeningMovie.on_stop_play += OnOpeningMovieStop;

		UpdateGPGButtons();
		EventManagerScript.Instance.StartListening("event_socialSigninComplete", OnSocialSigninComplete);
	}

	private void UpdateGPGButtons() {
		// Only the sign-in button is null-checked, so the achievements button must exist whenever
		// the sign-in button does.
		if (mGPGSignInButton != null) {
			if (SocialServicesHelper.Instance.IsAuthenticated()) {
				mGPGSignInButton.SetActive(false);
				mGPGAcheivmentsButton.SetActive(true);
			}
			else {
				mGPGSignInButton.SetActive(true);
				mGPGAcheivmentsButton.SetActive(false);
			}
		}
	}

	public override void OnPrepareToCloseScreen() {
		Debug.Log("Preparing to close opening screen");
		if (AppConfigurationScript.DEV_SETTINGS_VISIBLE && mSettingsPanel.activeSelf) {
			GameObject.Find("SettingsButton1").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton2").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton3").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton4").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton5").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton6").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton7").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton8").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton9").GetComponent<Button>().onClick.RemoveAllListeners();
			GameObject.Find("SettingsButton10").GetComponent<Button>().onClick.RemoveAllListeners();
		}
		ScreensManager.Instance.mOpeningMovie.on_stop_play -= OnOpeningMovieStop;
		EventManagerScript.Instance.StopListening("event_socialSigninComplete", OnSocialSigninComplete);
		
		// The base call comes last, after this screen's own listeners are removed.
		base.OnPrepareToCloseScreen();
	}

	public void OnUIPlayPressed() {
		TurnOffAllMarks();
		// This is the elapsed time since screenTimeCounter, truncated when cast to long. For
		// example, 12.8 s is sent as 12.
		float timeOnScreen = Time.time - GameManager.Instance.screenTimeCounter;
		AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)timeOnScreen);
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__PLAY);
		SendScreenFinishedEvent(false);
		SendGameFlowEventWithCheck(AnalyticsUtils.OPENING_SCREEN__NEW_GAME, 0);
	}

	public void OnUIContinuePressed() {
		TurnOffAllMarks();
		float timeOnScreen = Time.time - GameManager.Instance.screenTimeCounter;
		AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)timeOnScreen);
		// For saved screens 27 and 10, the flags of the earlier screens are set as if those
		// screens had been completed, before leaving for the saved screen.
		if (GameManager.Instance.playerData.general.lastScreenPlayed == 27) {
			RetrieveScreen26SaveState();
		}
		else if (GameManager.Instance.playerData.general.lastScreenPlayed == 10) {
			RetrieveScreen9SaveState();
		}
		SendScreenFinishedEvent(false, GameManager.Instance.playerData.general.lastScreenPlayed);
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__CONTINUE);
	}

	/// <summary>
	/// This sets the same flags as RetrieveScreen9SaveState, plus the screen 26 first-visit flag.
	/// Continue and developer button 8 both use it.
	/// </summary>
	private void RetrieveScreen26SaveState() {
		GameManager.Instance.screen26State.firstTimeOnScreen = false;
		GameManager.Instance.screen10State.FirstTimeOnScreen = false;
		GameManager.Instance.screen9State.FirstTimeOnScreen = false;
		GameManager.Instance.screen8State.WaterIsOpen = true;
		GameManager.Instance.screen8State.HatchIsOpen = true;
		GameManager.Instance.screen8State.InPipe = true;
		GameManager.Instance.screen8State.FirstTimeOnScreen = false;
		GameManager.Instance.screen7State.IsLeftDoorOpen = true;
		GameManager.Instance.screen7State.FirstTimeOnScreen = false;
		GameManager.Instance.screen7State.AlreadyGotScrewDriver = true;
	}

	/// <summary>
	/// Continue uses this for saved screen 10, and so does developer button 7.
	/// </summary>
	private void RetrieveScreen9SaveState() {
		GameManager.Instance.screen10State.FirstTimeOnScreen = false;
		GameManager.Instance.screen9State.FirstTimeOnScreen = false;
		GameManager.Instance.screen8State.WaterIsOpen = true;
		GameManager.Instance.screen8State.HatchIsOpen = true;
		GameManager.Instance.screen8State.InPipe = true;
		GameManager.Instance.screen8State.FirstTimeOnScreen = false;
		GameManager.Instance.screen7State.IsLeftDoorOpen = true;
		GameManager.Instance.screen7State.FirstTimeOnScreen = false;
		GameManager.Instance.screen7State.AlreadyGotScrewDriver = true;
	}

	public void OnUINewGamePressed() {
		// The listener is added on each press and removed in OnNewGameQuestionClosed. Update
		// ignores Escape while this popup is open.
		EventManagerScript.Instance.StartListening("event_newGameQuestion", OnNewGameQuestionClosed);
		NewGameQuestionScript.ShowPopup();
	}

	private void OnNewGameQuestionClosed(object obj) {
		bool lCloseForNewGame = (bool)obj;
		// The handler unsubscribes before acting, so a later popup gets a fresh single listener.
		EventManagerScript.Instance.StopListening("event_newGameQuestion", OnNewGameQuestionClosed);
		if (lCloseForNewGame) {
			StartNewGame();
		}
	}

	/// <summary>
	/// Mirrors the Play path, but reports the new-game button after the finished event.
	/// </summary>
	private void StartNewGame() {
		TurnOffAllMarks();
		float timeOnScreen = Time.time - GameManager.Instance.screenTimeCounter;
		AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)timeOnScreen);
		SendScreenFinishedEvent(false);
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__NEW_GAME);
	}

	/// <summary>
	/// The visible "on" button means sound is currently on, so pressing it turns sound off. The
	/// setting is saved at once and the music stops.
	/// </summary>
	public void OnUISoundOnPressed() {
		mSoundOnPressImage.SetActive(false);
		mSoundOffPressImage.SetActive(true);
		GameManager.Instance.playerData.general.mSoundsEnabled = false;
		GameManager.Instance.SaveData();
		AudioManager.Instance.StopBackgroundMusic();
	}

	/// <summary>
	/// This is the reverse of OnUISoundOnPressed. Music restarts through the same call
	/// OnStartScreen uses.
	/// </summary>
	public void OnUISoundOffPressed() {
		mSoundOnPressImage.SetActive(true);
		mSoundOffPressImage.SetActive(false);
		GameManager.Instance.playerData.general.mSoundsEnabled = true;
		GameManager.Instance.SaveData();
		AudioManager.Instance.PlayBackgroundMusicScreen(-1);
	}

	public void OnUIAboutPressed(){
		AnalyticsUtils.Instance.SendScreenEvent("About");
		// Only the "close" sequence starts here. Whether About opens or closes is decided in
		// OnOpeningMovieStop, so Back uses the same call.
		ScreensManager.Instance.mOpeningMovie.setSequence("close", true);
	}

	public void OnUIBackPressed() {
		ScreensManager.Instance.mOpeningMovie.setSequence("close", true);
	}

	private void OnOpeningMovieStop(IGAFMovieClip movieClip){
		// on_stop_play fires for every sequence that ends, so only "close" swaps the canvases. The
		// "open" sequence started below ends into this handler again and changes nothing.
		string lCurrentSequenceName = movieClip.sequenceIndexToName(movieClip.getCurrentSequenceIndex());
		if (lCurrentSequenceName == "close") {
			mAboutCanvas.SetActive(!mAboutCanvas.activeInHierarchy);
			mOpeningCanvas.SetActive(!mOpeningCanvas.activeInHierarchy);
			// This reads About's state after the toggle, so Settings is hidden while About shows.
			// For example, if About was inactive, it becomes active and Settings becomes inactive.
			mSettingsCanvas.SetActive(!mAboutCanvas.activeInHierarchy);
			ScreensManager.Instance.mOpeningMovie.setSequence("open", true);
		}
	}

	public void OnUIShowSettings() {
		mDevSettingsCounter++;
		// Only the fifth tap opens and prepares the panel, so each button gets one listener.
		if (AppConfigurationScript.DEV_SETTINGS_VISIBLE && mDevSettingsCounter == 5) {
			mSettingsPanel.SetActive(true);
			// The lookup runs after the panel is activated, so Find can reach BuyPart2 if it sits
			// inside the panel. It is hidden once part 2 is already open.
			GameObject lBuyPart2Object = GameObject.Find("BuyPart2");
			if (lBuyPart2Object != null) {
				lBuyPart2Object.SetActive(!GameManager.Instance.playerData.payment.part2Open);
			}

			PrepareDevSettings();
		}
	}

	public void OnUILicenseAgreementButtonPressed() {
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__LICENSE_AGREEMENT);
		Application.OpenURL(AppConfigurationScript.LICENCE_AGREEMENT_URL);
	}

	public void OnUIPrivayPolicyButtonPressed() {
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__PRIVACY_POLICY);
		Application.OpenURL(AppConfigurationScript.PRIVACY_POLICY_UTL);
	}

	/// <summary>
	/// AddListener adds another handler on every call, so this method must run once per wiring.
	/// OnPrepareToCloseScreen clears all ten buttons. Each button jumps to a fixed screen index,
	/// and buttons 7 and 8 set the earlier screens' state first.
	/// </summary>
	private void PrepareDevSettings() {
		GameObject.Find("SettingsButton1").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(2);
		});

		GameObject.Find("SettingsButton2").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(3);
		});

		GameObject.Find("SettingsButton3").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(4);
		});

		GameObject.Find("SettingsButton4").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(5);
		});

		GameObject.Find("SettingsButton5").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(6);
		});

		GameObject.Find("SettingsButton6").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(8);
		});

		GameObject.Find("SettingsButton7").GetComponent<Button>().onClick.AddListener(() => {
			RetrieveScreen9SaveState();
			ScreensManager.Instance.SetScreen(10);
		});

		GameObject.Find("SettingsButton8").GetComponent<Button>().onClick.AddListener(() => {
			RetrieveScreen26SaveState();
			ScreensManager.Instance.SetScreen(27);
		});

		GameObject.Find("SettingsButton9").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(28);
		});

		GameObject.Find("SettingsButton10").GetComponent<Button>().onClick.AddListener(() => {
			ScreensManager.Instance.SetScreen(34);
		});
	}

	/// <summary>
	/// This sets the flag and saves immediately, with no other step here.
	/// </summary>
	public void OnBuyPart2() {
		GameManager.Instance.playerData.payment.part2Open = true;
		GameManager.Instance.SaveData();
	}

	public void OnMainLikeUsButtonPressed() {
		Application.OpenURL(AppConfigurationScript.FACEBOOK_LIKE_URL);
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__LIKE_US_FB);
	}

	public void OnMainGPGSignInButtonPressed() {
		// The result is not handled here. The buttons are refreshed when
		// event_socialSigninComplete reaches OnSocialSigninComplete.
		SocialServicesHelper.Instance.SignIn(false);
		AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__GOOGLE_PLAY_GAMES);
	}

	private void OnSocialSigninComplete(object obj) {
		UpdateGPGButtons();
	}

	public void OnMainGPGAcheivementsButtonPressed() {
		SocialServicesHelper.Instance.ShowAchievements();
	}

	void OnApplicationPause(bool isPaused) {
		// Authentication is checked again whenever the app resumes, and the sign-in and
		// achievements buttons are swapped to match.
		if (!isPaused) {
			UpdateGPGButtons();
		}
	}
}
