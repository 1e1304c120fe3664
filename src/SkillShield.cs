/*
 * Shows a shield that turns off the player's collider while it is active. In Enable it fades in
 * alpha and scales along enableCurve from enableIndex; in Stay it waits on stayIndex, then calls
 * SetLastDirection(false) on enableIndex and returns to Enable. There, once IsLast and IsFeel
 * hold, it deactivates itself. The two Index fields are static, and OnDisable clears them and
 * restores the collider.
 */
using UnityEngine;

public class SkillShield:ResourceObject {
	enum ShieldState{
		Enable,
		Stay,
		Disable
	}
	ShieldState shieldState;
	public AnimationCurve enableCurve;
	public float enableTime;
	public float stayTime;
	public float disableTime;
	static Index enableIndex;
	static Index stayIndex;
	Material thisMarterial;
	
	public static bool IsEnable{
		get{
			// Both are set only between this shield's OnEnable and OnDisable.
			return enableIndex != null && stayIndex != null;
		}
	}
	
	void OnEnable(){
		Player.Instance.collider.enabled = false;
		shieldState = ShieldState.Enable;
		SetScale(0);
		thisMarterial = transform.GetChild(0).renderer.material;
		enableIndex = new Index(0, enableTime);
		stayIndex = new Index(0, stayTime);
	}
	
	void OnDisable(){
		Player.Instance.collider.enabled = true;
		enableIndex = null;
		stayIndex = null;
	}

	void FixedUpdate(){
		switch(shieldState){
		case ShieldState.Enable:
			float amount = enableIndex.LackTime();
			Color color = thisMarterial.GetColor("_TintColor");
			thisMarterial.SetColor("_TintColor", new Color(color.r, color.g, color.b, amount));
			float scale = enableCurve.Evaluate(amount);
			SetScale(scale);
			// IsLast separates the second pass through Enable, which can end the shield, from the
			// first pass, which hands over to Stay.
			if(enableIndex.IsLast){
				if(enableIndex.IsFeel()){
					// Returns so enableIndex is not advanced once the shield has been deactivated.
					gameObject.SetActiveRecursively(false);
					return;
				}
			}else{
				if(enableIndex.IsBusy()){
					shieldState = ShieldState.Stay;
				}
			}
			enableIndex.ToChange(Time.deltaTime);
			break;
		case ShieldState.Stay:
			if(stayIndex.IsBusy()){
				// Sends control back to Enable instead of ending the shield directly from Stay.
				shieldState = ShieldState.Enable;
				enableIndex.SetLastDirection(false);
			}
			stayIndex.ToChange(Time.deltaTime);
			break;
		}
	}
	
	void OnTriggerEnter(Collider other){
		Debug.Log(other.name);
	}
}
