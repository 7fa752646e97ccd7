/*
 * Runs the main menu. Start initializes Unity Ads, counts app openings and may offer the rate
 * dialog. Escape shows an ad and then the exit dialog. The buttons load the bus selection scene,
 * open store pages or quit.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
		private GameObject rateDialogue, exitDialogue;

		private void Awake ()
		{
				
		}

		private void Start ()
		{
				UnityEngine.Advertisements.Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
				// The count starts at 1 and is raised before the check, so the prompt appears on
				// the 2nd, 5th, 8th opening and so on, until AlreadyRated is set.
				int timesOpen = PlayerPrefs.GetInt ("ShowRateDialog", 1);
				int alreadyRated = PlayerPrefs.GetInt ("AlreadyRated");

				timesOpen++;
				PlayerPrefs.SetInt ("ShowRateDialog", timesOpen);

				// GameObject.Find only finds active objects, so both dialogs must be active when
				// the scene loads; they are hidden right after.
				rateDialogue = GameObject.Find ("RateUsDialogue");
				rateDialogue.SetActive (false);
				exitDialogue = GameObject.Find ("ExitDialogue");
				exitDialogue.SetActive (false);
				if (alreadyRated == 0 && timesOpen % 3 == 0) {
						ShowRateDialogue ();
				}
		}

		private void Update ()
		{
				if (Input.GetKeyDown (KeyCode.Escape)) {
						showExitDialogue ();
				}

		}

		public void PlayButtonClicked ()
		{
				Application.LoadLevel ("Bus Selection");
		}

		public void RateButtonClicked ()
		{
				// Marks the user as rated so the automatic prompt stops, then shows the same
				// dialog.
				PlayerPrefs.SetInt ("AlreadyRated", 1);
				ShowRateDialogue ();
				
		}

		public void MoreButtonClicked ()
		{
				Application.OpenURL ("market://search?q=pub:Example Studio");
		}

		private void showExitDialogue ()
		{
		// Falls back to the interstitial when no Unity ad is ready; the exit dialog opens in
		// either case.
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
			UnityEngine.Advertisements.Advertisement.Show ();
		} else {
			FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
		}

		
		
				exitDialogue.SetActive (true);
		}

		private void HideExitDialogue ()
		{
				exitDialogue.SetActive (false);
		}
	
		private void ShowRateDialogue ()
		{
				rateDialogue.SetActive (true);
		}

		private void HideRateDialogue ()
		{
				rateDialogue.SetActive (false);
		}

		public void likeItClicked ()
		{
				rateDialogue.SetActive (false);
				Application.OpenURL ("market://details?id=com.example.quadracing");
		}

		public void LaterButtonClicked ()
		{
				rateDialogue.SetActive (false);
		}

		public void yesButtonCliekd ()
		{
				Application.Quit ();
		}

		public void noButtonClicked ()
		{
				exitDialogue.SetActive (false);
		}
}
