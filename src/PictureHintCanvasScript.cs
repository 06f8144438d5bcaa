/*
 * Shows a single picture hint as a popup built from the "PictureHintCanvas" resource. ShowPopup
 * sets mHintIndex right after instantiation, before Start runs. Start then loads the matching
 * sprite, marks the popup open, hides the object and shows it 0.25 s later. Closing it with X or
 * Escape plays the hide animation; 0.5 s later DestroyMe clears the open flag, destroys the object
 * and fires the closed event.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PictureHintCanvasScript : PopupBaseScript
{
    public int mHintIndex;

    private Animator mAnimator;
    private Image mHintImage;
    private Text mTempLabel;

    // Use this for initialization
    void Start()
    {
        mAnimator = GetComponent<Animator>();
        // Finds children by name; if several share the name, the last one found wins.
        Image[] allImages = this.GetComponentsInChildren<Image>();

        for (int i = 0; i < allImages.Length; ++i)
        {
            if (allImages[i].name == "HintImage")
            {
                mHintImage = allImages[i];
            }
        }

        Text[] allTexts = this.GetComponentsInChildren<Text>();

        for (int i = 0; i < allTexts.Length; ++i)
        {
            if (allTexts[i].name == "LabelText")
            {
                mTempLabel = allTexts[i];
            }
        }

        this.gameObject.SetActive(false);

        this.Invoke("ShowMe", 0.25f);
        AnalyticsUtils.Instance.SendScreenEvent(gameObject.name);
        mPopupStartTime = Time.time;

        mTempLabel.text = String.Empty;

        String name = "Hints/hint";
        // "D4" pads the index to four digits, so index 7 loads "Hints/hint0007".
        name += mHintIndex.ToString("D4");
        
        mHintImage.sprite = Resources.Load<Sprite>(name);

        GameManager.Instance.popupsManager.PictureHintPopupOpen = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClosePopup();
        }
    }

    private void ShowMe()
    {
        this.gameObject.SetActive(true);

        mAnimator.Play("PictureHintCanvasShowMessageAnimation");

        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_popin);
    }

    public static void ShowPopup(int hintIndex)
    {
        GameObject go = Instantiate(Resources.Load("PictureHintCanvas", typeof(GameObject))) as GameObject;
        // Start runs only before the instance's first update, so the index assigned here is
        // already in place when Start loads the sprite.
        go.GetComponent<PictureHintCanvasScript>().mHintIndex = hintIndex;
    }

    public void OnXButtonClick()
    {
        ClosePopup();
    }

    private void ClosePopup()
    {
        mAnimator.Play("PictureHintCanvasHideMessageAnimation");

        AudioManager.Instance.PlayGeneralSound(AudioManager.Sound_general_popout);

        this.Invoke("DestroyMe", 0.5f);

        // The elapsed time is cast to long, so it is reported in whole seconds and the fraction is
        // dropped.
        AnalyticsUtils.Instance.SendScreenTiming(gameObject.name, (long)(Time.time - mPopupStartTime));
    }

    private void DestroyMe()
    {
        GameManager.Instance.popupsManager.PictureHintPopupOpen = false;
        Destroy(gameObject);

        // Destroy takes effect at the end of the frame, so firing the event after it still runs
        // normally, and listeners already see the flag cleared.
        EventManagerScript.Instance.TriggerEvent("event__pictureHintPopupClosed", null);
    }

}
