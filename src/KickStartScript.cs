/*
 * On its first frame, tells the ScreensManager singleton to initialize.
 */
using UnityEngine;

public class KickStartScript : MonoBehaviour {
	void Start () {
        Singleton<ScreensManager>.Instance.Initialize();
    }
}
