/*
 * Asks the player to confirm quitting. Start localizes the texts, marks the popup open and shows
 * it after 0.5 s. Yes, No and Escape all close it through ClosePopup, which plays the hide
 * animation and schedules DestroyMe 0.5 s later. DestroyMe clears the flag and fires
 * "event__quitAfterClose" with mQuitAfterClose, so the listener decides whether to quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class RUSureQuitMessageCanvasScript : PopupBaseScript
{
    /// <summary>
    /// False by default, so closing with Escape reports the same result as No.
    /// </summary>
    private bool mQuitAfterClose = false;
	
	void Start ()
	{
        GeneralUtilsScript.ReplaceLocalizedText("RUSureText", LangScript.getString("RUSURE_MESSAGE__RUSURE"));
        GeneralUtilsScript.ReplaceLocalizedText("NoButtonText", LangScript.getString("RUSURE_MESSAGE__NO"));
        GeneralUtilsScript.ReplaceLocalizedText("YesButtonText", LangScript.getString("RUSURE_MESSAGE__YES"));

        gameObject.SetActive(false);

        Invoke("ShowMe", 0.5f);
        AnalyticsUtils.Instance.SendScreenEvent(gameObject.name);
        mPopupStartTime = Time.time;
        GameManager.Instance.popupsManager.RUSureExitPopupOpen = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClosePopup();
        }
    }

    static public void ShowPopup()
    {
        // The prefab is loaded and instantiated without keeping a reference; the instance's own
        // Start drives the rest.
        Instantiate(Resources.Load("RUSureQuitMessageCanvas", typeof(GameObject)));
    }

    private void ShowMe()
    {
        gameObject.SetActive(true);

        Animator animator = GetComponent<Animator>();
        animator.Play("RUSureQuitMessageShowAnimation");

        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
    }

    void ClosePopup()
    {
        var animator = GetComponent<Animator>();
        animator.Play("RUSureQuitMessageHideAnimation");

        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);

        Invoke("DestroyMe", 0.5f);
        // The timing is cast to whole seconds and measured from Start, so it includes the 0.5 s
        // delay before the popup appeared.
        AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));
    }

    void DestroyMe()
    {
        // The open flag stays set until here, so Back during the hide opens no second question.
        GameManager.Instance.popupsManager.RUSureExitPopupOpen = false;
        EventManagerScript.Instance.TriggerEvent("event__quitAfterClose", mQuitAfterClose);
        Destroy(gameObject);
    }

    public void OnUIYesButtonPressed()
    {
        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__YES);
        // Set before ClosePopup so that DestroyMe, running 0.5 s later, sends true with the event.
        mQuitAfterClose = true;
        ClosePopup();
    }

    public void OnUINoButtonPressed()
    {
        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        AnalyticsUtils.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__NO);
        // Set explicitly so the event carries false even if Yes had set the flag earlier.
        mQuitAfterClose = false;
        ClosePopup();
    }
}
