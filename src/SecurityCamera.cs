using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 摄像机管理
/// Registry of the scene's cameras by unique name. One of them is current (the only one enabled);
/// its script carries it between the places of the others.
/// </summary>
public class SecurityCamera : MonoBehaviour
{
	public static Dictionary<string, GameObject> Cameras = new Dictionary<string, GameObject> ();
	public static GameObject CurrentCamera;
	public static SecurityCamera currentScript;
	/// <summary>
	/// The camera tagged MainCamera, through which the player steers.
	/// </summary>
	public static GameObject mainCamera;
	static private int conflictCount = 0;

	private Vector3 fromPosition;
	private Quaternion fromRotation;
	private Transform target;
	private Vector3 targetPosition;
	private float time;
	private float clock = -1;
	private string nextCamera;

	private void Awake ()
	{
		if (Cameras.ContainsKey (this.name)) {
			Debug.LogWarning ("SecurityCamera: Warning! All cameras used with SecurityCamera should have unique names. Conflict has been automatically renamed.");
			this.name += "_" + (++conflictCount);
		}
		Cameras.Add (this.name, this.gameObject);
		if (tag == "MainCamera") {
			mainCamera = gameObject;
			CurrentCamera = gameObject;
			currentScript = this;
		}
	}

	private void OnDestroy ()
	{
		Cameras.Remove (this.name);
	}

	public static void ChangeCamera (string name)
	{
		foreach (GameObject go in Cameras.Values) {
			if (go.camera) {
				go.camera.enabled = go.name == name;
			}
		}
		CurrentCamera = Cameras [name];
		currentScript = CurrentCamera.GetComponent<SecurityCamera> ();
	}

	/// <summary>
	/// Carries this camera from one camera's place to another's over time.
	/// </summary>
	public void TransfromTowards (string from, string to, float time)
	{
		Transform start = Cameras [from].transform;
		Move (start.position, start.rotation, Cameras [to].transform, Vector3.zero, time);
		nextCamera = null;
	}

	/// <summary>
	/// As TransfromTowards, then hands over to the camera it arrived at.
	/// </summary>
	public void CameraTowards (string from, string to, float time)
	{
		TransfromTowards (from, to, time);
		nextCamera = to;
	}

	public void MoveTowards (Vector3 position, float time)
	{
		Move (transform.position, transform.rotation, null, position, time);
		nextCamera = null;
	}

	private void Move (Vector3 position, Quaternion rotation, Transform target, Vector3 targetPosition, float time)
	{
		fromPosition = position;
		fromRotation = rotation;
		this.target = target;
		this.targetPosition = targetPosition;
		this.time = time;
		clock = 0;
	}

	void Update ()
	{
		if (clock < 0) {
			return;
		}
		clock += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01 (clock / time) : 1f;
		transform.position = Vector3.Lerp (fromPosition, target ? target.position : targetPosition, t);
		transform.rotation = Quaternion.Slerp (fromRotation, target ? target.rotation : fromRotation, t);
		if (t < 1f) {
			return;
		}
		clock = -1;
		if (nextCamera != null) {
			ChangeCamera (nextCamera);
		}
	}
}
