/*
 * Counts down a per-vehicle timer while GamePlayScript.isGameStarted is set, shown in the child
 * TextMesh timeText and, for bike-named objects, in a fill image. A TimeBonus trigger adds
 * timeadded seconds, capped at TotalTime. At zero, Vehicle-named objects end the game, while
 * bike-named ones raise the shared GameConstant.counter; when it reaches Total, game complete is
 * requested.
 */
using UnityEngine;
using UnityCar;
using UnityEngine.UI;

public class CarTimerScript : MonoBehaviour
{
	
	public float TotalTime;
	private TextMesh TimeText;
	private float currentTime;
	private Image fill;
	private bool isTimeOver;
	public int timeadded;
	public int Total;
	private float playertime;
	public Image cartimer;
	
	
	private void Awake ()
	{
		TimeText = transform.FindChild ("timeText").GetComponent<TextMesh> ();
	}
	
	
	private void Start ()
	{
		currentTime = TotalTime;
		isTimeOver = false;
	}
	
	private void Update ()
	{
		
		if (GamePlayScript.isGameStarted && !isTimeOver) {
			currentTime -= Time.deltaTime;
			if (gameObject.name == "bike1" || gameObject.name == "bike2" || gameObject.name == "bike3" || gameObject.name == "bike4" || gameObject.name == "bike5") {
				cartimer.fillAmount = (currentTime / TotalTime);
			}
			TimeText.text = ToMinuteSeconds (currentTime);
		}
		
		if (currentTime <= 0 && !isTimeOver)
			
		{
			TimeOver ();
		}
		
		// Total++ keeps this from firing again on later frames.
		if (GameConstant.counter == Total && isTimeOver) {
			gameComplete ();
			Total++;	
		}
	}
	
	private void TimeOver ()
	{
		// Destroy takes effect at the end of the frame, so the code after it still runs on this
		// object this frame.
		if (gameObject.name == "Vehicle1" || gameObject.name == "Vehicle2" || gameObject.name == "Vehicle3" || gameObject.name == "Vehicle4") {
			FindObjectOfType<GamePlayScript> ().ShowGameOver ();
			FindObjectOfType<FinalPositionScript> ().STOPBIKES ();
			Destroy (gameObject);
			isTimeOver = true;
		} else
			Destroy (gameObject);
		
			
		if (gameObject.name == "bike1" || gameObject.name == "bike2" || gameObject.name == "bike3" || gameObject.name == "bike4") {
			GameConstant.counter++;
			
			// Only the bike whose expiry makes the count reach Total keeps running so Update calls
			// gameComplete; the others disable themselves.
			if (GameConstant.counter == Total) {
				isTimeOver = true;
			} else {
				this.enabled = false;
			}
			
		}
	}
	
	private void gameComplete ()
	{
		FindObjectOfType<GamePlayScript> ().ShowGameComplete ();
	}
	
	private void OnTriggerEnter (Collider other)
	{
		if (other.GetComponent<Collider> ().tag.Equals ("TimeBonus")) {
			AddTime ();
		}
	}
	
	private void AddTime ()
	{
		currentTime += timeadded;
		
		if (gameObject.name == "bike1" || gameObject.name == "bike2" || gameObject.name == "bike3" || gameObject.name == "bike4") {
			cartimer.fillAmount = (currentTime / TotalTime);
		}
		
		
		// E.g. TotalTime 60, currentTime 55 and timeadded 10 give 65, clamped to 60.
		if (currentTime > TotalTime) {
			currentTime = TotalTime;
		}
	}
	
	private string ToMinuteSeconds (float time)
	{
		// E.g. 65.7 seconds becomes 1 : 05.
		int minute = (int)time / 60;
		int seconds = (int)time % 60;
		if (seconds < 10) {
			return minute + " : 0" + seconds;
		}
		return minute + " : " + seconds;
	}
}
