/*
 * Sizes the main orthographic camera at start so its visible width stays SCREEN_WIDTH / 100 world
 * units at any aspect.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Debug.Log("Screen aspect ratio: " + Camera.main.aspect);
        Camera.main.orthographicSize = Constants.SCREEN_WIDTH / 200f / Camera.main.aspect;
    }
}
