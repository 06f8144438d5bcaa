/*
 * Runs an end-of-content popup that collects an email address for updates. Start localizes the
 * texts, caches the widgets, keeps Send disabled until the regex accepts the typed address, hides
 * the popup and shows it with a pop-in half a second later. Sending shows a spinner, starts the
 * server coroutine and waits for a bool result event, which swaps the email line for a result line
 * with Try Again or Main Menu. Main Menu plays the pop-out, destroys the popup and returns to the
 * main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class ToBeCountinuedCanvasScript : PopupBaseScript
{
    private Text mEmailText;
    private Button mSendButton;
    private GameObject mSpinnerContainerImage;
    private Image mSpinnerImage;
    private GameObject mSentResultLine;
    private GameObject mSentResultButtons;
    private GameObject mEmailLine;
    private GameObject mTryAgainButton;
    private InputField mEmailInputField;
    private Image mResultImage;
    private Text mEmailSentResultText;
    private bool mEmailSent = false;
    void Start()
    {
        GeneralUtilsScript.ReplaceLocalizedText("ToBeContinuedText", LangScript.getString("TO_BE_CONTINUE__TEXT"));
        GeneralUtilsScript.ReplaceLocalizedText("GetEmailUpdateText", LangScript.getString("TO_BE_CONTINUE__GET_UPDATES"));
        GeneralUtilsScript.ReplaceLocalizedText("SendButtonText", LangScript.getString("TO_BE_CONTINUE__SEND"));
        GeneralUtilsScript.ReplaceLocalizedText("TryAgainButtonText", LangScript.getString("TO_BE_CONTINUE__TRY_AGAIN"));
        GeneralUtilsScript.ReplaceLocalizedText("MainMenuButtonText", LangScript.getString("TO_BE_CONTINUE__MAIN_MENU"));

        mEmailText = GameObject.Find("EmailText").GetComponent<Text>();
        mSendButton = GameObject.Find("SendButton").GetComponent<Button>();
        // Starts disabled; only OnEmailInputValueChange and OnTryAgainButtonPressed enable it
        // again.
        mSendButton.interactable = false;
        mSpinnerContainerImage = GameObject.Find("SpinnerContainerImage");
        mSpinnerImage = GameObject.Find("SpinnerImage").GetComponent<Image>();
        mSpinnerImage.enabled = false;
        mEmailInputField = GameObject.Find("EmailInputField").GetComponent<InputField>();
        mEmailInputField.onValueChanged.AddListener(delegate { OnEmailInputValueChange(); });
        mSendButton.onClick.AddListener(OnSendEmail);
        mTryAgainButton = GameObject.Find("TryAgainButton");
        mSentResultLine = GameObject.Find("SentResultLine");
        mResultImage = mSentResultLine.GetComponentInChildren<Image>();
        mEmailSentResultText = mSentResultLine.GetComponentInChildren<Text>();
        mSentResultLine.SetActive(false);
        mSentResultButtons = GameObject.Find("SentResultButtons");
        mSentResultButtons.SetActive(false);
        mEmailLine = GameObject.Find("EmailLine");

        gameObject.SetActive(false);
        Invoke("ShowMe", 0.5f);

        Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
        mPopupStartTime = Time.time;
        // Set here and cleared in DestroyMe, so the flag stays true through the pop-out delay.
        Singleton<GameManager>.Instance.popupsManager.ToBeContinuesPopupOpen = true;
    }


    void ShowMe()
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("ToBeContinuesPopInAnimation");
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
    }

    void ClosePopup()
    {
        GetComponent<Animator>().Play("ToBeContinuesPopOutAnimation");
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
        // The 0.5 s delay lets the pop-out animation play before DestroyMe removes the object.
        Invoke("DestroyMe", 0.5f);
        // The duration is truncated to whole seconds, so a popup open for 12.8 s reports 12.
        Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));
    }

    void DestroyMe()
    {
        Singleton<GameManager>.Instance.popupsManager.ToBeContinuesPopupOpen = false;
        Destroy(gameObject);
        Singleton<ScreensManager>.Instance.GoToMainMenu();
    }

    void Update()
    {
        if (mSpinnerImage.enabled)
            mSpinnerImage.transform.Rotate(Vector3.forward, 100f * Time.deltaTime);
    }

    void OnEmailInputValueChange()
    {
        mSendButton.interactable = EmailIsValid(mEmailInputField.text);
    }

    void OnSendEmail()
    {
        mSpinnerImage.enabled = true;
        // Send stays disabled until Try Again, so only one send is in flight at a time.
        mSendButton.interactable = false;
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name, AnalyticsUtils.BUTTON__SEND_EMAIL);
        // Subscribes before the coroutine starts so a fast result is not missed; the handler
        // unsubscribes after the first result.
        Singleton<EventManagerScript>.Instance.StartListening("event__serverTransactionFinished", OnServerEmailSentResult);
        StartCoroutine(Singleton<ServerUtilsScript>.Instance.SendEmailAddressToServer(mEmailInputField.text));
    }

    void OnServerEmailSentResult(object obj)
    {
        Singleton<EventManagerScript>.Instance.StopListening("event__serverTransactionFinished", OnServerEmailSentResult);
        mEmailSent = (bool)obj;
        mSentResultLine.SetActive(true);
        mSentResultButtons.SetActive(true);
        mSpinnerImage.enabled = false;
        mEmailLine.SetActive(false);

        if (mEmailSent)
        {
            mEmailSentResultText.text = LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT");
            // Only a failed send keeps Try Again visible.
            mTryAgainButton.SetActive(false);
            mResultImage.sprite = Resources.Load<Sprite>("X_Y_0001");
        }
        else
        {
            mEmailSentResultText.text = LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT_FAIL");
            mResultImage.sprite = Resources.Load<Sprite>("X_Y_0002");
        }
    }

    public void OnMainMenuButonPressed()
    {
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        ClosePopup();
    }

    public void OnTryAgainButtonPressed()
    {
        Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
        mSentResultLine.SetActive(false);
        mSentResultButtons.SetActive(false);
        // The address could not be edited while the email line was hidden, so Send is enabled
        // again without revalidating.
        mSendButton.interactable = true;
        mEmailLine.SetActive(true);
    }

    /// <summary>
    /// Built once when the class loads and shared by every instance.
    /// </summary>
    private static Regex ValidEmailRegex = CreateValidEmailRegex();

    private static Regex CreateValidEmailRegex()
    {
        string validEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
            + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(validEmailPattern, RegexOptions.IgnoreCase);
    }

    private bool EmailIsValid(string emailAddress)
    {
        bool isValid = ValidEmailRegex.IsMatch(emailAddress);
        Debug.Log("Is valid: " + emailAddress + ", " + isValid);
        return isValid;
    }
}
