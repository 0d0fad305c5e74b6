// Stand-in for the ads component, with no ad network: each call prints one line of what a real
// one would do.
using UnityEngine;

public class AdsControl : MonoBehaviour
{
	public bool firstAd = true;

	void Start()
	{
		// Kept across scenes, as Settings is, so firstAd outlives the change to MainMenu.
		DontDestroyOnLoad(this.gameObject);
	}

	public void RequestInterstitial()
	{
		Debug.Log("Ads: interstitial requested");
	}

	public void ShowInterstitial()
	{
		Debug.Log("Ads: interstitial shown");
	}

	public void RequestBanner()
	{
		Debug.Log("Ads: banner requested");
	}
}
