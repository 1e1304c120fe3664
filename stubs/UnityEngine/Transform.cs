// Plain stand-in for the Unity engine (not the engine itself): the transform hierarchy with
// local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void SetParentKeepingLocal (Transform value)
		{
			parentTransform = value;
			value.children.Add (this);
		}

		internal List<Transform> Children ()
		{
			return new List<Transform> (children);
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if (parentTransform != null) {
					parentTransform.children.Remove (this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add (this);
				}
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3 (Divide (worldScale.x, parentScale.x), Divide (worldScale.y, parentScale.y), Divide (worldScale.z, parentScale.z));
			}
		}

		private static float Divide (float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		public Transform root {
			get { return parentTransform != null ? parentTransform.root : this; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			// An index out of range throws the List's ArgumentOutOfRangeException here, not
			// Unity's own exception.
			return children [index];
		}

		public IEnumerator GetEnumerator ()
		{
			return Children ().GetEnumerator ();
		}

		public Transform Find (string name)
		{
			Transform current = this;
			foreach (string part in name.Split ('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild (string name)
		{
			return Find (name);
		}

		public Vector3 position {
			get { return parentTransform != null ? parentTransform.TransformPoint (localPosition) : localPosition; }
			set { localPosition = parentTransform != null ? parentTransform.InverseTransformPoint (value) : value; }
		}

		public Quaternion rotation {
			get { return parentTransform != null ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform != null ? Quaternion.Inverse (parentTransform.rotation) * value : value; }
		}

		/// <summary>
		/// Parent and local scales are multiplied axis by axis and rotation is ignored, so with a
		/// rotated parent and uneven scale this differs from Unity's lossyScale, which comes from
		/// the full world matrix.
		/// </summary>
		public Vector3 lossyScale {
			get { return parentTransform != null ? Vector3.Scale (parentTransform.lossyScale, localScale) : localScale; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation (value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint (Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale (localScale, point);
			return parentTransform != null ? parentTransform.TransformPoint (p) : p;
		}

		public Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 p = parentTransform != null ? parentTransform.InverseTransformPoint (point) : point;
			p = Quaternion.Inverse (localRotation) * (p - localPosition);
			return new Vector3 (Divide (p.x, localScale.x), Divide (p.y, localScale.y), Divide (p.z, localScale.z));
		}

		public Vector3 TransformDirection (Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate (Vector3 translation)
		{
			position += TransformDirection (translation);
		}

		public void Rotate (Vector3 eulerAngles)
		{
			Rotate (eulerAngles, Space.Self);
		}

		public void Rotate (Vector3 eulerAngles, Space relativeTo)
		{
			Rotate (Quaternion.Euler (eulerAngles), relativeTo);
		}

		private void Rotate (Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self) {
				localRotation = localRotation * q;
			} else {
				rotation = q * rotation;
			}
		}

		public void Rotate (float x, float y, float z)
		{
			Rotate (new Vector3 (x, y, z), Space.Self);
		}

		public void Rotate (float x, float y, float z, Space relativeTo)
		{
			Rotate (new Vector3 (x, y, z), relativeTo);
		}

		public void Rotate (Vector3 axis, float angle)
		{
			Rotate (axis, angle, Space.Self);
		}

		public void Rotate (Vector3 axis, float angle, Space relativeTo)
		{
			Rotate (Quaternion.AngleAxis (angle, axis), relativeTo);
		}

		public void LookAt (Transform target)
		{
			LookAt (target.position, Vector3.up);
		}

		public void LookAt (Transform target, Vector3 worldUp)
		{
			LookAt (target.position, worldUp);
		}

		public void LookAt (Vector3 worldPosition)
		{
			LookAt (worldPosition, Vector3.up);
		}

		public void LookAt (Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero) {
				rotation = Quaternion.LookRotation (direction, worldUp);
			}
		}
	}
}
