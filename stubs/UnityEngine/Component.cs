// Plain stand-in for the Unity engine (not the engine itself): components, behaviours and the
// messages the engine sends them by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public Renderer renderer {
			get { return owner.renderer; }
		}

		public Collider collider {
			get { return owner.collider; }
		}

		public Rigidbody rigidbody {
			get { return owner.rigidbody; }
		}

		public Animation animation {
			get { return owner.animation; }
		}

		public Camera camera {
			get { return owner.camera; }
		}

		public AudioSource audio {
			get { return owner.audio; }
		}

		public GUITexture guiTexture {
			get { return owner.guiTexture; }
		}

		public T GetComponent<T> () where T : Component
		{
			return owner.GetComponent<T> ();
		}

		public T[] GetComponents<T> () where T : Component
		{
			return owner.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			return owner.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return owner.GetComponentsInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component
		{
			return owner.GetComponentsInChildren<T> (includeInactive);
		}

		public void SendMessage (string methodName)
		{
			owner.SendMessage (methodName);
		}

		public void SendMessage (string methodName, object value)
		{
			owner.SendMessage (methodName, value);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage (methodName, value, options);
		}

		// Engine components copy what is theirs after Instantiate has copied their fields.
		internal virtual void Cloned ()
		{
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				EngineHost.EnabledChanged (this);
			}
		}
	}

	/// <summary>
	/// Only StartCoroutine with an IEnumerator is offered in this stub. Unity's MonoBehaviour also
	/// has StopCoroutine, StopAllCoroutines, Invoke and InvokeRepeating.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine> ();

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine co = new Coroutine (this, routine);
			coroutines.Add (co);
			co.Step ();
			return co;
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		private MonoBehaviour owner;
		private IEnumerator routine;
		private object waitingOn;
		private float resumeAt;
		internal bool done;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Runs the routine up to its next yield, as the engine does when it resumes it.
		internal void Step ()
		{
			if (!routine.MoveNext ()) {
				done = true;
				return;
			}
			waitingOn = routine.Current;
			if (waitingOn is WaitForSeconds) {
				resumeAt = Time.time + ((WaitForSeconds)waitingOn).seconds;
			}
		}

		internal bool Ready ()
		{
			if (waitingOn is WaitForSeconds) {
				return Time.time >= resumeAt;
			}
			if (waitingOn is Coroutine) {
				return ((Coroutine)waitingOn).done;
			}
			if (waitingOn is AsyncOperation) {
				return ((AsyncOperation)waitingOn).isDone;
			}
			return true;
		}

		// Called once a frame after Update; ends with its owner, its object's activity or its routine.
		internal bool Tick ()
		{
			if (!owner || !owner.gameObject.active) {
				done = true;
			}
			if (!done && Ready ()) {
				Step ();
			}
			return done;
		}
	}

	// Finds and calls the messages the engine sends by name (private ones and those of base classes too).
	internal static class Messages
	{
		private static Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo> ();

		internal static MethodInfo Find (Type type, string name)
		{
			MethodInfo m;
			if (cache.TryGetValue ((type, name), out m)) {
				return m;
			}
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo candidate in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (candidate.Name == name && candidate.GetParameters ().Length <= 1 && !candidate.IsAbstract) {
						m = candidate;
						break;
					}
				}
			}
			cache [(type, name)] = m;
			return m;
		}

		internal static bool Invoke (Component c, string name, object value, bool withValue)
		{
			MethodInfo m = Find (c.GetType (), name);
			if (m == null) {
				return false;
			}
			ParameterInfo[] ps = m.GetParameters ();
			object[] args = null;
			if (ps.Length == 1) {
				args = new object[] { withValue ? Argument (value, ps [0].ParameterType) : null };
			}
			try {
				object result = m.Invoke (c, args);
				if (result is IEnumerator && c is MonoBehaviour) {
					((MonoBehaviour)c).StartCoroutine ((IEnumerator)result);
				}
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
			}
			return true;
		}

		private static object Argument (object value, Type type)
		{
			AnimationEvent ev = value as AnimationEvent;
			if (ev != null && !type.IsInstanceOfType (ev)) {
				if (type == typeof(float)) {
					return ev.floatParameter;
				}
				if (type == typeof(int)) {
					return ev.intParameter;
				}
				if (type == typeof(string)) {
					return ev.stringParameter;
				}
				return ev.objectReferenceParameter;
			}
			if (value == null && type.IsValueType) {
				return Activator.CreateInstance (type);
			}
			return value;
		}
	}
}
