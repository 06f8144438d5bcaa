/*
 * Runs an in-game pause panel and two hint buttons, binocular and picture, and keeps them alive
 * across scene loads. Start finds the UI objects by name and fills in localized labels, hint
 * counts and the sound state. Update handles the Escape key and fades the hint icons. Each path
 * that covers the screen with another popup (pause, hint purchase, picture hint) first copies the
 * current button visibility into the mNeedToReturn flags and hides the buttons; the matching close
 * path restores them. Hint counts live in GameManager's player data and are saved as soon as they
 * change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenuScript : MonoBehaviour
{
    public enum HintTypeEnum
    {
        Binocular,
        Picture
    }

    /// <summary>
    /// Which hint type opened the purchase popup; OnBuyPanelClosed reads it to decide which count a
    /// watched video increases.
    /// </summary>
    private HintTypeEnum mHintType;

    private GameObject mPausePanel;
    private Text mSoundText;
    private Image mSoundImage;
    private GameObject mPausePressImage;
    private Sprite mSoundOnSprite;
    private Sprite mSoundOffSprite;

    private Text mBHintText;
    private Text mPicHintText;
    private Image mPicHintImage;
    private Image mBHintImage;

    private String mSoundOnText;
    private String mSoundOffText;

    /// <summary>
    /// Whether each hint button can be used; a press does nothing while its flag is false, and
    /// Update fades the icon toward full opacity when true and toward half opacity when false.
    /// </summary>
    private bool mPicHintActivated = false;
    private bool mBHintActivated = false;

    private Vector2 mOriginalPicHintPosition;
    private Vector2 mOriginalBHintPosition;

    /// <summary>
    /// Requested button visibility; it is stored even before Start, so a ShowHintButtons call that
    /// arrives early still takes effect when Start applies these flags.
    /// </summary>
    private bool mHintBButtonVisible = false;
    private bool mHintPicButtonVisible = false;

    /// <summary>
    /// Seconds left in each icon's fade; set to HINT_ICONS_SHOW_TIME whenever activation changes,
    /// and counted down to 0 in Update.
    /// </summary>
    private float mPicHintTimer = 0;
    private float mBHintTimer = 0;

    /// <summary>
    /// Visibility to restore once a covering popup closes, captured just before the buttons are
    /// hidden.
    /// </summary>
    private bool mNeedToReturnBHintButton = false;
    private bool mNeedToReturnPicHintButton = false;

    /// <summary>
    /// Holds a PauseButtonEnabled request made before Start has found the pause image; Start
    /// applies it.
    /// </summary>
    private bool mPauseImageInitialStateEnabled;

    private Animator mAnimator;

    private void Awake()
    {
        // Keeps this object across scene loads, so the hint and pause state outlive a scene
        // change.
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start ()
    {
        // Cached so OnSoundPressed can switch the label without looking the strings up again.
        mSoundOnText = LangScript.getString("PAUSE_MENU__SOUND_ON");
        mSoundOffText = LangScript.getString("PAUSE_MENU__SOUND_OFF");

        GeneralUtilsScript.ReplaceLocalizedText("MenuText", LangScript.getString("PAUSE_MENU__MAIN_MENU"));
        GeneralUtilsScript.ReplaceLocalizedText("ProgressNotSavedText", LangScript.getString("PAUSE_MENU__SOME_CHANGES_MAY_NOT_BE_SAVED"));
        GeneralUtilsScript.ReplaceLocalizedText("ContinueText", LangScript.getString("PAUSE_MENU__CONTINUE"));
        GeneralUtilsScript.ReplaceLocalizedText("HintReminderText", LangScript.getString("PAUSE_MENU__DONT_FORGET_HINTS"));

        mAnimator = GetComponent<Animator>();

        // GameObject.Find only returns active objects, so every object looked up here must be
        // active when Start runs, or GetComponent is called on null.
        mBHintText = GameObject.Find("BHintText").GetComponent<Text>();
        mPicHintText = GameObject.Find("PicHintText").GetComponent<Text>();
        mPausePressImage = GameObject.Find("PausePressImage");

        // Applies any state that PauseButtonEnabled buffered before this point.
        mPausePressImage.SetActive(mPauseImageInitialStateEnabled);

        mBHintText.text = GameManager.Instance.playerData.payment.bHintCount.ToString();
        mPicHintText.text = GameManager.Instance.playerData.payment.picHintCount.ToString();

        mBHintImage = GameObject.Find("BHintImage").GetComponent<Image>();
        mPicHintImage = GameObject.Find("PicHintImage").GetComponent<Image>();

        mOriginalPicHintPosition = (mPicHintImage.gameObject.transform as RectTransform).anchoredPosition;
        mOriginalBHintPosition = (mBHintImage.gameObject.transform as RectTransform).anchoredPosition;

        mBHintImage.enabled = mHintBButtonVisible;
        mBHintText.enabled = mHintBButtonVisible;
        mPicHintImage.enabled = mHintPicButtonVisible;
        mPicHintText.enabled = mHintPicButtonVisible;

        mSoundOnSprite = Resources.Load<Sprite>("sound_on");
        mSoundOffSprite = Resources.Load<Sprite>("sound_off");

        mPausePanel = GameObject.Find("PausePanel");
        mSoundText = GameObject.Find("SoundText").GetComponent<Text>();
        mSoundImage = GameObject.Find("SoundImage").GetComponent<Image>();

        mSoundText.text = GameManager.Instance.playerData.general.mSoundsEnabled ? mSoundOnText : mSoundOffText;
        mSoundImage.sprite = GameManager.Instance.playerData.general.mSoundsEnabled ? mSoundOnSprite : mSoundOffSprite;
        // The panel has to be active for the Find above to locate it, so it is hidden only after
        // the lookup.
        mPausePanel.SetActive(false);

        // Runs the same visibility logic that later calls use, with the flags that may have been
        // set before Start.
        ShowHintButtons(mHintBButtonVisible, mHintPicButtonVisible);
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // Escape toggles pause in every scene except "Scene1": it closes an open pause panel, and
	    // it opens one only when no hint-purchase, picture-hint, rate-us or to-be-continued popup
	    // is open.
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
            if(SceneManager.GetActiveScene().name != "Scene1")
	        {
                if (GameManager.Instance.popupsManager.PausePopupOpen)
                {
                    OnContinuePressed();
                }
                else
                {
                    if(!(GameManager.Instance.popupsManager.HintBuyPopupOpen ||
                        GameManager.Instance.popupsManager.PictureHintPopupOpen ||
                        GameManager.Instance.popupsManager.RateUsPopupOpen ||
                        GameManager.Instance.popupsManager.ToBeContinuesPopupOpen))
                    {
                        OnPuasePressed();
                    }
                }
            }
        }

        // Time.deltaTime is scaled, so this fade freezes while the pause panel holds
        // Time.timeScale at 0.
        if (mBHintTimer > 0)
        {
            mBHintTimer -= Time.deltaTime;
            if (mBHintTimer <= 0)
            {
                mBHintTimer = 0;
            }
            // x falls from 1 to 0 over the fade. Activated alpha goes from 0.5 to 1 and
            // deactivated alpha from 1 to 0.5; for example, a show time of 1 s with 0.25 s left
            // gives x = 0.25 and an activated alpha of 1 - 0.125 = 0.875.
            float x = mBHintTimer/AppConfigurationScript.HINT_ICONS_SHOW_TIME;
            if (mBHintActivated)
            {
                mBHintImage.color = new Color(mBHintImage.color.r, mBHintImage.color.g, mBHintImage.color.b, 1.0f - x/2);
                mBHintText.color = new Color(mBHintText.color.r, mBHintText.color.g, mBHintText.color.b, 1.0f - x/2);
            }
            else
            {
                mBHintImage.color = new Color(mBHintImage.color.r, mBHintImage.color.g, mBHintImage.color.b, 0.5f + x/2);
                mBHintText.color = new Color(mBHintText.color.r, mBHintText.color.g, mBHintText.color.b, 0.5f + x/2);
            }
        }

        if (mPicHintTimer > 0)
        {
            mPicHintTimer -= Time.deltaTime;
            if (mPicHintTimer <= 0)
            {
                mPicHintTimer = 0;
            }
            // Same fade as the binocular icon, driven by the picture hint's own timer and flag.
            float x = mPicHintTimer/AppConfigurationScript.HINT_ICONS_SHOW_TIME;
            if (mPicHintActivated)
            {
                mPicHintImage.color = new Color(mPicHintImage.color.r, mPicHintImage.color.g, mPicHintImage.color.b, 1.0f - x/2);
                mPicHintText.color = new Color(mPicHintText.color.r, mPicHintText.color.g, mPicHintText.color.b, 1.0f - x/2);
            }
            else
            {
                mPicHintImage.color = new Color(mPicHintImage.color.r, mPicHintImage.color.g, mPicHintImage.color.b, 0.5f + x/2);
                mPicHintText.color = new Color(mPicHintText.color.r, mPicHintText.color.g, mPicHintText.color.b, 0.5f + x/2);
            }
        }
    }

    /// <summary>
    /// Saves the current visibility before hiding the buttons so OnContinuePressed can restore it.
    /// Setting timeScale to 0 halts scaled time for the whole game until Continue or Menu resets it
    /// to 1.
    /// </summary>
    public void OnPuasePressed()
    {
        mNeedToReturnBHintButton = mHintBButtonVisible;
        mNeedToReturnPicHintButton = mHintPicButtonVisible;

        ShowHintButtons(false, false);
        GameManager.Instance.popupsManager.PausePopupOpen = true;

        mPausePanel.SetActive(true);
        AudioManager.Instance.PauseAllSounds();

        Time.timeScale = 0;
    }

    /// <summary>
    /// The new setting is saved at once. Turning sound off pauses every sound and stops the music;
    /// turning it on resumes only the background music.
    /// </summary>
    public void OnSoundPressed()
    {
        GameManager.Instance.playerData.general.mSoundsEnabled = !GameManager.Instance.playerData.general.mSoundsEnabled;
        GameManager.Instance.SaveData();

        if (!GameManager.Instance.playerData.general.mSoundsEnabled)
        {
            AudioManager.Instance.PauseAllSounds();
            AudioManager.Instance.StopBackgroundMusic();
        }
        else
        {
            AudioManager.Instance.ContinueBackgroundMusicScreen();
        }

        mSoundText.text = GameManager.Instance.playerData.general.mSoundsEnabled ? mSoundOnText : mSoundOffText;
        mSoundImage.sprite = GameManager.Instance.playerData.general.mSoundsEnabled ? mSoundOnSprite : mSoundOffSprite;
    }

    /// <summary>
    /// Time scale is global, so it must be reset to 1 here or the main menu would open frozen. The
    /// hint buttons are not restored on this path.
    /// </summary>
    public void OnMenuPressed()
    {
        GameManager.Instance.popupsManager.PausePopupOpen = false;
        Time.timeScale = 1;
        mPausePanel.SetActive(false);
        ScreensManager.Instance.GoToMainMenu();
    }

    /// <summary>
    /// Undoes OnPuasePressed in reverse: it clears the flag, restores time and sounds, and shows
    /// the hint buttons that were visible before the pause.
    /// </summary>
    public void OnContinuePressed()
    {
        GameManager.Instance.popupsManager.PausePopupOpen = false;
        Time.timeScale = 1;
        mPausePanel.SetActive(false);

        AudioManager.Instance.ContinueAllSounds();

        ShowHintButtons(mNeedToReturnBHintButton, mNeedToReturnPicHintButton);
    }

    public void ShowHintsReminder()
    {
        // Plays the state on animator layer 5 from normalized time 0, so each call restarts the
        // reminder from its beginning.
        mAnimator.Play("HintsReminderShow", 5, 0);
    }

    /// <summary>
    /// Ignored while the picture hint is inactive. With at least one hint left it spends one,
    /// saves, updates the label and hands off to ScreensManager; with none left it opens the
    /// purchase popup instead.
    /// </summary>
    public void OnPicHintPressed()
    {
        if (mPicHintActivated)
        {
            AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON_PIC_HINT);

            if (GameManager.Instance.playerData.payment.picHintCount > 0)
            {
                GameManager.Instance.playerData.payment.picHintCount--;
                Debug.Log("Player used one b hint, total left: " + GameManager.Instance.playerData.payment.picHintCount);
                GameManager.Instance.SaveData();
                mPicHintText.text = GameManager.Instance.playerData.payment.picHintCount.ToString();

                ScreensManager.Instance.OnPicHintPressed();
            }
            else
            {
                // Purchase path: records the hint type, hides the pause image and the buttons, and
                // subscribes before opening the popup so its close event reaches OnBuyPanelClosed.
                mHintType = HintTypeEnum.Picture;
                mPausePressImage.SetActive(false);
                mNeedToReturnBHintButton = mHintBButtonVisible;
                mNeedToReturnPicHintButton = mHintPicButtonVisible;

                ShowHintButtons(false, false);
                EventManagerScript.Instance.StartListening("event__buyPanelClosed", OnBuyPanelClosed);
                HintsBuyCanvasScript.ShowPopup(mHintType);
            }
        }
    }

    /// <summary>
    /// Before Start, mPicHintText is still null and the call has no effect. The timer restarts only
    /// on a real change, so repeating the current state leaves any running fade untouched.
    /// </summary>
    public void SetPicHintActive(bool isActive)
    {
        if (mPicHintText != null)
        {
            mPicHintText.text = GameManager.Instance.playerData.payment.picHintCount.ToString();

            if (isActive && !mPicHintActivated)
            {
                mPicHintActivated = true;
                mPicHintTimer = AppConfigurationScript.HINT_ICONS_SHOW_TIME;
            }
            else if (!isActive && mPicHintActivated)
            {
                mPicHintActivated = false;
                mPicHintTimer = AppConfigurationScript.HINT_ICONS_SHOW_TIME;
            }
        }
    }

    /// <summary>
    /// Subscribes before the popup is created, then hides the buttons; OnPictureHintPopupClosed
    /// restores them.
    /// </summary>
    public void ShowPicHint(string screenName, int picHintIndex)
    {
        EventManagerScript.Instance.StartListening("event__pictureHintPopupClosed", OnPictureHintPopupClosed);
        mNeedToReturnBHintButton = mHintBButtonVisible;
        mNeedToReturnPicHintButton = mHintPicButtonVisible;
        ShowHintButtons(false, false);
        PictureHintCanvasScript.ShowPopup(picHintIndex);
    }

    private void OnPictureHintPopupClosed(object obj)
    {
        // Unsubscribes first so the handler runs only once for each popup shown.
        EventManagerScript.Instance.StopListening("event__pictureHintPopupClosed", OnPictureHintPopupClosed);
        ShowHintButtons(mNeedToReturnBHintButton, mNeedToReturnPicHintButton);
    }

    /// <summary>
    /// The flags are always stored. The UI is touched only after Start, and checking one image is
    /// enough because Start assigns all four components before it calls this method.
    /// </summary>
    public void ShowHintButtons(bool bShowBHint, bool bShowPicHint)
    {
        mHintBButtonVisible = bShowBHint;
        mHintPicButtonVisible = bShowPicHint;

        if (mBHintImage != null)
        {
            mBHintImage.enabled = mHintBButtonVisible;
            mBHintText.enabled = mHintBButtonVisible;

            mPicHintImage.enabled = mHintPicButtonVisible;
            mPicHintText.enabled = mHintPicButtonVisible;
        }
    }

    /// <summary>
    /// Restarts the notice animation on layer 4 for the picture hint and on layer 3 for the
    /// binocular hint, but only for buttons that are active.
    /// </summary>
    public void BlinkHints()
    {
        if (mPicHintActivated)
        {
            mAnimator.Play("HintPicNoticeAnimation", 4, 0);
        }
        if (mBHintActivated)
        {
            mAnimator.Play("HintBNoticeAnimation", 3, 0);
        }
    }

    /// <summary>
    /// Mirrors OnPicHintPressed for the binocular count: it spends one hint when available, and
    /// otherwise opens the purchase popup with the type set to Binocular.
    /// </summary>
    public void OnBinocularHintPressed()
    {
        if (mBHintActivated)
        {
            AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON_B_HINT);
            if (GameManager.Instance.playerData.payment.bHintCount > 0)
            {
                GameManager.Instance.playerData.payment.bHintCount--;
                Debug.Log("Player used one b hint, total left: " + GameManager.Instance.playerData.payment.bHintCount);
                GameManager.Instance.SaveData();
                mBHintText.text = GameManager.Instance.playerData.payment.bHintCount.ToString();

                ScreensManager.Instance.ShowBinocularHint();
            }
            else
            {
                mHintType = HintTypeEnum.Binocular;
                mPausePressImage.SetActive(false);
                mNeedToReturnBHintButton = mHintBButtonVisible;
                mNeedToReturnPicHintButton = mHintPicButtonVisible;

                ShowHintButtons(false, false);
                EventManagerScript.Instance.StartListening("event__buyPanelClosed", OnBuyPanelClosed);
                HintsBuyCanvasScript.ShowPopup(mHintType);
            }
        }
    }

    /// <summary>
    /// Same rules as SetPicHintActive: ignored before Start, and the fade restarts only when the
    /// state actually flips.
    /// </summary>
    public void SetBinocularHintActive(bool isActive)
    {
        if (mBHintText != null)
        {
            mBHintText.text = GameManager.Instance.playerData.payment.bHintCount.ToString();

            if (isActive && !mBHintActivated)
            {
                mBHintActivated = true;
                mBHintTimer = AppConfigurationScript.HINT_ICONS_SHOW_TIME;
            }
            else if (!isActive && mBHintActivated)
            {
                mBHintActivated = false;
                mBHintTimer = AppConfigurationScript.HINT_ICONS_SHOW_TIME;
            }
        }
    }

    /// <summary>
    /// Before Start has found the pause image, the request is stored and applied there.
    /// </summary>
    public void PauseButtonEnabled(bool bEnabled)
    {
        if (mPausePressImage != null)
        {
            mPausePressImage.SetActive(bEnabled);
        }
        else
        {
            mPauseImageInitialStateEnabled = bEnabled;
        }
    }

    /// <summary>
    /// obj must be a HintsBuyCanvasScript.CloseResultEnum; the cast throws on anything else. A
    /// watched video adds exactly one hint of the type that opened the popup.
    /// </summary>
    private void OnBuyPanelClosed(object obj)
    {
        // The handler removes itself so a later purchase popup does not call it twice. The pause
        // image and buttons are restored whatever the close result.
        EventManagerScript.Instance.StopListening("event__buyPanelClosed", OnBuyPanelClosed);
        mPausePressImage.SetActive(true);
        ShowHintButtons(mNeedToReturnBHintButton, mNeedToReturnPicHintButton);

        HintsBuyCanvasScript.CloseResultEnum closeResult = (HintsBuyCanvasScript.CloseResultEnum)obj;

        // A plain close re-reads both counts so the labels match the player data as it now stands.
        // Results other than JustClose and VideoWatched change nothing here.
        if (closeResult == HintsBuyCanvasScript.CloseResultEnum.JustClose)
        {
            mBHintText.text = GameManager.Instance.playerData.payment.bHintCount.ToString();
            mPicHintText.text = GameManager.Instance.playerData.payment.picHintCount.ToString();
        }
        else if (closeResult == HintsBuyCanvasScript.CloseResultEnum.VideoWatched)
        {
            // The extra hint goes to the type recorded when the popup was opened, and it is saved
            // immediately.
            if (mHintType == HintTypeEnum.Binocular)
            {
                GameManager.Instance.playerData.payment.bHintCount++;
                GameManager.Instance.SaveData();
                mBHintText.text = GameManager.Instance.playerData.payment.bHintCount.ToString();
            }
            else if (mHintType == HintTypeEnum.Picture)
            {
                GameManager.Instance.playerData.payment.picHintCount++;
                GameManager.Instance.SaveData();
                mPicHintText.text = GameManager.Instance.playerData.payment.picHintCount.ToString();
            }
        }
    }
}
