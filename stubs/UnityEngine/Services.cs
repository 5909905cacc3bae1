// Stand-in for the Unity 4 engine (UnityEngine): the static services the game calls
// (Application, PlayerPrefs, Resources, Debug, Screen, Time, Input, Physics, WWW, the Android
// bridge) and the yield instructions. State lives in Engine, which the start or a test drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Screen.width and Screen.height always report 1280 by 720 here, whatever the display, unlike
	/// Unity, which reports the real screen size.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
	public enum ScreenOrientation { LandscapeLeft }
	public enum TextAnchor { LowerCenter }
	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public enum KeyCode { None, Escape }
	public enum EventType { MouseUp, Repaint }

	public class UnityException : Exception
	{
		public UnityException (string message) : base (message) { }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine
	{
		internal System.Collections.IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal Func<bool> waitUntil;
		internal int resumeFrame;
		internal Coroutine parent;
	}

	public class AsyncOperation
	{
		internal int framesLeft;
		internal Action onDone;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Debug
	{
		public static void Log (object message) { Engine.Print (Convert.ToString (message, CultureInfo.InvariantCulture)); }
		public static void LogError (object message) { Engine.Print ("error: " + message); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static ScreenOrientation orientation { get; set; }
	}

	public static class Time
	{
		/// <summary>
		/// fixedDeltaTime is a constant 1/60 here. In Unity it is a settable property that defaults
		/// to 0.02.
		/// </summary>
		public const float fixedDeltaTime = 1f / 60f;

		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; }
	}

	public static class Application
	{
		public static string persistentDataPath { get { return Engine.DataFolder; } }
		/// <summary>
		/// The platform is always Android here, including when run on a desktop.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static NetworkReachability internetReachability {
			get { return Engine.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void OpenURL (string url)
		{
			Engine.Print ("open url: " + url);
		}

		/// <summary>
		/// Unlike Unity, the process is not ended here. Quit prints, calls Engine.Quitting and sets
		/// QuitRequested, and the caller goes on running.
		/// </summary>
		public static void Quit ()
		{
			Engine.Print ("quit");
			Engine.Quitting ();
			Engine.QuitRequested = true;
		}

		public static void LoadLevel (string name)
		{
			Engine.LoadScene (name, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync (string name)
		{
			// The additive load waits a fixed count of 5 tracked frames before loading the scene.
			// In Unity the delay depends on how long the load takes.
			var op = new AsyncOperation { framesLeft = 5 };
			op.onDone = () => Engine.LoadScene (name, true);
			Engine.Track (op);
			return op;
		}
	}

	// Kept in a file of the data folder, written at the end of each frame that changed it.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object> ();
		internal static bool dirty;

		static string FilePath { get { return Path.Combine (Engine.DataFolder, "PlayerPrefs.txt"); } }

		internal static void Load ()
		{
			values = new Dictionary<string, object> ();
			dirty = false;
			if (!File.Exists (FilePath))
				return;
			foreach (string line in File.ReadAllLines (FilePath)) {
				string[] p = line.Split (new[] { '\t' }, 3);
				if (p.Length < 3)
					continue;
				string key = Unescape (p [1]), v = Unescape (p [2]);
				if (p [0] == "i")
					values [key] = int.Parse (v, CultureInfo.InvariantCulture);
				else if (p [0] == "f")
					values [key] = float.Parse (v, CultureInfo.InvariantCulture);
				else
					values [key] = v;
			}
		}

		public static void Save ()
		{
			if (!dirty || Engine.DataFolder == null)
				return;
			var sb = new StringBuilder ();
			foreach (var kv in values) {
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString ("R", CultureInfo.InvariantCulture) : Convert.ToString (kv.Value, CultureInfo.InvariantCulture);
				sb.Append (kind).Append ('\t').Append (Escape (kv.Key)).Append ('\t').Append (Escape (v)).Append ('\n');
			}
			Directory.CreateDirectory (Engine.DataFolder);
			File.WriteAllText (FilePath, sb.ToString ());
			dirty = false;
		}

		static string Escape (string s) { return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n").Replace ("\r", "\\r"); }

		static string Unescape (string s)
		{
			var sb = new StringBuilder ();
			for (int i = 0; i < s.Length; i++) {
				if (s [i] == '\\' && i + 1 < s.Length) {
					char c = s [++i];
					sb.Append (c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else
					sb.Append (s [i]);
			}
			return sb.ToString ();
		}

		static void Set (string key, object v)
		{
			values [key] = v;
			dirty = true;
		}

		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetFloat (string key, float value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value ?? ""); }
		public static int GetInt (string key) { return GetInt (key, 0); }
		public static float GetFloat (string key) { return GetFloat (key, 0); }
		public static string GetString (string key) { return GetString (key, ""); }

		public static int GetInt (string key, int defaultValue)
		{
			object v;
			return values.TryGetValue (key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue)
		{
			object v;
			return values.TryGetValue (key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString (string key, string defaultValue)
		{
			object v;
			return values.TryGetValue (key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void DeleteKey (string key)
		{
			if (values.Remove (key))
				dirty = true;
		}

		public static void DeleteAll ()
		{
			values.Clear ();
			dirty = true;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object> ();
		static readonly string[] order = { ".prefab", ".xml", ".txt", ".bytes", ".json", ".png", ".jpg", ".wav", ".mp3", ".ogg" };

		// Resources/<path>.<ext>: text and bytes give a TextAsset, a prefab its template, images a
		// Texture2D and sounds an AudioClip; a path with no file gives null, as in Unity.
		public static Object Load (string path)
		{
			Object o;
			if (cache.TryGetValue (path, out o) && Object.Alive (o))
				return o;
			string bas = Path.Combine (Engine.ProjectRoot, "Resources", path);
			string file = order.Select (ext => bas + ext).FirstOrDefault (File.Exists) ?? FindIgnoringCase (path);
			if (file == null)
				return null;
			string ext2 = Path.GetExtension (file);
			string name = Path.GetFileName (path);
			if (ext2 == ".prefab")
				o = Engine.LoadPrefab (file, name);
			else if (ext2 == ".png" || ext2 == ".jpg")
				o = new Texture2D { name = name };
			else if (ext2 == ".wav" || ext2 == ".mp3" || ext2 == ".ogg")
				o = new AudioClip { name = name };
			else
				o = new TextAsset { name = name, data = File.ReadAllBytes (file) };
			cache [path] = o;
			return o;
		}

		// Unity's resource paths are not case-sensitive.
		static string FindIgnoringCase (string path)
		{
			string dir = Path.Combine (Engine.ProjectRoot, "Resources");
			foreach (string part in path.Split ('/')) {
				if (!Directory.Exists (dir))
					return null;
				string next = Directory.GetFileSystemEntries (dir).FirstOrDefault (e => {
					string n = Path.GetFileName (e);
					return string.Equals (n, part, StringComparison.OrdinalIgnoreCase) || (File.Exists (e) && order.Contains (Path.GetExtension (n)) && string.Equals (Path.GetFileNameWithoutExtension (n), part, StringComparison.OrdinalIgnoreCase));
				});
				if (next == null)
					return null;
				dir = next;
			}
			return File.Exists (dir) ? dir : null;
		}

		public static AsyncOperation UnloadUnusedAssets ()
		{
			// Nothing is unloaded here: the operation comes back already done with progress 1, and
			// cached resources stay cached. Unity frees unreferenced assets over the following
			// frames.
			return new AsyncOperation { isDone = true, progress = 1 };
		}

		internal static void Clear ()
		{
			cache.Clear ();
		}
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	// The stand-in touch screen: the start or a test queues taps, drags and the back key.
	public static class Input
	{
		internal static Touch[] touches = new Touch[0];
		internal static Transform touchTarget;
		internal static KeyCode keyDown, keyUp;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int index) { return touches [index]; }
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown (KeyCode key) { return key != KeyCode.None && keyDown == key; }
		public static bool GetKeyUp (KeyCode key) { return key != KeyCode.None && keyUp == key; }

		internal static Transform TargetAt (Vector3 p)
		{
			if (touches.Length == 0 || touchTarget == null)
				return null;
			Vector2 t = touches [0].position;
			return Math.Abs (t.x - p.x) < 0.5f && Math.Abs (t.y - p.y) < 0.5f ? touchTarget : null;
		}
	}

	public sealed class Event
	{
		public static Event current { get; internal set; }
		public EventType type { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);

		public static bool Raycast (Ray ray, out RaycastHit hitInfo)
		{
			return Raycast (ray, out hitInfo, float.PositiveInfinity);
		}

		// The touch names what it touches (there is no layout to hit-test); a ray from elsewhere
		// meets the first active collider whose box holds its point.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance)
		{
			// Unlike Unity, no colliders are tested. Only the transform the ray names is hit, and
			// only if it is active in the hierarchy; the distance and the ray's origin play no
			// part.
			hitInfo = new RaycastHit ();
			Transform t = ray.target;
			if (t != null && t.gameObject.activeInHierarchy) {
				hitInfo.transform = t;
				return true;
			}
			return false;
		}
	}

	// HTTP and file:// downloads on a worker thread; a coroutine that yields it waits for the end.
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		readonly Task task;
		byte[] data;

		public string url { get; private set; }
		public string error { get; private set; }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString (data); } }
		/// <summary>
		/// Each read returns a new empty Texture2D. Unity decodes the downloaded image instead.
		/// </summary>
		public Texture2D texture { get { return new Texture2D (); } }

		public WWW (string url)
		{
			this.url = url;
			Engine.Print ("download: " + url);
			task = Task.Run (() => Fetch ());
		}

		void Fetch ()
		{
			try {
				if (url.StartsWith ("file://"))
					data = File.ReadAllBytes (new Uri (url).LocalPath);
				else if (Engine.Offline)
					error = "Could not resolve host";
				else {
					var resp = client.GetAsync (url).Result;
					data = resp.Content.ReadAsByteArrayAsync ().Result;
					if (!resp.IsSuccessStatusCode)
						error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			} catch (Exception e) {
				error = (e.InnerException ?? e).Message;
			}
		}

		internal void Wait ()
		{
			task.Wait ();
		}

		public static string EscapeURL (string s)
		{
			return Uri.EscapeDataString (s).Replace ("%20", "+");
		}

		public static string UnEscapeURL (string s)
		{
			return Uri.UnescapeDataString (s.Replace ("+", " "));
		}
	}

	// There is no Android here: the bridge answers with defaults.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject (string className, params object[] args) { }
		public void CallStatic (string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType> (string methodName, params object[] args) { return default(ReturnType); }
		public FieldType GetStatic<FieldType> (string fieldName) { return default(FieldType); }
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
