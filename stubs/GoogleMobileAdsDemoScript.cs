// Plain stand-in for the AdMob interstitial: showing one prints it.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	public void ShowInterstitial ()
	{
		Engine.Screen ("interstitial");
	}
}
