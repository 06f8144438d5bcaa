/*
 * Shows a text message popup from the "PopupMessageCanvas" resource. ShowPopup sets messageText
 * just after instantiation; Start copies it into the label, hides the object and shows it 0.25 s
 * later with the show animation. ShowAnimationFinished destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMessageCanvasScript : PopupBaseScript
{
    private Text mMessageTextComponent;
    public string messageText;

    // Use this for initialization
    void Start ()
    {
	    mMessageTextComponent = GetComponentInChildren<Text>();
        mMessageTextComponent.text = messageText;

	    gameObject.SetActive(false);
        Invoke("ShowMe", 0.25f);
        AnalyticsUtils.Instance.SendScreenEvent(gameObject.name);
        mPopupStartTime = Time.time;
    }

    private void ShowMe()
    {
        gameObject.SetActive(true);
        // Copied again in case messageText changed during the 0.25 s delay.
        mMessageTextComponent.text = messageText;
        var animator = GetComponent<Animator>();
        animator.Play("PopupMessageCanvasShowMessageAnimation");
    }

    static public void ShowPopup(string message)
    {
        GameObject go = Instantiate(Resources.Load("PopupMessageCanvas", typeof (GameObject))) as GameObject;
        go.GetComponent<PopupMessageCanvasScript>().messageText = message;
    }

    public void ShowAnimationFinished()
    {
        Destroy(gameObject);
    }
}
