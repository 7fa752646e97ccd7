// Plain stand-in for the Unity engine: only the members the game's scripts call, kept in memory,
// plus Engine, which the console host uses to load scenes, run frames and press keys. Every change
// a player would see or hear is printed as one screen line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	/// <summary>
	/// Runs the frames, as the engine does, for the host.
	/// </summary>
	public static class Engine
	{
		/// <summary>
		/// The host's scene builder, called with the name of each scene that is loaded.
		/// </summary>
		public static Action<string> build;
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(MonoBehaviour script, string method, double due)> invokes = new List<(MonoBehaviour, string, double)> ();
		internal static readonly List<GameObject> destroying = new List<GameObject> ();
		internal static double clock;
		static bool loading;

		internal static void Screen (string line)
		{
			if (!loading) {
				Console.WriteLine (line);
			}
		}

		public static void Press (KeyCode key)
		{
			Input.down = key;
		}

		/// <summary>
		/// Calls a script's method by name, public or private. An exception is printed and the
		/// frame goes on.
		/// </summary>
		public static void Call (object script, string method, params object[] args)
		{
			MethodInfo m = script.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) {
				return;
			}
			try {
				m.Invoke (script, args);
			} catch (Exception e) {
				Debug.LogError (script.GetType ().Name + "." + method + ": " + (e.InnerException ?? e).Message);
			}
		}

		/// <summary>
		/// Awake once an object is first active, OnEnable and OnDisable when a script's active state
		/// changes.
		/// </summary>
		internal static void Refresh ()
		{
			if (loading) {
				return;
			}
			foreach (MonoBehaviour script in Scripts ()) {
				bool on = script.enabled && script.gameObject.activeInHierarchy;
				if (on && !script.awake) {
					script.awake = true;
					Call (script, "Awake");
				}
				if (on != script.on) {
					script.on = on;
					Call (script, on ? "OnEnable" : "OnDisable");
				}
			}
		}

		static MonoBehaviour[] Scripts ()
		{
			return objects.ToArray ().SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
		}

		/// <summary>
		/// Runs one frame of the given seconds and tells whether it loaded a scene.
		/// </summary>
		public static bool Frame (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Refresh ();
			foreach (MonoBehaviour script in Scripts ()) {
				if (script.on && !script.started) {
					script.started = true;
					Call (script, "Start");
				}
			}
			foreach (MonoBehaviour script in Scripts ()) {
				if (script.on && script.started) {
					Call (script, "Update");
				}
			}
			clock += Time.deltaTime;
			while (invokes.Any (i => i.due <= clock)) {
				var due = invokes.Where (i => i.due <= clock).OrderBy (i => i.due).First ();
				invokes.Remove (due);
				if (due.script) {
					Call (due.script, due.method);
				}
			}
			Remove (destroying.ToArray ());
			destroying.Clear ();
			Input.down = null;
			string next = Application.next;
			if (next == null) {
				return false;
			}
			Application.next = null;
			Remove (objects.ToArray ());
			invokes.Clear ();
			if (!Application.scenes.Contains (next)) {
				Application.scenes.Add (next);
			}
			Application.loadedLevelName = next;
			loading = true;
			build (next);
			loading = false;
			Screen ("scene " + next);
			Refresh ();
			return true;
		}

		static void Remove (GameObject[] gone)
		{
			foreach (GameObject go in gone) {
				go.transform.MarkDestroyed ();
			}
			Refresh ();
			objects.RemoveAll (o => o.dead);
		}
	}

	public class Object
	{
		internal virtual bool destroyed => false;

		public static bool operator == (Object a, Object b)
		{
			if (a is null || a.destroyed) {
				return b is null || b.destroyed;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return !(o is null) && !o.destroyed;
		}

		public static Object Instantiate (Object original)
		{
			return new GameObject (((GameObject)original).name);
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy (Object obj)
		{
			Engine.destroying.Add ((GameObject)obj);
		}

		public static T FindObjectOfType<T> () where T : class
		{
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}

		public static T[] FindObjectsOfType<T> () where T : class
		{
			return Engine.objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true, dead;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		internal override bool destroyed => dead;

		public bool activeSelf => active;

		internal bool activeInHierarchy => !dead && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			if (value != active) {
				active = value;
				Engine.Screen ((value ? "shown " : "hidden ") + name);
				Engine.Refresh ();
			}
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : class
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// The object itself first, then its parents.
		/// </summary>
		public T GetComponentInParent<T> () where T : class
		{
			return GetComponent<T> () ?? transform.parent?.gameObject.GetComponentInParent<T> ();
		}

		public static GameObject Find (string name)
		{
			return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindWithTag (string tag)
		{
			return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string tag => gameObject.tag;

		internal override bool destroyed => gameObject.destroyed;

		public T GetComponent<T> () where T : class
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component
	{
		readonly List<Transform> children = new List<Transform> ();
		Transform up;

		public Transform parent {
			get { return up; }
			set {
				up?.children.Remove (this);
				up = value;
				up?.children.Add (this);
			}
		}

		public int childCount => children.Count;

		public Transform GetChild (int index)
		{
			return children [index];
		}

		/// <summary>
		/// A direct child by name.
		/// </summary>
		public Transform FindChild (string name)
		{
			return children.Find (t => t.gameObject.name == name);
		}

		internal void MarkDestroyed ()
		{
			gameObject.dead = true;
			children.ForEach (t => t.MarkDestroyed ());
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				isEnabled = value;
				Engine.Refresh ();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, on, started;

		/// <summary>
		/// Counts scaled time, so nothing fires while Time.timeScale is 0.
		/// </summary>
		public void Invoke (string methodName, float time)
		{
			Engine.invokes.Add ((this, methodName, Engine.clock + time));
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public class Collider : Component
	{
	}

	/// <summary>
	/// What AudioSource and ParticleSystem share here: Play, Stop and isPlaying.
	/// </summary>
	public abstract class Playable : Component
	{
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			if (!isPlaying) {
				Engine.Screen ("play " + gameObject.name);
			}
			isPlaying = true;
		}

		public void Stop ()
		{
			if (isPlaying) {
				Engine.Screen ("stop " + gameObject.name);
			}
			isPlaying = false;
		}
	}

	public class AudioSource : Playable
	{
	}

	public class ParticleSystem : Playable
	{
	}

	/// <summary>
	/// What TextMesh and UI Text share here: a text that is printed when it changes.
	/// </summary>
	public abstract class Label : Component
	{
		string shown;

		public string text {
			get { return shown; }
			set {
				if (value != shown) {
					Engine.Screen ("text " + gameObject.name + ": " + value);
				}
				shown = value;
			}
		}
	}

	public class TextMesh : Label
	{
	}

	public static class Time
	{
		static float scale = 1;

		/// <summary>
		/// The frame's seconds times timeScale.
		/// </summary>
		public static float deltaTime { get; internal set; }

		public static float timeScale {
			get { return scale; }
			set {
				if (value != scale) {
					Engine.Screen ("time scale " + value);
				}
				scale = value;
			}
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue = 0)
		{
			return ints.TryGetValue (key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			if (!ints.TryGetValue (key, out int old) || old != value) {
				Engine.Screen ("prefs " + key + " = " + value);
			}
			ints [key] = value;
		}

		public static void DeleteAll ()
		{
			ints.Clear ();
		}
	}

	public static class Application
	{
		internal static readonly List<string> scenes = new List<string> ();
		internal static string next;

		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// The scene's index in the order scenes were first loaded.
		/// </summary>
		public static int loadedLevel => scenes.IndexOf (loadedLevelName);

		/// <summary>
		/// Loads at the end of the frame.
		/// </summary>
		public static void LoadLevel (string name)
		{
			next = name;
		}

		public static void LoadLevel (int index)
		{
			next = scenes [index];
		}

		public static void OpenURL (string url)
		{
			Engine.Screen ("url " + url);
		}

		public static void Quit ()
		{
			Engine.Screen ("quit");
			Engine.quit = true;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// A blank object named after the resource when Resources/&lt;path&gt;.prefab ships beside the
		/// program, else null.
		/// </summary>
		public static Object Load (string path, Type systemTypeInstance)
		{
			if (!File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".prefab"))) {
				return null;
			}
			GameObject prefab = new GameObject (path);
			Engine.objects.Remove (prefab);
			return prefab;
		}
	}

	public static class Input
	{
		internal static KeyCode? down;

		/// <summary>
		/// True during the frame after the host pressed the key.
		/// </summary>
		public static bool GetKeyDown (KeyCode key)
		{
			return down == key;
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine (message);
		}
	}
}
