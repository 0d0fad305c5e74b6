/*
 * Handles the menu buttons: stores the vs-CPU choice in Settings before loading the Game scene,
 * and opens a quit confirmation panel. It also shows an interstitial ad once when
 * AdsControl.firstAd is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour 
{
	public GameObject quitPanel;
	public GameObject closeButton;
	
	private Settings sscript;
	private AdsControl adsScript;

	void Awake()
	{
		sscript = GameObject.Find("Settings").GetComponent<Settings>();
		adsScript = GameObject.Find("Ads").GetComponent<AdsControl>();
	}
	
	void Start()
	{
		if(!adsScript.firstAd)
		{
			adsScript.RequestInterstitial();
		}
		
	}
	
	void Update()
	{
		// firstAd is cleared right after showing, so this ad appears once.
		if(adsScript.firstAd == true)
		{
			adsScript.ShowInterstitial();
			adsScript.firstAd = false;
		}
	}

	public void OnVsCPU () 
	{
		// Mode buttons do nothing while the quit panel is open.
		if(!quitPanel.activeSelf)
		{
			sscript.vsCPU = true;
			SceneManager.LoadScene("Game");
		}		
	}

	public void OnVsHuman()
	{
		if(!quitPanel.activeSelf)
		{
			sscript.vsCPU = false;
			SceneManager.LoadScene("Game");
		}
	}
	
	public void OnMoreGames()
	{
		Application.OpenURL("market://search?q=pub:DorriTec");
	}
	
	public void OnCloseButton()
	{
		adsScript.ShowInterstitial();
		closeButton.SetActive(false);
		quitPanel.SetActive(true);
	}
	
	public void OnYesQuit()
	{
		Application.Quit();
	}
	
	public void OnNoQuit()
	{
		quitPanel.SetActive(false);
		closeButton.SetActive(true);
	}
}
