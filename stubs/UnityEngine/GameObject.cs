// Plain stand-in for the Unity engine (not the engine itself): GameObject with its components,
// Unity 3 activity (each object's own "active" flag), tags, layers and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		private Transform trans;

		public string tag = "Untagged";
		public int layer;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			isAsset = EngineHost.buildingAssets > 0;
			trans = new Transform ();
			trans.gameObject = this;
			components.Add (trans);
			EngineHost.Register (this);
		}

		public Transform transform {
			get { return trans; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool active {
			get { return activeSelf; }
			set {
				if (activeSelf == value) {
					return;
				}
				activeSelf = value;
				EngineHost.ActiveChanged (this);
			}
		}

		public void SetActiveRecursively (bool state)
		{
			active = state;
			foreach (Transform child in transform.Children ()) {
				child.gameObject.SetActiveRecursively (state);
			}
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			EngineHost.ComponentAdded (c);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			return GetComponent (typeof(T)) as T;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType (c) && !c.destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T> () where T : Component
		{
			List<T> found = new List<T> ();
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					found.Add ((T)c);
				}
			}
			return found.ToArray ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			return (T)GetComponentInChildren (typeof(T));
		}

		public Component GetComponentInChildren (Type type)
		{
			if (!active) {
				return null;
			}
			Component c = GetComponent (type);
			if (c) {
				return c;
			}
			foreach (Transform child in transform.Children ()) {
				c = child.gameObject.GetComponentInChildren (type);
				if (c) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return GetComponentsInChildren<T> (false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component
		{
			List<T> found = new List<T> ();
			CollectInChildren (found, includeInactive);
			return found.ToArray ();
		}

		private void CollectInChildren<T> (List<T> found, bool includeInactive) where T : Component
		{
			if (!active && !includeInactive) {
				return;
			}
			found.AddRange (GetComponents<T> ());
			foreach (Transform child in transform.Children ()) {
				child.gameObject.CollectInChildren (found, includeInactive);
			}
		}

		public void SendMessage (string methodName)
		{
			SendMessage (methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value)
		{
			SendMessage (methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			SendMessage (methodName, null, options);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				if (c is MonoBehaviour && !c.destroyed) {
					received |= Messages.Invoke (c, methodName, value, true);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				string[] parts = name.Trim ('/').Split (new char[] { '/' }, 2);
				GameObject root = Find (parts [0]);
				Transform found = root ? root.transform.Find (parts [1]) : null;
				return found ? found.gameObject : null;
			}
			foreach (GameObject go in EngineHost.Live ()) {
				if (go.active && go.name == name) {
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// An undefined tag gives null here, by way of the empty array below; Unity throws for a
		/// tag that is not defined in its tag manager.
		/// </summary>
		public static GameObject FindWithTag (string tag)
		{
			GameObject[] found = FindGameObjectsWithTag (tag);
			return found.Length > 0 ? found [0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			List<GameObject> found = new List<GameObject> ();
			foreach (GameObject go in EngineHost.Live ()) {
				if (go.active && go.tag == tag) {
					found.Add (go);
				}
			}
			return found.ToArray ();
		}

		public Renderer renderer {
			get { return GetComponent<Renderer> (); }
		}

		public Collider collider {
			get { return GetComponent<Collider> (); }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody> (); }
		}

		public Animation animation {
			get { return GetComponent<Animation> (); }
		}

		public Camera camera {
			get { return GetComponent<Camera> (); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource> (); }
		}

		public GUITexture guiTexture {
			get { return GetComponent<GUITexture> (); }
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
