/*
 * Hides a shield for cooldownTime seconds after anything enters its trigger, then turns its
 * renderer, collider and Jet_Blue child back on.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
	private float cooldownClock;
	private float cooldownTime = 3f;

	private void FixedUpdate ()
	{
		UpdateCooldown ();
	}

	private void UpdateCooldown ()
	{
		if (float.IsNaN (cooldownClock)) {
			return;
		}

		if (cooldownClock > 0f) {
			cooldownClock -= Time.deltaTime;
			return;
		}

		// NaN marks the idle state, so the re-enable runs once and not on every step.
		cooldownClock = float.NaN;
		renderer.enabled = true;
		collider.enabled = true;
		
		transform.FindChild ("Jet_Blue").gameObject.SetActiveRecursively (true);
	}
	
	private void OnTriggerEnter ()
	{
		cooldownClock = cooldownTime;
		collider.enabled = false;
		renderer.enabled = false;
		transform.FindChild ("Jet_Blue").gameObject.SetActiveRecursively (false);
	}
}
