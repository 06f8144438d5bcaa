using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The canvas over the whole game that tells a blocked player why.
/// </summary>
public class BlockUserCanvasScript : MonoBehaviour
{
    public void SetMessage(string message)
    {
        Debug.Log("User blocked: " + message);
        GetComponentInChildren<Text>().text = message;
    }
}
