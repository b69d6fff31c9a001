// The start: does the host's part of Unity's player. It builds each scene's objects in code, as the
// scene files would hold them (blank art), loads the first scene, then runs the commands that it
// reads from standard input, one a line (see README.md).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Game {

	/// <summary>
	/// Scene accepts level1 to level8 (2 × 4), and HomeScene builds two pages of four items, named
	/// Level1 to Level8.
	/// </summary>
	const int pages = 2, levelsPerPage = 4;

	public static void Main () {
		Start ();
		string line;
		// Commands run until standard input ends, where ReadLine gives null.
		while ((line = Console.ReadLine ()) != null)
			Run (line);
	}

	/// <summary>A fresh engine, with the first scene loaded.</summary>
	public static void Start () {
		// float.Parse and Convert.ChangeType read the current culture, so "0.5" parses the same on
		// every machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset ();
		Engine.scenes = Scene;
		Engine.Load ("JiangKang");
	}

	public static void Run (string line) {
		// A blank or all-space line splits to an empty array, which FirstOrDefault turns into
		// null, and the null case skips it.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.FirstOrDefault ()) {
			case null:
				break;
			case "frames":
				// A count of zero or less runs no frame. A missing count throws, and the catch
				// below reports it.
				for (int i = int.Parse (w [1]); i > 0; i--)
					Engine.Frame ();
				break;
			case "key":
				// The key holds for the next frame only, because Frame clears Input at its end.
				// Enum.Parse is case-sensitive and throws on any name KeyCode lacks.
				Input.key = Enum.Parse<KeyCode> (w [1]);
				break;
			// "drag 700 500" presses at x 700 for one frame and releases at x 500 in the next, so
			// it uses two frames. Each frame's Input.Clear ends the press before the release
			// frame.
			case "drag":
				Input.mousePosition = new Vector3 (float.Parse (w [1]), 0, 0);
				Input.mouseDown = true;
				Engine.Frame ();
				Input.mousePosition = new Vector3 (float.Parse (w [2]), 0, 0);
				Input.mouseUp = true;
				Engine.Frame ();
				break;
			case "send":
				Send (Find (w [1]), w [2], w.Skip (3).ToArray ());
				break;
			case "show":
				Show (Find (w [1]).transform, "");
				break;
			case "load":
				// This loads at once, while SceneManager.LoadScene waits for the end of the frame.
				Engine.Load (w [1]);
				break;
			default:
				Console.WriteLine ("unknown command: " + line);
				break;
			}
		} catch (Exception e) {
			// A bad command only prints a line, and the reading loop goes on.
			Console.WriteLine ("can't run '" + line + "': " + e.Message);
		}
	}

	static GameObject Find (string name) {
		return Engine.Find (name) ?? throw new ArgumentException ("no object " + name);
	}

	/// <summary>Calls the method on each script of the object that has it, as a button, the ad SDK or physics would.</summary>
	static void Send (GameObject target, string method, string[] args) {
		bool found = false;
		foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour> ()) {
			// GetMethod looks the method up by name alone, so an overloaded name throws
			// AmbiguousMatchException, which the catch in Run reports.
			MethodInfo m = script.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null)
				continue;
			found = true;
			// Each parameter takes the word at its own place after the method name, and extra
			// words are ignored. Too few words, or a word that fails to convert, throws here,
			// outside Guard, so the scripts after this one are skipped.
			object[] values = m.GetParameters ().Select ((p, i) => Arg (p.ParameterType, args [i])).ToArray ();
			// Guard prints an exception from the script itself and keeps it from stopping the
			// command.
			Engine.Guard (() => m.Invoke (script, values));
		}
		if (!found)
			Console.WriteLine ("no method " + method + " on " + target.name);
	}

	static object Arg (Type type, string arg) {
		if (type == typeof (Collision2D))
			return new Collision2D { gameObject = Find (arg) };
		if (typeof (Component).IsAssignableFrom (type))
			return Find (arg).GetComponents<Component> ().First (type.IsInstanceOfType);
		// Any other parameter converts under the invariant culture: "true" becomes a bool and "2"
		// an int.
		return Convert.ChangeType (arg, type);
	}

	static void Show (Transform t, string indent) {
		// Only public fields declared on the component's own class are listed, so inherited ones
		// such as gameObject are left out.
		Console.WriteLine (indent + t.name + (t.gameObject.activeSelf ? " active" : " inactive") + " at " + t.position + " scale " + t.localScale
			+ string.Concat (t.gameObject.GetComponents<Component> ().Where (c => !(c is Transform)).Select (c => " | " + c.GetType ().Name
			+ string.Concat (c.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Select (f => " " + f.Name + "=" + Format (f.GetValue (c)))))));
		foreach (Transform child in t)
			Show (child, indent + "  ");
	}

	static string Format (object value) {
		// Engine objects print by name, which keeps references from recursing. Lists print as
		// "[levelBg]". A string is excluded because it is also IEnumerable.
		if (value is UnityEngine.Object o)
			return o.name;
		if (value is IEnumerable list && !(value is string))
			return "[" + string.Join (",", list.Cast<object> ().Select (Format)) + "]";
		return value == null ? "null" : value.ToString ();
	}

	static Action Scene (string name) {
		if (name == "JiangKang")
			return SplashScene;
		if (name == "Home")
			return HomeScene;
		// For "level3", Substring(5) gives "3", which lies within 1..8, so the scene builds.
		// "level9" or "levelx" give null, and Engine.Load prints "no scene".
		if (name.StartsWith ("level") && int.TryParse (name.Substring (5), out int n) && n >= 1 && n <= pages * levelsPerPage)
			return LevelScene;
		return null;
	}

	static T Add<T> (string name, Transform parent = null) where T : Component {
		return (T)Add (typeof (T), name, parent);
	}

	static Component Add (Type type, string name, Transform parent) {
		// The GameObject constructor registers the object with the engine, so everything built
		// here belongs to the scene being loaded.
		GameObject g = new GameObject (name, type);
		if (parent != null)
			g.transform.SetParent (parent);
		// The component is searched for, not taken as the last one added, because a Transform type
		// becomes the object's own transform.
		return g.GetComponents<Component> ().First (type.IsInstanceOfType);
	}

	/// <summary>
	/// Fills each empty public field of a script with a part named after the field: a clip, a sprite,
	/// or a child object, with the component that the field takes (its own fields filled too).
	/// </summary>
	static void Fill (MonoBehaviour script, params string[] skip) {
		// Only null fields are filled, so fields set before the call (home.level, shop.wbg) keep
		// their values. Value-type fields are never null and are never filled, and a null string
		// field matches no branch below.
		foreach (FieldInfo f in script.GetType ().GetFields ().Where (f => f.GetValue (script) == null && !skip.Contains (f.Name))) {
			if (f.FieldType == typeof (AudioClip))
				f.SetValue (script, new AudioClip { name = f.Name });
			else if (f.FieldType == typeof (Sprite))
				f.SetValue (script, new Sprite { name = f.Name });
			else if (f.FieldType == typeof (GameObject))
				f.SetValue (script, Add<Transform> (f.Name, script.transform).gameObject);
			else if (typeof (Component).IsAssignableFrom (f.FieldType)) {
				// A component field gets a child object named after the field. A script placed
				// there is filled in turn.
				Component part = Add (f.FieldType, f.Name, script.transform);
				f.SetValue (script, part);
				if (part is MonoBehaviour inner)
					Fill (inner);
			}
		}
	}

	static void SplashScene () {
		JiangKang splash = Add<JiangKang> ("JiangKang");
		// Passing RectTransform makes it the object's transform, so the cast below holds.
		splash.title = new GameObject ("Title", typeof (RectTransform));
		((RectTransform)splash.title.transform).sizeDelta = new Vector2 (600, 1200);
		Fill (Add<DataManager> ("DataManager"));
		Add<BackNode> ("BackNode");
	}

	static void HomeScene () {
		Levels levels = Add<Levels> ("Levels");
		// Screen.width / 2 puts the levels at x 640.
		levels.transform.position = new Vector3 (Screen.width / 2, 0, 0);
		levels.speed = 40;
		// totalPage is the last page's index, 1 here.
		levels.totalPage = pages - 1;
		levels.bg = new[] { new Sprite { name = "levelBg" } };
		for (int p = 0; p < pages; p++) {
			Transform page = Add<Transform> ("Page" + (p + 1), levels.transform);
			for (int i = 1; i <= levelsPerPage; i++) {
				// Item numbers run on across pages: page 2, item 1 is Level5.
				LevelItem item = Add<LevelItem> ("Level" + (p * levelsPerPage + i), page);
				Fill (item);
				item.timeText.gameObject.SetActive (false);
			}
		}
		Home home = Add<Home> ("Home");
		home.level = levels;
		Fill (home);
		home.wbg.SetActive (false);
		home.back.SetActive (false);
		BikeSelect shop = Add<BikeSelect> ("BikeSelect");
		// This is set before Fill, so the shop shares the home's wbg instead of getting a child of
		// its own.
		shop.wbg = home.wbg;
		Fill (shop);
		shop.backbtn.SetActive (false);
		foreach (BikeItem item in new[] { shop.bikeItem1, shop.bikeItem2, shop.bikeItem3 })
			item.gou.SetActive (false);
		shop.gameObject.SetActive (false);
	}

	static void LevelScene () {
		GameObject[] prefabs = new GameObject[3];
		for (int n = 1; n <= 3; n++)
			prefabs [n - 1] = Engine.Prefab (Bike ("Bike" + n, n).gameObject);
		BikeController bike = Bike ("Bike", 1);
		bike.bike1 = prefabs [0];
		bike.bike2 = prefabs [1];
		bike.bike3 = prefabs [2];
		Add<SceneConrtoller> ("SceneConrtoller").gameObject.tag = "gamemnu";
		Add<tk2dTileMapDemoFollowCam> ("FollowCam").gameObject.tag = "cameholder";
		Add<Collider2D> ("Ground");
		Collider2D arch = Add<Collider2D> ("ArchPlatform");
		arch.gameObject.tag = "archplatform";
		arch.transform.position = new Vector3 (30, 0, 0);
	}

	static BikeController Bike (string name, int number) {
		BikeController bike = Add<BikeController> (name);
		bike.myBikeNumber = number;
		bike.transform.position = new Vector3 (0, 2, 0);
		bike.gameObject.AddComponent<AudioSource> ();
		// The prefab fields are skipped so that Fill makes no child objects for them. The scene
		// bike gets the prefabs right after, and the prefab bikes keep them null.
		Fill (bike, "bike1", "bike2", "bike3");
		// The Rigidbody2D goes on the backTire child that Fill just made.
		bike.backTire.gameObject.AddComponent<Rigidbody2D> ();
		return bike;
	}
}
