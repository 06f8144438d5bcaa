using UnityEngine;

public class BHintArrowScript : BHintsBase
{
    	/// <summary>
    	/// For example, 3 quarter turns give 270°. The angle is set, not added.
    	/// </summary>
    	public override void ShowHintCircle(float startTime, int quarterTurns)
	{
		if(hintImage != null)
		{
			hintImage.transform.eulerAngles = new Vector3(0, 0, quarterTurns * 90);
		}

		base.ShowHintCircle(startTime, quarterTurns);
	}
}
