using UnityEngine;

/// <summary>
/// The pause dialog. isGamePaused holds while the dialog is open, which stops the level clock.
/// </summary>
public class PauseMenuScript : MonoBehaviour
{
	public static bool isGamePaused;

	private void OnEnable ()
	{
		isGamePaused = true;
	}

	private void OnDisable ()
	{
		isGamePaused = false;
	}

	/// <summary>
	/// pauseButtonClicked froze time, so the time scale is restored as the dialog closes.
	/// </summary>
	public void ResumeButtonClicked ()
	{
		gameObject.SetActive (false);
		Time.timeScale = 1;
	}
}
