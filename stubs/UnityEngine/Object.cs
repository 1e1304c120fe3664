// Plain stand-in for the Unity engine (not the engine itself): the base of every engine object,
// with Unity's fake null (a destroyed object equals null and is false in "if (obj)").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Reading the name of a destroyed object still returns its name in this stub, where Unity
	/// throws.
	/// </summary>
	public class Object
	{
		private static int nextId;
		private int instanceId = ++nextId;
		private string objectName = "";
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool (Object obj)
		{
			return !ReferenceEquals (obj, null) && !obj.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			if (other != null && !(other is Object)) {
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode ()
		{
			return instanceId;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().FullName + ")";
		}

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0);
		}

		public static void Destroy (Object obj, float t)
		{
			if (obj) {
				EngineHost.QueueDestroy (obj, t);
			}
		}

		public static void DestroyObject (Object obj)
		{
			Destroy (obj, 0);
		}

		public static void DestroyObject (Object obj, float t)
		{
			Destroy (obj, t);
		}

		public static void DontDestroyOnLoad (Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) {
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object Instantiate (Object original)
		{
			return EngineHost.Clone (original);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = EngineHost.Clone (original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : (clone as Component)?.transform;
			if (t) {
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static Object FindObjectOfType (Type type)
		{
			Object[] found = FindObjectsOfType (type);
			return found.Length > 0 ? found [0] : null;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in EngineHost.Live ()) {
				if (!go.active) {
					continue;
				}
				if (type.IsInstanceOfType (go)) {
					found.Add (go);
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType (c)) {
						found.Add (c);
					}
				}
			}
			return found.ToArray ();
		}
	}
}
