/*
 * A wingman plane that follows a target transform and, depending on its name, runs one of two
 * timed skills. Init takes id from the object name, places the plane above and beside the target,
 * and spins it in over a fly-in period. FixedUpdate then counts down to the next skill, runs the
 * active skill and ends it when skillTime runs out, and moves the plane. During SKILL_2 the plane
 * drifts to skill2Point; otherwise it follows the target. superLaser, superLaserFire and
 * skill2Targets are static and shared by every wing plane.
 */
using UnityEngine;


public class WingPlane : MonoBehaviour
{
	public const int TYPES = 5;
	public const byte SPEED_CHANGE = 0;
	public const byte SPEED_FOLLOW = 1;
	public const byte SKILL_NULL = 0;
	public const byte SKILL_1 = 1;
	public const byte SKILL_2 = 2;
	public const string SKILLTARGET = "SkillTarget";
	/// <summary>
	/// These arrays are indexed by id, which Init parses from the object name, so names must be "0"
	/// to "4" to match TYPES.
	/// </summary>
	public static bool[] UNLOCKS = new bool[] { true, false, false, false, false };
	public static int[] PRICES = new int[] { 0, 27104, 52180, 363623, 941843 };
	private static int[] attack = new int[] { 200, 200, 200, 200, 200 };
	private static int[] skillAttack = new int[] { 0, 0, 240, 600, 1200 };
	/// <summary>
	/// Indexed by SPEED_CHANGE and SPEED_FOLLOW; the value chosen becomes the time passed to
	/// iTween.MoveUpdate.
	/// </summary>
	private static float[] speeds = new float[] { 0.35f, 1f };
	private static Vector3 offset = new Vector3 (2.5f, 0f, 0f);
	public int id;
	private float time;
	private float clock;
	internal Vector3 defaultPosition;
	private Transform moveTarget;
	private int sortId;
	internal Bullet laser;
	internal GameObject hit;
	internal GameObject fire;
	internal Bullet bullet;
	private Rotate rotate;
	private float moveTime;
	public float skillDelay;
	private float skillClock;
	private float skillTime;
	private byte skillType;
	private static GameObject superLaser;
	private static GameObject superLaserFire;
	private string superLaserKey = "Only";
	private float changePointWait;
	private float changePointWaitMax = 2f;
	private Vector3 skill2Point;
	private Quaternion skill2LastQuaternion;
	private static GameObject[] skill2Targets;
	
	/// <summary>
	/// A skillDelay of -1 leaves skillClock at -1, and CheckSkill treats that value as never
	/// counting down.
	/// </summary>
	private void Awake ()
	{
		skillClock = skillDelay;
	}
	
	public int Attack {
		get { return attack [id]; }
	}
	
	public int SkillAttack {
		get { return skillAttack [id]; }
	}
	
	public static int[] SkillAttacks {
		get { return skillAttack; }
	}
	
	public float SkillClock {
		get { return skillClock; }
		set { skillClock = value; }
	}
	
	/// <summary>
	/// The name must parse as an integer. Example: with the target at x = -3, Mathf.Sign gives -1,
	/// so the start point is target + (-2.5, 15, -7.5). At x = 0, Mathf.Sign gives 1 and the plane
	/// starts on the right.
	/// </summary>
	internal void Init (Transform moveTarget, int sortId)
	{
		id = System.Convert.ToInt32 (name);
		this.sortId = sortId;
		this.moveTarget = moveTarget;
		defaultPosition = moveTarget.position + Mathf.Sign (moveTarget.position.x) * offset + Vector3.up * 15f
			+ Vector3.forward * -7.5f;
		transform.position = defaultPosition;
		
		SetMove (1.5f);
	}
	
	/// <summary>
	/// SPEED_CHANGE saves the old time into clock and switches to 0.35, so the quick speed lasts as
	/// many seconds as the old time value. SPEED_FOLLOW picks 0.5 to 1.5. MoveRule calls it again
	/// on every step once clock reaches 0, so the follow time is re-rolled each step.
	/// </summary>
	internal void SetSpeed (byte speed)
	{
		if (speed != WingPlane.SPEED_FOLLOW) {
			clock = time;
			time = speeds [speed];
		} else {
			time = speeds [speed] * Random.Range (0.5f, 1.5f);
		}
	}
	
	internal void Show ()
	{
		SetSpeed (WingPlane.SPEED_FOLLOW);
		gameObject.active = true;
	}
	
	internal void Hide ()
	{
		gameObject.SetActiveRecursively (false);
		transform.position = defaultPosition;
	}
	
	private void SetMove (float time)
	{
		rotate = gameObject.AddComponent<Rotate> ();
		rotate.rotateSpeed = Vector3.forward * 720f;
		moveTime = time;
	}
	
	private void FixedUpdate ()
	{
		CheckSkill ();
		UpdateSkill ();
		Move ();
	}
	
	private void Move ()
	{
		if (IsPauseBySkill ()) {
			MoveRuleSkill2 ();
		} else {
			MoveRule ();
		}
	}
	
	/// <summary>
	/// During the fly-in, each step covers the distance divided by the remaining moveTime, so the
	/// plane arrives as moveTime ends. For example, 30 units with 1.5 s left moves at 20 units per
	/// second. After that, the spin is removed, the roll is zeroed, and the plane follows through
	/// iTween.
	/// </summary>
	private void MoveRule ()
	{
		if (clock > 0f) {
			clock -= Time.deltaTime;
		} else {
			SetSpeed (WingPlane.SPEED_FOLLOW);
		}
		
		if (gameObject && moveTarget) {
			if (moveTime > 0f) {
				float moveSpeed = Vector3.Distance (transform.position, moveTarget.transform.position) / moveTime * Time.deltaTime;
				transform.position = Vector3.MoveTowards (transform.position, moveTarget.transform.position, moveSpeed);
				moveTime -= Time.deltaTime;
			} else {
				if (rotate) {
					Destroy (rotate);
					transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, 0f);
				}
				iTween.MoveUpdate (gameObject, moveTarget.transform.position, time);
			}
		}
	}
	
	/// <summary>
	/// Only the planes named "4" and "3" start a skill. Other planes just count down and reset. The
	/// countdown pauses while a skill is running.
	/// </summary>
	private void CheckSkill ()
	{
		if (skillClock == -1f || IsSkill ()) {
			return;
		}
		skillClock -= Time.deltaTime;
		if (skillClock <= 0) {
			switch (name) {
			case "4":
				SetSkill (WingPlane.SKILL_1);
				break;
			case "3":
				SetSkill (WingPlane.SKILL_2);
				break;
			}
			skillClock = skillDelay;
		}
	}
	
	internal void FillBullet (Bullet bullet)
	{
		this.bullet = bullet;
	}
	
	internal void SetBulletHitAndFire (GameObject hit, GameObject fire)
	{
		this.hit = Instantiate (hit, hit.transform.position, hit.transform.rotation) as GameObject;
		this.hit.transform.parent = transform;
		this.fire = Instantiate (fire, transform.position, transform.rotation) as GameObject;
		this.fire.transform.parent = transform;
	}
	
	internal void HideLaser ()
	{
		bullet.gameObject.active = false;
		hit.SetActiveRecursively (false);
		fire.SetActiveRecursively (false);
	}
	
	internal void DestroyBullet ()
	{
		Destroy (bullet.gameObject);
		Destroy (fire);
		Destroy (gameObject);
	}
	
	public bool IsSkill ()
	{
		return skillType != WingPlane.SKILL_NULL;
	}
	
	public bool IsSkill (byte skillType)
	{
		return this.skillType == skillType;
	}
	
	private bool IsPauseBySkill ()
	{
		return skillType == SKILL_2;
	}
	
	/// <summary>
	/// SKILL_1 hides the player's laser and disables Weapon for 5 s. SKILL_2 swaps bullet type 13
	/// for 14, fills the shared skill2Targets array and stores the rotation. FinishSkill undoes
	/// both.
	/// </summary>
	internal void SetSkill (byte skillType)
	{
		this.skillType = skillType;
		Weapon weapon = GetComponent<Weapon> ();
		switch (skillType) {
		case SKILL_NULL:
			{
				skillTime = 0f;
				weapon.enabled = true;
				break;
			}
		case SKILL_1:
			{
				Player.Instance.HideLaser ();
				skillTime = 5f;
				weapon.enabled = false;
				break;
			}
		case SKILL_2:
			{
				skillTime = 5f;
				weapon.bulletTypesFromUnity [0] = 14;
				
				// Skill_2 indexes this shared array by id, so its length must exceed id.
				skill2Targets = MainScript.GetActiveEnemy (6);
				
				skill2LastQuaternion = transform.rotation;
				changePointWait = 0f;
				break;
			}
		}
	}
	
	private void FinishSkill (byte skillType)
	{
		switch (skillType) {
		case SKILL_1:
			{
				Player.BulletMng.GetKeeper ("bullet40", string.Empty + sortId, "Bullet40").SetActiveRecursively (false);
				Player.Instance.ResetWings ();
				
				superLaser.SetActiveRecursively (false);
				superLaserFire.SetActiveRecursively (false);
				break;
			}
		case SKILL_2:
			{
				Weapon weapon = GetComponent<Weapon> ();
				weapon.bulletTypesFromUnity [0] = 13;
				
				transform.rotation = skill2LastQuaternion;
				
				break;
			}
		}
		
		SetSkill (SKILL_NULL);
		
		CloseAura ();
	}
	
	private void CloseAura ()
	{
		if (MainScript.effects == null) {
			return;
		}
		
		GameObject aura = MainScript.effects.GetKeeper ("aura", sortId + string.Empty, transform);
		if (aura) {
			aura.SetActiveRecursively (false);
		}
	}	

	/// <summary>
	/// While a skill is running, the aura is refreshed and skillTime drops every step. For example,
	/// 5 s at 0.02 s per step lasts about 250 steps, after which FinishSkill runs.
	/// </summary>
	internal void UpdateSkill ()
	{
		switch (skillType) {
		case SKILL_NULL:
			{
				return;
			}
		case SKILL_1:
			{
				Skill_1 ();
				break;
			}
		case SKILL_2:
			{
				Skill_2 ();
				break;
			}
		}
		
		SkillEffect ();
		
		if (skillTime > 0f) {
			skillTime -= Time.deltaTime;
		} else {
			FinishSkill (skillType);
		}
	}
	
	private void SkillEffect ()
	{
		if (MainScript.effects == null) {
			MainScript.InitEffectFather ();
		}
		
		MainScript.effects.AddKeeper ("aura", sortId + string.Empty, transform, transform.position);
	}
	
	/// <summary>
	/// Each plane aims a beam, keyed by sortId, at the SkillTarget member and stretches it to that
	/// distance. The shared super laser is created only by whichever plane finds it missing or
	/// inactive. Its attack uses SkillAttack / 100; for id 4 that is 1200 / 100 = 12.
	/// </summary>
	private void Skill_1 ()
	{
		Player player = Player.Instance;
		Transform position = Player.WingsPositioner.GetMember (WingPlane.SKILLTARGET).transform;
		transform.LookAt (position);
		float dst = Vector3.Distance (transform.position, player.transform.position);
		GameObject g = Player.BulletMng.AddKeeper ("bullet40", string.Empty + sortId, "Bullet40", 
			transform.position - Vector3.up * 2.5f, transform.rotation);
		Laser laser = g.GetComponent<Laser> ();
		laser.SetForward (Vector3.Distance (transform.position, position.position));
		if (!superLaser || !superLaser.active) {
			superLaser = Player.BulletMng.AddKeeper ("bullet40+", superLaserKey, position, 
			position.position - Vector3.forward * 2f, position.rotation);
			Bullet bullet = superLaser.GetComponent<Bullet> ();
			if (bullet) {
				bullet.SetAtk (Player.Instance.GetAtk (SkillAttack / 100f));
			}
			superLaserFire = Player.BulletMng.AddKeeper ("bullet40+_fire", superLaserKey, position, 
				position.position - Vector3.up, position.rotation);
		}
	}
	
	private void Skill_2 ()
	{
		if (!skill2Targets [id] || !skill2Targets [id].active) {
			skill2Targets [id] = MainScript.GetActiveEnemy (GMath.RandomBool ());
		}
		
		if (skill2Targets [id] && skill2Targets [id].active) {
			transform.LookAt (skill2Targets [id].transform);
		} else {
			transform.rotation = Quaternion.LookRotation (Player.Instance.transform.position + Vector3.forward * 50f - transform.position);
		}
		
		// The aim updates every step, but a new drift point is chosen only every
		// changePointWaitMax seconds.
		if (changePointWait > 0f) {
			changePointWait -= Time.deltaTime;
			return;
		}
		
		changePointWait = changePointWaitMax;
		// A random viewport point is cast against BulletLayer within 100 units. If nothing is hit,
		// the point becomes the player's position plus a random offset.
		Ray ray = SecurityCamera.CurrentCamera.camera.ViewportPointToRay (
			new Vector2 (Random.value, Random.value));
		RaycastHit info;
		if (Physics.Raycast (ray, out info, 100f, 1 << LayerMask.NameToLayer ("BulletLayer"))) {
			skill2Point = info.point;
		} else {
			Vector3 offset = GMath.RandomVector3 (10f, 0f, 10f);
			skill2Point = Player.Instance.transform.position + offset;
		}
	}
	
	/// <summary>
	/// Ends any running skill while the shared laser exists, then clears the static references so
	/// the next Skill_1 creates them again, and hides this plane's own beam.
	/// </summary>
	private void OnDisable ()
	{
		if (superLaser && superLaserFire) {
			FinishSkill (skillType);
		}
		superLaser = null;
		superLaserFire = null;
		CloseAura ();
		if (Player.BulletMng != null) {
			GameObject go = Player.BulletMng.GetKeeper ("bullet40", string.Empty + sortId, "Bullet40");
			if (go) {
				go.SetActiveRecursively (false);
			}
		}
	}
	
	private void MoveRuleSkill2 ()
	{
		iTween.MoveUpdate (gameObject, skill2Point, time);
	}
}
