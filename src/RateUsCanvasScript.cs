/*
 * Runs a three-step rate-the-app popup. Step 1 asks yes or no; yes leads to step 3 (rate, ask
 * later, never again) and no leads to step 2 (contact support, no thanks).
 * ShowRateUsDialogIfNeeded instantiates the prefab unless rateUs.doNotShowAgain is set, and Start
 * localizes the texts and reveals the popup a second later. Every button that closes the popup
 * goes through ClosePopup, which animates out and schedules DestroyMe; DestroyMe clears the
 * RateUsPopupOpen flag that Start set.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsCanvasScript : PopupBaseScript {

    /// <summary>
    /// Step panels found by name in Start; the button handlers switch which one is active, and
    /// ClosePopup reads mStep3 to choose its animation.
    /// </summary>
    GameObject mStep1;
    GameObject mStep2;
    GameObject mStep3;

    void Start()
    {
		GeneralUtilsScript.ReplaceLocalizedText("Step1Text", LangScript.getString("RATE_US__STEP1_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("YesButtonText", LangScript.getString("RATE_US__YES_BUTTON_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("NoButtonText", LangScript.getString("RATE_US__NO_BUTTON_TEXT"));

		GeneralUtilsScript.ReplaceLocalizedText("Step2Text", LangScript.getString("RATE_US__STEP2_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("ContactUsButtonText", LangScript.getString("RATE_US__CONTACT_US_BUTTON_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("NoThanksButtonText", LangScript.getString("RATE_US__NO_THANKS_BUTTON_TEXT"));

		GeneralUtilsScript.ReplaceLocalizedText("Step3aText", LangScript.getString("RATE_US__STEP3A_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("Step3bText", LangScript.getString("RATE_US__STEP3B_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("RateUsButtonText", LangScript.getString("RATE_US__RATE_US_BUTTON_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("AskMeLaterButtonText", LangScript.getString("RATE_US__ASK_LATER_BUTTON_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("NeverAgainButtonText", LangScript.getString("RATE_US__NEVER_AGAIN_BUTTON_TEXT"));

		// GameObject.Find only returns active objects, so the panels are looked up before steps 2
		// and 3 and the popup itself are deactivated.
		mStep1 = GameObject.Find ("Step1Image");
		mStep2 = GameObject.Find ("Step2Image");
		mStep3 = GameObject.Find ("Step3Image");
		mStep2.SetActive (false);
		mStep3.SetActive (false);

		// The popup stays hidden until ShowMe runs one second later; mPopupStartTime is read by
		// ClosePopup to report how long the popup was open.
		gameObject.SetActive (false);
		Invoke ("ShowMe", 1f);

        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
		mPopupStartTime = Time.time;

		Singleton<GameManager>.Instance.popupsManager.RateUsPopupOpen = true;
    }

    void ShowMe () {
		gameObject.SetActive (true);
        GetComponent<Animator>().Play("RateUsCanvasPopinAnimation");
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
    }

    /// <summary>
    /// Plays PopOut2 while step 3 is showing and PopOut otherwise, then destroys a second later so
    /// the animation can finish. The timing sent is whole seconds truncated by the long cast, so
    /// 4.7 s sends 4.
    /// </summary>
    void ClosePopup () {
		if (mStep3.activeInHierarchy) {
			GetComponent<Animator>().Play("RateUsCanvasPopOut2Animation");
		} else {
			GetComponent<Animator>().Play("RateUsCanvasPopOutAnimation");
		}
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
        Invoke ("DestroyMe", 1f);

        Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));
    }

	/// <summary>
	/// Clearing RateUsPopupOpen here rather than in ClosePopup keeps the flag set until the pop-out
	/// has finished.
	/// </summary>
	void DestroyMe () {
		Singleton<GameManager>.Instance.popupsManager.RateUsPopupOpen = false;
		Destroy (gameObject);
		Singleton<EventManagerScript>.Instance.TriggerEvent ("event__wfruclose", null);
	}

	/// <summary>
	/// Returns true and creates the popup only when doNotShowAgain is false; otherwise returns
	/// false and creates nothing.
	/// </summary>
	public static bool ShowRateUsDialogIfNeeded()
	{
		bool ret = ! Singleton<GameManager>.Instance.playerData.rateUs.doNotShowAgain;
		if (ret) {
			Debug.Log ("Showing rate us box");
			GameObject.Instantiate (Resources.Load ("RateUsCanvas", typeof(GameObject)));
		} else {
			Debug.Log ("Not showing rate us box");
		}

		return ret;
	}
		
	public void OnYesButtonPressed()
	{
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__YES);

		mStep1.SetActive (false);
		mStep3.SetActive (true);
	}

	/// <summary>
	/// Declining sets doNotShowAgain and saves at once, so the popup is not offered again even if
	/// the player then closes step 2 with No Thanks.
	/// </summary>
	public void OnNoButtonPressed()
	{
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
		Singleton<GameManager>.Instance.playerData.rateUs.doNotShowAgain = true;
		Singleton<GameManager>.Instance.SaveData ();

		mStep1.SetActive (false);
		mStep2.SetActive (true);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__NO);
    }

	public void OnContactUsButtonPressed()
	{
		Singleton<AudioManager>.Instance.PlayGeneralSound (AudioManager.Sound_general_button_click);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__CONTACT_US);

        SendEmailToSupport ();
		ClosePopup ();
	}

	public void OnNoThanksButtonPressed()
	{
		Singleton<AudioManager>.Instance.PlayGeneralSound (AudioManager.Sound_general_button_click);
		ClosePopup ();
	}

	public void OnRateUsButtonPressed()
	{
		Singleton<AudioManager>.Instance.PlayGeneralSound (AudioManager.Sound_general_button_click);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__RATE_US);

        // ClosePopup runs while step 3 is still active, so it picks PopOut2; the flag is then
        // saved before the store page opens.
        ClosePopup ();
		Singleton<GameManager>.Instance.playerData.rateUs.doNotShowAgain = true;
		Singleton<GameManager>.Instance.SaveData ();
		string url = AppConfigurationScript.RATE_US_ANDROID_URL;
		Application.OpenURL(url);
	}
		
	/// <summary>
	/// Closes without changing doNotShowAgain, so the next ShowRateUsDialogIfNeeded call shows the
	/// popup again.
	/// </summary>
	public void OnAskMeLaterButtonPressed()
	{
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__ASK_LATER);

		ClosePopup ();
	}

	public void OnNeverAskAgainButtonPressed()
	{
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__NEVER_AGAIN);

		Singleton<GameManager>.Instance.playerData.rateUs.doNotShowAgain = true;
		Singleton<GameManager>.Instance.SaveData ();
		ClosePopup ();
	}

	private void SendEmailToSupport()
	{
		string email = AppConfigurationScript.SUPPOT_EMAIL;
		string subject = MyEscapeURL("TheOfficeQuest game feedback");
		Application.OpenURL("mailto:" + email + "?subject=" + subject);
	}

	string MyEscapeURL (string url)
	{
		return WWW.EscapeURL(url).Replace("+","%20");
	}
}
