using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of every screen. StartCommon hands the screen to ScreensManager and hides it until SetScreen
/// shows it and calls StartScreen. The places a player presses are the screen's marks, its children
/// named UI... or NM_...: a press on an active mark reaches OnUIPress, a press on the background
/// image beside them shows the bad-click feedback. A BHintsBase object placed under a mark is that
/// mark's binocular hint, present while the mark is active.
/// </summary>
public class ScreenBaseScript : MonoBehaviour
{
    public delegate void ScreenFinishHandler(bool needToSaveGame, int nextScreenIndex, bool keepBackgroundMusic);

    public event ScreenFinishHandler on_screen_finish;

    protected int mScreenIndex;
    protected bool DoNotShowHints;
    protected GameObject mBackgroundImage;

    private List<GameObject> mMarks = new List<GameObject>();
    private List<HintDataVO> mHints = new List<HintDataVO>();
    private bool mScreenRunning;
    private float mTimeWithoutPress;

    /// <summary>
    /// Finds the marks, the background image and the binocular hints, and joins the presses.
    /// </summary>
    protected void InitBaseScript()
    {
        Transform[] allChildren = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < allChildren.Length; i++)
        {
            GameObject child = allChildren[i].gameObject;
            if (child.name.StartsWith("UI") || child.name.StartsWith("NM_"))
            {
                mMarks.Add(child);
                GetButton(child).onClick.AddListener(() => OnMarkPressed(child));
            }
            else if (child.name == "BackgroundImage")
            {
                mBackgroundImage = child;
                GetButton(child).onClick.AddListener(OnBackgroundPressed);
            }
        }

        BHintsBase[] hints = GetComponentsInChildren<BHintsBase>(true);
        for (int i = 0; i < hints.Length; i++)
        {
            HintDataVO.TYPE type = hints[i] is BHintCircleScript ? HintDataVO.TYPE.Rounded : HintDataVO.TYPE.Regular;
            mHints.Add(new HintDataVO(hints[i].gameObject, hints[i].transform.parent.name, 0, hints[i].transform.eulerAngles.z, type));
        }
    }

    private Button GetButton(GameObject pressable)
    {
        Button button = pressable.GetComponent<Button>();
        if (button == null)
        {
            button = pressable.AddComponent<Button>();
        }
        return button;
    }

    private void OnMarkPressed(GameObject mark)
    {
        if (mark.activeInHierarchy)
        {
            mTimeWithoutPress = 0;
            ScreensManager.Instance.ShowGoodIClick(mark.transform.position);
            OnUIPress(mark);
        }
    }

    private void OnBackgroundPressed()
    {
        mTimeWithoutPress = 0;
        ScreensManager.Instance.ShowBadUIClick(Input.mousePosition);
    }

    /// <summary>
    /// The screen waits hidden from here until ScreensManager.SetScreen shows it.
    /// </summary>
    protected void StartCommon()
    {
        gameObject.SetActive(false);
        on_screen_finish += ScreensManager.Instance.OnScreenFinished;
        ScreensManager.Instance.ScreenInitFinished(mScreenIndex, gameObject);
    }

    public void StartScreen()
    {
        mScreenRunning = true;
        mTimeWithoutPress = 0;
        ScreensManager.Instance.ShowHintButtons(!DoNotShowHints, !DoNotShowHints);
        OnStartScreen();
    }

    public virtual void OnStartScreen()
    {
    }

    public virtual void OnPrepareToCloseScreen()
    {
        mScreenRunning = false;
        ScreensManager.Instance.ShowHintButtons(false, false);
    }

    /// <summary>
    /// After HINTS_NOTICE_BLINK_TIME_SEC seconds without a press, the active hint buttons blink and,
    /// on a screen with hints, the hints reminder shows.
    /// </summary>
    private void Update()
    {
        if (mScreenRunning)
        {
            mTimeWithoutPress += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                mTimeWithoutPress = 0;
            }
            else if (mTimeWithoutPress >= AppConfigurationScript.HINTS_NOTICE_BLINK_TIME_SEC)
            {
                mTimeWithoutPress = 0;
                ScreensManager.Instance.BlinkHints();
                if (!DoNotShowHints) ScreensManager.Instance.ShowHintsReminder();
            }
        }
    }

    protected void SendScreenFinishedEvent(bool needToSaveGame, int nextScreenIndex = -1, bool keepBackgroundMusic = false)
    {
        if (on_screen_finish != null)
        {
            on_screen_finish(needToSaveGame, nextScreenIndex, keepBackgroundMusic);
        }
    }

    protected void SendGameFlowEventWithCheck(int eventId, long param = 0)
    {
        AnalyticsUtils.Instance.SendGameFlowEventWithCheck(gameObject.name, eventId, param);
    }

    /// <summary>
    /// Marks are seen only when SHOW_UI_MARKS is on, and NM_ marks never.
    /// </summary>
    protected void HandleMarksOnUI()
    {
        for (int i = 0; i < mMarks.Count; i++)
        {
            Image markImage = mMarks[i].GetComponent<Image>();
            if (markImage != null)
            {
                float alpha = AppConfigurationScript.SHOW_UI_MARKS && !mMarks[i].name.StartsWith("NM_") ? 0.5f : 0f;
                markImage.color = new Color(markImage.color.r, markImage.color.g, markImage.color.b, alpha);
            }
        }
    }

    protected void TurnOffAllMarks()
    {
        for (int i = 0; i < mMarks.Count; i++)
        {
            mMarks[i].SetActive(false);
        }
    }

    public virtual void OnUIPress(GameObject UIObject)
    {
    }

    protected void ShowONGoingAnimation()
    {
        ScreensManager.Instance.ShowOnGoingAnimation();
    }

    protected void HideOnGoingAnimation()
    {
        ScreensManager.Instance.HideOnGoingAnimation();
    }

    //Hints

    /// <summary>
    /// The picture hint of the present state; 0 for none, and from
    /// HintsManager.PIC_HINT_SELF_HANDLED_BASE_ID up for one the screen handles itself.
    /// </summary>
    public virtual int GetPicHintIndex(bool activated)
    {
        return 0;
    }

    public virtual void HandleSelfPicHint(int picHintIndex)
    {
    }

    protected void CheckPicHintActivation()
    {
        ScreensManager.Instance.SetPicHintActive(GetPicHintIndex(false) != 0);
    }

    protected void CheckBHintActivation()
    {
        ScreensManager.Instance.SetBinocularHintActive(GetPresentHints().Count > 0);
    }

    private List<HintDataVO> GetPresentHints()
    {
        List<HintDataVO> present = new List<HintDataVO>();
        for (int i = 0; i < mHints.Count; i++)
        {
            if (mHints[i].obj != null && mHints[i].obj.transform.parent.gameObject.activeInHierarchy)
            {
                present.Add(mHints[i]);
            }
        }
        return present;
    }

    public void ShowBinocularHint()
    {
        List<HintDataVO> present = GetPresentHints();
        for (int i = 0; i < present.Count; i++)
        {
            present[i].state = HintDataVO.STATE.Active;
            present[i].obj.GetComponent<BHintsBase>().ShowHintCircle(Time.time + present[i].enableTime, (int)(present[i].angle / 90));
        }
        AnalyticsUtils.Instance.SendBHIntActivated(gameObject.name);
    }
}
