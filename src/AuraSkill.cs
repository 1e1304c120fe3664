/*
 * Moves every fire ball toward its parent's origin from local z 20 and raises the static isSkill
 * flag while this runs. When fireBallIndex reports its end, and only if MainScript.me is set,
 * enemy bullets are hidden and Skill.HurtEnemy damages the enemies; isSkill is then cleared.
 */
using UnityEngine;

public class AuraSkill : MonoBehaviour {
	/// <summary>
	/// 是否在技能释放中
	/// </summary>
	public static bool	isSkill;
	
	/// <summary>
	/// 火球
	/// </summary>
	public Transform[] fireBalls;
	
	Vector3	fireBallStart;
	
	Index	fireBallIndex;
	
	void OnEnable(){
	  isSkill = true;
	  if(MainScript.me){
	    Enemy.HideBullet();
	  }
	  fireBallStart = new Vector3(0, 0, 20);
	  fireBallIndex = new Index(1f, 1f);
	  fireBallIndex.SetLast();
	}
	
	void FixedUpdate(){
		foreach(Transform fireBall in fireBalls){
			// Each ball sits at fireBallStart scaled by LackTime(), so a value of 0.5 puts it at
			// local z 10.
			fireBall.localPosition = fireBallStart * fireBallIndex.LackTime();
		}
		if(fireBallIndex.IsEnd()){
			if(MainScript.me){
			  Enemy.HideBullet();
			  Skill.HurtEnemy(MainScript.enemys.kind, MainScript.bossFather.transform);
			}
			fireBallIndex.End();
			isSkill = false;
		}
		fireBallIndex.ToMin(Time.deltaTime);
	}
}
