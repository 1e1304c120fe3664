/*
 * Holds the movement data for one enemy path, along with static grid conversions. Ids below 100
 * map to a 10 × 10 grid over the world plane at height 20. Ids from 100 upward map through id %
 * 100 to a larger ground grid at height 0.
 */
using UnityEngine;

public class Path {
	public static float x;
	public static float ex;
	public static float z;
	public static float ez;
	
	public const int col = 10;
	public const int row = 10;
	public static Vector3 worldBounds = new Vector3 (20, 0, -40);
	public static Vector3 groundBounds = new Vector3 (32, 0, -80);
	public const float y = 20F;
	public static Vector3 worldLeftTop = new Vector3 (-10, 0, 22);

	public static Vector3 groundLeftTop = new Vector3 (-16, 0, 60);

	public int id;
	public short moveType;
	public int speed;
	public Vector3[] point;
	public float waitTime;
	public bool isLoop;
	public byte rotateType;
	private static Vector3 tempVector3;

	public static Vector3 GetPointerFromId (int id)
	{
		bool isWorld = id < 100;
		if (isWorld) {
			// Column is id % 10 and row is id / 10, each spread over 9 steps: id 23 is column 3,
			// row 2, giving about (-3.33, 20, 13.11).
			tempVector3 = worldLeftTop + new Vector3 (worldBounds.x * (id % col) / (col - 1), y, worldBounds.z * (id / row) / (row - 1));
		} else {
			// Ground ids wrap every 100, so 105 and 205 land on the same cell.
			id %= 100;
			tempVector3 = groundLeftTop + new Vector3 (groundBounds.x * (id % col) / (col - 1), 0, groundBounds.z * (id / row) / (row - 1));
		}

		return tempVector3;
	}

	public static Vector3 GetPointer (float x, float z)
	{
		// Only x decides between world and ground; fractional x and z place points between grid
		// cells.
		bool isWorld = x < 100;
		if (isWorld) {
			tempVector3 = worldLeftTop + new Vector3 (worldBounds.x * (x / (col - 1)), y, worldBounds.z * (z / (row - 1)));
		} else {
			x %= 100;
			z %= 100;
			tempVector3 = groundLeftTop + new Vector3 (groundBounds.x * (x / (col - 1)), 0, groundBounds.z * (z / (row - 1)));
		}
		return tempVector3;
	}

	private static Vector3 GetPointer (float x, float y, float z)
	{
		// Divides by 10 rather than 9 and adds no corner, so it gives an offset relative to the
		// bounds.
		return new Vector3 (worldBounds.x * (x / (col)), worldBounds.y * y, worldBounds.z * (z / (row)));
	}

	public iTween.EaseType GetITweenMoveType ()
	{
		// A moveType of 1 eases out, 2 eases in, and any other value moves linearly.
		switch (moveType) {
		case 1:
			return iTween.EaseType.easeOutQuad;
		case 2:
			return iTween.EaseType.easeInCubic;
		default:
			return iTween.EaseType.linear;
		}
	}

	public void Print ()
	{
		Debug.Log ("*EnemyPath id = " + id + ", moveType = " + moveType + ", speed = "
		+ speed + ", waitTime = " + waitTime + ", isLoop = " + isLoop + ", rotateType = " + rotateType);

		for (int i=0; i<point.Length; i++) {
			Debug.Log ("point[" + i + "] = " + point [i]);
		}
	}
}
