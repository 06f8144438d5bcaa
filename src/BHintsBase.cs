using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A binocular hint: its image shows from startTime for BINOCULAR_HINT_SHOW_TIME seconds, then
/// hides again.
/// </summary>
public class BHintsBase : MonoBehaviour
{
    public Image hintImage;

    /// <summary>
    /// Degrees per second.
    /// </summary>
    protected const float ROTATE_SPEED = 90f;

    private float mStartTime;
    private bool mShowing;

    private void Awake()
    {
        if (hintImage == null)
        {
            hintImage = GetComponent<Image>();
        }
        hintImage.enabled = false;
    }

    public virtual void ShowHintCircle(float startTime, int quarterTurns)
    {
        mStartTime = startTime;
        mShowing = true;
    }

    protected virtual void Update()
    {
        if (mShowing)
        {
            bool over = Time.time >= mStartTime + AppConfigurationScript.BINOCULAR_HINT_SHOW_TIME;
            hintImage.enabled = !over && Time.time >= mStartTime;
            mShowing = !over;
        }
    }
}
