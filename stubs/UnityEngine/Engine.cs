// Stand-in for the Unity 4 engine's player loop (not a Unity API): the host (start/ or a test)
// boots it on a data folder, loads scenes and prefabs from their text files, and runs fixed
// 1/60 s frames that send Unity's messages in Unity's order, run coroutines, feed the stand-in
// touch screen and print what a player would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<GameObject> roots = new List<GameObject> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<AsyncOperation> operations = new List<AsyncOperation> ();
		static readonly List<KeyValuePair<float, Action>> timed = new List<KeyValuePair<float, Action>> ();
		static readonly List<Object> toDestroy = new List<Object> ();
		static List<Action> posted = new List<Action> ();
		static readonly Queue<Action> inputFrames = new Queue<Action> ();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type> ();
		static readonly Dictionary<Object, string> prefabPaths = new Dictionary<Object, string> ();
		static HashSet<string> prefabNames;
		static Camera mainCamera;
		static string projectRoot;

		public static TextWriter Output = Console.Out;
		public static readonly List<string> Lines = new List<string> ();
		public static string DataFolder { get; private set; }
		public static bool Offline;
		public static bool QuitRequested;
		public static TimeSpan NowOffset;

		public static DateTime Now { get { return DateTime.Now + NowOffset; } }

		public static string ProjectRoot {
			get {
				if (projectRoot == null) {
					string d = AppDomain.CurrentDomain.BaseDirectory;
					while (d != null && !(Directory.Exists (Path.Combine (d, "Resources")) && Directory.Exists (Path.Combine (d, "Scenes"))))
						d = Path.GetDirectoryName (d.TrimEnd (Path.DirectorySeparatorChar));
					projectRoot = d ?? Directory.GetCurrentDirectory ();
				}
				return projectRoot;
			}
		}

		public static void Print (string line)
		{
			Lines.Add (line);
			if (Output != null)
				Output.WriteLine (line);
		}

		public static void Post (Action a)
		{
			posted.Add (a);
		}

		// A fresh start of the game on a data folder: no scene, the game's static fields back at
		// their start values, PlayerPrefs read from the folder, Random seeded from the clock as
		// Unity seeds it each run (or with seed, for a test that needs a known draw).
		public static void Boot (string dataFolder, bool offline, int? seed = null)
		{
			// The old world goes as at a quit: its live scripts hear OnDisable first, so they let go
			// of what they subscribed to (the plug-ins' static events).
			foreach (MonoBehaviour b in LiveBehaviours ())
				Call (b, "OnDisable", null);
			// The old world hears only OnDisable. It gets no OnApplicationQuit or OnDestroy, which
			// a quit in Unity also sends, and its objects are just marked destroyed.
			foreach (GameObject go in roots.ToArray ())
				go.destroyed = true;
			roots.Clear ();
			coroutines.Clear ();
			operations.Clear ();
			timed.Clear ();
			toDestroy.Clear ();
			posted.Clear ();
			inputFrames.Clear ();
			prefabPaths.Clear ();
			Resources.Clear ();
			mainCamera = null;
			prefabNames = null;
			Input.touches = new Touch[0];
			Input.touchTarget = null;
			Input.keyDown = Input.keyUp = KeyCode.None;
			Time.time = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Random.rng = seed.HasValue ? new System.Random (seed.Value) : new System.Random ();
			QuitRequested = false;
			Lines.Clear ();
			Offline = offline;
			DataFolder = Path.GetFullPath (dataFolder);
			Directory.CreateDirectory (DataFolder);
			PlayerPrefs.Load ();
			ResetGameStatics ();
		}

		static void ResetGameStatics ()
		{
			Type probe = TypeByName ("s_mainCamera");
			if (probe == null)
				return;
			foreach (Type t in probe.Assembly.GetTypes ()) {
				if (t.ContainsGenericParameters)
					continue;
				foreach (FieldInfo f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral)
						f.SetValue (null, f.FieldType.IsValueType ? Activator.CreateInstance (f.FieldType) : null);
				if (t.TypeInitializer != null)
					t.TypeInitializer.Invoke (null, null);
			}
		}

		// ---------------------------------------------------------------- frames

		public static void Frame ()
		{
			// Posted callbacks, such as the plug-ins' events, run first in each frame. RunPosted
			// swaps in a new list, so a callback posted while they run waits for the next frame.
			RunPosted ();
			foreach (AsyncOperation op in operations.ToArray ()) {
				op.framesLeft--;
				op.progress = Math.Min (0.9f, op.progress + 0.3f);
				if (op.framesLeft <= 0) {
					operations.Remove (op);
					op.progress = 1;
					op.onDone ();
					op.isDone = true;
				}
			}
			foreach (var t in timed.Where (t => t.Key <= Time.time).ToArray ()) {
				timed.Remove (t);
				Guard ("timer", t.Value);
			}
			if (inputFrames.Count > 0)
				inputFrames.Dequeue () ();
			PhysicsStep ();
			var behaviours = LiveBehaviours ();
			foreach (MonoBehaviour b in behaviours)
				if (Runs (b) && !b.started) {
					b.started = true;
					Call (b, "Start", null);
				}
			foreach (MonoBehaviour b in behaviours)
				if (Runs (b) && b.started)
					Call (b, "Update", null);
			StepCoroutines ();
			foreach (MonoBehaviour b in behaviours)
				if (Runs (b) && b.started)
					Call (b, "LateUpdate", null);
			var gui = LiveBehaviours ().Where (b => HasMethod (b.GetType (), "OnGUI")).ToList ();
			if (gui.Count > 0) {
				// OnGUI runs once per frame with a single event: MouseUp if a touch ended this
				// frame, otherwise Repaint. Unity calls it for several events each frame, at least
				// Layout and Repaint.
				Event.current = new Event { type = Input.touches.Any (t => t.phase == TouchPhase.Ended) ? EventType.MouseUp : EventType.Repaint };
				foreach (MonoBehaviour b in gui)
					if (Runs (b))
						Call (b, "OnGUI", null);
			}
			VisibilityStep ();
			foreach (Object o in toDestroy.ToArray ())
				DestroyNow (o);
			toDestroy.Clear ();
			// PlayerPrefs.Save runs at the end of every frame, where Unity saves only when Save is
			// called or at quit.
			PlayerPrefs.Save ();
			// A simulated touch or key lasts one frame. It is set from inputFrames before Update
			// and cleared here, so each queued entry is seen by exactly one frame's Update,
			// coroutines, LateUpdate and OnGUI.
			Input.touches = new Touch[0];
			Input.keyDown = Input.keyUp = KeyCode.None;
			Time.frameCount++;
			Time.time += Time.fixedDeltaTime;
		}

		static void RunPosted ()
		{
			var now = posted;
			posted = new List<Action> ();
			foreach (Action a in now)
				Guard ("callback", a);
		}

		public static void RunSeconds (float seconds)
		{
			int frames = (int)Math.Ceiling (seconds / Time.fixedDeltaTime - 1e-4);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Frame ();
		}

		// Runs frames until the condition holds; false if it never did within the time.
		public static bool RunUntil (Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; t < maxSeconds && !QuitRequested; t += Time.fixedDeltaTime) {
				if (condition ())
					return true;
				Frame ();
			}
			return condition ();
		}

		static bool Runs (MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> LiveBehaviours ()
		{
			var list = new List<MonoBehaviour> ();
			foreach (GameObject go in SceneObjects ())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && !c.destroyed)
							list.Add ((MonoBehaviour)c);
			return list;
		}

		static void Guard (string what, Action a)
		{
			try {
				a ();
			} catch (Exception e) {
				ReportException (what, e);
			}
		}

		static void ReportException (string what, Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string where = (e.StackTrace ?? "").Split ('\n').Select (l => l.Trim ()).FirstOrDefault (l => l.Length > 0) ?? "";
			Print ("exception in " + what + ": " + e.GetType ().Name + ": " + e.Message + " " + where);
		}

		// ---------------------------------------------------------------- input

		// Touches what the name or path names: Began, then Ended, at its screen point, and the
		// ray of that touch meets it.
		public static bool Tap (string nameOrPath)
		{
			GameObject go = FindForInput (nameOrPath);
			if (go == null) {
				Print ("tap: nothing named " + nameOrPath);
				return false;
			}
			Camera cam = Camera.main;
			Vector3 p = cam == null ? Vector3.zero : cam.WorldToScreenPoint (go.transform.position);
			Vector2 sp = new Vector2 (p.x, p.y);
			inputFrames.Enqueue (() => SetTouch (sp, Vector2.zero, TouchPhase.Began, go.transform));
			inputFrames.Enqueue (() => SetTouch (sp, Vector2.zero, TouchPhase.Ended, go.transform));
			Frame ();
			Frame ();
			return true;
		}

		public static void Drag (float x1, float y1, float x2, float y2)
		{
			Drag (x1, y1, x2, y2, null);
		}

		// A drag that begins on an object (a finger put on a slider's knob): its first touch is at
		// the object's screen point and meets it.
		public static bool Drag (string nameOrPath, float x2, float y2)
		{
			GameObject go = FindForInput (nameOrPath);
			if (go == null) {
				Print ("drag: nothing named " + nameOrPath);
				return false;
			}
			Vector3 p = Camera.main.WorldToScreenPoint (go.transform.position);
			Drag (p.x, p.y, x2, y2, go.transform);
			return true;
		}

		// A swipe that ends on an object (a flick on a wheel): its last touch meets it.
		public static bool Swipe (float x1, float y1, float x2, float y2, string onto)
		{
			GameObject go = FindForInput (onto);
			if (go != null)
				Drag (x1, y1, x2, y2, null, go.transform);
			return go != null;
		}

		static void Drag (float x1, float y1, float x2, float y2, Transform from, Transform onto = null)
		{
			const int steps = 10;
			Vector2 last = new Vector2 (x1, y1), first = last;
			inputFrames.Enqueue (() => SetTouch (first, Vector2.zero, TouchPhase.Began, from));
			for (int i = 1; i <= steps; i++) {
				Vector2 p = new Vector2 (x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
				Vector2 d = p - last;
				last = p;
				inputFrames.Enqueue (() => SetTouch (p, d, TouchPhase.Moved, null));
			}
			inputFrames.Enqueue (() => SetTouch (new Vector2 (x2, y2), Vector2.zero, TouchPhase.Ended, onto));
			for (int i = 0; i < steps + 2; i++)
				Frame ();
		}

		public static void Back ()
		{
			inputFrames.Enqueue (() => Input.keyDown = KeyCode.Escape);
			inputFrames.Enqueue (() => Input.keyUp = KeyCode.Escape);
			Frame ();
			Frame ();
		}

		// The device's home button: the game goes to the background and comes back.
		public static void Home ()
		{
			foreach (MonoBehaviour b in LiveBehaviours ())
				Call (b, "OnApplicationPause", new object[] { true });
			Frame ();
			foreach (MonoBehaviour b in LiveBehaviours ())
				Call (b, "OnApplicationPause", new object[] { false });
			Frame ();
		}

		// Application.Quit: every live script hears OnApplicationQuit first, as in Unity.
		internal static void Quitting ()
		{
			foreach (MonoBehaviour b in LiveBehaviours ())
				Call (b, "OnApplicationQuit", null);
		}

		static void SetTouch (Vector2 p, Vector2 delta, TouchPhase phase, Transform target)
		{
			// Only one touch at a time is ever simulated. Input.touchTarget, which Unity lacks,
			// holds the object the touch's ray is meant to meet.
			Input.touches = new[] { new Touch { position = p, deltaPosition = delta, phase = phase } };
			Input.touchTarget = target;
			Input.mousePosition = p;
		}

		static GameObject FindForInput (string nameOrPath)
		{
			GameObject best = null;
			foreach (GameObject go in SceneObjects ())
				if (go.activeInHierarchy && (go.name == nameOrPath || PathOf (go) == nameOrPath || PathOf (go).EndsWith ("/" + nameOrPath)))
					best = go;
			return best;
		}

		// ---------------------------------------------------------------- lookups

		public static string PathOf (GameObject go)
		{
			if (ReferenceEquals (go, null))
				return "";
			Transform p = go.transform.parent;
			return ReferenceEquals (p, null) ? go.name : PathOf (p.gameObject) + "/" + go.name;
		}

		// Any scene object, active or not, by path or name (for hosts and tests).
		public static GameObject Find (string nameOrPath)
		{
			return SceneObjects ().FirstOrDefault (g => PathOf (g) == nameOrPath) ?? SceneObjects ().FirstOrDefault (g => g.name == nameOrPath);
		}

		internal static IEnumerable<GameObject> SceneObjects ()
		{
			foreach (GameObject r in roots.ToArray ())
				foreach (GameObject g in Descendants (r))
					yield return g;
		}

		internal static IEnumerable<GameObject> Descendants (GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToArray ())
				foreach (GameObject g in Descendants (c.gameObject))
					yield return g;
		}

		internal static GameObject FindActive (string name)
		{
			if (name.Contains ("/")) {
				string[] parts = name.Trim ('/').Split ('/');
				foreach (GameObject r in roots.ToArray ()) {
					if (r.name != parts [0] || !r.activeInHierarchy)
						continue;
					Transform t = r.transform;
					for (int i = 1; i < parts.Length && t != null; i++)
						t = t.children.FirstOrDefault (c => c.name == parts [i] && c.gameObject.activeInHierarchy);
					if (t != null)
						return t.gameObject;
				}
				return null;
			}
			return SceneObjects ().FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		}

		internal static Camera MainCamera ()
		{
			if (mainCamera != null && mainCamera.enabled && mainCamera.gameObject.activeInHierarchy && mainCamera.tag == "MainCamera")
				return mainCamera;
			mainCamera = null;
			foreach (GameObject go in SceneObjects ())
				if (go.tag == "MainCamera" && go.activeInHierarchy) {
					Camera c = Existing<Camera> (go);
					if (c != null && c.enabled)
						return mainCamera = c;
				}
			return null;
		}

		internal static T Existing<T> (GameObject go) where T : Component
		{
			return (T)ExistingComponent (go, typeof(T));
		}

		internal static Component ExistingComponent (GameObject go, Type type)
		{
			if (ReferenceEquals (go, null))
				return null;
			foreach (Component c in go.components)
				if (type.IsInstanceOfType (c) && !c.destroyed)
					return c;
			return null;
		}

		internal static Rigidbody BodyOf (Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody b = Existing<Rigidbody> (t.gameObject);
				if (b != null)
					return b;
			}
			return null;
		}

		static readonly string[] artTypes = { "tk2dSprite", "tk2dTextMesh", "tk2dAnimatedSprite", "tk2dBaseSprite" };

		internal static bool IsArt (Type t)
		{
			return !t.IsAbstract && (typeof(Renderer).IsAssignableFrom (t) || t == typeof(AudioSource) || t == typeof(Animation) || artTypes.Contains (t.Name));
		}

		static readonly string[] assemblies = { "Assembly-CSharp", "tk2d", "iTween", "Prime31", "PoolManager", "Boomlagoon.JSON" };

		public static Type TypeByName (string name)
		{
			Type t;
			if (types.TryGetValue (name, out t))
				return t;
			t = typeof(GameObject).Assembly.GetType ("UnityEngine." + name);
			foreach (string a in assemblies) {
				if (t != null)
					break;
				try {
					t = Assembly.Load (a).GetType (name);
				} catch (IOException) {
				}
			}
			types [name] = t;
			return t;
		}

		// Missing art: a child the files do not list is made blank when the code looks it up, but
		// never one named like a Resources prefab or a clone, which the code creates itself.
		internal static bool MayInvent (string name)
		{
			if (prefabNames == null) {
				string dir = Path.Combine (ProjectRoot, "Resources");
				prefabNames = new HashSet<string> (Directory.Exists (dir) ? Directory.GetFiles (dir, "*.prefab", SearchOption.AllDirectories).Select (Path.GetFileNameWithoutExtension) : new string[0]);
			}
			return name.Length > 0 && !name.Contains ("(Clone)") && !prefabNames.Contains (name);
		}

		internal static bool Complete (Transform t)
		{
			for (; t != null; t = t.parent)
				if (t.gameObject.complete)
					return true;
			return false;
		}

		internal static Transform MakePlaceholder (string name, Transform parent)
		{
			var go = new GameObject (name, false);
			go.transform.Reparent (parent);
			return go.transform;
		}

		// ---------------------------------------------------------------- scene membership

		internal static void AddRoot (GameObject go)
		{
			if (!roots.Contains (go))
				roots.Add (go);
		}

		internal static void RemoveRoot (GameObject go)
		{
			roots.Remove (go);
		}

		internal static void SetInScene (GameObject go, bool inScene)
		{
			foreach (GameObject g in Descendants (go))
				g.inScene = inScene;
		}

		// Applies a change to activity (SetActive, a new parent) and sends OnEnable/OnDisable to
		// what it turned on or off, Awake to what is active for the first time.
		internal static void ChangeActive (GameObject root, Action change)
		{
			if (!root.inScene) {
				change ();
				return;
			}
			var before = new HashSet<GameObject> (Descendants (root).Where (g => g.activeInHierarchy));
			change ();
			if (!root.inScene)
				return;
			foreach (GameObject g in Descendants (root).ToArray ()) {
				bool now = g.activeInHierarchy, was = before.Contains (g);
				if (now && !was)
					Activate (g);
				else if (was && !now)
					Deactivate (g);
			}
		}

		static void Activate (GameObject g)
		{
			foreach (Component c in g.components.ToArray ()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || !g.activeInHierarchy)
					continue;
				if (!b.awoken) {
					b.awoken = true;
					Call (b, "Awake", null);
				}
				if (b.enabled && g.activeInHierarchy && !b.destroyed)
					Call (b, "OnEnable", null);
			}
		}

		static void Deactivate (GameObject g)
		{
			KillCoroutines (co => ReferenceEquals (co.owner.gameObject, g));
			foreach (Component c in g.components.ToArray ()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.enabled && b.awoken)
					Call (b, "OnDisable", null);
			}
		}

		internal static void ComponentAdded (Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !c.gameObject.inScene || !c.gameObject.activeInHierarchy)
				return;
			b.awoken = true;
			Call (b, "Awake", null);
			if (b.enabled && !b.destroyed)
				Call (b, "OnEnable", null);
		}

		internal static void EnabledChanged (Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || !c.gameObject.inScene || !c.gameObject.activeInHierarchy)
				return;
			Call (b, b.enabled ? "OnEnable" : "OnDisable", null);
		}

		// ---------------------------------------------------------------- create and destroy

		internal static Object Instantiate (Object original)
		{
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) {
				if (ReferenceEquals (original, null))
					throw new ArgumentException ("The Object you want to instantiate is null.");
				return (Object)memberwise.Invoke (original, null);
			}
			string path;
			// Each Instantiate of a GameObject or component prints an "instantiate" line with the
			// prefab's Resources path or the object's scene path, which Unity does not do.
			Print ("instantiate " + (prefabPaths.TryGetValue (src, out path) ? path : PathOf (src)));
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Clone (src, map);
			copy.name = src.name + "(Clone)";
			foreach (Object o in map.Values)
				Remap (o as Component, map);
			Spawn (copy);
			if (original is Component)
				return map [original];
			return copy;
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject Clone (GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject (src.name, false) { tag = src.tag, layer = src.layer };
			go.activeSelfFlag = src.activeSelfFlag;
			go.complete = src.complete;
			map [src] = go;
			map [src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed)
					continue;
				var cc = (Component)memberwise.Invoke (c, null);
				cc.owner = go;
				cc.destroyed = false;
				MonoBehaviour b = cc as MonoBehaviour;
				if (b != null)
					b.awoken = b.started = false;
				cc.OnCloned ();
				go.components.Add (cc);
				map [c] = cc;
			}
			foreach (Transform child in src.transform.children) {
				if (child.destroyed)
					continue;
				GameObject cg = Clone (child.gameObject, map);
				cg.transform.Attach0 (go.transform);
			}
			return go;
		}

		// References a copied script holds (in a field or an array) to objects of the copied tree
		// point at their copies.
		static void Remap (Component c, Dictionary<Object, Object> map)
		{
			// Only script fields holding one Object or an Object array are remapped. Lists, and
			// references held by other kinds of component, keep pointing into the source tree,
			// whereas Unity remaps the serialized references of every component.
			if (!(c is MonoBehaviour))
				return;
			for (Type t = c.GetType (); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Object v = f.GetValue (c) as Object;
					Object to;
					if (!ReferenceEquals (v, null) && map.TryGetValue (v, out to))
						f.SetValue (c, to);
					Object[] a = f.GetValue (c) as Object[];
					if (a != null && f.FieldType.IsArray) {
						Array copy = Array.CreateInstance (f.FieldType.GetElementType (), a.Length);
						for (int i = 0; i < a.Length; i++)
							copy.SetValue (!ReferenceEquals (a [i], null) && map.TryGetValue (a [i], out to) ? to : a [i], i);
						f.SetValue (c, copy);
					}
				}
		}

		// Puts a built tree into the scene as a root and wakes what is active in it.
		static void Spawn (GameObject go)
		{
			SetInScene (go, true);
			AddRoot (go);
			foreach (GameObject g in Descendants (go).ToArray ())
				if (g.activeInHierarchy)
					Activate (g);
		}

		internal static void Destroy (Object obj, float t)
		{
			if (!Object.Alive (obj))
				return;
			// A delayed destroy runs DestroyNow in the timer step of the first frame whose
			// Time.time has reached Time.time + t. It therefore happens near that frame's start,
			// not at the end of a frame as a destroy without delay does.
			if (t > 0)
				timed.Add (new KeyValuePair<float, Action> (Time.time + t, () => DestroyNow (obj)));
			else if (!toDestroy.Contains (obj))
				toDestroy.Add (obj);
		}

		internal static void DestroyNow (Object obj)
		{
			if (!Object.Alive (obj))
				return;
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = obj as Component;
				if (c != null) {
					if (c is Transform) {
						DestroyNow (c.gameObject);
						return;
					}
					Retire (c);
					c.gameObject.components.Remove (c);
				}
				obj.destroyed = true;
				return;
			}
			var all = Descendants (go).ToList ();
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray ())
					Retire (c);
			Transform p = go.transform.parent;
			if (!ReferenceEquals (p, null))
				p.children.Remove (go.transform);
			else
				RemoveRoot (go);
			foreach (GameObject g in all) {
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
			}
		}

		static void Retire (Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.destroyed && c.gameObject.inScene) {
				KillCoroutines (co => ReferenceEquals (co.owner, b));
				if (b.awoken && b.enabled && c.gameObject.activeInHierarchy)
					Call (b, "OnDisable", null);
				if (b.awoken)
					Call (b, "OnDestroy", null);
				// Coroutines are stopped again after OnDisable and OnDestroy, so one that either
				// message starts does not outlive the script.
				KillCoroutines (co => ReferenceEquals (co.owner, b));
			}
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- scenes and prefabs

		public static void LoadScene (string name, bool additive)
		{
			string file = Path.Combine (ProjectRoot, "Scenes", name + ".scene");
			if (!File.Exists (file)) {
				Print ("error: scene " + name + " not found");
				return;
			}
			if (!additive)
				foreach (GameObject r in roots.ToArray ())
					DestroyNow (r);
			Print ("load scene " + name);
			foreach (GameObject r in Build (file))
				Spawn (r);
		}

		internal static GameObject LoadPrefab (string file, string name)
		{
			List<GameObject> built = Build (file);
			GameObject root = built.FirstOrDefault () ?? new GameObject (name, false);
			string rel = file.Substring (Path.Combine (ProjectRoot, "Resources").Length + 1);
			prefabPaths [root] = Path.ChangeExtension (rel, null).Replace ('\\', '/');
			return root;
		}

		// Reads a scene or prefab file: one object a line, "path | tokens" (see DESIGN.md); a token
		// "Script.field=path,path" sets a script's object references (SetReference).
		static List<GameObject> Build (string file)
		{
			var rootsBuilt = new List<GameObject> ();
			var references = new List<Action> ();
			foreach (string raw in File.ReadAllLines (file)) {
				string line = raw.Trim ();
				if (line.Length == 0 || line.StartsWith ("#"))
					continue;
				int bar = line.IndexOf (" | ");
				string path = (bar < 0 ? line : line.Substring (0, bar)).Trim ();
				string[] tokens = bar < 0 ? new string[0] : line.Substring (bar + 3).Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				GameObject go = null;
				foreach (string part in path.Split ('/')) {
					if (go == null) {
						go = rootsBuilt.FirstOrDefault (r => r.name == part);
						if (go == null)
							rootsBuilt.Add (go = new GameObject (part, false));
					} else {
						Transform next = go.transform.children.FirstOrDefault (c => c.name == part);
						if (next == null) {
							next = new GameObject (part, false).transform;
							next.Attach0 (go.transform);
						}
						go = next.gameObject;
					}
				}
				foreach (string tok in tokens) {
					GameObject g = go;
					if (tok.IndexOf ('.') > 0 && tok.IndexOf ('.') < tok.IndexOf ('='))
						references.Add (() => SetReference (g, tok, rootsBuilt, file));
					else
						ApplyToken (g, tok, file);
				}
			}
			foreach (Action set in references)
				set ();
			return rootsBuilt;
		}

		// "Script.field=path,path": what the editor's inspector holds, a script's GameObject or
		// GameObject[] field set to objects of the same file (by their path), once all are built.
		static void SetReference (GameObject go, string tok, List<GameObject> built, string file)
		{
			int eq = tok.IndexOf ('=');
			string[] key = tok.Substring (0, eq).Split ('.');
			Component c = ExistingComponent (go, TypeByName (key [0]) ?? typeof(void));
			FieldInfo f = c == null ? null : c.GetType ().GetField (key [1]);
			if (f == null) {
				Print ("warning: " + Path.GetFileName (file) + ": unknown field " + tok.Substring (0, eq));
				return;
			}
			GameObject[] targets = tok.Substring (eq + 1).Split (',').Select (p => built.SelectMany (Descendants).FirstOrDefault (g => PathOf (g) == p)).ToArray ();
			f.SetValue (c, f.FieldType.IsArray ? (object)targets : targets [0]);
		}

		static void ApplyToken (GameObject go, string tok, string file)
		{
			int eq = tok.IndexOf ('=');
			string key = eq < 0 ? tok : tok.Substring (0, eq), val = eq < 0 ? "" : tok.Substring (eq + 1);
			switch (key) {
			case "inactive":
				go.activeSelfFlag = false;
				return;
			case "complete":
				go.complete = true;
				return;
			case "tag":
				go.tag = val;
				return;
			case "layer":
				go.layer = int.Parse (val);
				return;
			case "pos":
				go.transform.localPosition = Vec (val);
				return;
			case "rot":
				go.transform.localEulerAngles = Vec (val);
				return;
			case "scale":
				go.transform.localScale = Vec (val);
				return;
			case "size":
				Existing<BoxCollider> (go).size = Vec (val);
				return;
			case "trigger":
				Existing<Collider> (go).isTrigger = true;
				return;
			case "kinematic":
				Existing<Rigidbody> (go).isKinematic = true;
				return;
			case "nogravity":
				Existing<Rigidbody> (go).useGravity = false;
				return;
			case "angulardrag":
				Existing<Rigidbody> (go).angularDrag = float.Parse (val, CultureInfo.InvariantCulture);
				return;
			}
			bool disabled = key.StartsWith ("-");
			string typeName = disabled ? key.Substring (1) : key;
			Type t = TypeByName (typeName);
			if (t == null || !typeof(Component).IsAssignableFrom (t)) {
				Print ("warning: " + Path.GetFileName (file) + ": unknown component " + typeName);
				return;
			}
			Component c = go.AddComponent (t);
			if (disabled) {
				if (c is Behaviour)
					((Behaviour)c).enabled = false;
				else if (c is Collider)
					((Collider)c).enabled = false;
				else if (c is Renderer)
					((Renderer)c).enabled = false;
			}
		}

		static Vector3 Vec (string s)
		{
			float[] v = s.Split (',').Select (x => float.Parse (x, CultureInfo.InvariantCulture)).ToArray ();
			return new Vector3 (v [0], v [1], v.Length > 2 ? v [2] : 0);
		}

		internal static void Track (AsyncOperation op)
		{
			operations.Add (op);
		}
	}
}
