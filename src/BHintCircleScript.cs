/*
 * Spins the hint about its z-axis at ROTATE_SPEED degrees per second each frame, then runs the
 * base update.
 */
using UnityEngine;

public class BHintCircleScript : BHintsBase
{
    protected override void Update()
    {
        gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * ROTATE_SPEED);
        base.Update();
    }
}
