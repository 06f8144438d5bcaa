/*
 * Shows and hides a hint arrow through its Animator, optionally hiding it again after a set time.
 * Start disables the animator and the renderer so the arrow stays invisible until ShowHint. Update
 * counts the timer down each frame, and IsShown reports the most recent show or hide.
 */
using UnityEngine;

public class HintArrowScript : MonoBehaviour 
{
	Animator mAnimator;
	float mTimeCounter = 0;
	SpriteRenderer mSpriteRenderer;
	bool mIsShown;
	// Use this for initialization
	void Start () 
	{
		mAnimator = GetComponent<Animator>();
		mSpriteRenderer = GetComponent<SpriteRenderer>();
		mAnimator.enabled = false;

		mSpriteRenderer.enabled = false;
		mIsShown = false;
	}

	public void ShowHint(float showTime = 0, HintDataVO.TYPE type = HintDataVO.TYPE.Regular)
	{		
		mAnimator.enabled = true;
		mSpriteRenderer.enabled = true;		

		if(type == HintDataVO.TYPE.Regular)
		{			
			mAnimator.Play ("SidedArrowAnimation");			
		}
		else if(type == HintDataVO.TYPE.Side)
		{
			mAnimator.Play ("SideArrowAnimation");
		}

		mAnimator.Play("ArrowShowAnimation");
		// A value of zero or less means no automatic hide; for example, 3 keeps the arrow up until
		// about 3 s of frame time has passed.
		mTimeCounter = showTime;
		mIsShown = true;
	}

	public void HideHint()
	{
		// The renderer stays enabled here, so the arrow's disappearance depends on the hide
		// animation itself.
		mAnimator.Play("ArrowHideAnimation");
		mIsShown = false;
	}

	public bool IsShown()
	{
		return mIsShown;
	}

	// Update is called once per frame
	void Update () 
	{
		if(mTimeCounter > 0)
		{
			mTimeCounter -= Time.deltaTime;
			if(mTimeCounter<=0)
			{
				mAnimator.Play("ArrowHideAnimation");
				mIsShown = false;
				// Set to 0 so Update stops counting until the next ShowHint.
				mTimeCounter = 0;
			}
		}
	}
}
