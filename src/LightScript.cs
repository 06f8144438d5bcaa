/*
 * Fades a child Image in or out when the light is switched, and keeps its alpha flickering while
 * the light is on. SwitchLight sets the direction and starts a 0.25 s countdown, which Update
 * turns into alpha rising to 1 or falling to 0. While the light is on, a coroutine waits 1 to 2 s,
 * picks a target alpha from 0.8 to 1.0, and starts a 0.7 s linear blend from the current alpha,
 * which Update also applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LightScript: MonoBehaviour{
	private Image mLightOnImage;
	
	private float mSwitchTimeCount;
	private bool mSwitchOn;
	private static float SWITCH_TIME = 0.25f;

	private float mLightChangeTimeCount;
	private float mLightChangeTargetAlphaValue;
	private float mLightChangeSourceAlphaValue;
	private static float LIGHT_CHANGE_TIME = 0.7f;
	private float mLightChangeStepChange;

	void Start(){
		Image[] lImages = GetComponentsInChildren<Image>();
		for (int i = 0; i < lImages.Length; i++) {
			// GetComponentsInChildren also returns this object's own Image, so that one is skipped
			// and the first child Image is used.
			if (lImages[i].gameObject != gameObject) {
				mLightOnImage = lImages[i];
				break;
			}
		}
	}

	public void SwitchLight(bool switchOn) {
		mSwitchOn = switchOn;
		mSwitchTimeCount = SWITCH_TIME;
		// Each switch stops the flicker and any change under way; only a switch-on starts it again.
		StopAllCoroutines();
		mLightChangeTimeCount = 0;
		if (mSwitchOn) {
			StartCoroutine(MakeLightEffect());
		}
	}

	IEnumerator MakeLightEffect() {
		for (;;) {
			yield return new WaitForSeconds(Random.Range(1f, 2f));
			mLightChangeTargetAlphaValue = Random.Range(0.8f, 1.0f);
			mLightChangeSourceAlphaValue = mLightOnImage.color.a;
			mLightChangeTimeCount = LIGHT_CHANGE_TIME;
		}
	}

	// Update is called once per frame
	void Update () {
		if (mSwitchTimeCount > 0) {
			mSwitchTimeCount -= Time.deltaTime;
			if (mSwitchTimeCount <= 0) {
				mSwitchTimeCount = 0;
			}
			// Alpha is set from the countdown, not from the current alpha. For example, 0.1 s
			// after switching on, 0.15 s remain, the fraction is 0.6 and alpha is 0.4.
			float lFraction = mSwitchTimeCount / SWITCH_TIME;
			mLightOnImage.color = new Color(mLightOnImage.color.r, mLightOnImage.color.g, mLightOnImage.color.b, mSwitchOn?1 - lFraction: lFraction);
		}

		if (mLightChangeTimeCount > 0) {
			mLightChangeTimeCount -= Time.deltaTime;
			if (mLightChangeTimeCount <= 0) {
				mLightChangeTimeCount = 0;
			}
			// For example, with source 1.0, target 0.8 and 0.35 s left, the blend is halfway and
			// alpha is 0.9.
			float lAlphaValue = mLightChangeSourceAlphaValue + (1.0f - mLightChangeTimeCount / LIGHT_CHANGE_TIME) * (mLightChangeTargetAlphaValue - mLightChangeSourceAlphaValue);
			mLightOnImage.color = new Color(mLightOnImage.color.r, mLightOnImage.color.g, mLightOnImage.color.b, lAlphaValue);
		}
	}
}
