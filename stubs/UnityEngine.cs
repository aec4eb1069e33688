// Stand-in for the Unity engine: only the parts of UnityEngine that the game's scripts and the example call.
// There is no renderer and no sound card. Objects, messages, coroutines, scenes and PlayerPrefs work as Unity
// runs them for these scripts, on a game clock that Application.Run advances frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static bool operator == (Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
	}

	public class Object
	{
		public virtual string name { get; set; }

		// A copy of the prefab's object with copies of all its components, in the scene.
		public static Object Instantiate (Object original)
		{
			GameObject source = ((Component)original).gameObject;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.components.Clear();
			foreach (Component component in source.components) {
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform = copy.GetComponent<Transform>();
			return copy.components[source.components.IndexOf((Component)original)];
		}

		public static void Destroy (Object obj) { Application.scene.Remove((GameObject)obj); }

		public static void DontDestroyOnLoad (Object target) { Application.kept.Add(target as GameObject ?? ((Component)target).gameObject); }

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Application.scene.SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();

		// A prefab is an asset: it stays outside the scene until it is instantiated.
		public GameObject (string name, bool prefab = false)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (!prefab) Application.scene.Add(this);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public static GameObject Find (string name) { return Application.scene.FirstOrDefault(g => g.name == name); }

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (Component component in components.ToArray()) Application.Call(component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Transform parent;

		public void Translate (float x, float y, float z) { position = new Vector3(position.x + x, position.y + y, position.z + z); }

		public void BroadcastMessage (string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, parameter, options);
			foreach (GameObject child in Application.scene.Where(g => g.transform.parent == this).ToArray())
				child.transform.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		// Runs the routine up to its first yield, then on the frames that its yields ask for.
		public void StartCoroutine (IEnumerator routine) { Application.Step(this, routine); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T> () where T : ScriptableObject, new() { return new T(); }
	}

	public class TextAsset : Object { public byte[] bytes; }

	public class AudioClip : Object { public float length; }

	public class AudioSource : Component
	{
		public float volume = 1;
		public AudioClip clip;

		public void Play () { }
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range (int min, int max) { return random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log (object message) { System.Console.Error.WriteLine(message); }

		public static void LogError (object message) { System.Console.Error.WriteLine(message); }
	}

	// Kept in PlayerPrefs.txt in the current folder, so that they outlive a restart.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static bool HasKey (string key) { return prefs.ContainsKey(key); }

		public static string GetString (string key, string defaultValue = "")
		{
			string value;
			return prefs.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt (string key, int defaultValue = 0) { return int.Parse(GetString(key, defaultValue.ToString())); }

		public static void SetString (string key, string value) { prefs[key] = value; Save(); }

		public static void SetInt (string key, int value) { SetString(key, value.ToString()); }

		public static void DeleteAll () { prefs.Clear(); Save(); }

		static void Save () { File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value)); }
	}

	public static class Input
	{
		static string key;

		public static bool GetKeyDown (string name) { return name == key; }

		// The stand-in's own: holds the key down for one frame.
		public static void Press (string name)
		{
			key = name;
			Application.Frame();
			key = null;
		}
	}

	public static class Application
	{
		// The stand-in's own: builds the scene of that name, as the editor held it.
		public static System.Action<string> sceneBuilder;
		// The stand-in's own: set by Quit.
		public static bool quit;

		internal static List<GameObject> scene = new List<GameObject>();
		internal static HashSet<GameObject> kept = new HashSet<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static double time;
		static string level;

		// The scene changes at the end of the frame.
		public static void LoadLevel (string name) { level = name; }

		public static void Quit () { quit = true; }

		// The stand-in's own: runs frames of 20 ms for that much game time, or until Quit.
		public static void Run (float seconds)
		{
			for (double end = time + seconds; time < end && !quit; ) Frame();
		}

		internal static void Frame ()
		{
			time += 0.02;
			foreach (MonoBehaviour behaviour in Behaviours(scene)) {
				if (!behaviour.started && scene.Contains(behaviour.gameObject)) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours(scene)) Call(behaviour, "Update");
			foreach (Routine routine in routines.ToArray()) {
				if (routine.wake > time) continue;
				routines.Remove(routine);
				if (scene.Contains(routine.owner.gameObject)) Step(routine.owner, routine.routine);
			}
			if (level == null) return;
			string name = level;
			level = null;
			scene.RemoveAll(g => !kept.Contains(g));
			int loaded = scene.Count;
			sceneBuilder(name);
			foreach (MonoBehaviour behaviour in Behaviours(scene.Skip(loaded))) {
				Call(behaviour, "Awake");
				Call(behaviour, "OnEnable");
			}
		}

		static MonoBehaviour[] Behaviours (IEnumerable<GameObject> objects)
		{
			return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		}

		internal static void Step (MonoBehaviour owner, IEnumerator routine)
		{
			if (!routine.MoveNext()) return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			routines.Add(new Routine { owner = owner, routine = routine, wake = time + (wait == null ? 0 : wait.seconds) });
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public double wake;
		}

		// A message by the method's name, private methods too, with its parameter where the method takes one.
		internal static void Call (Component component, string methodName, object value = null)
		{
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null) method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
		}
	}
}
