/*
 * Shows a localized yes/no popup about starting a new game and reports the answer. ShowPopup
 * instantiates the prefab, and Start hides it, flags it open and schedules ShowMe to show it half
 * a second later. Yes, No and Escape record the choice and start the hide animation. Half a second
 * later DestroyMe clears the flag, destroys the object and fires the event that carries the
 * choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGameQuestionScript : PopupBaseScript
{
	bool mYesResultSelected;

	// Use this for initialization
	void Start () 
	{
		// localize labels
		GeneralUtilsScript.ReplaceLocalizedText ("NewGameQText", LangScript.getString("NEW_GAME_QUESTION_TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText ("NewGameYesText", LangScript.getString("NEW_GAME_QUESTION_YES"));
		GeneralUtilsScript.ReplaceLocalizedText ("NewGameNoText", LangScript.getString("NEW_GAME_QUESTION_NO"));

		// ShowMe, scheduled just below, makes the popup visible again after 0.5 s.
		gameObject.SetActive(false);
		Invoke("ShowMe", 0.5f);
		
		Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
		// ClosePopup reports the time since this moment, truncated by the long cast, so 3.8 s is
		// sent as 3.
		mPopupStartTime = Time.time;

		Singleton<GameManager>.Instance.popupsManager.NewGameQuestionPopupOpen = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Android Back/Escape check
		if(Input.GetKeyDown(KeyCode.Escape))	
			ClosePopup();
	}

	/// <summary>
	/// Shows dialog
	/// </summary>
	private void ShowMe()
	{
		gameObject.SetActive(true);
		GetComponent<Animator>().Play ("NewGameQuestionShowAnimation");
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
	}

	/// <summary>
	/// Closes the popup.
	/// </summary>
	private void ClosePopup() 
	{
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
		GetComponent<Animator>().Play ("NewGameQuestionHideAnimation");
		// The 0.5 s delay gives the hide animation time to play; listeners hear the answer only
		// after it.
		Invoke("DestroyMe", 0.5f);
		// Report session over
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name,(long)(Time.time-mPopupStartTime));
	}
	public static void ShowPopup(){
		Instantiate(Resources.Load("NewGameQuestionCanvas", typeof(GameObject)));
	}
	
	private void DestroyMe()
	{
		Singleton<GameManager>.Instance.popupsManager.NewGameQuestionPopupOpen = false;
		GameObject.Destroy( this.gameObject );
		// Destroy only removes the object at the end of the frame, so this line still runs after
		// it.
		Singleton<EventManagerScript>.Instance.TriggerEvent("event_newGameQuestion", mYesResultSelected);

	}
	
	public void UIOnYesPressed() 
	{ 
		mYesResultSelected = true;
		ClosePopup (); 
	}
	public void UIOnNoPressed() 
	{ 
		mYesResultSelected = false;
		ClosePopup (); 
	}
	
}
