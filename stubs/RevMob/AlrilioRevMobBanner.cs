// Stands in for the ad banner component on "0Revmob" (a wrapper over an ad network): shows no ads.
using UnityEngine;

public class AlrilioRevMobBanner : MonoBehaviour {
	public void ShowBanner() { }

	public void HideBanner() { }

	public void ShowFullScreenAd() { }
}
