/*
 * Runs the privacy-policy consent popup. Start localizes the texts, marks the popup open and shows
 * it one second later with a pop-in animation. The privacy-policy and license buttons open URLs
 * from AppConfigurationScript without closing the popup. Agree clears the open flag, plays the
 * pop-out animation, fires "event_privacyPopupClosed" at once and destroys the object one second
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public class PricavyPolicyScript : PopupBaseScript
{
    // Use this for initialization
    void Start ()
    {
        GeneralUtilsScript.ReplaceLocalizedText("PrivacyPolicyText", LangScript.getString("PRIVACY_POLICY__TEXT"));
        GeneralUtilsScript.ReplaceLocalizedText("AgreeButtonText", LangScript.getString("PRIVACY_POLICY__AGREE"));

        GeneralUtilsScript.ReplaceLocalizedText("PrivacyPolicyButtonText", LangScript.getString("PRIVACY_POLICY__PRIVACY_BUTTON"));
        GeneralUtilsScript.ReplaceLocalizedText("LicenseAgreementButtonText", LangScript.getString("PRIVACY_POLICY__LICENSE_BUTTON"));

        gameObject.SetActive(false);

        // The one-second delay is counted in scaled time, like every Invoke in these popups.
        Invoke("ShowMe", 1);
        AnalyticsUtils.Instance.SendScreenEvent(gameObject.name);
        mPopupStartTime = Time.time;
        GameManager.Instance.popupsManager.PrivacyPolicyPopupOpen = true;
    }

    public void OnUIAcceptButtonPressed()
    {
        // The flag is cleared and the event fired immediately rather than in DestroyMe, so
        // listeners react while the popup is still animating out.
        GameManager.Instance.popupsManager.PrivacyPolicyPopupOpen = false;
        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);

        var animator = GetComponent<Animator>();
        animator.Play("PrivacyPolicyCanvasPopIOutAnimation");

        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);

        Invoke("DestroyMe", 1);
        AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__AGREE);
        // The time since Start is truncated to whole seconds, and it includes the one-second delay
        // before the popup appeared.
        AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));

        EventManagerScript.Instance.TriggerEvent("event_privacyPopupClosed", null);
    }

    void ShowMe()
    {
        gameObject.SetActive(true);

        var animator = GetComponent<Animator>();
        animator.Play("PrivacyPolicyCanvasPopInAnimation");

        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }

    public void OnUILicenseAgreementButtonPressed()
    {
        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__LICENSE_AGREEMENT);
        // The popup stays open, so the player can return and still agree.
        Application.OpenURL(AppConfigurationScript.LICENCE_AGREEMENT_URL);
    }

    public void OnUIPrivayPolicyButtonPressed()
    {
        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__PRIVACY_POLICY);
        Application.OpenURL(AppConfigurationScript.PRIVACY_POLICY_UTL);
    }
}
