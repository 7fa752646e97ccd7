/*
 * Freezes time at level start behind the objective dialog. OK shows the controls and sets
 * isGameStarted so the timers run, then restores time and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;


public class ObjectiveDialogScript : MonoBehaviour
{
		private AudioSource sound;

		private void Start ()
		{
				Time.timeScale = 0; 
		}
       
		public void ShowObjectiveDialog ()
		{
				this.gameObject.SetActive (true);
		}

		public void HideObjectiveDialog ()
		{
				this.gameObject.SetActive (false);
		}

		public void OkButtonClicked ()
		{
				FindObjectOfType<GamePlayScript> ().ShowGameButtons ();
				GamePlayScript.isGameStarted = true;
				Time.timeScale = 1;
				HideObjectiveDialog ();
		}


}
