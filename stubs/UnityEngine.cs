// Stand-in for the Unity engine, a host program that is not rebuilt here. It holds only what the game's scripts
// and the start call: objects and components, the frame loop with Invoke and coroutines, taps and keys, prefs,
// and prints in place of sound, animation and rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		static bool Gone(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Gone(o);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) {
			if (obj is object) Engine.doomed.Add(obj);
		}
		internal virtual void Kill() => destroyed = true;

		/// <summary>
		/// The rotation argument is ignored here, while Unity gives the clone that rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var clone = (GameObject)Instantiate(original);
			clone.transform.position = position;
			return clone;
		}

		// Clones a GameObject with its children and components; fields that point into the original's own
		// hierarchy are pointed at the clone's parts.
		public static Object Instantiate(Object original) {
			// As the casts show, only a GameObject can be cloned here, whereas Unity also clones a
			// lone component. The clone keeps the original's name, where Unity adds "(Clone)". Its
			// scripts get Awake only at the next Engine.Step, where Unity runs Awake inside
			// Instantiate for an active clone.
			var map = new Dictionary<Object, Object>();
			foreach (var g in Engine.Tree((GameObject)original)) {
				var c = (GameObject)g.MemberwiseClone();
				c.comps = g.comps.Select(k => (Component)(map[k] = (Object)k.MemberwiseClone())).ToList();
				map[g] = c;
				Engine.all.Add(c);
			}
			foreach (var o in map.Values)
				for (var t = o.GetType(); t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(o) is Object v && map.TryGetValue(v, out var n)) f.SetValue(o, n);
			foreach (var t in map.Values.OfType<Transform>()) t.children = t.children.Select(x => (Transform)map[x]).ToList();
			var clone = (GameObject)map[original];
			clone.isPrefab = false;
			return clone;
		}
	}

	public class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		bool active = true;
		public Transform transform;
		/// <summary>Set by the scene on a prefab: kept out of the running scene, only cloned.</summary>
		public bool isPrefab;

		public GameObject() : this("GameObject") { }
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.all.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.p is null ? !isPrefab : transform.p.gameObject.activeInHierarchy);
		public Collider2D collider2D => GetComponent<Collider2D>();

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			comps.Add(c);
			return c;
		}
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
			Engine.Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();

		public void SetActive(bool value) {
			// Unlike Unity, switching on an object whose scripts never woke sends them no Awake
			// until the next Engine.Step. OnEnable and OnDisable also reach scripts whose enabled
			// is false, which Unity skips.
			if (active == value) return;
			active = true;
			var changed = GetComponentsInChildren<MonoBehaviour>().Where(b => b.awake).ToList();
			active = value;
			foreach (var b in changed) b.Send(value ? "OnEnable" : "OnDisable");
		}

		public void SendMessage(string methodName, object value = null) {
			bool found = false;
			foreach (var b in GetComponents<MonoBehaviour>()) found |= b.Send(methodName, value);
			if (!found) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		internal override void Kill() {
			foreach (var t in transform.children.ToList()) t.gameObject.Kill();
			base.Kill();
			foreach (var c in comps) c.destroyed = true;
			transform.p?.children.Remove(transform);
			Engine.all.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Collider2D collider2D => gameObject.collider2D;
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal override void Kill() {
			base.Kill();
			gameObject.comps.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		public static void print(object message) => Console.WriteLine(message);

		public void Invoke(string methodName, float time) => Engine.After(this, time, () => Send(methodName));

		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
		/// <summary>
		/// A coroutine here ends only when it finishes or its behaviour is destroyed, and it runs
		/// on while the object is inactive, whereas Unity stops coroutines when the object is
		/// deactivated. Any yielded value other than WaitForSeconds, a nested IEnumerator included,
		/// just waits a frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) Engine.After(this, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
		}

		internal bool Send(string methodName, object value = null) {
			var m = Engine.Method(GetType(), methodName);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return m != null;
		}
	}

	/// <summary>The hierarchy carries position only: world position is the parent's plus the local one.</summary>
	public class Transform : Component {
		internal Transform p;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return p is null ? localPosition : p.position + localPosition; }
			set { localPosition = p is null ? value : value - p.position; }
		}
		public Transform parent {
			get { return p; }
			set {
				var world = position;
				p?.children.Remove(this);
				p = value;
				value?.children.Add(this);
				position = world;
			}
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public int sortingOrder;
		public Color color;
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
	}

	public class Collider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public AudioClip clip;
		public void Play() => Console.WriteLine("sound: " + gameObject.name + (clip ? " " + clip.name : "") + " plays");
		public void Stop() => Console.WriteLine("sound: " + gameObject.name + " stops");
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class Animator : Behaviour {
		/// <summary>The animation events that the scene gives each state: a message sent after a time.</summary>
		public List<(string state, float time, string message)> events = new List<(string, float, string)>();
		public void Play(string stateName) {
			Console.WriteLine("animation: " + gameObject.name + " " + stateName);
			foreach (var e in events.Where(e => e.state == stateName)) Engine.After(this, e.time, () => gameObject.SendMessage(e.message));
		}
	}

	/// <summary>Orthographic: the screen is 10 world units high.</summary>
	public class Camera : Behaviour {
		public static Camera main;
		/// <summary>
		/// The camera built last becomes main, whatever its tag; Unity's Camera.main is the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public Camera() { main = this; }

		float Unit => 10f / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Sprite : Object {
		public Rect rect;
		public Sprite(string name, float width = 100) {
			this.name = name;
			rect.width = width;
		}
	}

	public struct Rect {
		public float width;
	}

	public struct Color { }

	public struct Quaternion {
		public Quaternion(float x, float y, float z, float w) { }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Distance(Vector3 a, Vector3 b) {
			var d = a - b;
			return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		/// <summary>
		/// Unity prints z too, with fixed decimals; this drops z and trailing zeros, giving (1.5,
		/// 0) rather than (1.50, 0.00, 0.00).
		/// </summary>
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class HideInInspector : Attribute { }

	public enum KeyCode { Escape }

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int width = 1024, height = 768, sleepTimeout;
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Mathf {
		public static float Sin(float f) => MathF.Sin(f);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		/// <summary>Set by Quit; the host ends its run.</summary>
		public static bool quit;
		public static void OpenURL(string url) => Console.WriteLine("open: " + url);
		public static void Quit() {
			Console.WriteLine("quit");
			quit = true;
		}
	}

	public static class GUILayout {
		internal static string click;
		public static void Label(string text) => Console.WriteLine(text);
		public static bool Button(string text) {
			Console.WriteLine("[" + text + "]");
			return text == click;
		}
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool down, up, escape;
		/// <summary>
		/// The button number and key code are ignored, so every button and key reads as pressed,
		/// unlike Unity, which tells them apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => down;
		public static bool GetMouseButtonUp(int button) => up;
		public static bool GetKeyDown(KeyCode key) => escape;
	}

	/// <summary>Kept in a file in the working folder, so that a second start finds what the first stored.</summary>
	public static class PlayerPrefs {
		internal const string file = "PlayerPrefs.txt";
		internal static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key) => HasKey(key) ? int.Parse(Prefs[key]) : 0;
		public static string GetString(string key) => HasKey(key) ? Prefs[key] : "";
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static void SetString(string key, string value) {
			Prefs[key] = value;
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>The host's side: the frame loop, taps and keys, the GUI pass, and a reset between runs.</summary>
	public static class Engine {
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		static List<(Object owner, float at, int frame, Action act)> timers = new List<(Object, float, int, Action)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int frame;
		static GameObject pressed;

		internal static MethodInfo Method(Type type, string name) {
			if (!methods.TryGetValue((type, name), out var m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		/// <summary>Runs act after the given seconds, from the next frame on, unless owner is destroyed first.</summary>
		internal static void After(Object owner, float seconds, Action act) => timers.Add((owner, Time.time + seconds, frame, act));

		internal static IEnumerable<GameObject> Tree(GameObject g) =>
			new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

		/// <summary>Every object of the running scene, each parent before its children.</summary>
		public static IEnumerable<GameObject> Scene() => all.Where(g => g.transform.p is null && !g.isPrefab).ToList().SelectMany(Tree);

		static List<MonoBehaviour> Behaviours() => Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
		static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

		static void Mouse(GameObject g, string message) {
			foreach (var b in g.GetComponents<MonoBehaviour>()) b.Send(message);
		}

		static GameObject Hit() {
			var w = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			return Scene().Where(g => g.activeInHierarchy).Select(g => g.collider2D).Where(c => c && c.enabled
				&& Math.Abs(w.x - c.transform.position.x) * 2 <= c.size.x * c.transform.localScale.x
				&& Math.Abs(w.y - c.transform.position.y) * 2 <= c.size.y * c.transform.localScale.y)
				.OrderBy(c => c.transform.position.z).FirstOrDefault()?.gameObject;
		}

		public static void Step(float seconds) {
			frame++;
			Time.deltaTime = seconds;
			Time.time += seconds;
			foreach (var b in Behaviours().Where(b => !b.awake)) {
				b.Send("Awake");
				b.awake = true;
				if (b.gameObject.activeInHierarchy) b.Send("OnEnable");
			}
			foreach (var b in Behaviours().Where(b => b.awake && !b.started))
				if (Live(b)) {
					b.started = true;
					b.Send("Start");
				}
			var hit = Input.down || Input.up ? Hit() : null;
			if (Input.down && hit is object) Mouse(pressed = hit, "OnMouseDown");
			if (Input.up && pressed is object) {
				Mouse(pressed, "OnMouseUp");
				if (hit == pressed) Mouse(pressed, "OnMouseUpAsButton");
				pressed = null;
			}
			foreach (var b in Behaviours())
				if (b.started && Live(b)) b.Send("Update");
			foreach (var t in timers.Where(t => t.at <= Time.time + 0.001f && t.frame < frame).OrderBy(t => t.at).ToList()) {
				timers.Remove(t);
				if (!(t.owner?.destroyed ?? false)) t.act();
			}
			foreach (var g in Scene().Where(g => g.activeInHierarchy)) {
				var body = g.GetComponent<Rigidbody2D>();
				if (body is null) continue;
				body.velocity += new Vector2(0, -9.81f * body.gravityScale * seconds);
				g.transform.position += body.velocity * seconds;
			}
			foreach (var o in doomed.ToList()) o.Kill();
			doomed.Clear();
			Input.down = Input.up = Input.escape = false;
		}

		public static void Press(float x, float y) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.down = true;
		}
		public static void Release(float x, float y) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.up = true;
		}
		public static void Back() => Input.escape = true;

		/// <summary>Runs OnGUI; a GUILayout.Button whose text is click answers true.</summary>
		public static void DrawGUI(string click = null) {
			GUILayout.click = click;
			foreach (var b in Behaviours())
				if (Live(b)) b.Send("OnGUI");
			GUILayout.click = null;
		}

		/// <summary>Unloads the scene; clearPrefs also forgets what earlier runs stored.</summary>
		public static void Reset(bool clearPrefs) {
			foreach (var b in Behaviours())
				if (b.awake) b.Send("OnDisable");
			all.Clear();
			doomed.Clear();
			timers.Clear();
			frame = 0;
			Time.time = 0;
			pressed = null;
			Screen.width = 1024;
			Screen.height = 768;
			AudioListener.volume = 1;
			Application.quit = false;
			if (clearPrefs) File.Delete(PlayerPrefs.file);
			PlayerPrefs.prefs = null;
		}
	}
}
