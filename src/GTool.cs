/*
 * Gives a mesh's bounding size turned to world axes, without scale.
 */
using UnityEngine;

public class GTool : MonoBehaviour
{
	public static Vector3 GetObjectSize (GameObject obj)
	{
		return obj.transform.TransformDirection (obj.GetComponent<MeshFilter> ().mesh.bounds.size);
	}
}
