/*
 * Scrolls the object back with the map, deactivating it once unseen.
 */
using UnityEngine;

public class GripFloor : MonoBehaviour {

	void FixedUpdate () {
		transform.position += Map.moveSpeed * Vector3.back;
	}

	private void OnBecameInvisible()
	{
		gameObject.SetActiveRecursively(false);
	}
}
