/*
 * Keeps its object across scene loads so the menu's choices reach the Game scene.
 */
using UnityEngine;

public class Settings : MonoBehaviour 
{
	public Color fieldColor;
	public bool vsCPU;
	public string rateURL;
	public string moreGamesURL;
	public int firsttoplay;
	
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(this.gameObject);		
	}
}
