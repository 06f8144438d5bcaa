/*
 * Runs a popup that offers hint bundles for purchase or a rewarded video in exchange for hints.
 * ShowPopup instantiates the prefab and stores the hint type; Start then fills the texts and
 * prices, hides the popup and shows it 0.5 s later. A purchase subscribes to the payment events,
 * and each result either closes the popup or swaps to the failure panel. Every close path goes
 * through ClosePopup, which plays a pop-out animation and schedules DestroyMe. DestroyMe clears
 * the popups-manager flag and reports mCloseResult through event__buyPanelClosed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintsBuyCanvasScript : PopupBaseScript {

    /// <summary>
    /// Sent as the payload of event__buyPanelClosed. VideoWatched is set only after a rewarded
    /// video finishes; a successful purchase and a plain close both report JustClose.
    /// </summary>
    public enum CloseResultEnum {
        VideoWatched,
        JustClose
    }

    // State
    private CloseResultEnum mCloseResult;
    // References
    private GameObject mHintsBuyPanelStep1;
    private GameObject mHintsBuyPanelStep2;
    private GameObject mHintsActionFailed;
    private GameObject mSeeVideoButton;
    /// <summary>
    /// ShowPopup sets this right after Instantiate and before Start runs, so Start's help-text
    /// branch sees the requested type.
    /// </summary>
    private PauseMenuScript.HintTypeEnum mHintType;

    /// <summary>
    /// True from BuyPackageHelper until a payment callback arrives. While it is set, further
    /// purchase taps and close requests, including the Back key, are ignored.
    /// </summary>
    private bool mDuringPurchase = false;
    /// <summary>
    /// Set only when sounds were enabled as the video started, so OnRewardedVideoFinished resumes
    /// audio only in that case and never unmutes a player who had sound off.
    /// </summary>
    private bool mBNeedToReturnSoundAfterMovie = false;
    private Text mHintActionFailMessage;

    /// <summary>
    /// Makes ClosePopup run once, so a second close request during the pop-out does not replay the
    /// animation or schedule a second DestroyMe.
    /// </summary>
    private bool mIsClosing = false;
    
    void Start() {
        GeneralUtilsScript.ReplaceLocalizedText("HitsBuyStep1Text", LangScript.getString("PAUSE_MENU__BUY_STEP1_TEXT"));
        GeneralUtilsScript.ReplaceLocalizedText("BuyHintsPackageButtonText", LangScript.getString("PAUSE_MENU__BUY_HINT"));
        GeneralUtilsScript.ReplaceLocalizedText("WatchMovieButtonText", LangScript.getString("PAUSE_MENU__WATCH_MOVIE"));
        GeneralUtilsScript.ReplaceLocalizedText("HitsBuyStep2Text", LangScript.getString("PAUSE_MENU__BUY_STEP2_TEXT"));
        GeneralUtilsScript.ReplaceLocalizedText("HitsBuyFailedText", LangScript.getString("PAUSE_MENU__BUY_FAILED_TEXT"));
        GeneralUtilsScript.ReplaceLocalizedText("HitsVideoNotAvailableText", LangScript.getString("PAUSE_MENU__VIDEO_NOT_AVAILABLE"));

        // Each package button shows the localized store price of bundle 1 to 5, with the bundle
        // chosen through ABTestingUtils.
        GameObject.Find("Package1BuyText").GetComponent<Text>().text = Singleton<MyIAPManager>.Instance.GetItemLocalizedPrice(ABTestingUtils.GetHappyBundleAccordingToAB(1));
        GameObject.Find("Package2BuyText").GetComponent<Text>().text = Singleton<MyIAPManager>.Instance.GetItemLocalizedPrice(ABTestingUtils.GetHappyBundleAccordingToAB(2));
        GameObject.Find("Package3BuyText").GetComponent<Text>().text = Singleton<MyIAPManager>.Instance.GetItemLocalizedPrice(ABTestingUtils.GetHappyBundleAccordingToAB(3));
        GameObject.Find("Package4BuyText").GetComponent<Text>().text = Singleton<MyIAPManager>.Instance.GetItemLocalizedPrice(ABTestingUtils.GetHappyBundleAccordingToAB(4));
        GameObject.Find("Package5BuyText").GetComponent<Text>().text = Singleton<MyIAPManager>.Instance.GetItemLocalizedPrice(ABTestingUtils.GetHappyBundleAccordingToAB(5));
        
        mHintsBuyPanelStep1 = GameObject.Find("HitsBuyStep1");
        mHintsBuyPanelStep2 = GameObject.Find("HitsBuyStep2");
        mHintsActionFailed = GameObject.Find("HitsActionFailed");
        mHintActionFailMessage = mHintsActionFailed.GetComponentInChildren<Text>();
        // Only the help image that matches the hint type stays visible; Binocular hides the
        // picture-hint image, and every other type hides the B image.
        if (mHintType == PauseMenuScript.HintTypeEnum.Binocular) {
            GeneralUtilsScript.ReplaceLocalizedText("HitsBuyStep1HelpText", LangScript.getString("PAUSE_MENU__BUY_B_HINT_EXPLAIN"));
            GameObject.Find("HintsBuyHelpPicImage").SetActive(false);
        }
        else {
            GeneralUtilsScript.ReplaceLocalizedText("HitsBuyStep1HelpText", LangScript.getString("PAUSE_MENU__BUY_PIC_HINT_EXPLAIN"));
            GameObject.Find("HintsBuyHelpBImage").SetActive(false);
        }

        // Entries 0 to 4 map to packages 1 to 5, so the set needs at least five bundles or the
        // indexing throws IndexOutOfRangeException.
        Constants.HappyBundle[] bundleHappyABSet = ABTestingUtils.GetHappyBundleSetAccordingToAB();

        //bundle1 items
        GameObject.Find("Package1Text1").GetComponent<Text>().text = "x" + bundleHappyABSet[0].picHintCount;
        GameObject.Find("Package1Text2").GetComponent<Text>().text = "x" + bundleHappyABSet[0].bHintCount;

        //bundle2 items
        GameObject.Find("Package2Text1").GetComponent<Text>().text = "x" + bundleHappyABSet[1].picHintCount;
        GameObject.Find("Package2Text2").GetComponent<Text>().text = "x" + bundleHappyABSet[1].bHintCount;

        //bundle3 items
        GameObject.Find("Package3Text1").GetComponent<Text>().text = "x" + bundleHappyABSet[2].picHintCount;
        GameObject.Find("Package3Text2").GetComponent<Text>().text = bundleHappyABSet[2].bHintCount + "x";

        //bundle4 items
        GameObject.Find("Package4Text1").GetComponent<Text>().text = bundleHappyABSet[3].picHintCount + "x";
        GameObject.Find("Package4Text2").GetComponent<Text>().text = "x" + bundleHappyABSet[3].bHintCount;

        //bundle5 items
        GameObject.Find("Package5Text1").GetComponent<Text>().text = bundleHappyABSet[4].picHintCount + "x";
        GameObject.Find("Package5Text2").GetComponent<Text>().text = "x" + bundleHappyABSet[4].bHintCount;
        
        // The popup always opens on step 1, with step 2 and the failure panel hidden.
        mHintsBuyPanelStep1.SetActive(true);
        mHintsBuyPanelStep2.SetActive(false);
        mHintsActionFailed.SetActive(false);
        
        // The popup stays hidden until ShowMe reactivates it and plays the pop-in animation 0.5 s
        // later.
        gameObject.SetActive(false);
        Invoke("ShowMe", 0.5f);

        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
        // ClosePopup subtracts this start time and sends the result truncated to whole seconds;
        // for example, 3.8 s is reported as 3.
        mPopupStartTime = Time.time;

        // DestroyMe sets this back to false.
        Singleton<GameManager>.Instance.popupsManager.HintBuyPopupOpen = true;    
    }

    /// <summary>
    /// Loads the HintsBuyCanvas prefab from Resources, creates the popup and records which hint
    /// type it is for.
    /// </summary>
    public static void ShowPopup(PauseMenuScript.HintTypeEnum hintType) {
        var popup = Instantiate(Resources.Load("HintsBuyCanvas", typeof(GameObject))) as GameObject;
        popup.GetComponent<HintsBuyCanvasScript>().mHintType = hintType;
    }

    private void ShowMe() {
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("HintsBuyCanvasPopInAnimation");
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
    }

    /// <summary>
    /// The pop-out clip depends on the visible panel: step 1 uses PopOutAnimation, and step 2 or
    /// the failure panel uses PopOut2Animation. DestroyMe runs 0.5 s later so the clip can play
    /// first.
    /// </summary>
    private void ClosePopup() {
        if (!mIsClosing) {
            mIsClosing = true;
            if (mHintsBuyPanelStep1.activeInHierarchy) {
                GetComponent<Animator>().Play("HintsBuyCanvasPopOutAnimation");
            }
            else {
                GetComponent<Animator>().Play("HintsBuyCanvasPopOut2Animation");
            }

            Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
            // The cast to long drops the fraction of a second.
            Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));

            Invoke("DestroyMe", 0.5f);
        }
    }

    private void DestroyMe() {
        // The flag is cleared before the event fires, so handlers of event__buyPanelClosed already
        // read HintBuyPopupOpen as false.
        Singleton<GameManager>.Instance.popupsManager.HintBuyPopupOpen = false;

        Singleton<EventManagerScript>.Instance.TriggerEvent("event__buyPanelClosed", mCloseResult);
        
        Destroy(gameObject);
    }

    void Update() 
    {
	    // Escape is routed through OnBuyCloseButtonPressed, so the Back key is ignored while a
	    // purchase is pending.
	    if (Input.GetKeyDown(KeyCode.Escape))   // Back button
	    {
            OnBuyCloseButtonPressed();
        }
    }
    
    /// <summary>
    /// Swaps from step 1 to step 2.
    /// </summary>
    public void OnBuyPackageButtonPressed() {
        mHintsBuyPanelStep1.SetActive(false);
        mHintsBuyPanelStep2.SetActive(true);

        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
    }

    public void OnBuyPackage1() {
        BuyPackageHelper(1);
    }

    public void OnBuyPackage2()
    {
        BuyPackageHelper(2);
    }

    public void OnBuyPackage3()
    {
        BuyPackageHelper(3);
    }

    public void OnBuyPackage4()
    {
        BuyPackageHelper(4);
    }

    public void OnBuyPackage5()
    {
        BuyPackageHelper(5);
    }

    /// <summary>
    /// Both payment listeners are registered before MakePurchase, so a result raised during that
    /// call is still handled. A second tap while a purchase is pending does nothing.
    /// </summary>
    private void BuyPackageHelper(int bundleIndex) {
        if (!mDuringPurchase) {
            Singleton<EventManagerScript>.Instance.StartListening("event_paymentSuccess", OnPaymentSuccess);
            Singleton<EventManagerScript>.Instance.StartListening("event_paymentFailed", OnPaymentFailed);
            mDuringPurchase = true;

            Singleton<ScreensManager>.Instance.ShowOnGoingAnimation();
            Singleton<MyIAPManager>.Instance.MakePurchase(ABTestingUtils.GetHappyBundleAccordingToAB(bundleIndex));

            Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        }
    }

    /// <summary>
    /// Removes both listeners so a later payment event cannot reach this popup, then closes with
    /// JustClose.
    /// </summary>
    public void OnPaymentSuccess(object obj) {
        mDuringPurchase = false;

        Singleton<ScreensManager>.Instance.HideOnGoingAnimation();
        Singleton<EventManagerScript>.Instance.StopListening("event_paymentSuccess", OnPaymentSuccess);
        Singleton<EventManagerScript>.Instance.StopListening("event_paymentFailed", OnPaymentFailed);
        mCloseResult = CloseResultEnum.JustClose;
        ClosePopup();
    }

    /// <summary>
    /// The popup stays open and shows the failure panel with the buy-failed text. Because step 1 is
    /// now hidden, a later close uses PopOut2Animation.
    /// </summary>
    public void OnPaymentFailed(object obj) {
        mDuringPurchase = false;

        Singleton<ScreensManager>.Instance.HideOnGoingAnimation();
        Singleton<EventManagerScript>.Instance.StopListening("event_paymentSuccess", OnPaymentSuccess);
        Singleton<EventManagerScript>.Instance.StopListening("event_paymentFailed", OnPaymentFailed);

        mHintsBuyPanelStep1.SetActive(false);
        mHintsBuyPanelStep2.SetActive(false);
        mHintsActionFailed.SetActive(true);
        mHintActionFailMessage.text = LangScript.getString("PAUSE_MENU__BUY_FAILED_TEXT");
    }

    /// <summary>
    /// When a video is ready, this listens for its end, silences audio if sounds are on, and shows
    /// the video. Otherwise it swaps step 1 for the failure panel with the not-available message.
    /// </summary>
    public void OnSeeMovieButtonPressed() {
        if (Singleton<SupersonicUtils>.Instance.IsVideoReady()) {
            Singleton<EventManagerScript>.Instance.StartListening("event_rewardVideoFinished", OnRewardedVideoFinished);
            if (Singleton<GameManager>.Instance.playerData.general.soundsEnabled) {
                mBNeedToReturnSoundAfterMovie = true;
                Singleton<AudioManager>.Instance.PauseAllSounds();
                Singleton<AudioManager>.Instance.StopBackgroundMusic();
            }
            Singleton<SupersonicUtils>.Instance.ShowVideo(Singleton<ScreensManager>.Instance.IsCurrentScreenAfterDLC());
        }
        else {
            Debug.Log("Video not available");
            mHintsBuyPanelStep1.SetActive(false);
            mHintsActionFailed.SetActive(true);
            mHintActionFailMessage.text = LangScript.getString("PAUSE_MENU__VIDEO_NOT_AVAILABLE");
        }

        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
    }

    public void OnBuyCloseButtonPressed() {
        if (!mDuringPurchase) {
            mCloseResult = CloseResultEnum.JustClose;
            ClosePopup();
        }
    }

    private void OnRewardedVideoFinished(object obj) {
        Debug.Log("Rewarded video finished - rewarding player");
        // The listener is removed first, so each finished video closes this popup only once.
        Singleton<EventManagerScript>.Instance.StopListening("event_rewardVideoFinished", OnRewardedVideoFinished);

        if (mBNeedToReturnSoundAfterMovie) {
            mBNeedToReturnSoundAfterMovie = false;
            Singleton<AudioManager>.Instance.ContinueAllSounds();
            Singleton<AudioManager>.Instance.PlayBackgroundMusicScreen(-1);
        }

        // VideoWatched is set before ClosePopup, so DestroyMe reports it.
        mCloseResult = CloseResultEnum.VideoWatched;
        ClosePopup();
    }
}
