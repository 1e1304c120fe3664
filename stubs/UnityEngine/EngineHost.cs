// Plain stand-in for the Unity engine (not the engine itself): the frame driver that the real
// engine hides. The start registers its scenes here, then runs frames: fixed steps, Update,
// coroutines, animations, LateUpdate, OnGUI, destruction at the end of the frame and level loads.
// Time is simulated (one 0.02 s frame a step), so a run is the same every time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 0.02f;

		private static List<GameObject> objects = new List<GameObject> ();
		private static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>> ();
		private static List<Component> sceneAwakes;
		private static string pendingLevel;
		private static bool pendingAdditive;
		private static AsyncOperation pendingAsync;
		private static float fixedClock;

		internal static int buildingAssets;
		internal static string levelName = "";
		internal static bool quit;

		public static TextWriter log = Console.Out;
		public static string dataPath = Directory.GetCurrentDirectory ();
		public static string persistentDataPath = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH")
			?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "shooter");

		public static bool HasQuit {
			get { return quit; }
		}

		public static void RegisterScene (string name, Action build)
		{
			scenes [name] = build;
		}

		public static void SetLayerName (int layer, string name)
		{
			LayerMask.names [layer] = name;
		}

		// Loads the first scene at once, as the engine does when the player starts.
		public static void Start (string firstScene)
		{
			Application.LoadLevel (firstScene);
			LoadPendingLevel ();
		}

		public static void Run (float seconds)
		{
			for (float t = 0; t < seconds - FrameTime / 2 && !quit; t += FrameTime) {
				Frame ();
			}
		}

		public static void Frame ()
		{
			Time.BeginFrame (FrameTime);
			StartPending ();
			fixedClock += Time.deltaTime;
			while (fixedClock >= Time.fixedDeltaTime - 1E-05f) {
				fixedClock -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Call ("FixedUpdate");
				Physics.Step ();
				Time.inFixedStep = false;
			}
			StartPending ();
			Call ("Update");
			foreach (MonoBehaviour b in Behaviours ()) {
				foreach (Coroutine co in b.coroutines.ToArray ()) {
					if (co.Tick ()) {
						b.coroutines.Remove (co);
					}
				}
			}
			foreach (GameObject go in Live ()) {
				Animation a = go.active ? go.GetComponent<Animation> () : null;
				if (a && a.enabled) {
					a.Tick (Time.deltaTime);
				}
			}
			Call ("LateUpdate");
			// OnGUI runs once per frame in this stub. Unity calls it at least twice a frame, for
			// the Layout and the Repaint events, and again for each input event.
			GUI.BeginFrame ();
			Call ("OnGUI");
			GUI.EndFrame ();
			EndOfFrame ();
			Input.EndFrame ();
		}

		private static void EndOfFrame ()
		{
			foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray ()) {
				if (pair.Value <= Time.time) {
					destroyQueue.Remove (pair);
					DestroyNow (pair.Key);
				}
			}
			LoadPendingLevel ();
			// Changed prefs reach the file at the end of every frame in this stub. Unity writes
			// them only on Save or when the application quits.
			PlayerPrefs.Flush ();
		}

		internal static void Register (GameObject go)
		{
			if (!go.isAsset) {
				objects.Add (go);
			}
		}

		internal static List<GameObject> Live ()
		{
			objects.RemoveAll (go => go.destroyed);
			return new List<GameObject> (objects);
		}

		private static List<MonoBehaviour> Behaviours ()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour> ();
			foreach (GameObject go in Live ()) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour) {
						found.Add ((MonoBehaviour)c);
					}
				}
			}
			return found;
		}

		private static bool Runs (MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.active;
		}

		private static void StartPending ()
		{
			foreach (MonoBehaviour b in Behaviours ()) {
				if (!b.started && Runs (b)) {
					b.started = true;
					Messages.Invoke (b, "Start", null, false);
				}
			}
		}

		private static void Call (string message)
		{
			foreach (MonoBehaviour b in Behaviours ()) {
				// Behaviours run in the order their objects were created and their components
				// added. Unity promises no such order unless a script execution order is set.
				if (b.started && Runs (b) && Messages.Find (b.GetType (), message) != null) {
					if (message == "OnGUI") {
						GUI.BeginCall ();
					}
					Messages.Invoke (b, message, null, false);
				}
			}
		}

		internal static void Send (GameObject go, string message, object value)
		{
			foreach (Component c in go.components.ToArray ()) {
				if (c is MonoBehaviour && !c.destroyed) {
					Messages.Invoke (c, message, value, true);
				}
			}
		}

		// Awake when the component first lives on an active object; OnEnable while it is enabled.
		private static void Wake (Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.active || c.gameObject.isAsset) {
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour) {
				Messages.Invoke (c, "Awake", null, false);
				if (((MonoBehaviour)c).enabled && c.gameObject.active && !c.destroyed) {
					Messages.Invoke (c, "OnEnable", null, false);
				}
			}
		}

		private static void WakeAll (List<Component> components)
		{
			// While a scene builder runs, Awake is held back until the whole build ends, so every
			// object the builder makes exists before any Awake. Unity's AddComponent instead runs
			// Awake at once on an active object.
			if (sceneAwakes != null) {
				sceneAwakes.AddRange (components);
				return;
			}
			foreach (Component c in components) {
				Wake (c);
			}
		}

		internal static void ComponentAdded (Component c)
		{
			WakeAll (new List<Component> { c });
		}

		internal static void ActiveChanged (GameObject go)
		{
			if (go.isAsset || go.destroyed) {
				return;
			}
			foreach (Component c in go.components.ToArray ()) {
				if (go.active && !c.awoken) {
					WakeAll (new List<Component> { c });
				} else if (c.awoken && c is MonoBehaviour && ((MonoBehaviour)c).enabled) {
					Messages.Invoke (c, go.active ? "OnEnable" : "OnDisable", null, false);
				}
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			if (b.awoken && b.gameObject.active && !b.gameObject.isAsset && b is MonoBehaviour) {
				Messages.Invoke (b, b.enabled ? "OnEnable" : "OnDisable", null, false);
			}
		}

		internal static void QueueDestroy (Object obj, float delay)
		{
			destroyQueue.Add (new KeyValuePair<Object, float> (obj, Time.time + delay));
		}

		internal static void DestroyNow (Object obj)
		{
			if (!obj) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.Children ()) {
					DestroyNow (child.gameObject);
				}
				foreach (Component c in go.components.ToArray ()) {
					DestroyComponent (c);
				}
				if (go.transform.parent != null) {
					go.transform.parent.children.Remove (go.transform);
				}
				go.destroyed = true;
				objects.Remove (go);
			} else if (obj is Component) {
				// Destroying a Transform does nothing in this stub. Unity refuses too, but logs an
				// error.
				if (!(obj is Transform)) {
					DestroyComponent ((Component)obj);
					((Component)obj).gameObject.components.Remove ((Component)obj);
				}
			} else {
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent (Component c)
		{
			if (c.awoken && c is MonoBehaviour) {
				if (((MonoBehaviour)c).enabled && c.gameObject.active) {
					Messages.Invoke (c, "OnDisable", null, false);
				}
				Messages.Invoke (c, "OnDestroy", null, false);
			}
			c.destroyed = true;
		}

		internal static void QueueLevel (string name, bool additive, AsyncOperation async)
		{
			pendingLevel = name;
			pendingAdditive = additive;
			pendingAsync = async;
		}

		private static void LoadPendingLevel ()
		{
			if (pendingLevel == null) {
				return;
			}
			string name = pendingLevel;
			AsyncOperation async = pendingAsync;
			pendingLevel = null;
			pendingAsync = null;
			Action build;
			if (!scenes.TryGetValue (name, out build)) {
				Debug.LogError ("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!pendingAdditive) {
				foreach (GameObject go in Live ()) {
					if (go.transform.parent == null && !go.keepOnLoad) {
						DestroyNow (go);
					}
				}
				levelName = name;
			}
			sceneAwakes = new List<Component> ();
			try {
				build ();
			} finally {
				List<Component> awakes = sceneAwakes;
				sceneAwakes = null;
				WakeAll (awakes);
			}
			if (async != null) {
				async.isDone = true;
			}
		}

		// Instantiate: the whole hierarchy with its components' serialized fields, references
		// inside the copied hierarchy pointing at the copies.
		internal static Object Clone (Object original)
		{
			if (!original) {
				throw new ArgumentException ("The thing you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = (Object)typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (original, null);
				copy.destroyed = false;
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			List<Component> added = new List<Component> ();
			GameObject clone = CloneTree (source, null, map, added);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					Serializer.CopyFields ((Component)pair.Key, (Component)pair.Value, map);
					((Component)pair.Value).Cloned ();
				}
			}
			WakeAll (added);
			return original is GameObject ? clone : map [original];
		}

		private static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> added)
		{
			GameObject go = new GameObject (source.name);
			go.activeSelf = source.activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map [source] = go;
			map [source.transform] = go.transform;
			Transform t = go.transform, s = source.transform;
			if (parent != null) {
				t.SetParentKeepingLocal (parent);
			}
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				Component copy = (Component)Activator.CreateInstance (c.GetType (), true);
				copy.gameObject = go;
				go.components.Add (copy);
				map [c] = copy;
				added.Add (copy);
			}
			foreach (Transform child in s.children) {
				CloneTree (child.gameObject, t, map, added);
			}
			return go;
		}
	}
}
