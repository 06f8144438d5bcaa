/*
 * Shared base for popups; mPopupStartTime holds the Time.time that each subclass records in Start.
 */
using UnityEngine;

public class PopupBaseScript : MonoBehaviour
{
    protected float mPopupStartTime;
}
