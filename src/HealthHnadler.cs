/*
 * Reacts to triggers entering this object, but only objects tagged Booster do anything. When the
 * player's collider enters, the boost sound plays, the player's particle systems at child indices
 * 5 and 6 start, and BikeCamera's nitroclickdown is called. UnableBoost is scheduled to undo these
 * effects after 5 s, and the booster hides itself; it also hides when an Enemy enters.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthHnadler : MonoBehaviour {
	private BikeControl bikeScript;
	private GameObject CMotionBlur;

	public GameObject[] Bike;
	private MeshExploder[] Objs1;
	private MeshExploder[] Objs2;
	private GameObject Player;

	private bool isExploded,isFail;

	AudioSource HealthSound;
	AudioSource BoostSound;
	GameObject FailImage;

	void Start () {
		FailImage = GameObject.Find("FailImage");
		isFail = true;
		Player = GameObject.FindWithTag ("MainPlayer");
		BoostSound = GameObject.Find ("BoostSound").GetComponent<AudioSource> ();
		// Child indices 5 and 6 of the MainPlayer object must hold the boost particle systems,
		// which stay off until a booster is hit.
		Player.transform.GetChild (5).gameObject.GetComponent<ParticleSystem> ().Stop ();
		Player.transform.GetChild (6).gameObject.GetComponent<ParticleSystem> ().Stop ();
	}

	void OnTriggerEnter(Collider other){
		// GetComponentInParent searches the entering object first, then its parents.
		if (other.gameObject.GetComponentInParent<Collider> ().tag.Equals ("Player") || other.gameObject.tag.Equals ("Enemy")) {
			
			if (gameObject.tag == "Booster") {

				if (other.gameObject.GetComponentInParent<Collider> ().tag.Equals ("Player")) {
					BoostSound.Play ();
					Player.transform.GetChild (5).gameObject.GetComponent<ParticleSystem> ().Play ();
					Player.transform.GetChild (6).gameObject.GetComponent<ParticleSystem> ().Play ();
					FindObjectOfType<BikeCamera> ().nitroclickdown ();
					Invoke ("UnableBoost", 5f);
					gameObject.SetActive (false);
				} else {
					gameObject.SetActive (false);
				}

				if (other.gameObject.tag.Equals ("Pop Tire")) {

					Bike [0].transform.GetChild (2).gameObject.SetActive (true);
					Bike [1].transform.GetChild (2).gameObject.SetActive (true);
					Bike [2].transform.GetChild (2).gameObject.SetActive (true);

				}
			}
		}
	}
	void LoadAd(){
		// Calls ShowGameOver 1.8 s after the interstitial is requested.
		Invoke("GameFail",1.8f);
		FindObjectOfType<GoogleMobileAdsDemoScript>().ShowInterstitial();
	}
	void GameFail(){
		FindObjectOfType<GamePlayScript>().ShowGameOver();
	}

	void UnableBoost(){
		FindObjectOfType<BikeCamera> ().nitroclickup ();
		Player.transform.GetChild (6).gameObject.GetComponent<ParticleSystem> ().Stop ();
		Player.transform.GetChild (5).gameObject.GetComponent<ParticleSystem> ().Stop ();
	}
}
