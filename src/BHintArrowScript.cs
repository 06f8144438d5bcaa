using UnityEngine;

public class BHintArrowScript : BHintsBase
{
    	/// <summary>
    	/// param counts quarter turns, for example 3 gives 270°. The angle is set, not added.
    	/// </summary>
    	public override void ShowHintCircle(float startTime, int param)
	{
		if(hintImage != null)
		{
			hintImage.transform.eulerAngles = new Vector3(0, 0, param * 90);
		}

		base.ShowHintCircle(startTime, param);
	}
}
