using UnityEngine;

/// <summary>
/// Deactivates the object deathTime seconds after activation, then resets the timer for reuse.
/// </summary>
public class effectScript : MonoBehaviour {
	
	private float time;
	public float deathTime;
	
	void OnEnable () {
		// A pooled effect hidden early by other code lasts deathTime again when shown.
		time = 0;
	}
	
	void Update () {
		time += Time.deltaTime;
		if(time>=deathTime)
		{
			gameObject.SetActiveRecursively(false);
			time = 0;
		}
	}
}
