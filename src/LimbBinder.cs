/*
 * Ties a set of GameObjects to the Limb on the same object. Depending on three flags, they are
 * activated when the limb is enabled, deactivated when it is disabled, or destroyed when the limb
 * raises its destroy event. Subscribing happens in Awake.
 */
using UnityEngine;

public class LimbBinder : MonoBehaviour {
	public bool enableEvent;
	public bool displayEvent;
	public bool destoryEvent;
	public GameObject[] gameObjects;

	void Awake ()
	{
		Limb limb = GetComponent<Limb> ();

		if (enableEvent) {
			limb.enableHanlder += EnableBindObjects;
		}
		if (displayEvent) {
			limb.displayHanlder += DisplayBindObjects;
		}
		if (destoryEvent) {
			limb.destoryHanlder += DestoryBindObjects;
		}
	}
	
	void Start ()
	{
	}

	public void EnableBindObjects (Limb limb)
	{
		foreach (GameObject obj in gameObjects) {
			obj.SetActiveRecursively (true);
		}
	}

	public void DisplayBindObjects (Limb limb)
	{
		foreach (GameObject obj in gameObjects) {
			obj.SetActiveRecursively (false);
		}
	}

	public void DestoryBindObjects (Limb limb)
	{
		foreach (GameObject obj in gameObjects) {
			Destroy (obj);
		}
	}
}
