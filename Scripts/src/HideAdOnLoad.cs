/*
 * Calls WinStatic.HideWinAd once, when this object starts.
 */
using UnityEngine;
using Assets.Scripts;

public class HideAdOnLoad : MonoBehaviour {

	void Start ()
    {
        WinStatic.HideWinAd();
	}
}
