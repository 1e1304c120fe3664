using UnityEngine;

/// <summary>
/// Deactivates the object deathTime seconds after activation, then resets the timer for reuse.
/// </summary>
public class effectScript : MonoBehaviour {
	
	private float time;
	public float deathTime;
	
	void Update () {
		// Update does not run while the object is inactive, so the timer pauses while it is
		// hidden.
		time += Time.deltaTime;
		if(time>=deathTime)
		{
			gameObject.SetActiveRecursively(false);
			time = 0;
		}
	}
}
