/*
 * Plays a show animation on start; HidePicCode plays the hide animation, and
 * OnHideAnimationFinished destroys the whole game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PicCodeCanvasScript : MonoBehaviour
{
    private Animator mAnimator;

	// Use this for initialization
	void Start ()
	{
	    mAnimator = GetComponent<Animator>();
        mAnimator.Play("PicCodeShowAnimation");
	}

    public void HidePicCode()
    {
        mAnimator.Play("PicCodeHideAnimation");
    }

    public void OnHideAnimationFinished()
    {
        Destroy(this.gameObject);
    }
}
