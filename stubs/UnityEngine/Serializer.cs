// Plain stand-in for the Unity engine (not the engine itself): what Instantiate copies from a
// component, as the engine's serializer does: public fields of serializable kinds on the game's
// scripts, every field of the engine's own components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		private static readonly HashSet<string> bookkeeping = new HashSet<string> {
			"owner", "awoken", "started", "coroutines", "instanceId", "destroyed", "objectName", "parentTransform", "children"
		};

		internal static void CopyFields (Component source, Component target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType (); t != typeof(Object); t = t.BaseType) {
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Only public fields count for the game's scripts here, so private fields
					// marked SerializeField are skipped, while Unity's serializer copies them.
					if (engine ? bookkeeping.Contains (f.Name) : !f.IsPublic || f.IsInitOnly || f.IsNotSerialized || !Serializable (f.FieldType)) {
						continue;
					}
					f.SetValue (target, engine ? Remap (f.GetValue (source), map) : Copy (f.GetValue (source), map));
				}
			}
		}

		private static bool Serializable (Type type)
		{
			if (type.IsArray) {
				return type.GetArrayRank () == 1 && Element (type.GetElementType ());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>)) {
				return Element (type.GetGenericArguments () [0]);
			}
			return Element (type);
		}

		private static bool Element (Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom (type)
				|| type.Namespace == "UnityEngine" && !type.IsArray || type.IsSerializable && !type.IsAbstract && !type.IsArray && !typeof(IEnumerable).IsAssignableFrom (type);
		}

		private static object Remap (object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			Object mapped;
			return obj != null && map.TryGetValue (obj, out mapped) ? mapped : value;
		}

		private static object Copy (object value, Dictionary<Object, Object> map)
		{
			// A null field of a serializable class stays null here, and a subclass value is
			// rebuilt as its own type, whereas Unity fills such a field with a new instance and
			// serializes it by its declared type.
			if (value == null || value is string || value.GetType ().IsPrimitive || value.GetType ().IsEnum) {
				return value;
			}
			if (value is Object) {
				return Remap (value, map);
			}
			if (value is Array) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance (source.GetType ().GetElementType (), source.Length);
				for (int i = 0; i < source.Length; i++) {
					copy.SetValue (Copy (source.GetValue (i), map), i);
				}
				return copy;
			}
			if (value is IList) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in (IList)value) {
					copy.Add (Copy (item, map));
				}
				return copy;
			}
			if (value is AnimationCurve) {
				return new AnimationCurve ((Keyframe[])((AnimationCurve)value).keys.Clone ());
			}
			if (value.GetType ().Namespace == "UnityEngine" || value.GetType ().IsValueType) {
				return value;
			}
			object clone = Activator.CreateInstance (value.GetType (), true);
			foreach (FieldInfo f in value.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
				if (!f.IsInitOnly && !f.IsNotSerialized && Serializable (f.FieldType)) {
					f.SetValue (clone, Copy (f.GetValue (value), map));
				}
			}
			return clone;
		}
	}
}
