/*
 * Handles the level-complete dialog buttons, each first restoring timeScale to 1 because the
 * dialog is shown with time frozen.
 */
using UnityEngine;

public class GameCompleteScript : MonoBehaviour
{
		
	private void Start ()
	{
		
	}

	public void NextButtonClicked ()
	{
		Time.timeScale = 1;
		
		int levelNumber = PlayerPrefs.GetInt ("CurrentLevel", 1);
		levelNumber++;
		PlayerPrefs.SetInt ("CurrentLevel", levelNumber);
		// E.g. after Level10 the stored level becomes 11 and the main menu loads instead.
		if (levelNumber <= 10) {
			Application.LoadLevel ("Level" + levelNumber);
		} else {
			Application.LoadLevel ("MainMenu");
		}
		
		
	}
	
	public void HomeButtonClicked ()
	{	
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}

	public void RestartButtonClicked ()
	{
		Time.timeScale = 1;
		Application.LoadLevel (Application.loadedLevel); //this loads the current level	
	}
}
