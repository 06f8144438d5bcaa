/*
 * Holds one hint's settings and progress: the GameObject to show, the screen state it belongs to,
 * an enable time, angle, shape type and offsets. The constructor starts every hint in NoActive,
 * and the offsets default to zero.
 */
using UnityEngine;

public class HintDataVO {
	public enum STATE{ NoActive, WaitingForActivation, Active};
	public enum TYPE{Rounded, Regular, Side};
	public GameObject obj;
	public float angle;
	public string screenState;
	public float enableTime;
	public STATE state;
	public TYPE type;
	public float xOffset;
	public float yOffset;
	/// <summary>
	/// The constructor does not set this, so it starts at 0.
	/// </summary>
	public float timeCounter;

	public HintDataVO(GameObject pobj, string pscreenState, float penableTime, float pangle, TYPE ptype = TYPE.Rounded, float pxOffset = 0, float pyOffset = 0)
	{
		obj = pobj;
		screenState = pscreenState;
		enableTime = penableTime;
		angle = pangle;
		state = STATE.NoActive;
		type = ptype;
		xOffset = pxOffset;
		yOffset = pyOffset;
	}

}
