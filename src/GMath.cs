/*
 * Static vector and random helpers: component-wise products, random signs and offsets, and a
 * per-axis step that bounces a point between two bounds.
 */
using System;
using UnityEngine;

public class GMath : MonoBehaviour
{
	public static Vector3 MultVector3 (Vector3 a, Vector3 b)
	{
		return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
	}

	public static bool RandomBool ()
	{
		return UnityEngine.Random.value <= .5F;
	}

	public static Vector3 RandomVector3 (float x, float y, float z)
	{
		return new Vector3 (x * UnityEngine.Random.value * OneOrNegativeone (), y * UnityEngine.Random.value * OneOrNegativeone (), z * UnityEngine.Random.value * OneOrNegativeone ());
	}

	public static int OneOrNegativeone ()
	{
		// Returns 0 when Random.value is exactly 0.5, so a RandomVector3 component can also come
		// out as zero.
		return Math.Sign (UnityEngine.Random.value - .5F);
	}

	public static Vector3 PingPong (Vector3 source, Vector3 begin, Vector3 end, Vector3 speed)
	{
		int signX = PingPongSign (source.x, begin.x, end.x);
		// At or below begin the step is made positive, and at or above end it is made negative; in
		// between, speed keeps its own sign. For example, x 5 with a range of 0 to 4 and speed 1
		// gives 4.
		float x = signX == 0 ? speed.x : signX * Mathf.Abs (speed.x);

		int signY = PingPongSign (source.y, begin.y, end.y);
		float y = signY == 0 ? speed.y : signY * Mathf.Abs (speed.y);

		int signZ = PingPongSign (source.z, begin.z, end.z);
		float z = signZ == 0 ? speed.z : signZ * Mathf.Abs (speed.z);

		return source + new Vector3 (x, y, z);
	}

	private static int PingPongSign (float source, float begin, float end)
	{
		if (source <= begin) {
			return 1;
		} else if (source >= end) {
			return -1;
		} else {
			return 0;
		}
	}

}
