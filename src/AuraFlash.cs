/*
 * Animates an aura each physics step through three phases chosen by state: phase 0 spins and grows
 * the object from enableIndex, phase 1 pulses the _TintColor from stayIndex, and phase 2 sets the
 * tint from disableIndex. state moves from 0 to 1, then from 1 to 2, when the current Index
 * reports busy, and OnEnable rebuilds the three Index objects from the inspector times.
 */
using UnityEngine;

public class AuraFlash:MonoBehaviour{
	public float enableTime;
	public float stayTime;
	public float disableTime;
	Index enableIndex;
	Index stayIndex;
	Index disableIndex;
	int state;
	
	void OnEnable(){
		enableIndex = new Index(0, enableTime);
		stayIndex = new Index(0, stayTime);
		disableIndex = new Index(0, disableTime);
	}
	
	void FixedUpdate(){
		switch(state){
		case 0:
			float amount = enableIndex.LackTime();
			transform.eulerAngles = Vector3.up * 360 * amount;
			transform.localScale = Vector3.one * amount * 3;
			if(enableIndex.IsBusy()){
				state = 1;
			}
			enableIndex.ToChange(Time.deltaTime);
			break;
		case 1:
			amount = stayIndex.LackTime();
			// Maps amount 0 to half-white and amount 1 to full white, so amount 0.5 gives 0.75.
			Color color = Color.white * (amount * 0.5f + 0.5f);
			renderer.material.SetColor("_TintColor", color);
			if(stayIndex.IsBusy()){
				state = 2;
			}
			stayIndex.ToChange(Time.deltaTime);
			break;
		case 2:
			renderer.material.SetColor("_TintColor", Color.white * disableIndex.SurplusTime());
			disableIndex.ToChange(Time.deltaTime);
			break;
		}
	}
}
