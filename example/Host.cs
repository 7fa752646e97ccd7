// The start: a console host that does the engine's part. It builds each scene the scripts load,
// with the scripts from src/ attached and their public fields wired as the engine's inspector
// would, runs the frames and takes a player's commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityCar;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
	public static void Main ()
	{
		Start ();
		// Reads one command per line until a script calls Application.Quit, which sets
		// Engine.quit, or until input ends.
		for (string line; !Engine.quit && (line = Console.ReadLine ()) != null;) {
			Run (line);
		}
	}

	/// <summary>
	/// Starts the game at "MainMenu", with PlayerPrefs cleared.
	/// </summary>
	public static void Start ()
	{
		// Must be set before the first frame, because Engine.Frame calls build with the name of
		// each scene it loads.
		Engine.build = Build;
		Engine.quit = false;
		// Clears saved values so every start begins from the same state.
		PlayerPrefs.DeleteAll ();
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
		// LoadLevel only records the scene name; this zero-second frame loads it, and Step then
		// runs one more frame so the new scripts get their Start.
		Step (0);
	}

	/// <summary>
	/// One command: click &lt;Method&gt; [number], key &lt;KeyCode&gt;, wait &lt;seconds&gt; or
	/// touch &lt;object&gt; &lt;other&gt;.
	/// </summary>
	public static void Run (string line)
	{
		// Runs of spaces collapse, so "wait   2" is two words; Arg gives an empty string past the
		// end, so a missing word reaches the error branches instead of throwing.
		string[] word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string Arg (int i) => i < word.Length ? word [i] : string.Empty;

		switch (Arg (0)) {
		case "click":
			// DeclaredOnly finds only methods the script's own class declares, not inherited ones
			// such as Invoke. The search covers scripts on active objects only, and the first
			// match wins.
			MonoBehaviour button = Object.FindObjectsOfType<MonoBehaviour> ().FirstOrDefault (s => s.GetType ().GetMethod (Arg (1), BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null);
			if (button == null) {
				Console.WriteLine ("no button calls " + Arg (1));
			} else if (word.Length > 2 && !int.TryParse (word [2], out _)) {
				Console.WriteLine ("not a number: " + word [2]);
			} else {
				// Extra words become int arguments; "click Buy 3" calls Buy(3) on the first
				// matching script.
				Engine.Call (button, Arg (1), word.Skip (2).Select (n => (object)int.Parse (n)).ToArray ());
				Step (0.1f);
			}
			break;
		case "key":
			if (Enum.TryParse (Arg (1), out KeyCode key)) {
				// Input.down holds only through the next frame; Engine.Frame clears it at its end.
				Engine.Press (key);
				Step (0.1f);
			} else {
				Console.WriteLine ("no key " + Arg (1));
			}
			break;
		case "wait":
			// The invariant culture makes "1.5" parse the same on every locale.
			if (float.TryParse (Arg (1), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
				// Time advances in frames of 0.1 s, so the seconds are rounded to tenths: "wait
				// 2.34" runs Math.Round(23.4) = 23 frames, or 2.3 s. A negative number runs none.
				for (int i = 0; i < Math.Round (seconds * 10); i++) {
					Step (0.1f);
				}
			} else {
				Console.WriteLine ("not a number: " + Arg (1));
			}
			break;
		case "touch":
			GameObject target = GameObject.Find (Arg (1)), other = GameObject.Find (Arg (2));
			if (!target || !other) {
				// Reaching this branch with target set means only the second name failed, so that
				// is the name printed.
				Console.WriteLine ("no object " + (target ? Arg (2) : Arg (1)));
			} else {
				foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ().Where (s => s.gameObject == target)) {
					// Every script on the target receives the other object's first Collider, or
					// null if it has none; Engine.Call skips scripts without OnTriggerEnter.
					Engine.Call (script, "OnTriggerEnter", other.GetComponent<Collider> ());
				}
				Step (0.1f);
			}
			break;
		default:
			Console.WriteLine ("unknown command " + Arg (0));
			break;
		}
	}

	/// <summary>
	/// A scene loaded at the end of a frame starts in one more frame of no time.
	/// </summary>
	static void Step (float seconds)
	{
		if (Engine.Frame (seconds)) {
			Engine.Frame (0);
		}
	}

	/// <summary>
	/// Runs while Engine.Frame has loading set, so nothing here is printed and no Awake or OnEnable
	/// fires until the build ends. Objects passed false start hidden.
	/// </summary>
	public static void Build (string scene)
	{
		if (scene == "MainMenu") {
			Add<MainMenuScript> ("MainMenu");
			Add ("RateUsDialogue");
			Add ("ExitDialogue");
			Add<GoogleMobileAdsDemoScript> ("AdMob");
		} else if (scene == "Bus Selection") {
			BusSelectionScriptNew picker = Add<BusSelectionScriptNew> ("BusSelection");
			picker.cashText = Add<Text> ("cashText");
			picker.BuyButton = Add ("Buy", null, false);
			picker.Locked = Add ("locked", null, false);
			picker.busPrices = new[] { 1000, 2000, 3000 };
			picker.BusPriceText = Add<Text> ("BusPrice");
			picker.BuyDialog = Add ("BuyDialog", null, false);
			picker.NotEnoughCashDialog = Add ("NotEnoughCashDialog", null, false);
			picker.leftButton = Add ("leftButton", null, false);
			picker.rightButton = Add ("rightButton");
			picker.VideoButton = Add ("VideoButton");
			picker.Bus5 = Add ("Bus5");
			picker.Bus6 = Add ("Bus6", null, false);
			picker.Bus7 = Add ("Bus7", null, false);
			picker.Bus8 = Add ("Bus8", null, false);
			picker.unlockAll = Add ("Unlock");
		} else if (scene == "LevelSelection") {
			// The locks array follows creation order, so index 0 is Lock1.
			Add<LevelSelectionScript> ("LevelSelection").locks = Enumerable.Range (1, 10).Select (n => Add ("Lock" + n)).ToArray ();
			Add<Image> ("Loading").enabled = false;
			Add<GoogleMobileAdsDemoScript> ("AdMob");
		} else if (Enumerable.Range (1, 10).Any (n => scene == "Level" + n)) {
			BuildLevel ();
		} else {
			Console.WriteLine ("no scene " + scene);
		}
	}

	/// <summary>
	/// One layout for all ten levels. Waiting alone loses, as Vehicle1's 20 s run out before the
	/// bikes' 25 s; a time bonus for Vehicle1 after 9 s or more outlasts them and wins.
	/// </summary>
	static void BuildLevel ()
	{
		GamePlayScript play = Add<GamePlayScript> ("GamePlay");
		play.totalTime = 30;
		play.targetParent = Add ("Checkpoints");
		for (int n = 1; n <= 3; n++) {
			// Each checkpoint gets one child named "Point".
			Add ("Point", Add ("Checkpoint" + n, play.targetParent));
		}
		play.GameCompleteDialog = Add<GameCompleteScript> ("GameCompleteDialog", null, false).gameObject;
		play.GameFailDialog = Add<GameFailScript> ("GameFailDialog", null, false).gameObject;
		play.pauseDialogue = Add<PauseMenuScript> ("PauseDialog", null, false).gameObject;
		play.objectiveDialogue = Add<ObjectiveDialogScript> ("ObjectiveDialog").gameObject;
		GameObject buttons = Add ("GameButtons");
		play.GameButtons = new[] { Add ("Controls1", buttons, false), Add ("Controls2", buttons, false) };
		play.reward = Add<Text> ("reward");
		play.timetext = Add<Text> ("timetext");
		play.waitImg = Add ("WaitImage", null, false);
		Add<Image> ("CompleteImage").enabled = false;
		Add<Image> ("FailImage").enabled = false;
		Add<AudioSource> ("LevelCompleteSound");
		// The engine prints nothing while loading, so this play is not printed, though gp counts
		// as playing afterward.
		Add<AudioSource> ("gp").Play ();
		Add<AudioSource> ("BoostSound");

		GameObject player = Vehicle ("Vehicle1", "MainPlayer", 20).gameObject;
		// The Player tag sits on the child Body, while the vehicle itself is tagged MainPlayer.
		Add<Collider> ("Body", player, true, "Player");
		Add ("Wheels", player);
		Add ("Rider", player);
		Add ("Lights", player);
		Add<ParticleSystem> ("Nitro1", player);
		Add<ParticleSystem> ("Nitro2", player);
		foreach (string bike in new[] { "bike1", "bike2" }) {
			CarTimerScript timer = Vehicle (bike, "Enemy", 25);
			timer.cartimer = Add<Image> (bike + "Timer");
			timer.gameObject.AddComponent<Collider> ();
			timer.gameObject.AddComponent<FollowAI> ();
		}
		Add<HealthHnadler> ("Booster", null, true, "Booster").gameObject.AddComponent<Collider> ();
		// Tagged objects with a Collider can be passed as the second name of a touch command.
		Add<Collider> ("TimeBonus", null, true, "TimeBonus");
		Add<GoogleMobileAdsDemoScript> ("AdMob");
		Add<FinalPositionScript> ("FinalPosition");
		Add<BikeCamera> ("BikeCamera");
	}

	static CarTimerScript Vehicle (string name, string tag, float seconds)
	{
		GameObject vehicle = Add (name, null, true, tag);
		Add<TextMesh> ("timeText", vehicle);
		CarTimerScript timer = vehicle.AddComponent<CarTimerScript> ();
		timer.TotalTime = seconds;
		// All three vehicles get the same timeadded and Total; only TotalTime differs.
		timer.timeadded = 20;
		timer.Total = 2;
		return timer;
	}

	static GameObject Add (string name, GameObject parent = null, bool active = true, string tag = "Untagged")
	{
		// The GameObject constructor registers the object with the engine, so GameObject.Find
		// finds it in creation order.
		GameObject go = new GameObject (name) { tag = tag };
		go.transform.parent = parent?.transform;
		// Setting false prints nothing during a build and runs no OnDisable, since scripts are
		// added only after this call.
		go.SetActive (active);
		return go;
	}

	static T Add<T> (string name, GameObject parent = null, bool active = true, string tag = "Untagged") where T : Component, new ()
	{
		return Add (name, parent, active, tag).AddComponent<T> ();
	}
}
