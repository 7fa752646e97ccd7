/*
 * Controls one level. Awake spawns the Env prefab from Resources, and Start resets the shared
 * statics, hides dialogs and points every FollowAI at the first target. Update runs the level
 * clock once isGameStarted is set and no pause is active, calling ShowGameOver at zero. Win and
 * loss follow the same timed chain: an image and sound, the wait image after 1 s, an interstitial
 * 2 s later, then the dialog with time frozen after 0.7 s. Invoke runs on scaled time, so the
 * chain needs timeScale above 0 until the dialog opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCar;
using UnityStandardAssets.CrossPlatformInput;

public class GamePlayScript : MonoBehaviour
{
		 public GameObject targetParent;
		 /// <summary>
		 /// Index of the active target group; changeTarget reads and wraps it but never increments
		 /// it.
		 /// </summary>
		 public static int count ;
		 public static int healthCount;
		public GameObject timebar;
		private FollowAI[] followAIs;

		public float totalTime;
		private float currentTime;

		public static  bool  isGameStarted;
		private  bool  isGameComplete;
		public  GameObject GameCompleteDialog, GameFailDialog, objectiveDialogue;
		public GameObject pauseDialogue;

		public  GameObject[] GameButtons;
		public Text objecttiveText, reward;
		public Text timetext;
		public GameObject waitImg;

		private void Awake ()
		{
			
				Instantiate (Resources.Load ("Env", typeof(GameObject)));
		}


		private void Start ()
		{
				
				HideGameButtons ();

				GameConstant.counter=0;
				count=0;
				healthCount=0;
				isGameStarted = false;
				isGameComplete = false;
				GameCompleteDialog.SetActive (false);
				GameFailDialog.SetActive (false);
				pauseDialogue.SetActive (false);
				deactivateAllTargetParentChildren ();
				// The parent of grandchild count is child 0, so this activates the first target
				// group, which must have at least one child.
				targetParent.transform.GetChild (0).GetChild (count).parent.gameObject.SetActive (true);
				followAIs = FindObjectsOfType<FollowAI> ();
				timetext.text = totalTime + string.Empty;
				
				foreach (FollowAI obj in followAIs) {
						
						// count is 0 here, so every AI starts at the first child of the first
						// group.
						obj.target = targetParent.transform.GetChild (0).GetChild (count);
				}
				currentTime = totalTime;
		}

		private void Update ()
		{
		if (isGameStarted && currentTime > 0 && !PauseMenuScript.isGamePaused) {
						currentTime -= Time.deltaTime;
						timetext.text = ToMinuteSeconds (currentTime);
				}

		// isGameComplete stops this from firing again once a result is shown.
		if (isGameStarted && !isGameComplete && currentTime <= 0 && !PauseMenuScript.isGamePaused) {
						ShowGameOver ();
				}
		}
		
		private void deactivateAllTargetParentChildren ()
		{
				for (int i=0; i<targetParent.transform.childCount; i++) {
						targetParent.transform.GetChild (i).gameObject.SetActive (false);
				}
		}
		
		public void changeTarget ()
		{
				// Wraps to the first group once count runs past the last one, e.g. with 5 groups
				// count 5 becomes 0; groups already shown stay active.
				if (count == targetParent.transform.childCount) {
						count = 0;
				}
				targetParent.transform.GetChild (count).gameObject.SetActive (true);
				if (count <= targetParent.transform.childCount - 1) {
						foreach (FollowAI obj in followAIs) {
								obj.target = targetParent.transform.GetChild (count).GetChild (0);
						}
						
				}
				
		}
	
		private string ToMinuteSeconds (float time)
		{
				int minute = (int)time / 60;
				int seconds = (int)time % 60;
				if (seconds < 10) {
						return minute + " : 0" + seconds;
				}
				return minute + " : " + seconds;
		}
		
		public void ShowGameComplete ()
		{
		
				GameObject.Find ("CompleteImage").GetComponent<Image> ().enabled = true;
				GameObject.Find ("LevelCompleteSound").GetComponent<AudioSource> ().Play ();
				GameObject.Find ("gp").GetComponent<AudioSource> ().Stop ();
				// Unlocks the next level only when the level just won is the highest unlocked one:
				// totalLevels 3 and CurrentLevel 3 give 4, while replaying level 2 leaves it at 3.
				int unlockLevelValue = PlayerPrefs.GetInt ("totalLevels", 1);
				int levelNumber = PlayerPrefs.GetInt ("CurrentLevel", 1);
				if (levelNumber == unlockLevelValue) {
						unlockLevelValue++;
						PlayerPrefs.SetInt ("totalLevels", unlockLevelValue);
				}		
				
				isGameComplete = true;
				HideGameButtons ();
				// The reward is chosen by scene name, and AddCash also writes it into the reward
				// text; scenes outside Level1 to Level10 earn nothing.
				if (Application.loadedLevelName == "Level1") {
						AddCash (1000);
				} else if (Application.loadedLevelName == "Level2") {
						AddCash (1500);
				} else if (Application.loadedLevelName == "Level3") {
						AddCash (2000);
				} else if (Application.loadedLevelName == "Level4") {
						AddCash (2000);
				} else if (Application.loadedLevelName == "Level5") {
						AddCash (2000);
				} else if (Application.loadedLevelName == "Level6") {
						AddCash (2000);
				} else if (Application.loadedLevelName == "Level7") {
						AddCash (2000);
				} else if (Application.loadedLevelName == "Level8") {
						AddCash (2500);
				} else if (Application.loadedLevelName == "Level9") {
						AddCash (3000);
				} else if (Application.loadedLevelName == "Level10") {
						AddCash (3000);
				}
				Invoke ("Wait_Img_FunComp", 1f);
				
		}
		
		private void  Wait_Img_FunComp(){
			waitImg.SetActive(true);
			Invoke("ShowAdGameComplete",2f);
		}
		
		private void ShowAdGameComplete ()
		{
			
				FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
				GameObject.Find ("CompleteImage").GetComponent<Image> ().enabled = false;
				Invoke ("GameComplete_Dialouge", 0.7f);
		}
		
		private void GameComplete_Dialouge ()
		{
				waitImg.SetActive (false);
				GameCompleteDialog.SetActive (true);
				// Freezes the game behind the dialog; its buttons set timeScale back to 1.
				Time.timeScale = 0;
		}
		
		private void AddCash (int cashWin)
		{
				int cash = PlayerPrefs.GetInt ("UserCash");
				reward.text = cashWin + string.Empty;
				cash += cashWin;
				PlayerPrefs.SetInt ("UserCash", cash);	//add completed level bonus to total cash
		}


		public void HideGameButtons ()
		{		//hide game button so as not to appear after pause of dialog navigations
				foreach (GameObject go in GameButtons) {
						go.SetActive (false);
				}
		}

		public void ShowGameButtons ()
		{		//show game buttons after objective dialog
				foreach (GameObject go in GameButtons) {
						go.SetActive (true);
				}

				// Both buttons were just shown; Controls 1 keeps only GameButtons[0], 2 keeps only
				// GameButtons[1], and any other value leaves both visible. Needs at least two
				// entries.
				int controls = PlayerPrefs.GetInt ("Controls", 1);
		if (controls == 1) {
						GameButtons [0].SetActive (true);
						GameButtons [1].SetActive (false);
				} else if (controls == 2) {
						GameButtons [1].SetActive (true);
						GameButtons [0].SetActive (false);
				}
		}

		public void ShowGameOver ()
		{  
		GameObject.Find ("FailImage").GetComponent<Image> ().enabled = true;
				GameObject.Find ("LevelCompleteSound").GetComponent<AudioSource> ().Play ();
				GameObject.Find ("gp").GetComponent<AudioSource> ().Stop ();
				// Set here too, so Update does not call this again on the next frame.
				isGameComplete = true;
				HideGameButtons ();
				FinalPositionScript.complt = false;
				Invoke ("Wait_Img_Fun", 1f);
		}
		
		private void  Wait_Img_Fun(){
			waitImg.SetActive(true);
			Invoke("ShowAdGameOver",2f);
		}

		private void ShowAdGameOver ()
		{
				FindObjectOfType<GoogleMobileAdsDemoScript> ().ShowInterstitial ();
				GameObject.Find ("FailImage").GetComponent<Image> ().enabled = false;
				Invoke ("GameOVER_Dialouge", 0.7f);
				
		}
		
		private void GameOVER_Dialouge ()
		{
				waitImg.SetActive (false);
				GameFailDialog.SetActive (true);
				Time.timeScale = 0;
		}


		public void pauseButtonClicked ()
		{
				Time.timeScale = 0;
				int adCall = PlayerPrefs.GetInt ("AdCallNo", 0);

				// The counter persists across sessions, so an ad is tried on the 1st, 3rd, 5th
				// pause and so on.
				if (adCall % 2 == 0) {
						print ("Call to unity ad");
						if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
								UnityEngine.Advertisements.Advertisement.Show ();
						}
				}
				adCall++;
				PlayerPrefs.SetInt ("AdCallNo", adCall);
				pauseDialogue.SetActive (true);
				
		}
	
}
