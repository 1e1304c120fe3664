// Plain stand-in for the Unity engine (not the engine itself): the application, time, screen,
// input fed by the start, saved preferences, resources, WWW and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName {
			get { return EngineHost.levelName; }
		}

		// The folder that holds assets/, standing for the APK.
		public static string dataPath {
			get { return EngineHost.dataPath; }
		}

		public static string persistentDataPath {
			get {
				Directory.CreateDirectory (EngineHost.persistentDataPath);
				return EngineHost.persistentDataPath;
			}
		}

		public static void LoadLevel (string name)
		{
			EngineHost.QueueLevel (name, false, null);
		}

		/// <summary>
		/// The level loads at the end of the current frame, and only then does isDone turn true.
		/// Unity's AsyncOperation also reports progress and allowSceneActivation, which this stub
		/// lacks.
		/// </summary>
		public static AsyncOperation LoadLevelAsync (string name)
		{
			AsyncOperation async = new AsyncOperation ();
			EngineHost.QueueLevel (name, false, async);
			return async;
		}

		public static void LoadLevelAdditive (string name)
		{
			EngineHost.QueueLevel (name, true, null);
		}

		public static void Quit ()
		{
			PlayerPrefs.Save ();
			EngineHost.quit = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
	}

	public static class Time
	{
		private static float frameDelta;
		internal static bool inFixedStep;

		public static float time;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup;
		public static int frameCount;

		public static float deltaTime {
			get { return inFixedStep ? fixedDeltaTime : frameDelta; }
		}

		internal static void BeginFrame (float realDelta)
		{
			frameDelta = realDelta * timeScale;
			time += frameDelta;
			realtimeSinceStartup += realDelta;
			frameCount++;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size in this stub; Unity reports the real screen.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		// Where the finger went down: an IMGUI control answers only to a touch that began on it.
		internal Vector2 pressedAt;
	}

	// Touches as the device reports them; the start feeds them with Press and Release.
	public static class Input
	{
		private static List<Touch> current = new List<Touch> ();

		public static int touchCount {
			get { return current.Count; }
		}

		public static Touch GetTouch (int index)
		{
			return current [index];
		}

		public static Vector3 mousePosition {
			get { return current.Count > 0 ? (Vector3)current [0].position : Vector3.zero; }
		}

		public static bool GetMouseButton (int button)
		{
			return button == 0 && current.Count > 0 && current [0].phase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && current.Count > 0 && current [0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && current.Count > 0 && current [0].phase == TouchPhase.Ended;
		}

		// A finger down (or moved) at a screen position, bottom-left origin.
		public static void Press (int fingerId, Vector2 position)
		{
			int i = current.FindIndex (t => t.fingerId == fingerId);
			Touch touch = i < 0 ? new Touch { fingerId = fingerId, position = position, pressedAt = position, phase = TouchPhase.Began } : current [i];
			if (i >= 0) {
				touch.deltaPosition = position - touch.position;
				touch.position = position;
				touch.phase = touch.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved;
				current [i] = touch;
			} else {
				current.Add (touch);
			}
		}

		public static void Release (int fingerId)
		{
			int i = current.FindIndex (t => t.fingerId == fingerId);
			if (i >= 0) {
				Touch touch = current [i];
				touch.deltaPosition = Vector2.zero;
				touch.phase = TouchPhase.Ended;
				current [i] = touch;
			}
		}

		internal static void EndFrame ()
		{
			current.RemoveAll (t => t.phase == TouchPhase.Ended);
			for (int i = 0; i < current.Count; i++) {
				Touch touch = current [i];
				touch.phase = TouchPhase.Stationary;
				touch.deltaPosition = Vector2.zero;
				current [i] = touch;
			}
		}
	}

	// Kept in a file under Application.persistentDataPath, so progress outlives a run.
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;
		private static bool dirty;

		private static string FilePath {
			get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, object> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, object> ();
					if (File.Exists (FilePath)) {
						foreach (string line in File.ReadAllLines (FilePath)) {
							string[] parts = line.Split ('\t');
							string key = Unescape (parts [1]), value = Unescape (parts [2]);
							values [key] = parts [0] == "i" ? int.Parse (value) : parts [0] == "f" ? float.Parse (value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
						}
					}
				}
				return values;
			}
		}

		private static string Escape (string s)
		{
			return s.Replace ("\\", "\\\\").Replace ("\t", "\\t").Replace ("\n", "\\n");
		}

		private static string Unescape (string s)
		{
			StringBuilder b = new StringBuilder ();
			for (int i = 0; i < s.Length; i++) {
				if (s [i] == '\\' && i + 1 < s.Length) {
					i++;
					b.Append (s [i] == 't' ? '\t' : s [i] == 'n' ? '\n' : s [i]);
				} else {
					b.Append (s [i]);
				}
			}
			return b.ToString ();
		}

		private static T Get<T> (string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue (key, out value) && value is T ? (T)value : defaultValue;
		}

		private static void Set (string key, object value)
		{
			Values [key] = value;
			dirty = true;
		}

		public static int GetInt (string key) { return Get (key, 0); }
		public static int GetInt (string key, int defaultValue) { return Get (key, defaultValue); }
		public static string GetString (string key) { return Get (key, ""); }
		public static string GetString (string key, string defaultValue) { return Get (key, defaultValue); }
		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value); }

		public static void DeleteAll ()
		{
			Values.Clear ();
			dirty = true;
		}

		public static void Save ()
		{
			dirty = true;
			Flush ();
		}

		internal static void Flush ()
		{
			if (!dirty) {
				return;
			}
			dirty = false;
			StringBuilder b = new StringBuilder ();
			foreach (KeyValuePair<string, object> pair in Values) {
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString ("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString ();
				b.Append (kind).Append ('\t').Append (Escape (pair.Key)).Append ('\t').Append (Escape (value)).Append ('\n');
			}
			File.WriteAllText (FilePath, b.ToString ());
		}
	}

	// Prefabs that the start registers; art is a blank placeholder of its kind.
	public static class Resources
	{
		private static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>> ();
		private static List<KeyValuePair<string, Type>> art = new List<KeyValuePair<string, Type>> ();
		private static Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		public static void Register (string path, Func<GameObject> build)
		{
			prefabs [path] = build;
		}

		public static void RegisterArt (string pathPrefix, Type kind)
		{
			art.Insert (0, new KeyValuePair<string, Type> (pathPrefix, kind));
		}

		public static Object Load (string path)
		{
			Object obj;
			if (loaded.TryGetValue (path, out obj) && obj) {
				return obj;
			}
			Func<GameObject> build;
			if (prefabs.TryGetValue (path, out build)) {
				EngineHost.buildingAssets++;
				try {
					obj = build ();
				} finally {
					EngineHost.buildingAssets--;
				}
			} else {
				KeyValuePair<string, Type> kind = art.Find (a => path.StartsWith (a.Key));
				if (kind.Value == null) {
					return null;
				}
				obj = (Object)Activator.CreateInstance (kind.Value);
			}
			obj.name = path.Substring (path.LastIndexOf ('/') + 1);
			loaded [path] = obj;
			return obj;
		}

		/// <summary>
		/// Does nothing and returns nothing in this stub, and the cache of loaded objects stays.
		/// Unity's version returns an AsyncOperation and frees unreferenced assets.
		/// </summary>
		public static void UnloadUnusedAssets ()
		{
		}
	}

	public class WWW
	{
		public readonly string url;
		public readonly byte[] bytes;
		public readonly string error;

		// Reads file:// and jar:file://<dataPath>!/assets/<name> (the APK stand-in) at once.
		public WWW (string url)
		{
			this.url = url;
			// http and other schemes are never fetched in this stub: bytes stay null and error
			// reads "unsupported URL", whereas Unity downloads them.
			string path = url.StartsWith ("jar:file://") ? url.Substring (11).Replace ("!/", "/") : url.StartsWith ("file://") ? url.Substring (7) : null;
			try {
				bytes = File.ReadAllBytes (path);
			} catch (Exception e) {
				error = path == null ? "unsupported URL" : e.Message;
			}
		}

		public bool isDone {
			get { return true; }
		}

		public int size {
			get { return bytes == null ? 0 : bytes.Length; }
		}

		public string text {
			get { return bytes == null ? "" : Encoding.UTF8.GetString (bytes); }
		}

		public void Dispose ()
		{
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			EngineHost.log.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			EngineHost.log.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			EngineHost.log.WriteLine ("Error: " + message);
		}

		public static void LogException (Exception exception)
		{
			EngineHost.log.WriteLine ("Exception: " + exception);
		}
	}

	public class UnityException : Exception
	{
		public UnityException ()
		{
		}

		public UnityException (string message) : base (message)
		{
		}
	}
}
