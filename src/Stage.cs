/*
 * Plays an intro camera tour: it switches to the moving camera, then steps through cameraNames,
 * waiting delays[i] plus lookTime at each, and finally returns to Main Camera.
 */
using UnityEngine;

public class Stage : MonoBehaviour {
	public string[] cameraNames;
	public float[] delays;
	public float lookTime;
	private int cameraIndex;
	private float delay = -1;

	void Start ()
	{
		SecurityCamera.ChangeCamera ("Camera Move");
		SecurityCamera.currentScript.TransfromTowards ("Main Camera", cameraNames [0], delays [0]);
		cameraIndex = 0;
		delay = GetDelay (cameraIndex);
	}
	
	void FixedUpdate ()
	{
		if (delay == -1) {
			return;
		}
		if (delay > 0) {
			delay -= Time.deltaTime;
			return;
		}

		cameraIndex++;
		// With 2 names, index 1 moves to the second camera, index 2 returns to Main Camera and
		// index 3 disables the script, so delays needs one more entry than cameraNames.
		if (cameraIndex > cameraNames.Length) {
			enabled = false;
			return;
		} else if (cameraIndex == cameraNames.Length) {
			SecurityCamera.currentScript.CameraTowards (cameraNames [cameraIndex - 1], "Main Camera", delays [cameraIndex]);	
		} else {
			SecurityCamera.currentScript.TransfromTowards (cameraNames [cameraIndex - 1], cameraNames [cameraIndex], delays [cameraIndex]);
		}

		delay = GetDelay (cameraIndex);
	}

	private float GetDelay (int index)
	{
		return delays [index] + lookTime;
	}

}
