// Plain stand-in for the Unity engine (not the engine itself): vectors, quaternions, matrices,
// rects, colours, bounds, rays and the math helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Tan (float f) { return (float)Math.Tan (f); }
		public static float Asin (float f) { return (float)Math.Asin (f); }
		public static float Acos (float f) { return (float)Math.Acos (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp (int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01 (float value)
		{
			return Clamp (value, 0f, 1f);
		}

		public static float MoveTowards (float current, float target, float maxDelta)
		{
			if (Abs (target - current) <= maxDelta) {
				return target;
			}
			return current + Sign (target - current) * maxDelta;
		}

		public static float Repeat (float t, float length)
		{
			return t - Floor (t / length) * length;
		}

		public static float PingPong (float t, float length)
		{
			t = Repeat (t, length * 2f);
			return length - Abs (t - length);
		}
	}

	public static class Random
	{
		/// <summary>
		/// Starts from seed 0, so every run gives the same sequence unless seed is set; Unity seeds
		/// itself differently at startup. Even for the same seed, the numbers come from
		/// System.Random and differ from Unity's.
		/// </summary>
		private static System.Random generator = new System.Random (0);
		private static int seedValue;

		public static int seed {
			get { return seedValue; }
			set {
				seedValue = value;
				generator = new System.Random (value);
			}
		}

		/// <summary>
		/// NextDouble is below 1, so this never returns 1.0 here, unlike Unity, where value
		/// includes 1.0.
		/// </summary>
		public static float value {
			get { return (float)generator.NextDouble (); }
		}

		/// <summary>
		/// Never returns max here, because NextDouble is below 1; Unity's float Range includes max.
		/// </summary>
		public static float Range (float min, float max)
		{
			return min + (float)generator.NextDouble () * (max - min);
		}

		public static int Range (int min, int max)
		{
			return max <= min ? min : generator.Next (min, max);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 one { get { return new Vector2 (1, 1); } }

		public float magnitude { get { return Mathf.Sqrt (x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public Vector2 normalized {
			get {
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public override bool Equals (object other) { return other is Vector2 && this == (Vector2)other; }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }

		/// <summary>
		/// Any index other than 0 or 1 reads or writes z here, unlike Unity, which throws for an
		/// index outside 0 to 2.
		/// </summary>
		public float this [int index] {
			get { return index == 0 ? x : index == 1 ? y : z; }
			set {
				if (index == 0) {
					x = value;
				} else if (index == 1) {
					y = value;
				} else {
					z = value;
				}
			}
		}

		public float magnitude { get { return Mathf.Sqrt (x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale (Vector3 a, Vector3 b)
		{
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return a + (b - a) * t;
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 delta = target - current;
			float distance = delta.magnitude;
			if (distance <= maxDistanceDelta || distance == 0f) {
				return target;
			}
			return current + delta / distance * maxDistanceDelta;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}

		public static bool operator == (Quaternion a, Quaternion b) { return Dot (a, b) > 0.999999f; }
		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals (object other) { return other is Quaternion && this == (Quaternion)other; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode () ^ w.GetHashCode (); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }

		public static float Dot (Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static Quaternion Inverse (Quaternion q)
		{
			float n = Dot (q, q);
			return n > 0 ? new Quaternion (-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			axis = axis.normalized;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = Mathf.Sin (half);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, Mathf.Cos (half));
		}

		// Unity's order: z around z, then x around x, then y around y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion Euler (Vector3 euler)
		{
			return Euler (euler.x, euler.y, euler.z);
		}

		public Vector3 eulerAngles {
			get {
				float r02 = 2 * (x * z + y * w), r22 = 1 - 2 * (x * x + y * y);
				float r10 = 2 * (x * y + z * w), r11 = 1 - 2 * (x * x + z * z), r12 = 2 * (y * z - x * w);
				float r00 = 1 - 2 * (y * y + z * z), r20 = 2 * (x * z - y * w);
				float ex = Mathf.Asin (Mathf.Clamp (-r12, -1f, 1f));
				float ey, ez;
				if (Mathf.Abs (r12) < 0.9999f) {
					ey = Mathf.Atan2 (r02, r22);
					ez = Mathf.Atan2 (r10, r11);
				} else {
					ey = Mathf.Atan2 (-r20, r00);
					ez = 0;
				}
				return new Vector3 (Mathf.Repeat (ex * Mathf.Rad2Deg, 360f), Mathf.Repeat (ey * Mathf.Rad2Deg, 360f), Mathf.Repeat (ez * Mathf.Rad2Deg, 360f));
			}
			set { this = Euler (value); }
		}

		public static Quaternion LookRotation (Vector3 forward)
		{
			return LookRotation (forward, Vector3.up);
		}

		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward vector silently gives identity here; Unity also returns identity, but
			// logs that the look rotation viewing vector is zero.
			if (f == Vector3.zero) {
				return identity;
			}
			Vector3 r = Vector3.Cross (upwards, f);
			if (r.sqrMagnitude < 1E-10f) {
				r = Vector3.Cross (Mathf.Abs (f.y) < 0.99f ? Vector3.up : Vector3.forward, f);
			}
			r = r.normalized;
			Vector3 u = Vector3.Cross (f, r);
			return FromBasis (r, u, f);
		}

		private static Quaternion FromBasis (Vector3 r, Vector3 u, Vector3 f)
		{
			float trace = r.x + u.y + f.z;
			Quaternion q;
			if (trace > 0) {
				float s = Mathf.Sqrt (trace + 1f) * 2f;
				q = new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			} else if (r.x > u.y && r.x > f.z) {
				float s = Mathf.Sqrt (1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion (0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (u.y > f.z) {
				float s = Mathf.Sqrt (1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion ((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = Mathf.Sqrt (1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion ((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return q;
		}

		public static float Angle (Quaternion a, Quaternion b)
		{
			float dot = Mathf.Min (Mathf.Abs (Dot (a, b)), 1f);
			return dot > 0.999999f ? 0f : Mathf.Acos (dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float dot = Dot (a, b);
			if (dot < 0) {
				b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa, wb;
			if (dot > 0.9995f) {
				wa = 1 - t;
				wb = t;
			} else {
				float theta = Mathf.Acos (dot);
				float sin = Mathf.Sin (theta);
				wa = Mathf.Sin ((1 - t) * theta) / sin;
				wb = Mathf.Sin (t * theta) / sin;
			}
			Quaternion q = new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = Mathf.Sqrt (Dot (q, q));
			return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion RotateTowards (Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle (from, to);
			return angle == 0f ? to : Slerp (from, to, Mathf.Min (1f, maxDegreesDelta / angle));
		}
	}

	public struct Matrix4x4
	{
		private System.Numerics.Matrix4x4 m;

		public float this [int row, int column] {
			get { return System.Runtime.CompilerServices.Unsafe.Add (ref m.M11, row * 4 + column); }
			set { System.Runtime.CompilerServices.Unsafe.Add (ref m.M11, row * 4 + column) = value; }
		}

		public static Matrix4x4 identity {
			get { return new Matrix4x4 { m = System.Numerics.Matrix4x4.Identity }; }
		}

		public static Matrix4x4 operator * (Matrix4x4 a, Matrix4x4 b)
		{
			return new Matrix4x4 { m = a.m * b.m };
		}

		public static Matrix4x4 Scale (Vector3 v)
		{
			Matrix4x4 r = identity;
			r [0, 0] = v.x;
			r [1, 1] = v.y;
			r [2, 2] = v.z;
			return r;
		}

		public static Matrix4x4 TRS (Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Matrix4x4 r = identity;
			Vector3[] axes = { rotation * new Vector3 (scale.x, 0, 0), rotation * new Vector3 (0, scale.y, 0), rotation * new Vector3 (0, 0, scale.z) };
			for (int c = 0; c < 3; c++) {
				r [0, c] = axes [c].x;
				r [1, c] = axes [c].y;
				r [2, c] = axes [c].z;
			}
			r [0, 3] = position.x;
			r [1, 3] = position.y;
			r [2, 3] = position.z;
			return r;
		}

		public Vector3 MultiplyPoint3x4 (Vector3 p)
		{
			return new Vector3 (
				this [0, 0] * p.x + this [0, 1] * p.y + this [0, 2] * p.z + this [0, 3],
				this [1, 0] * p.x + this [1, 1] * p.y + this [1, 2] * p.z + this [1, 3],
				this [2, 0] * p.x + this [2, 1] * p.y + this [2, 2] * p.z + this [2, 3]);
		}

		public Matrix4x4 inverse {
			get {
				System.Numerics.Matrix4x4 r;
				System.Numerics.Matrix4x4.Invert (m, out r);
				return new Matrix4x4 { m = r };
			}
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float left, float top, float width, float height)
		{
			x = left;
			y = top;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public Vector2 center {
			get { return new Vector2 (x + width / 2f, y + height / 2f); }
			set {
				x = value.x - width / 2f;
				y = value.y - height / 2f;
			}
		}

		public bool Contains (Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString ()
		{
			return string.Format ("(x:{0:F0}, y:{1:F0}, width:{2:F0}, height:{3:F0})", x, y, width, height);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color black { get { return new Color (0, 0, 0, 1); } }
		public static Color red { get { return new Color (1, 0, 0, 1); } }

		public static Color operator * (Color c, float d) { return new Color (c.r * d, c.g * d, c.b * d, c.a * d); }
		public static Color operator * (float d, Color c) { return c * d; }
		public static Color operator + (Color a, Color b) { return new Color (a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator - (Color a, Color b) { return new Color (a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }

		public override string ToString ()
		{
			return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds (Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size {
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects (Bounds other)
		{
			return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
				&& min.z <= other.max.z && max.z >= other.min.z;
		}

		// The slab test: the distance along the ray to the box, or false when it misses.
		public bool IntersectRay (Ray ray, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin [i], d = ray.direction [i];
				if (Mathf.Abs (d) < 1E-08f) {
					if (o < min [i] || o > max [i]) {
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (min [i] - o) / d, t2 = (max [i] - o) / d;
				near = Mathf.Max (near, Mathf.Min (t1, t2));
				far = Mathf.Min (far, Mathf.Max (t1, t2));
			}
			distance = Mathf.Max (near, 0f);
			return near <= far && far >= 0;
		}
	}

	public struct Ray
	{
		private Vector3 rayOrigin;
		private Vector3 rayDirection;

		public Ray (Vector3 origin, Vector3 direction)
		{
			rayOrigin = origin;
			rayDirection = direction.normalized;
		}

		public Vector3 origin {
			get { return rayOrigin; }
			set { rayOrigin = value; }
		}

		public Vector3 direction {
			get { return rayDirection; }
			set { rayDirection = value.normalized; }
		}

		public Vector3 GetPoint (float distance)
		{
			return rayOrigin + rayDirection * distance;
		}
	}
}
