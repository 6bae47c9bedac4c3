// Stand-in for the Unity engine, which is not on these machines: only the members the game's scripts
// call, plus the engine's own part (Engine: scenes, frames, messages) that the example host drives.
// No physics, rendering, sound output or saving to disk.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public enum SendMessageOptions { DontRequireReceiver }
public enum KeyCode { None, Escape }

public static class Engine {
	public static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
	public static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<(MonoBehaviour target, string method, float at, long seq)> invokes = new List<(MonoBehaviour, string, float, long)>();
	internal static long seq;
	internal static int pending = -1;
	public static bool quit;
	public static KeyCode keyUp;

	/// <summary>
	/// Scripts with enabled set to false still get Update here; Unity skips Update for a disabled
	/// MonoBehaviour.
	/// </summary>
	static List<MonoBehaviour> Active() {
		return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
	}

	// Builds the scene (the builder sets the public fields, as a scene file would), then Awake, then Start.
	public static void Load(int index) {
		objects.Clear();
		invokes.Clear();
		Application.loadedLevel = index;
		scenes[index].build();
		foreach (var b in Active()) b.Call("Awake");
		foreach (var b in Active()) b.Call("Start");
	}

	public static void Frame(float seconds) {
		Time.deltaTime = seconds * Time.timeScale;
		Time.time += Time.deltaTime;
		foreach (var b in Active()) b.Call("Update");
		keyUp = KeyCode.None;
		while (true) {
			var due = invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ThenBy(i => i.seq).ToList();
			if (due.Count == 0) break;
			invokes.Remove(due[0]);
			due[0].target.Call(due[0].method);
		}
		if (pending < 0) return;
		int index = pending;
		pending = -1;
		if (scenes.ContainsKey(index)) Load(index);
		else Console.WriteLine("no scene at build index " + index);
	}

	// Delivers a message such as OnTriggerEnter(Collider) to the object's scripts.
	public static void Send(GameObject go, string method, params object[] args) {
		foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) b.Call(method, args);
	}
}

public class Object {
	public string name;

	/// <summary>
	/// Here a GameObject passed in stays in the scene and only loses its pending Invokes, and a
	/// component is removed at once; Unity destroys the GameObject too, and does both after the
	/// current frame's Update loop.
	/// </summary>
	public static void Destroy(Object o) {
		if (o is Component c) c.gameObject.components.Remove(c);
		Engine.invokes.RemoveAll(i => i.target == o);
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public readonly Transform transform;
	internal readonly List<Component> components = new List<Component>();
	bool active = true;

	public GameObject(string name, Transform parent = null) {
		this.name = name;
		transform = new Transform { gameObject = this, parent = parent };
		parent?.children.Add(transform);
		Engine.objects.Add(this);
	}

	public T AddComponent<T>() where T : Component, new() {
		var c = new T { gameObject = this };
		components.Add(c);
		return c;
	}

	public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
	public void SetActive(bool value) { active = value; }
	public bool activeSelf { get { return active; } }
	public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

	public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
	public static GameObject FindGameObjectWithTag(string tag) { return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
}

public class Component : Object {
	public GameObject gameObject;
	public Transform transform { get { return gameObject.transform; } }
	public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

	public void BroadcastMessage(string method, SendMessageOptions options) {
		Engine.Send(gameObject, method);
		foreach (var child in transform.children) if (child.gameObject.activeSelf) child.BroadcastMessage(method, options);
	}
}

public class Transform : Component {
	public Transform parent;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	public Vector3 localEulerAngles;

	public Transform GetChild(int index) { return children[index]; }
	public int childCount { get { return children.Count; } }

	/// <summary>
	/// Position is the sum of the local offsets up the parent chain, ignoring parent rotation and
	/// scale, which Unity applies.
	/// </summary>
	public Vector3 position {
		get { return parent == null ? localPosition : parent.position + localPosition; }
		set { localPosition = parent == null ? value : value - parent.position; }
	}

	public void LookAt(Vector3 point) {
		Vector3 d = point - position;
		double yaw = Math.Atan2(d.x, d.z), pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
		localEulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	internal void Call(string method, params object[] args) {
		GetType().GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null)?.Invoke(this, args);
	}

	public void Invoke(string method, float seconds) { Engine.invokes.Add((this, method, Time.time + seconds, Engine.seq++)); }
	public bool IsInvoking(string method) { return Engine.invokes.Any(i => i.target == this && i.method == method); }
	public void CancelInvoke(string method) { Engine.invokes.RemoveAll(i => i.target == this && i.method == method); }
	public static void print(object message) { Console.WriteLine(message); }
}

public struct Vector3 {
	public float x, y, z;
	public static readonly Vector3 zero = new Vector3(0, 0, 0);

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }

	public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step) {
		float left = Distance(from, to);
		if (left <= step) return to;
		Vector3 d = to - from;
		return new Vector3(from.x + d.x / left * step, from.y + d.y / left * step, from.z + d.z / left * step);
	}

	public override string ToString() { return $"({x:0.00}, {y:0.00}, {z:0.00})"; }
}

public class Camera : Behaviour {
	public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
}

public class Collider : Component {}
public class AudioClip : Object {}

public class AudioSource : Behaviour {
	public AudioClip clip;
	public bool loop;
	public bool isPlaying;
	/// <summary>
	/// Play only sets isPlaying and PlayOneShot does nothing; Unity plays the clip, and isPlaying
	/// turns false when it ends.
	/// </summary>
	public void Play() { isPlaying = true; }
	public void PlayOneShot(AudioClip clip, float volume) {}
}

public static class AudioListener {
	public static float volume = 1;
}

public static class PlayerPrefs {
	/// <summary>
	/// Values live only in Engine.prefs for this process; Unity's PlayerPrefs keeps them on disk
	/// between runs.
	/// </summary>
	public static int GetInt(string key) { return Engine.prefs.TryGetValue(key, out int v) ? v : 0; }
	public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
	public static bool HasKey(string key) { return Engine.prefs.ContainsKey(key); }
}

public static class Time {
	public static float timeScale = 1, time, deltaTime;
}

public static class Random {
	static readonly System.Random random = new System.Random();
	public static int Range(int min, int max) { return random.Next(min, max); }
}

public static class Input {
	public static bool GetKeyUp(KeyCode key) { return Engine.keyUp == key; }
}

public static class Application {
	public static int loadedLevel;
	public static void LoadLevel(int index) { Engine.pending = index; }
	public static void LoadLevel(string name) { Engine.pending = Engine.scenes.First(s => s.Value.name == name).Key; }
	public static void Quit() { Engine.quit = true; Console.WriteLine("Application.Quit"); }
	/// <summary>
	/// OpenURL only prints the address here instead of opening it as Unity does.
	/// </summary>
	public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
}
}

namespace UnityEngine.UI {
public class Text : Behaviour { public string text = ""; }
public class Image : Behaviour {}
public class Button : Behaviour { public bool interactable = true; }
}
