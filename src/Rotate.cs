/*
 * Spins the object each physics step by rotateSpeed degrees per second around its local axes.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    public Vector3 rotateSpeed;

	void FixedUpdate () {
        transform.Rotate(rotateSpeed * Time.deltaTime);
	}
}
