/*
 * Drives a pull-down settings panel hung on a rope. The rope drag callbacks move the panel
 * directly. OnRopeDragEnd, OnSettingsOpen and OnSettingsClosePressed only set up a timed eased
 * move, and Update plays that move, dims the background with it and, on arrival, records whether
 * the panel is open. The panel is open at MIN_SETTINGS_Y and closed at MAX_SETTINGS_Y, and a
 * first-run drop from off stage plays until the rope has been used once. The buttons inside open
 * links, mail, sign-in, invites and purchase restore, and Get More Games and About wait for the
 * close animation to finish before acting.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using Facebook;

public class SettingsCanvasScript : MonoBehaviour
{
    /// <summary>
    /// Anchored Y of the panel when closed; OFF_STAGE_POSITION lies above it and is used as the
    /// start of the first-run drop.
    /// </summary>
    private static float MAX_SETTINGS_Y = 710f;
    private static float OFF_STAGE_POSITION = 840f;
    /// <summary>
    /// Release threshold: a drag that ends below this Y snaps the panel open, and one that ends at
    /// or above it snaps the panel closed.
    /// </summary>
    private static float SETTING_OPEN_VALUE = 500f;
    /// <summary>
    /// Opening and closing both use this speed, so a move lasts distance / 1100 seconds; for
    /// example, 710 units take about 0.65 s.
    /// </summary>
    private static float SETTINGS_CLOSE_SPEED = 1100; // U/sec
    /// <summary>
    /// Open Y; nothing in this class assigns it, so it keeps the float default of 0 and the panel
    /// travels the full range from 0 to 710.
    /// </summary>
    private static float MIN_SETTINGS_Y;
    private RectTransform mRopeImageRT;
    private RectTransform mSettingsImageRT;
    private UnityEngine.UI.Image mSettingsBKPanel;
    private UnityEngine.UI.Button mPurchaseRestoreButton;

    private GameObject mSettingsButtons;
    private GameObject mMoreGames;
    /// <summary>
    /// Drags are measured from this fixed layout Y, not from where the panel was when the drag
    /// began.
    /// </summary>
    private float mOriginalYSettingsPosition;
    private float mMouseDragStartYPosition;
    /// <summary>
    /// Countdown in seconds of the running timed move; any value above 0 means Update is animating
    /// and drag input is ignored.
    /// </summary>
    private float mSettingsAnimationCurrentMoveTime = 0;
    private float mSettingsAnimationTotalMoveTime = 0;
    private float mSettingsAnimationFinalPosition;
    private float mSettingsAnimationStartPosition;
    /// <summary>
    /// Start Y minus final Y: positive when opening and negative when closing.
    /// </summary>
    private float mSettingsAnimationMoveRange;
    public bool SettingsAreOpen { get { return mSettingsAreOpen; } set { mSettingsAreOpen = value; } }
    private bool mSettingsAreOpen = false;
    private Vector2 mFirstPressPos = new Vector2();
    private bool mShowAboutScreenAfterClose = false;
    private bool mShowMoreGamesAfterClose = false;
    /// <summary>
    /// Seconds left in the first-run drop; 0 means no drop is playing.
    /// </summary>
    private float mFirstTimeShowTime = 0;

    void Start()
    {
        // Both objects are removed as soon as the scene starts, so the restore entry and the sixth
        // game entry never appear.
        Destroy(GameObject.Find("RestorePurchaseButton"));
        Destroy(GameObject.Find("Game6Button"));

        mMoreGames = GameObject.Find("MoreGamesContainer");
        mSettingsButtons = GameObject.Find("SettingButtonsContainer");
        mMoreGames.SetActive(false);
        mSettingsImageRT = GameObject.Find("SettingsImage").transform as RectTransform;
        mRopeImageRT = GameObject.Find("RopeImage").transform as RectTransform;
        // Read before the first-run code below moves the panel off stage, so later drags still
        // start from the layout position.
        mOriginalYSettingsPosition = mSettingsImageRT.anchoredPosition.y;
        mSettingsBKPanel = GameObject.Find("SettingsBKPanel").GetComponent<UnityEngine.UI.Image>();

        // With no player data the first-run drop always plays; with player data it plays only
        // until usedSettingsRope has been saved as true.
        if (Singleton<GameManager>.Instance.playerData != null)
        {
            if (!Singleton<GameManager>.Instance.playerData.general.usedSettingsRope)
            {
                mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, OFF_STAGE_POSITION);
                Invoke("ShowEffectFirstTimeDelayed", 1.5f);
            }
        }
        else
        {
            mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, OFF_STAGE_POSITION);
            Invoke("ShowEffectFirstTimeDelayed", 1.5f);
        }

        // Sign-in results arrive as a bool event payload and refresh the Google Play Games button
        // text.
        Singleton<EventManagerScript>.Instance.StartListening("event_socialSigninComplete", OnSocialSigninComplete);
    }

    private void ShowEffectFirstTimeDelayed()
    {
        // Arms the drop that Update plays; Start schedules this call 1.5 s after the scene begins.
        mFirstTimeShowTime = AppConfigurationScript.SETTINGS_FIRST_TIME_SHOW_TIME;
    }

    public void UpdateTexts(bool googleSocialSignedin)
    {
        GeneralUtilsScript.ReplaceLocalizedText("SettingsContactUsText", LangScript.getString("SETTINGS__CONTACT_US"));
        GeneralUtilsScript.ReplaceLocalizedText("SettingsRestorePText", LangScript.getString("SETTINGS__RESTORE_PURCHASE"));
        GeneralUtilsScript.ReplaceLocalizedText("SettingsLikeUsFBText", LangScript.getString("SETTINGS__LIKE_US_FB"));
        GeneralUtilsScript.ReplaceLocalizedText("SettingsGetMoreGamesText", LangScript.getString("SETTINGS__MORE_GAMES"));
        GeneralUtilsScript.ReplaceLocalizedText("SettingsAboutText", LangScript.getString("SETTINGS__ABOUT"));
        GeneralUtilsScript.ReplaceLocalizedText("SettingsAppInviteText", LangScript.getString("SETTINGS__FB_APP_INVITE"));
        // Chooses the sign-out wording when signed in and the sign-in wording otherwise.
        if (googleSocialSignedin)
            GeneralUtilsScript.ReplaceLocalizedText("SettingsGPGText", LangScript.getString("SETTINGS__GOGGLE_PLAY_GAMES_SIGN_OUT"));
        else
            GeneralUtilsScript.ReplaceLocalizedText("SettingsGPGText", LangScript.getString("SETTINGS__GOGGLE_PLAY_GAMES_SIGN_IN"));
    }

    void Update()
    {
        if (mFirstTimeShowTime > 0)
        {
            mFirstTimeShowTime -= Time.deltaTime;
            if (mFirstTimeShowTime < 0)
                mFirstTimeShowTime = 0;
            // mappedTime falls from 1 to 0 as the timer drains; the Y formula gives 840 when the
            // eased value is 1 and 710 when it is 0, so the panel comes down from off stage to the
            // closed position.
            float mappedTime = mFirstTimeShowTime / AppConfigurationScript.SETTINGS_FIRST_TIME_SHOW_TIME;
            float newVal = (float) Easing.BounceEaseIn(mappedTime, 0, 1, 1);
            float newProp = OFF_STAGE_POSITION - (OFF_STAGE_POSITION - MAX_SETTINGS_Y) * (1f - newVal);
            mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, newProp);
        }

        if (Input.GetKeyDown(KeyCode.Escape) && SettingsAreOpen)
        {
            OnSettingsClosePressed();
        }

        if (mSettingsAnimationCurrentMoveTime > 0)
        {
            mSettingsAnimationCurrentMoveTime -= Time.deltaTime;
            if (mSettingsAnimationCurrentMoveTime <= 0)
            {
                mSettingsAnimationCurrentMoveTime = 0;
                // Open is decided by the target rather than the current Y: arriving at
                // MIN_SETTINGS_Y marks the panel open and arriving at MAX_SETTINGS_Y marks it
                // closed.
                SettingsAreOpen = mSettingsAnimationFinalPosition == MIN_SETTINGS_Y;
                Debug.Log("mSettingsAreOpen: " + SettingsAreOpen);
                if (!SettingsAreOpen)
                {
                    // Once closed, the background stops blocking raycasts, so the screen behind
                    // can be clicked again.
                    mSettingsBKPanel.raycastTarget = false;
                    // Pending actions set by OnAboutUs and OnGetMoreGames run only here, after a
                    // close finishes. More Games swaps the button container for the games
                    // container and reopens the panel, and a plain close swaps the containers
                    // back.
                    if (mShowAboutScreenAfterClose)
                    {
                        mShowAboutScreenAfterClose = false;
                        GameObject.Find("OpeningScreen").GetComponent<OpeningScreenManager>().OnUIAboutPressed();
                    }
                    else if (mShowMoreGamesAfterClose)
                    {
                        mShowMoreGamesAfterClose = false;
                        mMoreGames.SetActive(true);
                        mSettingsButtons.SetActive(false);
                        OnSettingsOpen();
                    }
                    else
                    {
                        mMoreGames.SetActive(false);
                        mSettingsButtons.SetActive(true);
                    }
                }
            }


            // Also runs on the final frame, where mappedMoveTime is 0, so the Y becomes start
            // minus range, which is exactly the target; for example, opening from 300 has a range
            // of 300 and ends at 0.
            float mappedMoveTime = mSettingsAnimationCurrentMoveTime / mSettingsAnimationTotalMoveTime;
            float settingsNewProp = (float)Easing.ExpoEaseIn(mappedMoveTime, 0, 1, 1);
            float settingsNewY = mSettingsAnimationStartPosition - (mSettingsAnimationMoveRange * (1f - settingsNewProp));
            mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, settingsNewY);

            //update bk panel color
            float proportion = 1f - (mSettingsImageRT.anchoredPosition.y - MIN_SETTINGS_Y) / (MAX_SETTINGS_Y - MIN_SETTINGS_Y);    
            // Alpha grows as the panel lowers: over the 0 to 710 range, Y 710 gives 0, Y 355 gives
            // 0.375 and Y 0 gives 0.75.
            mSettingsBKPanel.color = new Color(0, 0, 0, proportion * 0.75f);
        }

        if (SettingsAreOpen)
        {
            // While the panel is open, swipes are read from raw pointer positions anywhere on the
            // screen.
            if (Input.GetMouseButtonDown(0))
            {
                mFirstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Vector2 secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 currentSwipe = new Vector2(secondPressPos.x - mFirstPressPos.x, secondPressPos.y - mFirstPressPos.y);
                currentSwipe.Normalize();
                // After normalizing, a positive y with x between -0.5 and 0.5 means an upward
                // swipe within 30 degrees of vertical, which closes the panel; a tap without
                // movement normalizes to zero and does nothing.
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    OnSettingsClosePressed();
                }
            }
        }
    }

    public void OnContactUsButtonPressed()
    {
        SendEmailToContactUs();
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__CONTACT_US);
    }

    public void OnRestorePurchase()
    {
        // Subscribes before starting the restore so the result event cannot be missed; the handler
        // unsubscribes after the first result.
        Singleton<EventManagerScript>.Instance.StartListening("event__purchaseRestoreResut", OnPurchaseRestoreResult);
        Singleton<MyIAPManager>.Instance.RestoreTransactions();
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__RESTORE_PURCHASE);
    }

    void OnPurchaseRestoreResult(object obj)
    {
        Singleton<EventManagerScript>.Instance.StopListening("event__purchaseRestoreResut", OnPurchaseRestoreResult);

        // The payload is a bool that is true when a restore succeeded.
        bool newRestore = (bool)obj;

        if (newRestore)
        {
            if (mPurchaseRestoreButton != null)
                mPurchaseRestoreButton.enabled = false;
            PopupMessageCanvasScript.ShowPopup(LangScript.getString("SETTINGS__PURCHASE_RESTORED"));
        }
        else
        {
            PopupMessageCanvasScript.ShowPopup(LangScript.getString("SETTINGS__ERROR_PURCHASE_RESTORE"));
        }
    }

    public void OnLIkeUsOnFBButton()
    {
        Application.OpenURL(AppConfigurationScript.FACEBOOK_LIKE_URL);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__LIKE_US_FB);
    }

    public void OnGooglePlayGames()
    {
        // Toggles the sign-in state; the button text is refreshed later by OnSocialSigninComplete
        // when that event fires.
        if (Singleton<SocialServicesHelper>.Instance.IsAuthenticated())
        {
            Singleton<SocialServicesHelper>.Instance.SignOut();
        }
        else
        {
            Singleton<SocialServicesHelper>.Instance.SignIn(false);
        }
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__GOOGLE_PLAY_GAMES);
    }

    void OnSocialSigninComplete(object obj)
    {
        bool result = (bool)obj;
        Debug.Log("OnSocialSigninComplete: " + result);
        UpdateTexts(result);
    }

    public void OnGetMoreGames()
    {
        // The flag is consumed only when a close animation finishes, and OnSettingsClosePressed
        // starts one only if the panel is open.
        mShowMoreGamesAfterClose = true;
        OnSettingsClosePressed();
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__GET_MORE_GAMES);
    }

    public void OnAboutUs()
    {
        mShowAboutScreenAfterClose = true;
        OnSettingsClosePressed();
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__ABOUT_US);
    }

    public void OnAppInvite()
    {
        // Invites need the Facebook SDK to be initialized; otherwise a localized popup is shown
        // and no analytics event is sent.
        if (FB.IsInitialized)
        {
            Singleton<FBUtils>.Instance.InviteFriends();
            Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__INVITE_FRIENDS);
        }
        else
        {
            PopupMessageCanvasScript.ShowPopup(LangScript.getString("SETTINGS__FB_IS_NOT_INITIALIZED"));
        }
    }

    private void SendEmailToContactUs()
    {
        string emailAddress = AppConfigurationScript.CONTACT_US_EMAIL;
        string subject = MyEscapeURL("TheOfficeQuest game contact us");
        Application.OpenURL("mailto:" + emailAddress + "?subject=" + subject);
    }
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void OnRopeClick()
    {
        // Texts are refreshed before opening so that the sign-in label matches the current state.
        UpdateTexts(Singleton<SocialServicesHelper>.Instance.IsAuthenticated());
        OnSettingsOpen();
    }

    public void OnRopeDragStart()
    {
        // Drags are ignored while a timed move is running.
        if (mSettingsAnimationCurrentMoveTime == 0)
        {
            mMouseDragStartYPosition = Input.mousePosition.y;
            // Makes the dark background catch clicks, so taps do not reach the screen behind while
            // the panel is pulled.
            mSettingsBKPanel.raycastTarget = true;
            UpdateTexts(Singleton<SocialServicesHelper>.Instance.IsAuthenticated());
            // The first real pull records usedSettingsRope and saves it, so later Start calls skip
            // the first-run drop.
            if (Singleton<GameManager>.Instance.playerData != null && !Singleton<GameManager>.Instance.playerData.general.usedSettingsRope)
            {
                Singleton<GameManager>.Instance.playerData.general.usedSettingsRope = true;
                Singleton<GameManager>.Instance.SaveData();
	        }
        }
    }

    public void OnRopeDrag()
    {
        if (mSettingsAnimationCurrentMoveTime == 0)
        {
            //update settings png position
            float yMove = Input.mousePosition.y - mMouseDragStartYPosition;
            // For example, a layout Y of 710 and a drag 400 units downward give 310; results are
            // clamped between MIN_SETTINGS_Y and MAX_SETTINGS_Y.
            float newY = mOriginalYSettingsPosition + yMove;
            if (newY < MIN_SETTINGS_Y)
            {
                newY = MIN_SETTINGS_Y;
            }
            else if (newY > MAX_SETTINGS_Y)
            {
                newY = MAX_SETTINGS_Y;
            }
            mSettingsImageRT.anchoredPosition = new Vector2(mSettingsImageRT.anchoredPosition.x, newY);

            //update bk panel color
            float proportion = 1f - (mSettingsImageRT.anchoredPosition.y - MIN_SETTINGS_Y) / (MAX_SETTINGS_Y - MIN_SETTINGS_Y);
            mSettingsBKPanel.color = new Color(0, 0, 0, proportion * 0.75f);
        }
    }

    public void OnRopeDragEnd()
    {
        mSettingsAnimationStartPosition = mSettingsImageRT.anchoredPosition.y;

        // For example, releasing at 300 opens the panel over 300/1100 ≈ 0.27 s with a range of
        // 300, and releasing at 600 closes it over 110/1100 = 0.1 s with a range of -110.
        if (mSettingsImageRT.anchoredPosition.y < SETTING_OPEN_VALUE)
        {
            mSettingsAnimationTotalMoveTime = (mSettingsImageRT.anchoredPosition.y - MIN_SETTINGS_Y) / SETTINGS_CLOSE_SPEED;
            mSettingsAnimationFinalPosition = MIN_SETTINGS_Y;
        }
        else
        {
            mSettingsAnimationTotalMoveTime = ((MAX_SETTINGS_Y - mSettingsImageRT.anchoredPosition.y) / SETTINGS_CLOSE_SPEED);
            mSettingsAnimationFinalPosition = MAX_SETTINGS_Y;
        }
            
        mSettingsAnimationMoveRange = mSettingsAnimationStartPosition - mSettingsAnimationFinalPosition;
        mSettingsAnimationCurrentMoveTime = mSettingsAnimationTotalMoveTime;

        // Releasing exactly on the target gives a zero duration; a tiny non-zero duration still
        // lets Update run once to set SettingsAreOpen and keeps it from dividing by zero.
        if (mSettingsAnimationCurrentMoveTime == 0)
        {
            mSettingsAnimationTotalMoveTime = mSettingsAnimationCurrentMoveTime = 0.00001f;
        }
    }

    public void OnSettingsClosePressed()
    {
        // SettingsAreOpen stays true until a close finishes, so a second press during a close
        // restarts the move from the current Y.
        if (SettingsAreOpen)
        {
            mSettingsAnimationStartPosition = mSettingsImageRT.anchoredPosition.y;
            mSettingsAnimationTotalMoveTime = ((MAX_SETTINGS_Y - mSettingsImageRT.anchoredPosition.y) / SETTINGS_CLOSE_SPEED);
            mSettingsAnimationFinalPosition = MAX_SETTINGS_Y;
            mSettingsAnimationMoveRange = mSettingsAnimationStartPosition - mSettingsAnimationFinalPosition;
            mSettingsAnimationCurrentMoveTime = mSettingsAnimationTotalMoveTime;
        }
    }

    private void OnSettingsOpen()
    {
        // Sets up the same move as a close but toward MIN_SETTINGS_Y; Update also calls it to
        // reopen the panel showing the games list.
        if (!SettingsAreOpen)
        {
            mSettingsAnimationStartPosition = mSettingsImageRT.anchoredPosition.y;
            mSettingsAnimationTotalMoveTime = (mSettingsImageRT.anchoredPosition.y - MIN_SETTINGS_Y) / SETTINGS_CLOSE_SPEED;
            mSettingsAnimationFinalPosition = MIN_SETTINGS_Y;
            mSettingsAnimationMoveRange = mSettingsAnimationStartPosition - mSettingsAnimationFinalPosition;
            mSettingsAnimationCurrentMoveTime = mSettingsAnimationTotalMoveTime;
        }
    }

    public void OnUIMoreGames1Pressed()
    {
        OnMoreGamesHelper(0);
    }

    public void OnUIMoreGames2Pressed()
    {
        OnMoreGamesHelper(1);
    }

    public void OnUIMoreGames3Pressed()
    {
        OnMoreGamesHelper(2);
    }

    public void OnUIMoreGames4Pressed()
    {
        OnMoreGamesHelper(3);
    }

    public void OnUIMoreGames5Pressed()
    {
        OnMoreGamesHelper(4);
    }

    public void OnUIMoreGames6Pressed()
    {
        OnMoreGamesHelper(5);
    }

    private void OnMoreGamesHelper(int gameIndex)
    {
        // For example, OnUIMoreGames3Pressed passes 2, which logs the suffix 3 and opens
        // MORE_GAMES_LINKS[2].
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__MORE_GAMES + (gameIndex + 1).ToString()); //+1 cause we dont wanna start from zero
        Application.OpenURL(Constants.MORE_GAMES_LINKS[gameIndex]);
    }
}
