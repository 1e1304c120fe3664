/*
 * Combines static skill timing with a homing projectile. SetSkill resets the game speed, sets time
 * to 5 and creates three Index phases that the Is* methods query. Each instance picks a random
 * point on targetLayer when enabled, steers toward it while speeding up, and destroys itself on
 * any trigger contact. HurtEnemy applies one large hit to every active enemy and to each boss that
 * has an enabled limb.
 */
using UnityEngine;

public class Skill:MonoBehaviour{
	public static float time;
	public static Index outStage;
	public static Index castSkill;
	public static Index inStage;
	public LayerMask targetLayer;
	Vector3 targetPosition;
	Quaternion targetQuaternion;
	float speed;
	float speedAdder;
	
	void OnEnable(){
		// The target is chosen once per enable and does not follow anything afterwards.
		targetPosition = GetPointOnLayer();
		speed = 10;
		speedAdder = 20;
	}
	
	public static bool IsSkill(){
		return time > 0;
	}
	
	public static bool IsOutStage(){
		return !outStage.IsBusy();
	}
	
	public static bool IsCastSkill(){
		return !castSkill.IsBusy();
	}
	
	public static bool IsInStage(){
		return !inStage.IsFeel();
	}
	
	public static void SetSkill(){
		MainScript.SetGameSpeed(1);
		time = 5;
		outStage = new Index(0f, 1f);//Camera拉近
		castSkill = new Index(0f, 4f);//转屏+敌人爆
		// Unlike the other two phases, inStage starts at 1, and IsInStage tests it with IsFeel
		// rather than IsBusy.
		inStage = new Index(1f, 1f);//Camera拉开
	}
	
	void FixedUpdate(){
		targetQuaternion = Quaternion.LookRotation(targetPosition - transform.position);
		// Moves forward along its own facing, starting at speed 10 and gaining 20 per second, so
		// after one second it moves at 30.
		transform.Translate(speed * Vector3.forward * Time.deltaTime);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetQuaternion, Time.deltaTime * 3);
		speed += speedAdder * Time.deltaTime;
	}
	
	void OnTriggerEnter(){
		Destroy(gameObject);
	}

	static Ray ray;
	Vector3 GetPointOnLayer(){
		// Casts up to 100 units from a random viewport point, hitting only targetLayer.
		ray = Camera.mainCamera.ViewportPointToRay(new Vector2(Random.value, Random.value));
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 100, targetLayer.value)){
			return hit.point;
		}else{
			// A miss falls back to the world point (1, 1, 1).
			return Vector3.one;
		}
	}
	
	public static void HurtEnemy(Transform enemyFather, Transform bossFather){
		int rate = 1;
		// Damage is 10000, or 50000 during the first teaching, where each enemy also drops gold
		// twice.
		if(Teach.IsFirstTeaching()){ rate = 5; }
		int	damage = 10000 * rate;
		// enemyFather holds groups, and each group holds the enemy objects; inactive ones are
		// skipped.
		foreach(Transform enemys in enemyFather){
			foreach(Transform enemy in enemys){
				if(!enemy.gameObject.active){ continue; }
				Enemy target = enemy.GetComponent<Enemy>();
				// Enemies with a weak tag take the hit directly; the others take it only through
				// an enabled limb, if there is one.
				if(Enemy.IsWeak(target.tag)){
					target.Hurt(damage);
				}else{
					Limb limb = target.GetEnabledLimbScript();
					if(limb){
						limb.Hurt(damage);
					}
				}
				if(Teach.IsFirstTeaching()){
					target.DropGold();
					target.DropGold();
				}
			}
		}
		// Boss children without an Enemy component or an enabled limb are skipped.
		foreach(Transform boss in bossFather){
			Enemy target = boss.GetComponent<Enemy>();
			if(!target){ continue; }
			Limb limb = target.GetEnabledLimbScript();
			if(!limb){ continue; }
			limb.Hurt(damage);
		}
	}
}
