/*
 * Handles the level-failed dialog buttons; both restore timeScale to 1, and Home first shows a
 * Unity ad if one is ready.
 */
using UnityEngine;

public class GameFailScript : MonoBehaviour
{
	public void RestartButtonClicked ()
	{
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel); //this loads the current level	
	}
	
	public void HomeButtonClicked ()
	{
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {//unity ad 
			UnityEngine.Advertisements.Advertisement.Show ();
		}		
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}
}
