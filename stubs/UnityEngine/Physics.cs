// Plain stand-in for the Unity engine (not the engine itself): colliders as boxes, triggers
// between overlapping bounds (one side with a Rigidbody) and raycasts against them.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The box in local space; a collider without its own shape is a unit box.
		internal virtual Bounds LocalBounds ()
		{
			return new Bounds (Vector3.zero, Vector3.one);
		}

		public Bounds bounds {
			get {
				Bounds local = LocalBounds ();
				Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = local.center + Vector3.Scale (local.extents, new Vector3 ((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 p = transform.TransformPoint (corner);
					for (int k = 0; k < 3; k++) {
						min [k] = Mathf.Min (min [k], p [k]);
						max [k] = Mathf.Max (max [k], p [k]);
					}
				}
				return new Bounds ((min + max) * 0.5f, max - min);
			}
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody> ();
					if (r) {
						return r;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBounds ()
		{
			return new Bounds (center, size);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform {
			// This stub always gives the collider's own transform, while Unity gives the transform
			// of the attached Rigidbody when there is one.
			get { return collider ? collider.transform : null; }
		}
	}

	public struct LayerMask
	{
		internal static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

		public int value;

		public static implicit operator int (LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask (int value)
		{
			return new LayerMask { value = value };
		}

		public static int NameToLayer (string layerName)
		{
			return System.Array.IndexOf (names, layerName);
		}
	}

	public static class Physics
	{
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		private static List<Collider> Colliders (int layerMask)
		{
			List<Collider> found = new List<Collider> ();
			foreach (GameObject go in EngineHost.Live ()) {
				// Only the first Collider on each game object is found here, so a second collider
				// on the same object never triggers or takes a raycast hit, unlike Unity, which
				// uses every collider.
				Collider c = go.active && (layerMask & (1 << go.layer)) != 0 ? go.GetComponent<Collider> () : null;
				if (c && c.enabled) {
					found.Add (c);
				}
			}
			return found;
		}

		// After each fixed step: OnTriggerEnter for pairs that began to overlap, OnTriggerStay for those that go on.
		internal static void Step ()
		{
			List<Collider> all = Colliders (~0);
			List<Bounds> bounds = all.ConvertAll (c => c.bounds);
			List<bool> moving = all.ConvertAll (c => c.attachedRigidbody != null);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all [i], b = all [j];
					if ((a.isTrigger || b.isTrigger) && (moving [i] || moving [j]) && bounds [i].Intersects (bounds [j])) {
						now.Add ((a, b));
					}
				}
			}
			// A pair that stops overlapping is dropped without a message, because this stub never
			// sends OnTriggerExit, which Unity does.
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach ((Collider a, Collider b) in now) {
				string message = before.Contains ((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				if (a && b && a.enabled && b.enabled) {
					EngineHost.Send (a.gameObject, message, b);
				}
				if (a && b && a.enabled && b.enabled) {
					EngineHost.Send (b.gameObject, message, a);
				}
			}
		}

		public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Ray ray = new Ray (origin, direction);
			List<RaycastHit> hits = new List<RaycastHit> ();
			foreach (Collider c in Colliders (layerMask)) {
				float d;
				if (c.bounds.IntersectRay (ray, out d) && d <= distance) {
					hits.Add (new RaycastHit { point = ray.GetPoint (d), distance = d, collider = c });
				}
			}
			return hits.ToArray ();
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit ();
			bool found = false;
			foreach (RaycastHit hit in RaycastAll (origin, direction, distance, layerMask)) {
				if (!found || hit.distance < hitInfo.distance) {
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast (ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
	}
}
