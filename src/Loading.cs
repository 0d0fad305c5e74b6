/*
 * Fades the logo in over logoDelay seconds while an interstitial ad is requested, then loads the
 * MainMenu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour 
{
	public Image logo;
	public float logoDelay;
	private float timer;
	private float addTime;

	private AdsControl adsScript;

	void Awake () 
	{
		logo.color = new Color(1f,1f,1f,0f);
	}

	void Start()
	{
		// Alpha gained per second; logoDelay 2 gives 0.5, so the fade takes 2 seconds.
		addTime = 1f/logoDelay;
		adsScript = GameObject.Find("Ads").GetComponent<AdsControl>();
		adsScript.RequestInterstitial();
	}
	
	void Update () 
	{
		if(timer < 1f)
		{
			timer += addTime * Time.deltaTime;

			// Clamped so alpha stops at 1; the scene loads on the next frame.
			if(timer > 1f)
			{
				timer = 1f;
			}

			logo.color = new Color(1f,1f,1f,timer);
		}
		else
		{
			SceneManager.LoadScene("MainMenu");
		}
	}
}
