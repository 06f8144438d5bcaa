/*
 * Shows a timed upsell popup that offers the bundle returned by ABTestingUtils, runs a looping
 * picture slideshow with idle animations, and closes after a purchase result or a main-menu press.
 * Start fills the localized texts, hides the object and schedules ShowMe for half a second later.
 * When the pop-in animation ends, the blink and hand coroutines, the light layer and the first
 * slide start. Button presses and payment events set mCloseAction and call ClosePopup; the pop-out
 * animation then ends in DestroyMe, which acts on that choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BuyMoreContentCanvasScript : PopupBaseScript
{
	/// <summary>
	/// Highest slide number: slides load as pic1 through pic10, and OnChangeSlide wraps back to 1
	/// after this one.
	/// </summary>
	static int MAX_SLIDE_PIC_INDEX = 10;

	enum CloseActionEnum
	{
		PaymentSuccess,		
		GotoMainMenu
	}
	/// <summary>
	/// Set just before each ClosePopup call and read in DestroyMe once the pop-out animation ends,
	/// so every close path must assign it first.
	/// </summary>
	CloseActionEnum mCloseAction;
	/// <summary>
	/// True from the buy press until a payment result arrives; while it is true both buttons ignore
	/// presses, so neither a second purchase nor an early exit can start.
	/// </summary>
	bool mDuringPurchase;
	int mCurrentSlideIndex = 1;

	Image mSlideImage;
	Animator mAnimator;
	Coroutine mHandleBlinkCoroutine;
	Coroutine mHandleClickCoroutine;

	// Use this for initialization
	void Start ()
	{
		GeneralUtilsScript.ReplaceLocalizedText("BuyContentText",LangScript.getString("BUY_MORE_CONTENT__TEXT"));
		GeneralUtilsScript.ReplaceLocalizedText("BuYButtonText",Singleton<MyIAPManager>.Instance.GetItemLocalizedPrice(ABTestingUtils.GetPart2BundleAccordingToAB()));
		GeneralUtilsScript.ReplaceLocalizedText("GoToMainMenuButtonText",LangScript.getString("BUY_MORE_CONTENT__MAIN_MENU"));

		mSlideImage =  GameObject.Find("PicImage").GetComponent<Image>();
		mSlideImage.enabled = false;

		mAnimator = GetComponent<Animator>();

		// The popup starts hidden; ShowMe activates it again and plays the pop-in after the 0.5 s
		// delay.
		gameObject.SetActive(false);
		Invoke("ShowMe",0.5f);

		Singleton<AnalyticsUtils>.Instance.SendScreenEvent(gameObject.name);
		mPopupStartTime = Time.time;
	}

	void ShowMe()
	{
		gameObject.SetActive(true);
		GetComponent<Animator>().Play("BuyMoreContentCanvasPopInAnimation");
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
	}

	IEnumerator HandleBlink()
	{
		while(true)
		{
			// Each blink waits a fresh random 2 to 4 s, so blinks don't fall into a fixed rhythm.
			// Playing on layer 1 at normalized time 0 restarts the clip even if it is still
			// running.
			float waitTime = Random.Range(2.0f,4.0f);
			yield return new WaitForSeconds(waitTime);
			//do the blink
			mAnimator.Play("BuyMoreContentCanvasBlinkAnimation",1,0.0f);
		}
	}

	IEnumerator HandleClick()
	{
		while(true)
		{
			// Same loop as HandleBlink, but on layer 2 with a 3 to 4 s wait.
			float waitTime = Random.Range(3.0f,4.0f);
			yield return new WaitForSeconds(waitTime);
			//do the click
			mAnimator.Play("BuyMoreContentCanvasHandMoveAnimation",2,0.0f);
		}
	}

	void ClosePopup()
	{
		// Both handles stay null if the pop-in never finished, so each is checked before stopping.
		if(mHandleBlinkCoroutine != null)
			StopCoroutine(mHandleBlinkCoroutine);	
		if(mHandleClickCoroutine != null)
			StopCoroutine(mHandleClickCoroutine);		
		Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);
		mAnimator.SetTrigger("StopLightEffect");
		GetComponent<Animator>().Play("BuyMoreContentCanvasPopOutAnimation",0,0.0f);
		// Reports the seconds since Start, truncated by the cast; for example, 7.8 s is sent as 7.
		Singleton<AnalyticsUtils>.Instance.SendScreenTiming(gameObject.name,(long)(Time.time - mPopupStartTime));
	}

	void DestroyMe()
	{
		// Destroy takes effect after the current frame, so the branch below still runs on this
		// object.
		Destroy(this.gameObject);
		if(mCloseAction == CloseActionEnum.GotoMainMenu)
		{
			Singleton<ScreensManager>.Instance.GoToMainMenu();
		}
		else if(mCloseAction == CloseActionEnum.PaymentSuccess)
		{
			Singleton<EventManagerScript>.Instance.TriggerEvent("event__ucPart2P", null);
		}
	}

	public void UIOnBuyButtonPressed()
	{
		if(!mDuringPurchase)
		{
			Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
			mDuringPurchase = true;
			Singleton<ScreensManager>.Instance.ShowOnGoingAnimation();
			// Listeners are added before MakePurchase so that a result raised during that call is
			// still received.
			Singleton<EventManagerScript>.Instance.StartListening("event_paymentSuccess",OnPaymentSuccess);
			Singleton<EventManagerScript>.Instance.StartListening("event_paymentFailed",OnPaymentFailed);
			Singleton<MyIAPManager>.Instance.MakePurchase(ABTestingUtils.GetPart2BundleAccordingToAB());
			Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name,AnalyticsUtils.BUTTON__BUY);

		}
	}

	public void OnPaymentSuccess(object obj)
	{
		mDuringPurchase = false;
		Singleton<ScreensManager>.Instance.HideOnGoingAnimation();
		// Both handlers remove both listeners, so the event that didn't fire leaves no stale
		// subscription behind for a later purchase.
		Singleton<EventManagerScript>.Instance.StopListening("event_paymentSuccess",OnPaymentSuccess);
		Singleton<EventManagerScript>.Instance.StopListening("event_paymentFailed",OnPaymentFailed);		
		mCloseAction = CloseActionEnum.PaymentSuccess;
		ClosePopup();
	}

	public void OnPaymentFailed(object obj)
	{
		mDuringPurchase = false;
		Singleton<ScreensManager>.Instance.HideOnGoingAnimation();
		Singleton<EventManagerScript>.Instance.StopListening("event_paymentSuccess",OnPaymentSuccess);
		Singleton<EventManagerScript>.Instance.StopListening("event_paymentFailed",OnPaymentFailed);
		// A failed payment leaves to the main menu, the same as the main-menu button.
		mCloseAction = CloseActionEnum.GotoMainMenu;
		ClosePopup();		
	}

	public void UIGoToMainMenu()
	{
		if(!mDuringPurchase)
		{
			Singleton<AudioManager>.Instance.PlayGeneralSound(AudioManager.Sound_general_button_click);
			Singleton<AnalyticsUtils>.Instance.SendButtonClicked(gameObject.name,AnalyticsUtils.BUTTON__MAIN_MENU);	
			mCloseAction = CloseActionEnum.GotoMainMenu;
			ClosePopup();
		}
	}

	public void OnPopoutAnimationFinished()
	{
		DestroyMe();
	}

	public void OnPopinAnimationFinished()
	{
		// Idle animations start only once the pop-in has ended, which is why ClosePopup may find
		// these handles still null.
		mHandleBlinkCoroutine = StartCoroutine(HandleBlink());	
		mHandleClickCoroutine = StartCoroutine(HandleClick());	
		mAnimator.Play("BuyMoreContentCanvasLightChangeAnimation",3,0.0f);
		mSlideImage.sprite = Resources.Load<Sprite>("pic1");
		mSlideImage.enabled = true;
	}

	public void OnChangeSlide()
	{
		mCurrentSlideIndex++;
		// Wraps after the last picture: at 10 the increment gives 11, which resets to 1 and loads
		// pic1.
		if(mCurrentSlideIndex > MAX_SLIDE_PIC_INDEX)
		{
			mCurrentSlideIndex = 1;
		}
		mSlideImage.sprite = Resources.Load<Sprite>("pic"+mCurrentSlideIndex);
	}
}
