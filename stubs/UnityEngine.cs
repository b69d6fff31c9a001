// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), which
// can't run here: only what the scripts call, and Engine, which runs them as Unity's player would.
// No physics, rendering or sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Not Unity's: the player loop. It holds the loaded scene's objects, runs the scripts' messages
	/// frame by frame and builds scenes through the host's scenes function.
	/// </summary>
	public static class Engine {
		public static Func<string, Action> scenes;			// the host's scene builders, null for an unknown name
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> destroyed = new List<GameObject> ();
		static List<Timer> routines = new List<Timer> (), invokes = new List<Timer> ();
		internal static int frames;
		internal static string scene;

		internal class Timer {
			public MonoBehaviour owner;
			public float next;
			public Func<float> run;								// returns the wait to the next run, or -1 at the end
		}

		public static void Reset () {
			objects.Clear (); destroyed.Clear (); routines.Clear (); invokes.Clear ();
			PlayerPrefs.DeleteAll (); Input.Clear ();
			frames = 0; scene = null;
		}

		/// <summary>A live object by name, active or not.</summary>
		public static GameObject Find (string name) {
			return objects.FirstOrDefault (o => o.name == name);
		}

		/// <summary>Takes a built object out of the scene: a prefab, whose scripts don't run.</summary>
		public static GameObject Prefab (GameObject g) {
			objects.RemoveAll (o => Under (o.transform, g.transform));
			return g;
		}

		public static void Load (string name) {
			scene = null;
			Action build = scenes (name);
			if (build == null) {
				Console.WriteLine ("no scene " + name);
				return;
			}
			objects.RemoveAll (o => !o.transform.root.gameObject.kept);
			build ();
		}

		public static void Frame () {
			foreach (MonoBehaviour m in Scripts ().Where (m => !m.started)) {
				m.started = true;
				Send (m, "Start");
			}
			foreach (string message in new[] { "FixedUpdate", "Update", "LateUpdate" })
				foreach (MonoBehaviour m in Scripts ().Where (m => m.started))
					Send (m, message);
			Run (routines);
			Run (invokes);
			foreach (GameObject g in destroyed) {
				objects.RemoveAll (o => Under (o.transform, g.transform));
				g.transform.parent?.children.Remove (g.transform);
			}
			destroyed.Clear ();
			if (scene != null)
				Load (scene);
			Input.Clear ();
			frames++;
		}

		static IEnumerable<MonoBehaviour> Scripts () {
			return objects.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ().Where (m => m.gameObject.activeInHierarchy);
		}

		static bool Under (Transform t, Transform top) {
			return t == top || t.parent != null && Under (t.parent, top);
		}

		internal static void Send (object target, string message) {
			MethodInfo method = target.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				Guard (() => method.Invoke (target, null));
		}

		/// <summary>Runs a script's code; an exception is printed, as Unity's console does, and play goes on.</summary>
		public static void Guard (Action action) {
			try {
				action ();
			} catch (Exception e) {
				e = (e as TargetInvocationException)?.InnerException ?? e;
				Console.WriteLine (e.GetType ().Name + ": " + e.Message);
			}
		}

		internal static void Add (Timer t, bool routine) {
			(routine ? routines : invokes).Add (t);
		}

		static void Run (List<Timer> timers) {
			timers.RemoveAll (t => !objects.Contains (t.owner.gameObject));
			foreach (Timer t in timers.ToList ())
				if (t.owner.gameObject.activeInHierarchy && t.next <= Time.time) {
					float wait = -1;
					Guard (() => wait = t.run ());
					if (wait < 0)
						timers.Remove (t);
					else
						t.next = Time.time + wait;
				}
		}

		internal static GameObject Copy (GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (original, null, map);
			copy.name = original.name + "(Clone)";
			// References to the original's parts point at the copy's own, as in Unity.
			foreach (Component c in map.Values.OfType<Component> ())
				for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (c) is Object o && map.TryGetValue (o, out Object mine))
							f.SetValue (c, mine);
			foreach (MonoBehaviour m in map.Values.OfType<MonoBehaviour> ())
				Send (m, "Awake");
			return copy;
		}

		static GameObject CopyTree (GameObject original, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject (original.name) { tag = original.tag, activeSelf = original.activeSelf };
			map [original] = copy;
			copy.components.Clear ();
			foreach (Component c in original.components) {
				Component mine = (Component)c.Clone ();
				mine.gameObject = copy;
				copy.components.Add (mine);
				map [c] = mine;
				if (mine is MonoBehaviour m)
					m.started = false;
			}
			copy.transform = (Transform)map [original.transform];
			copy.transform.children = new List<Transform> ();
			copy.transform.parent = null;
			if (parent != null)
				copy.transform.SetParent (parent);
			foreach (Transform child in original.transform)
				CopyTree (child.gameObject, copy.transform, map);
			return copy;
		}
	}

	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// Only GameObjects are copied in this stub, and the rotation argument is ignored,
			// unlike Unity, which clones any Object and applies the rotation.
			GameObject copy = Engine.Copy ((GameObject)original);
			copy.transform.position = position;
			return copy;
		}

		/// <summary>The object goes at the end of the frame, with its invokes and coroutines.</summary>
		public static void Destroy (Object obj) {
			// Only a GameObject can be destroyed in this stub, and a component fails the cast,
			// unlike Unity, which removes just that component.
			Engine.destroyed.Add ((GameObject)obj);
		}

		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).kept = true;
		}

		internal Object Clone () {
			return (Object)MemberwiseClone ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool kept;
		public bool activeSelf { get; internal set; } = true;

		/// <summary>A Transform type among the components replaces the plain Transform, as RectTransform does.</summary>
		public GameObject (string name, params Type[] components) {
			this.name = name;
			Engine.objects.Add (this);
			transform = (Transform)Activator.CreateInstance (components.FirstOrDefault (typeof (Transform).IsAssignableFrom) ?? typeof (Transform));
			transform.gameObject = this;
			this.components.Add (transform);
			foreach (Type t in components.Where (t => !typeof (Transform).IsAssignableFrom (t)))
				AddComponent (t);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// In this stub only the flag changes, while Unity also sends OnEnable or OnDisable to the
		/// object's scripts.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}

		/// <summary>Adding a script runs its Awake.</summary>
		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			// Awake runs here even on an inactive object, unlike Unity, which waits until the
			// object becomes active.
			Engine.Send (c, "Awake");
			return c;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof (T));
		}

		public T GetComponent<T> () {
			return GetComponents<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T> ().ToArray ();
		}

		public static GameObject FindWithTag (string tag) {
			// A tag that no object uses gives null in this stub, unlike Unity, which throws for a
			// tag that is not defined.
			return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return FindWithTag (tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		/// <summary>Runs the routine to its first yield now; the rest runs after each frame's LateUpdate.</summary>
		public void StartCoroutine (IEnumerator routine) {
			// Nothing is returned here, where Unity returns a Coroutine. A yielded IEnumerator
			// just waits a frame, whereas Unity runs the nested routine to its end first.
			Engine.Timer t = new Engine.Timer { owner = this, run = () => routine.MoveNext () ? (routine.Current as WaitForSeconds)?.seconds ?? 0 : -1 };
			float wait = t.run ();
			t.next = Time.time + wait;
			if (wait >= 0)
				Engine.Add (t, true);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.Add (new Engine.Timer { owner = this, next = Time.time + time, run = () => { Engine.Send (this, methodName); return repeatRate; } }, false);
		}
	}

	/// <summary>Position is kept relative to the parent, so children move with it; no rotation.</summary>
	public class Transform : Component, IEnumerable {
		internal Transform parent;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Vector3 position {
			// The parents' scale is ignored here, while Unity's world position also applies it.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform root {
			get { return parent == null ? this : parent.root; }
		}

		/// <summary>
		/// In this stub a null parent throws and the old parent keeps the child in its list,
		/// whereas Unity's SetParent(null) detaches the child and moves it between lists.
		/// </summary>
		public void SetParent (Transform p) {
			parent = p;
			p.children.Add (this);
		}

		public IEnumerator GetEnumerator () {
			return children.ToList ().GetEnumerator ();
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3 ();

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString () {
			return FormattableString.Invariant ($"({x}, {y}, {z})");
		}
	}

	public struct Quaternion {
		public static readonly Quaternion identity = new Quaternion ();
	}

	public static class Mathf {
		public static float Abs (float f) {
			return Math.Abs (f);
		}
	}

	/// <summary>
	/// Only four of Unity's key codes exist here, with Unity's numbers, so any other name fails
	/// Enum.Parse.
	/// </summary>
	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

	/// <summary>Holds what the host pressed for one frame.</summary>
	public static class Input {
		public static KeyCode key;
		public static bool mouseDown, mouseUp;
		public static Vector3 mousePosition;

		public static bool GetKeyDown (KeyCode k) {
			return k != KeyCode.None && k == key;
		}

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp (int button) {
			return button == 0 && mouseUp;
		}

		internal static void Clear () {
			key = KeyCode.None;
			mouseDown = mouseUp = false;
		}
	}

	public static class Screen {
		/// <summary>
		/// The size is fixed here, while Unity reports the real screen.
		/// </summary>
		public static int width = 1280, height = 800;
	}

	/// <summary>A frame is 0.02 s.</summary>
	public static class Time {
		/// <summary>
		/// The step is fixed here, while Unity's deltaTime is measured each frame.
		/// </summary>
		public static float deltaTime {
			get { return 0.02f; }
		}

		public static float time {
			get { return Engine.frames * deltaTime; }
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		public static bool HasKey (string key) {
			return prefs.ContainsKey (key);
		}

		public static int GetInt (string key, int defaultValue = 0) {
			return prefs.TryGetValue (key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt (string key, int value) {
			prefs [key] = value;
		}

		public static float GetFloat (string key, float defaultValue = 0) {
			return prefs.TryGetValue (key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetFloat (string key, float value) {
			prefs [key] = value;
		}

		public static void DeleteAll () {
			prefs.Clear ();
		}
	}

	public static class Application {
		public static int targetFrameRate;
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class AudioClip : Object {
	}

	public class Sprite : Object {
	}

	/// <summary>The speaker is a device: each clip started prints a line with its name and volume.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
			PlayClipAtPoint (clip, transform.position, volume);
		}

		public void Stop () {
			isPlaying = false;
		}

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume) {
			Console.WriteLine ("AudioSource plays " + clip?.name + " at volume " + volume);
		}
	}

	/// <summary>No physics: a torque only turns the spin, as on a body of unit inertia.</summary>
	public class Rigidbody2D : Component {
		public float angularVelocity;
		public float drag;

		public void AddTorque (float torque) {
			angularVelocity += torque * Time.deltaTime;
		}
	}

	public struct JointMotor2D {
		public float motorSpeed;

		public override string ToString () {
			return "speed " + motorSpeed;
		}
	}

	public class HingeJoint2D : Component {
		public JointMotor2D motor;
		public bool useMotor;
	}

	public class Collider2D : Component {
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class WaitForSeconds {
		public float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>The scene changes at the end of the frame.</summary>
		public static void LoadScene (string sceneName) {
			Engine.scene = sceneName;
		}
	}
}
