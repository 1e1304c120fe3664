/*
 * Each physics step, scales the object to its Awake scale times scaleValue times scaleCurve
 * sampled at scaleClock / scaleTime. It destroys the object after destoryTime seconds, and
 * OnEnable restarts both clocks.
 */
using UnityEngine;

public class ShockWave : MonoBehaviour {
	public float destoryTime;
	public float scaleTime;
	public float scaleValue;
	public AnimationCurve scaleCurve;
	float destoryClock;
	float scaleClock;
	Vector3 defaultScale;
	
	void	Awake (){
		defaultScale = transform.localScale;
	}
	
	void OnEnable(){
		scaleClock = 0;
		destoryClock = destoryTime;
	}
	
	void FixedUpdate(){
		float amount = scaleClock / scaleTime;
		float scale = scaleCurve.Evaluate(amount);
		transform.localScale = defaultScale * scale * scaleValue;
		if(scaleClock < scaleTime){
			scaleClock += Time.deltaTime;
		}else{
			// Clamps the clock so the curve keeps being sampled at 1 after scaleTime has passed.
			scaleClock = scaleTime;
		}
		
		if(destoryClock > 0){
			destoryClock -= Time.deltaTime;
		}else{
			Destroy(gameObject);
		}
	}
}
