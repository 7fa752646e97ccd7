/*
 * Shows the level grid with lock overlays and loads the picked level after an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour
{
		public GameObject[] locks;
		private int currentLevel;

		private void Start ()
		{
				Time.timeScale=1;
				int unlockLevelsTotal = PlayerPrefs.GetInt ("totalLevels", 1);

				for (int i = 0; i<10; i++) {
						locks [i].SetActive (true);
				}
				// E.g. totalLevels 3 hides locks 0 to 2 and keeps 3 to 9; locks needs at least ten
				// entries.
				for (int i = 0; i<unlockLevelsTotal && i<10; i++) {
						locks [i].SetActive (false);
				}

			
		}
       
		public void LevelButtonClicked (int level)
		{
				// level is zero-based: button 0 stores CurrentLevel 1 and loads scene Level1 after
				// 0.8 s for the ad plus 1 s.
				PlayerPrefs.SetInt ("CurrentLevel", level + 1);
				currentLevel = level + 1;
				Invoke ("LoadAd", 0.8f);
				GameObject.Find ("Loading").GetComponent<Image> ().enabled = true;
		}

		public void BackButtonClicked ()
		{
				Application.LoadLevel ("MainMenu");
		}
		void LoadAd(){	
			
		FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
		Invoke("LoadLevel",1f);

		}

		void LoadLevel(){
		Application.LoadLevel ("Level" + currentLevel);
		}
}
