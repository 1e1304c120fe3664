/*
 * Destroys its own GameObject once destoryTime seconds of physics steps have passed since
 * enabling, and raises destroyHandler from OnDestroy, so subscribers hear of every destruction,
 * whether from this timer or from elsewhere.
 */
using UnityEngine;

public class Effecter : MonoBehaviour {
	public delegate void DestroyHandler();
	public float startTime;
	public float destoryTime;
	private float destoryClock;
	
	public event DestroyHandler destroyHandler;
	
	void OnEnable(){
		destoryClock = destoryTime;
	}
	
	void FixedUpdate(){
		// Destruction happens on the first step after the clock is at or below zero, so
		// destoryTime 0 destroys on the first step.
		if(destoryClock > 0){
			destoryClock -= Time.deltaTime;
		}else{
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		OnDestroyEvent();
	}
	
	void OnDestroyEvent(){
		if (destroyHandler != null){
			destroyHandler();
		}
	}
}
