/*
 * Drives the player's aircraft: it builds the plane body, the wing planes and the assist weapon
 * from prefabs, fires the current main weapon on each physics step, moves the aircraft by touch
 * through a screen-to-sky raycast, and tracks damage across life phases. Touch handlers feed
 * MoveStart, Moving and Move, which set the position and the bank state; FixedUpdate runs the
 * death countdown, the deferred phase refresh, Attack (which dispatches on the weaponType chosen
 * in UpdateWeapon) and the bank rotation. Much state is static and shared with other classes: the
 * singleton, control flags, isStage, refreshTime, bank state, plane and wing type, and the skill,
 * shield and gift counters. Awake must create the member managers before Start builds the body,
 * weapon, life and assist weapon, in that order. Entrance, death and exit flights are scripted
 * with iTween, whose oncomplete callbacks advance the stage sequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player : MonoBehaviour {
	public const int PRICE_SKILL = 3190;
	public const int PRICE_SHIELD = 2610;
	public const byte WP_INDEX_MAX = 3;
	/// <summary>
	/// Used as the divisor in GetMainWeaponLevel and, minus one, as the upper clamp for the main
	/// level, so main levels run 0..2.
	/// </summary>
	public const int WP_LEVEL_MAX = 3;
	/// <summary>
	/// Used the same way for assist levels: divisor in GetAssistWeaponLevel, and minus one as the
	/// clamp in AssistWeaponLevelUp.
	/// </summary>
	public const int WS_LEVEL_MAX = 3;
	public const int PLANE_RED = 0;
	public const int PLANE_COLOR = 2;

	/// <summary>
	/// Branch names under laserMng; SetWeaponType and HideLaser map each laser-family weapon type
	/// to one of these three.
	/// </summary>
	private const string BRANCH_LASER = "Laser";
	private const string BRANCH_CURVE = "Curve";
	private const string BRANCH_CURVE_ROCK = "RockCurve";
	/// <summary>
	/// Prefix and separator of the weaponsPositioner key built in UpdateWeapon.
	/// </summary>
	private const string WPK_WT = "Id_";
	private const string WPK_LEVEL = "|Lev_";

	/// <summary>
	/// Bank states: SetNextState queues one, UpdateState applies it, and FlyMottion turns it into a
	/// roll target.
	/// </summary>
	internal const byte ST_STOP = 0;
	internal const byte ST_LEFT = 1;
	internal const byte ST_RIGHT = 2;

	/// <summary>
	/// Backing field for Instance; Awake sets it and Free clears it.
	/// </summary>
	private static Player player;
	public static int planeType = 0;
	public static int wingType = 0;
	public static Vector3 defaultPosition = new Vector3(0, 20, 0);
	
	internal GameObject body;
	private GameObject bodyTrail;
	internal Plane plane;
	private Plane.Weapon planeWeapon;
	public Life life;
	/// <summary>
	/// Static so the static DestoryBullets can schedule cleanup without an instance.
	/// </summary>
	private static MemberManager bulletMng;
	private MemberManager laserMng;
	public static MemberManager wingMng;
	private Transform bulletBranch;

	[NonSerialized]
	public byte weaponIndex;
	private int weaponType;
	private int weaponLevel;
	private int mainWeaponLevel;
	private int assistWeaponLevel;
	private float shootGap;
	private int[] weaponActive;
	private int[] weaponBullet;
	private Vector3 bulletScale;

	public MemberPositioner weaponsPositioner;
	private static MemberPositioner wingsPositioner;
	/// <summary>
	/// Looked up from the scene registry on first use and cached; Unity's bool test on the cached
	/// component also triggers a new lookup if it was destroyed.
	/// </summary>
	public static MemberPositioner WingsPositioner {
		get {
			if (!wingsPositioner) {
				wingsPositioner = SceneObject.GameObjects["WingPositioner"].GetComponent<MemberPositioner>();
			}
			return wingsPositioner;
		}
	}
	private Transform weaponGroupsFather;
	private int weaponCount;

	public int WeaponLevel {
		get {
			return weaponLevel;
		}
		set {
			weaponLevel = value;
		}
	}

	private GameObject assistWeapon;
	/// <summary>
	/// AI components of the current assist weapon, filled in UpdateAssistWeapon; UpdateAWTarget
	/// hands each one an enemy target on every physics step.
	/// </summary>
	private AI[] awAIs;
	[NonSerialized]
	public WingPlane[] wingPlanes;
	private static Transform wingTransform;
	private int[] wingActive;
	private int[] wingHide;

	public static Vector3 phoneSize;

	public static bool isSlow;

	/// <summary>
	/// Falls back to FindObjectOfType when the field is null or its object was destroyed, so it
	/// finds the player again after Free clears it.
	/// </summary>
	public static Player Instance {
		get {
			if (!player) {
				player = FindObjectOfType(typeof(Player)) as Player;
			}
			return player;
		}
		set {
			player = value;
		}
	}
	public static MemberManager BulletMng {
		get {
			return bulletMng;
		}
		set {
			bulletMng = value;
		}
	}
	public MemberManager LaserMng {
		get {
			return laserMng;
		}
		set {
			laserMng = value;
		}
	}

	private static bool isControl;
	public static bool IsControl {
		get {
			// The choose-plane, choose-wing and upgrade screens count as controlled even without
			// touch, so the player fires automatically in those scenes.
			return isControl || Scene.IsState(Scene.ST_CHOOSEPLANE) || Scene.IsState(Scene.ST_CHOOSEWING) || Scene.IsState(Scene.ST_UPGRADE);
		}
		set {
			// Turning control off hides the muzzle fire and every laser-family beam; with no
			// player in the scene only the flag changes.
			isControl = value;
			if (!isControl) {
				if (!Player.Instance) {
					return;
				}
				Player.Instance.HideFireEffect();
				Player.Instance.HideLaser();
			}
		}
	}
	
	/// <summary>
	/// Drives the middle and tail bend values that UpdateCurveHandRocker applies to curve beams.
	/// </summary>
	private CurveRocker.Hand handRocker = new CurveRocker.Hand(0.3f, 1);

	/// <summary>
	/// Cooldown in seconds that SetSkill writes into skillClock; FixedUpdate counts it down.
	/// </summary>
	public float skillDelay = 4;

	private static bool canControl = true;
	/// <summary>
	/// True only when the flag is set and no stage flight, send, skill, phase refresh or teaching
	/// is in progress.
	/// </summary>
	public static bool CanControl {
		get {
			return canControl && !isStage && !AndroidLinker.IsSend() && !Skill.IsSkill() && !IsRefresh() && !Teach.IsTeaching;
		}
		set {
			canControl = value;
		}
	}
	/// <summary>
	/// Pixel offset from the finger to the plane's screen position, taken at MoveStart, so dragging
	/// moves the plane by the finger's motion instead of snapping it under the finger.
	/// </summary>
	private Vector2 offSetScreen = Vector2.zero;
	private FlatSpace staySpace;

	public static int skillNum = 3;
	public static int defGiftNum = 0;
	public static int shieldNum = 3;
	/// <summary>
	/// Reset to defGiftNum by Restart; SupplySkill raises it to at least 2 after each phase change.
	/// </summary>
	public static int giftNum = defGiftNum;
	private float skillBulletDelay;

	private GameObject lastFire;
	/// <summary>
	/// rockValue is the bend RockCurve passes to RockCurveMottion; rockWait delays its easing back
	/// to zero by rockWaitMax seconds after the last fast move.
	/// </summary>
	private float rockValue;
	private float rockWait;
	private float rockWaitMax = 0.1f;

	private byte lastWeaponIndex;
	internal int bulletButtonIndex;

	private Vector3 lastPositionBeforeSkill;
	public float skillClock;

	private float shotSoundOff;
	/// <summary>
	/// Shortest gap in seconds between two shot sounds in PlayShotSound.
	/// </summary>
	private float shotSoundOffMax = 0.03f;

	private static RaycastHit rayhit;

	/// <summary>
	/// Scratch screen point that Move reuses for each raycast.
	/// </summary>
	private Vector2 tempVector2 = -Vector2.one;
	private GameObject tempBullet;
	private GameObject tempSouce;
	private Enemy triggerEnemy;

	private float hurtTime;
	/// <summary>
	/// Seconds of invulnerability that ChangePhase grants; Hurt ignores damage while hurtTime is
	/// above zero.
	/// </summary>
	private float hurtTimeMax = 5;

	private float deathTime = 1.5f;
	/// <summary>
	/// NaN means not dying; SetDead starts it at deathTime and UpdateDead counts it down.
	/// </summary>
	internal float deathClock = float.NaN;

	private int phaseChangeValue;

	/// <summary>
	/// NaN means no phase refresh is pending; ChangePhase(int, float) sets it and UpdateRefresh
	/// counts it down.
	/// </summary>
	private static float refreshTime = float.NaN;

	private static bool isStage;
	private int stagePhase;
	/// <summary>
	/// Entrance path; PlaneStage overwrites its first point with the current position before
	/// flying.
	/// </summary>
	public static Vector3[] comeStagePath = new Vector3[3] { new Vector3(0, 8.6f, -50), new Vector3(0, 10, -10), new Vector3(0, 30, 3) };
	private Vector3[] comeStagePath2 = new Vector3[2] { Vector3.zero, new Vector3(0, 20, -5) };
	private Vector3[] deathStagePath= new Vector3[3] { new Vector3(0, 20, -20), new Vector3(0, 20, -3), new Vector3(0, 20, -8) };
	private Vector3[] leaveStagePath = new Vector3[2] { new Vector3(0, 20, 0), new Vector3(0, 20, 35) };
	private float nextStateTime;

	/// <summary>
	/// Touch tracking written by Moving and the touch handlers: s is the drag anchor, m the offset
	/// from it, e the end point, l the last point, and o the delta since the last move, which
	/// RockCurve and UpdateCurveHandRocker read.
	/// </summary>
	private float sx, sy;
	private float mx, my;
	private float ex, ey;
	private float lx, ly;
	internal float ox, oy;

	/// <summary>
	/// Roll target set by FlyMottion; FixedUpdate turns the body toward it at 100 degrees per
	/// second.
	/// </summary>
	private Quaternion targetQuaternion = Quaternion.identity;

	/// <summary>
	/// Creates the three member managers before Start uses them, and parents the wing positioner
	/// under the player so wing points follow it.
	/// </summary>
	void Awake() {
		isControl = false;
		player = this;
		bulletMng = new MemberManager("PlayerBullet", "Prefabs/Bullet/Player/");
		laserMng = new MemberManager(BRANCH_LASER, "Prefabs/Bullet/Player/", transform);
		wingMng = new MemberManager("WingPlane", "Prefabs/WingPlane/");
		SceneObject.GameObjects["WingPositioner"].transform.parent = transform;
		SceneObject.GameObjects["WingPositioner"].transform.position = transform.position;
	}

	/// <summary>
	/// Always rebuilds the body, even when planeType is unchanged, unlike ChangeBody.
	/// </summary>
	public void ApplyBody() {
		if (body) {
			DestroyObject(body);
		}
		plane = Plane.GetInstance(planeType);
		GameObject prefabPlane = Resources.Load("Prefabs/Player/" + planeType) as GameObject;
		body = Instantiate(prefabPlane) as GameObject;
		body.transform.position = transform.position;
		body.transform.parent = transform;
		body.name = "Flyer";
		Player.planeType = planeType;
	}

	/// <summary>
	/// Returns early only when the type is the same and a body exists, so the first call always
	/// builds one.
	/// </summary>
	public void ChangeBody(int planeType) {
		if (Player.planeType == planeType && body) {
			return;
		}
		if (body) {
			DestroyObject(body);
		}
		plane = Plane.GetInstance(planeType);
		GameObject prefabPlane = Resources.Load("Prefabs/Player/" + planeType) as GameObject;
		body = Instantiate(prefabPlane) as GameObject;
		body.transform.position = transform.position;
		body.transform.parent = transform;
		body.name = "Flyer";
		Player.planeType = planeType;
	}

	/// <summary>
	/// Without wings this is the plane's raw attack. With wings, the first wing's (skill) attack is
	/// read as a percentage: an Attack of 50 gives GetAtk(0.5), half the plane's attack, doubled
	/// while the shield skill is on.
	/// </summary>
	public float GetWingAttack() {
		if (wingPlanes == null) {
			return plane.Atk;
		}
		WingPlane wp = wingPlanes[0];
		float wwa = wp.IsSkill() ? wp.SkillAttack : wp.Attack;
		return GetAtk(wwa / 100);
	}

	/// <summary>
	/// Removes the current wing planes, selects the positioner group "Wing_&lt;type&gt;", and
	/// spawns one wing plane per point in it.
	/// </summary>
	public void ChangeWings(int wingType) {
		Player.wingType = wingType;
		DestoryWings();
		string key = "Wing_" + wingType;
		wingTransform = WingsPositioner.GetMember(key);
		CreateWings();
	}

	public void ResetWings() {
		if (!wingTransform) {
			return;
		}

		// Index i lines up with wingPlanes[i] because CreateWings built the array from the same
		// children in the same order.
		for (int i = 0; i < wingTransform.childCount; i++) {
			wingPlanes[i].transform.rotation = wingTransform.GetChild(i).rotation;
		}
	}

	/// <summary>
	/// Entries already destroyed elsewhere are skipped; nulling the array makes GetWingAttack,
	/// Disable and FixedUpdate treat the player as wingless.
	/// </summary>
	public void DestoryWings() {
		if (wingPlanes == null) {
			return;
		}
		foreach (WingPlane wp in wingPlanes) {
			if (!wp) {
				continue;
			}
			Destroy(wp.gameObject);
		}
		wingPlanes = null;
	}

	/// <summary>
	/// Each child point's name selects the wing prefab, and the point plus its index are passed to
	/// Init so the wing knows its slot.
	/// </summary>
	private void CreateWings() {
		int count = wingTransform.childCount;
		wingPlanes = new WingPlane[count];
		Transform wPoint;
		GameObject wpGameObject;
		for (int i = 0; i < count; i++) {
			wPoint = wingTransform.GetChild(i);
			wpGameObject = wingMng.AddMember(wPoint.name, "Wing" + wPoint.name, wPoint.position, wPoint.rotation);
			wingPlanes[i] = wpGameObject.GetComponent<WingPlane>();
			wingPlanes[i].Init(wPoint, i);
		}
	}

	/// <summary>
	/// ChangeBody comes first because InitWeapon and InitLife read plane; WeaponLevelUp(0) then
	/// builds the assist weapon and sets the main level from the plane's upgrade.
	/// </summary>
	void Start() {
		ChangeBody(planeType);
		if (Scene.IsState(Scene.ST_UPGRADE) || Scene.IsState(Scene.ST_CHOOSEWING)) {
			ChangeWings(wingType);
		}
		InitWeapon();
		InitLife();
		WeaponLevelUp(0);
	}

	/// <summary>
	/// Math.Min(6, 1) is 1, so life starts in phase 1 of 7. Every phase has plane.Hp as its
	/// maximum, and hp starts full.
	/// </summary>
	private void InitLife() {
		life = new Life();
		life.phase = Math.Min(6, 1);
		life.phaseMax = 7;
		life.hpMax = new float[life.phaseMax];
		for (int i = 0; i < life.hpMax.Length; i++) {
			life.hpMax[i] = plane.Hp;
		}
		life.hp = life.hpMax[life.phase];
	}

	/// <summary>
	/// The positioner key has the form "Id_&lt;weaponId&gt;|Lev_&lt;mainLevel&gt;"; the main level is
	/// kept within 0..2, the levels the positioner holds. Until the first update weaponGroupsFather
	/// is null and Attack does nothing.
	/// </summary>
	private void UpdateWeapon(bool isChangeWeapon) {
		string wType = WPK_WT + plane.PlaneWeapon(weaponIndex).Id;
		string level = WPK_LEVEL + mainWeaponLevel;
		string key = wType + level;
		weaponGroupsFather = weaponsPositioner.GetMember(key);
		// The count of fire points divides the per-bullet attack in GetAtk.
		weaponCount = GetWeaponCount();
		ActiveAIWeapons(weaponGroupsFather);
		// A weapon change reloads type, beam branch and fire gap and schedules bullet cleanup; a
		// level-only change just clears laser children.
		if (isChangeWeapon) {
			planeWeapon = plane.PlaneWeapon(weaponIndex);
			SetWeaponType(planeWeapon.Type);
			shootGap = GetShootGap(weaponIndex);
			DestoryBullets(this, false);
		} else {
			ClearWeapon();
		}
		// On both paths the beam branches are destroyed and the loop sound paused, so the next
		// Attack rebuilds beams for the new type or level.
		laserMng.DestoryBranchs(true);
		Sound.PauseLooper();
		bulletScale = GetBulletScale() * Vector3.one;
	}

	/// <summary>
	/// Deactivates the whole positioner, then reactivates only the objects under the chosen pointer
	/// that carry an AI or Rotate component.
	/// </summary>
	private void ActiveAIWeapons(Transform weaponPointer) {
		weaponsPositioner.gameObject.SetActiveRecursively(false);

		List<AI> ais = Tool.GetComponentsInChildren<AI>(weaponPointer);
		for (int i = 0; i < ais.Count; i++) {
			ais[i].gameObject.active = true;
		}
		List<Rotate> rts = Tool.GetComponentsInChildren<Rotate>(weaponPointer);
		for (int i = 0; i < rts.Count; i++) {
			rts[i].gameObject.active = true;
		}
	}

	/// <summary>
	/// Counts grandchildren, which are the fire points: 2 groups of 3 points give 6.
	/// </summary>
	private int GetWeaponCount() {
		int count = 0;
		for (int i = 0; i < weaponGroupsFather.childCount; i++) {
			for (int j = 0; j < weaponGroupsFather.GetChild(i).childCount; j++) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Only the three beam types set bulletBranch; other types leave the previous branch in place.
	/// </summary>
	private void SetWeaponType(int weaponType) {
		this.weaponType = weaponType;
		switch (weaponType) {
		case Plane.WT_CURVE:
			bulletBranch = laserMng.GetBranch(BRANCH_CURVE);
			break;
		case Plane.WT_LASER:
			bulletBranch = laserMng.GetBranch(BRANCH_LASER);
			break;
		case Plane.WT_CURVE_ROCK:
			bulletBranch = laserMng.GetBranch(BRANCH_CURVE_ROCK);
			break;
		}
	}

	/// <summary>
	/// Only the straight laser has its beam objects destroyed; the other types keep theirs.
	/// </summary>
	private void ClearWeapon() {
		switch (weaponType) {
		case Plane.WT_LASER:
			Transform laser = laserMng.GetBranch(BRANCH_LASER);
			for (int i = 0; i < laser.childCount; i++) {
				var child = laser.GetChild(i);
				Destroy(child.gameObject);
			}
			break;
		}
	}

	private string GetBulletName(int weaponId) {
		return weaponBullet[weaponId % weaponBullet.Length] + "";
	}

	/// <summary>
	/// Resets to the first weapon and the first button slot, then does a full weapon update.
	/// </summary>
	public void InitWeapon() {
		UpdateWeaponLevel();
		weaponIndex = 0;
		bulletButtonIndex = 0;
		UpdateWeapon(true);
	}

	public void UpdateWeaponLevel() {
		// Upgrade 4 gives main level (4+1)/3 = 1 and assist level (4+2)/3 = 2.
		weaponLevel = plane.Upgrade;
		// Clamped as in WeaponLevelUp, so the "|Lev_" key stays within the positioner's 0..2.
		mainWeaponLevel = Mathf.Clamp(GetMainWeaponLevel(weaponLevel), 0, WP_LEVEL_MAX - 1);
		assistWeaponLevel = GetAssistWeaponLevel(weaponLevel);
	}

	/// <summary>
	/// Counts down the invulnerability set by ChangePhase.
	/// </summary>
	private void UpateHurtTime() {
		if (hurtTime > 0f) {
			hurtTime -= Time.deltaTime;
			return;
		}
	}

	/// <summary>
	/// Order matters: while dying or refreshing, the rest of the step is skipped, so there is no
	/// firing, banking or target update. Main fire runs only in the play state with control
	/// allowed, and pauses while the first wing uses skill 1.
	/// </summary>
	void FixedUpdate() {
		if (skillClock > 0)
			skillClock -= Time.deltaTime;
		else
			skillClock = 0;
		if (UpdateDead()) {
			return;
		}
		if (IsRefresh()) {
			UpdateRefresh();
			return;
		}
		if (Scene.IsState(Scene.ST_PLAY) && CanControl) {
			if (wingPlanes == null || !wingPlanes[0].IsSkill(WingPlane.SKILL_1)) {
				Attack(IsControl);
			}
		}
		UpdateAWTarget();
		UpateHurtTime();
		UpdateState();
		body.transform.rotation = Quaternion.RotateTowards(body.transform.rotation, targetQuaternion, 100 * Time.deltaTime);
	}

	/// <summary>
	/// When the timer runs out the plane flies in again along deathStagePath, and the phase change
	/// stored by ChangePhase is applied.
	/// </summary>
	private void UpdateRefresh() {
		refreshTime -= Time.deltaTime;
		if (refreshTime <= 0) {
			refreshTime = float.NaN;
			DeathInStage(deathStagePath);
			ChangePhase(phaseChangeValue);
		}
	}

	/// <summary>
	/// Each skill stage moves the plane between lastPositionBeforeSkill and a point 5 units in
	/// front of the camera, scaled by the stage index's LackTime. Casting spawns skill bullets, and
	/// finishing clears enemy bullets and damages enemies.
	/// </summary>
	private void UpdateSkill() {
		Index index;
		Vector3 offset = new Vector3(0, 0, 5);
		Vector3 delta = Camera.mainCamera.transform.position + offset - lastPositionBeforeSkill;
		if (Skill.IsOutStage()) {
			index = Skill.outStage;
			transform.position = index.LackTime() * delta + lastPositionBeforeSkill;
			index.ToMax(Time.deltaTime);
		} else if (Skill.IsCastSkill()) {
			index = Skill.castSkill;
			index.ToMax(Time.deltaTime);
			AddSkillBullet();
		} else if (Skill.IsInStage()) {
			index = Skill.inStage;
			if (index.IsFocus()) {
				Enemy.HideBullet();
				Skill.HurtEnemy(MainScript.enemys.kind, MainScript.bossFather.transform);
				index.focus = 0;
			}
			transform.position = index.LackTime() * delta + lastPositionBeforeSkill;
			index.ToMin(Time.deltaTime);
		} else {
			Enemy.HideBullet();
			Skill.HurtEnemy(MainScript.enemys.kind, MainScript.bossFather.transform);
			Skill.time = 0;
			GetComponent<Rotate>().enabled = false;
		}
	}

	/// <summary>
	/// Spawns one skill bullet every 0.1 seconds, 10 units ahead of the plane, with a fresh trail.
	/// </summary>
	private void AddSkillBullet() {
		if (skillBulletDelay > 0) {
			skillBulletDelay -= Time.deltaTime;
			return;
		}
		skillBulletDelay = 0.1f;
		GameObject bullet = bulletMng.AddMember("bullet_skill", "BulletSkill", transform.position + Vector3.forward * 10, transform.rotation);
		GameObject trail = BulletMng.GetMemberPrefabs("bullet_skill_trail");
		AddTrail(bullet, trail);
	}

	/// <summary>
	/// Asks for as many active enemies as there are assist AIs and gives one to each, by index.
	/// </summary>
	private void UpdateAWTarget() {
		if (awAIs == null) {
			return;
		}
		int len = awAIs.Length;
		GameObject[] targets = MainScript.GetActiveEnemy(len);
		for (int i = 0; i < len; i++) {
			awAIs[i].target = targets[i];
		}
	}

	/// <summary>
	/// Does nothing until UpdateWeapon has set weaponGroupsFather. Curve returns true only when it
	/// fired, and only then are the beams bent, by hand input or automatically.
	/// </summary>
	public void Attack(bool isControl) {
		if (!weaponGroupsFather) {
			return;
		}
		string weaponKey = (weaponIndex + 1) + "";
		switch (weaponType) {
		case Plane.WT_SHOT:
			Shot(weaponGroupsFather, isControl);
			break;
		case Plane.WT_LASER:
			Laser(weaponGroupsFather, isControl);
			break;
		case Plane.WT_TRAIL:
			Trail(weaponGroupsFather, isControl);
			break;
		case Plane.WT_CURVE:
			if (Curve(weaponGroupsFather, isControl)) {
				UpdateCurveHandRocker();
			}
			break;
		case Plane.WT_CURVE_ROCK:
			if (Curve(weaponGroupsFather, isControl)) {
				AutoRockCurveMottion(1, 0.5f);
			}	
			break;
		}
	}

	/// <summary>
	/// Kept in lastFire so HideFireEffect can switch off the most recent muzzle fire.
	/// </summary>
	private void AddFireEffect(string fireId, float scale) {
		lastFire = laserMng.AddKeeper("bullet" + fireId + "_fire", string.Empty, "Bullet" + fireId + "Fire", transform.position, transform.rotation);
		ResourceObject.SetScale(lastFire, scale);
	}

	private void HideFireEffect() {
		if (!lastFire || !lastFire.active) {
			return;
		}
		lastFire.SetActiveRecursively(false);
	}

	/// <summary>
	/// While the horizontal move is within 1 pixel, rockValue eases to 0 once rockWait has run out.
	/// A faster move resets rockWait to 0.1 and sweeps rockValue through -0.3..0.3: at Time.time
	/// 0.9, PingPong gives 0.3, so the value is 0.
	/// </summary>
	private void RockCurve(float speed) {
		if (Mathf.Abs(ox) <= 1) {
			if (rockWait <= 0) {
				rockValue = Mathf.MoveTowards(rockValue, 0, speed);
			}
			rockWait -= Time.deltaTime;
		} else {
			rockWait = rockWaitMax;
			rockValue = Mathf.PingPong(Time.time, 0.6f) - 0.3f;
		}
		RockCurveMottion(rockValue);
	}

	/// <summary>
	/// The sign of the last horizontal move drives handRocker; each active curve beam then moves
	/// its middle key to the rocker's middle value and its tail key to the tail value.
	/// </summary>
	private void UpdateCurveHandRocker() {
		handRocker.SetCurveRock(Math.Sign(ox), Time.deltaTime * 5);
		handRocker.Update();
		CurveRenderer cr;
		for (int i = 0; i < bulletBranch.childCount; i++) {
			cr = bulletBranch.GetChild(i).GetComponent<CurveRenderer>();
			if (!cr || !cr.gameObject.active) {
				continue;
			}
			float lastMiddlePoint = cr.curve.keys[2].value;
			cr.MoveCurve(Bullet.POINT_MIDDLE, handRocker.ValueMiddle, lastMiddlePoint, lastMiddlePoint);
			float headPoint = (cr.curve.keys[2].value - cr.curve.keys[0].value) * 45;
			cr.MoveCurve(Bullet.POINT_TAIL, handRocker.ValueTail);
		}
	}

	/// <summary>
	/// Records the previous index; if that weapon was laser-family its beams are hidden before the
	/// full update.
	/// </summary>
	internal void ChangeWeapon(int weaponIndex) {
		if (this.weaponIndex == weaponIndex) {
			return;
		}
		lastWeaponIndex = this.weaponIndex;
		this.weaponIndex = (byte)weaponIndex;
		if (IsLaser(plane.PlaneWeapon(lastWeaponIndex).Type)) {
			HideLaser();
		}
		UpdateWeapon(true);
	}

	/// <summary>
	/// Cycles the button slot through three weapon indexes: 0, 1, 2, then back to 0.
	/// </summary>
	internal void ChangeWeapon() {
		int[] weaponIndexs;
		switch (planeType) {
		case 1:
		default:
			weaponIndexs = new int[] { 0, 1, 2 };
			break;
		}
		bulletButtonIndex = (++bulletButtonIndex) % weaponIndexs.Length;
		ChangeWeapon(weaponIndexs[bulletButtonIndex]);
	}

	private float GetShootGap(int weaponIndex) {
		return plane.PlaneWeapon(weaponIndex).Delay;
	}

	private Vector3 ClampInScreen(Vector3 position) {
		float x = Mathf.Clamp(position.x, 0, Screen.width);
		float y = Mathf.Clamp(position.y, 0, Screen.height);
		return new Vector3(x, y, position.z);
	}

	/// <summary>
	/// The touch only anchors the drag; the plane does not move until OnTouchMoved.
	/// </summary>
	public void OnTouchBegan(GameTouch touch, float x, float y) {
		if (!CanControl) {
			return;
		}
		MoveStart(x, y);
	}

	public void OnTouchMoved(GameTouch touch, float x, float y) {
		// The bank follows this move's delta. ox is cleared so that Moving recomputes it from lx.
		float tox = x - lx;
		if (tox < 0) {
			SetNextState(ST_LEFT);
		} else if (tox > 0) {
			SetNextState(ST_RIGHT);
		} else {
			SetNextState(ST_STOP);
		}
		ox = 0;
		oy = 0;
		// Moving checks CanControl itself and re-anchors the drag when control is blocked.
		Moving(x, y, true);
	}

	/// <summary>
	/// Dropping control also hides muzzle fire and beams through the setter; the bank returns to
	/// level after the 0.2 second delay in SetNextState.
	/// </summary>
	public void OnTouchEnded(GameTouch touch, float x, float y) {
		if (!CanControl) {
			return;
		}
		IsControl = false;
		if (IsLaser(weaponType)) {
			HideLaser();
		}
		MoveEnd(x, y);
		rockValue = 0;
		SetNextState(ST_STOP);
	}

	/// <summary>
	/// Plane at screen (300,200) and touch at (250,150) store an offset of (50,50).
	/// </summary>
	public void MoveStart(float x, float y) {
		sx = x;
		sy = y;
		Vector3 pp = MainScript.GetScreenPoint(transform.position);
		offSetScreen = new Vector2(pp.x - x, pp.y - y);
	}

	/// <summary>
	/// When control is blocked the drag is re-anchored, so the plane does not jump once control
	/// returns. Otherwise the plane's screen target is clamped to the screen, the camera pans, and
	/// Move raycasts it into the sky plane. lx and ly are stored only after a successful move.
	/// </summary>
	public void Moving(float x, float y, bool ajustCamera) {
		mx = x - sx;
		my = y - sy;
		ox = x - lx;
		oy = y - ly;
		if (!CanControl) {
			MoveStart(x, y);
			return;
		}

		if (!isControl) {
			IsControl = true;
		}
		float cx = Mathf.Clamp(x + offSetScreen.x, 0, Screen.width);
		float cy = Mathf.Clamp(y + offSetScreen.y, 0, Screen.height);
		SetCameraTranslate(cx);
		if (ajustCamera) {
			MainScript.AjustCamera();
		}
		Move(cx, cy);
		lx = x;
		ly = y;
	}

	public void MoveEnd(float x, float y) {
		ex = x;
		ey = y;
	}

	/// <summary>
	/// Without a sky space, or when the ray misses the stay layer, the position is left unchanged.
	/// </summary>
	public void Move(float x, float y) {
		if (!FlatSpace.SkySpace) {
			return;
		}
		tempVector2.x = x;
		tempVector2.y = y;
		if (FlatSpace.RaycastByScreen(SecurityCamera.mainCamera.camera, tempVector2, FlatSpace.SkySpace.stayLayer.value)) {
			transform.position = FlatSpace.SkySpace.Rayhit.point;
		}
	}

	private void SetCameraTranslate(float x) {
		// Maps screen x from 0..width to -1..1 using integer halves: with width 800, x 600 gives
		// (600-400)/400 = 0.5.
		float result = (x - Screen.width / 2) / (Screen.width / 2);
		MainScript.SetCameraTranslateX(result);
	}

	/// <summary>
	/// Does nothing while the shield skill is already on; otherwise it optionally uses up one
	/// shield and spawns the shield effects.
	/// </summary>
	internal void SetShield(bool isConsumeShield) {
		if (SkillShield.IsEnable) {
			return;
		}
		if (isConsumeShield) {
			shieldNum--;
		}
		MainScript.effects.AddMember("shieldEnable", transform, transform.position);
		MainScript.effects.AddMember("shield", transform, transform.position);
	}

	/// <summary>
	/// The cooldown check comes first, and skillClock is set before HasSkill, so an attempt that
	/// opens the pay point also starts the cooldown.
	/// </summary>
	internal void SetSkill(bool isConsumeSkill) {
		if (skillClock > 0)
			return;
		if (AuraSkill.isSkill || Launcher.IsStage() || !IsControl || IsRefresh() || life.IsSubDead()) {
			return;
		}
		skillClock = skillDelay;
		if (!HasSkill()) {	
			UI.ShowPaypoint(1);
			return;
		}
		lastPositionBeforeSkill = transform.position;
		if (isConsumeSkill) {
			ConsumeSkill();
		}
		Vector3 pos = transform.position + Vector3.forward * 5;
		// Keeps the effect's z between the world's far edge (left-top z plus bounds z) and 15.
		pos.z = Mathf.Clamp(pos.z, Path.worldLeftTop.z + Path.worldBounds.z, 15);
		if (planeType == PLANE_RED) {
			MainScript.effects.AddMember("skill_fire", "Skill", pos);
		} else {
			MainScript.effects.AddMember("skill_lightning", "Skill", pos);
		}
	}

	private bool HasSkill() {
		return true;
	}

	private void ConsumeSkill() {
		skillNum--;
	}

	/// <summary>
	/// Raises giftNum to at least 2 and never lowers it.
	/// </summary>
	private void SupplySkill() {
		if (giftNum < 2) {
			giftNum = 2;
		}
	}

	/// <summary>
	/// The gap keeps counting down without control, and it reloads when it expires even if nothing
	/// fires, so shots stay spaced by the weapon's Delay. Each fire point's name, plus "+" for a
	/// super weapon, picks the bullet prefab; the muzzle fire uses the last point's name.
	/// </summary>
	private void Shot(Transform weaponGroupFather, bool isControl) {
		if (IsShootGap()) {
			shootGap -= Time.deltaTime;
			return;
		}
		shootGap = GetShootGap(weaponIndex);
		if (!isControl) {
			return;
		}
		Transform wGI;
		Transform wC = null;
		for (int i = 0; i < weaponGroupFather.childCount; i++) {
			wGI = weaponGroupFather.GetChild(i);
			for (int j = 0; j < wGI.childCount; j++) {
				wC = wGI.GetChild(j);
				AddBullet(wC.name + SuperWeaponKey(), bulletScale, wC.position, wC.rotation);
			}
		}
		AddFireEffect(wC.name, GetBulletScale());
	}

	/// <summary>
	/// Plays at most one shot sound per 0.03 seconds.
	/// </summary>
	private void PlayShotSound() {
		if (shotSoundOff >= 0) {
			shotSoundOff -= Time.deltaTime;
			return;
		}
		Sound.PlaySound(Sound.SHOT);
		shotSoundOff = shotSoundOffMax;
	}

	/// <summary>
	/// Same gap rules as Shot. Each bullet gets a fresh trail and an AI target: points in groups 0
	/// to 2 aim at first, later groups at last.
	/// </summary>
	private void Trail(Transform weaponGroupFather, bool isControl) {
		if (IsShootGap()) {
			shootGap -= Time.deltaTime;
			return;
		}
		shootGap = GetShootGap(weaponIndex);
		if (!isControl) {
			return;
		}
		GameObject first = null;
		GameObject last = null;
		first = MainScript.GetActiveEnemy(true);
		last = MainScript.GetActiveEnemy(false);
		Sound.PlaySound(Sound.TRAIL);
		Transform weaponGroup;
		Transform weapon = null;
		GameObject bullet;
		GameObject trail;
		for (int i = 0; i < weaponGroupFather.childCount; i++) {
			weaponGroup = weaponGroupFather.GetChild(i);
			for (int j = 0; j < weaponGroup.childCount; j++) {
				weapon = weaponGroup.GetChild(j);
				bullet = AddBullet(weapon.name + SuperWeaponKey(), bulletScale, weapon.position, weapon.rotation);
				trail = bulletMng.GetMemberPrefabs("bullet" + weapon.name + "_trail");
				AddTrail(bullet, trail);
				AI ai = bullet.GetComponent<AI>();
				ai.Init();
				ai.target = i < 3 ? first : last;
			}
		}
	}

	/// <summary>
	/// Beams persist between frames and are named by level, group and point, so each fire point
	/// reuses its own beam. A beam is built flat the first time; later frames reactivate it and
	/// refresh its hit markers. At level 0 the fire scale is 2 - 1 = 1.
	/// </summary>
	private bool Curve(Transform weaponsFather, bool isControl) {
		if (!isControl) {
			return false;
		}
		Sound.PlayLooper(Sound.LASER);
		Transform weaponGroup;
		Transform weapon = null;
		GameObject bullet;
		CurveRenderer cr;
		string wKey = weaponsFather.name;
		float bScale = GetBulletScale() - 1;
		for (int i = 0; i < weaponsFather.childCount; i++) {
			weaponGroup = weaponsFather.GetChild(i);
			for (int j = 0; j < weaponGroup.childCount; j++) {
				string wDetailKey = "L" + mainWeaponLevel + "|G" + i + "|W" + j;
				weapon = weaponGroup.GetChild(j);
				bullet = ShowBullet("bullet" + weapon.name + SuperWeaponKey() + "|" + wDetailKey, weapon.position, weapon.rotation, bulletBranch);
				if (!bullet) {
					bullet = CreateBullet(weapon.name + SuperWeaponKey(), wDetailKey, bulletScale, weapon.position, weapon.rotation, bulletBranch);
					bullet.GetComponent<Bullet>().id = weapon.name;
					cr = bullet.GetComponent<CurveRenderer>();
					float widthScale = GetBulletScale();
					if (cr) {
						cr.MoveCurve(0, 0);
						cr.MoveCurve(Bullet.POINT_MIDDLE, 0);
						cr.MoveCurve(Bullet.POINT_TAIL, 0);
						cr.ThisRenderer.SetWidth(widthScale, widthScale);
					}
				} else {
					cr = bullet.GetComponent<CurveRenderer>();
					CurveHit(cr);
				}
			}
		}
		AddFireEffect(weapon.name, GetBulletScale() - 1);
		return true;
	}

	/// <summary>
	/// Only the first group is used. Each point keeps a beam keyed by its index, and a hit marker
	/// is placed at the beam's ray hit point.
	/// </summary>
	private void Laser(Transform weaponGroups, bool isControl) {
		if (!isControl) {
			return;
		}
		Transform weaponGroup = weaponGroups.GetChild(0);
		Transform weapon = null;
		Sound.PlayLooper(Sound.LASER);
		GameObject bullet;
		Laser laser;
		string lName, lKey;
		float bScale = GetBulletScale();
		for (int i = 0; i < weaponGroup.childCount; i++) {
			weapon = weaponGroup.GetChild(i);
			lName = "bullet" + weapon.name + SuperWeaponKey();
			lKey = i + "";
			bullet = laserMng.ShowKeeper(lName + MemberManager.KEY + lKey, bulletBranch);
			if (!bullet) {
				bullet = laserMng.CreateKeeper(lName, lKey, bulletBranch);
				laser = bullet.GetComponent<Laser>();
				laser.SetScale(bScale);
			} else {
				laser = bullet.GetComponent<Laser>();
			}
			bullet.transform.position = weapon.position;
			bullet.transform.rotation = weapon.rotation;
			GameObject bulletHit = laserMng.AddKeeper("bullet" + weapon.name + "_hit", i + "", bulletBranch, laser.Rayhit.point, weapon.rotation);
		}
		AddFireEffect(weapon.name, GetBulletScale());
	}

	/// <summary>
	/// Casts 100 units forward against layer 8. On a miss the beam is 100 long and the hit marker
	/// hidden; on a hit the length comes from the bullet's mesh scale at the hit distance. Wing
	/// beams are half as wide as the player's.
	/// </summary>
	internal static void ShootLaser(bool isWing, float scale, Bullet bulletScript, GameObject hit, GameObject fire) {
		float scaleZ;
		float scaleWidth = (isWing? 1 : 2) * scale;
		if (!Physics.Raycast(bulletScript.transform.position, Vector3.forward, out rayhit, 100, 1 << 8)) {
			scaleZ = 100;
			hit.SetActiveRecursively(false);
		} else {
			float hitZ = rayhit.distance;
			scaleZ = bulletScript.GetMeshForwardScale(hitZ);
			ShowLaserHit(hit, rayhit.point);
		}
		fire.SetActiveRecursively(true);
		bulletScript.SetTextureScale(1, scaleZ);
		bulletScript.SetTextureOffset(1);
		ShowLaser(bulletScript.gameObject, scaleWidth, scaleZ);
	}

	/// <summary>
	/// Pauses the loop sound for every type, but deactivates beam objects only in the branch for
	/// the current laser-family type.
	/// </summary>
	internal void HideLaser() {
		Sound.PauseLooper();
		Transform branch;
		switch (weaponType) {
		case Plane.WT_LASER:
			branch = laserMng.GetBranch(BRANCH_LASER);
			break;
		case Plane.WT_CURVE:
			branch = laserMng.GetBranch(BRANCH_CURVE);
			break;
		case Plane.WT_CURVE_ROCK:
			branch = laserMng.GetBranch(BRANCH_CURVE_ROCK);
			break;
		default:
			return;
		}
		
		for (int i = 0; i < branch.childCount; i++) {
			var point = branch.GetChild(i);
			point.gameObject.SetActiveRecursively(false);
		}
	}

	private static void ShowLaser(GameObject bullet, float scaleW, float scaleZ) {
		// Width is 10 times scaleW and height 0, so the beam is a flat strip.
		bullet.transform.localScale = new Vector3(10 * scaleW, 0, scaleZ);
		bullet.SetActiveRecursively(true);
	}

	private static void ShowLaserHit(GameObject bulletHit, Vector3 position) {
		// Lifted 0.2 units above the hit point.
		bulletHit.transform.position = position + Vector3.up * 0.2f ;
		bulletHit.SetActiveRecursively(true);
	}

	private bool IsShootGap() {
		return shootGap > 0;
	}

	/// <summary>
	/// The spawn's scale combines the prefab's localScale with bulletScale through
	/// GMath.MultVector3, and an AI spawn takes the prefab's aiObjs.
	/// </summary>
	public GameObject AddBullet(string bulletName, Vector3 bulletScale, Vector3 position, Quaternion rotation) {
		tempSouce = bulletMng.GetMemberPrefabs("bullet" + bulletName);
		tempBullet = bulletMng.AddMember(tempSouce, "bullet" + bulletName, "Bullet" + bulletName, position, rotation);
		tempBullet.transform.localScale = GMath.MultVector3(tempSouce.transform.localScale, bulletScale);
		AI ai = tempBullet.GetComponent<AI>();
		if (ai) {
			ai.aiObjs = tempSouce.GetComponent<AI>().aiObjs;
		}
		return tempBullet;
	}

	/// <summary>
	/// Same as AddBullet, with the bullet's attack set from the wing attack.
	/// </summary>
	public GameObject AddWingBullet(string bulletName, Vector3 bulletScale, Vector3 position, Quaternion rotation) {
		tempBullet = AddBullet(bulletName, bulletScale, position, rotation);
		Bullet bs = tempBullet.GetComponent<Bullet>();
		bs.SetAtk(GetWingAttack());
		return tempBullet;
	}

	public GameObject CreateBullet(string bulletName, Vector3 bulletScale, Vector3 position, Quaternion rotation, Transform branch) {
		tempSouce = bulletMng.GetMemberPrefabs("bullet" + bulletName);
		tempBullet = bulletMng.AddMember(tempSouce, "bullet" + bulletName, branch, position, rotation);
		tempBullet.transform.localScale = GMath.MultVector3(tempSouce.transform.localScale, bulletScale);
		return tempBullet;
	}

	/// <summary>
	/// Renames the spawn to "&lt;prefab name&gt;|&lt;key&gt;" so ShowBullet can find it by that
	/// exact name on later frames.
	/// </summary>
	public GameObject CreateBullet(string bulletName, string key, Vector3 bulletScale, Vector3 position, Quaternion rotation, Transform branch) {
		tempSouce = bulletMng.GetMemberPrefabs("bullet" + bulletName);
		tempBullet = bulletMng.AddMember(tempSouce, "bullet" + bulletName, branch, position, rotation);
		tempBullet.transform.localScale = GMath.MultVector3(tempSouce.transform.localScale, bulletScale);
		tempBullet.name = tempSouce.name + "|" + key;;
		return tempBullet;
	}

	/// <summary>
	/// Reactivates the first child whose name matches exactly; returns null when none does, and the
	/// caller then creates the bullet.
	/// </summary>
	public GameObject ShowBullet(string bulletName, Vector3 position, Quaternion rotation, Transform branch) {
		foreach (Transform bullet in branch) {
			if (!bullet.name.Equals(bulletName)) {
				continue;
			}
			bullet.gameObject.SetActiveRecursively(true);
			return bullet.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Compares only the part of the clone name before its first '|'.
	/// </summary>
	private bool IsSame(string source, string clone) {
		string[] strs = clone.Split('|');
		return strs[0] == source;
	}

	/// <summary>
	/// Laser at main level 2 gives 1.4; curve types at level 2 give 2.6; types not listed give 1.
	/// </summary>
	private float GetBulletScale() {
		switch (weaponType) {
		case Plane.WT_SUPER:
			return 1.3f;
		case Plane.WT_LASER:
			return 1f + 0.2f * mainWeaponLevel;
		case Plane.WT_CURVE:
		case Plane.WT_CURVE_ROCK:
			return 2f + 0.3f * mainWeaponLevel;
		}
		return 1;
	}

	/// <summary>
	/// Runs the delayed branch cleanup as a coroutine on the given script; nothing happens without
	/// a script or manager.
	/// </summary>
	public static void DestoryBullets(MonoBehaviour script, bool destoryAll) {
		if (script && bulletMng != null) {
			script.StartCoroutine(bulletMng.WaitAndDestoryBranchs(3, destoryAll));
		}
	}

	/// <summary>
	/// Removes child objects tagged Trail first, so a reused bullet never carries two trails.
	/// </summary>
	public void AddTrail(GameObject bullet, GameObject trail) {
		Transform trailOld;
		for (int i = 0; i < bullet.transform.childCount; i++) {
			trailOld = bullet.transform.GetChild(i);
			if (trailOld.tag == "Trail") {
				DestroyObject(trailOld.gameObject);
			}
		}
		GameObject result = Instantiate(trail, bullet.transform.position, bullet.transform.rotation) as GameObject;
		result.transform.parent = bullet.transform;
	}

	/// <summary>
	/// Compares weaponLevel plus the plane's upgrade against Scene.SW_LEVEL; SuperWeaponKey turns
	/// the result into a "+" on prefab names.
	/// </summary>
	private bool IsSuperWeapon() {
		var level = weaponLevel + plane.Upgrade;
		return level >= Scene.SW_LEVEL;
	}

	private string SuperWeaponKey() {
		return IsSuperWeapon() ? "+" : string.Empty;
	}

	/// <summary>
	/// Integer division by 3: levels 0-1 give 0, 2-4 give 1, 5-7 give 2.
	/// </summary>
	private int GetMainWeaponLevel(int level) {
		return (level + 1) / WP_LEVEL_MAX;
	}

	/// <summary>
	/// Levels 0 gives 0, 1-3 give 1, 4-6 give 2.
	/// </summary>
	private int GetAssistWeaponLevel(int level) {
		return (level + 2) / WS_LEVEL_MAX;
	}

	/// <summary>
	/// Money is taken only when plane.UpgradePlane succeeds; then levels are recomputed and the
	/// weapon rebuilt.
	/// </summary>
	public void UpgradePlane() {
		Debug.Log("UpgradePlane time = " + Time.time);
		if (plane.UpgradePlane()) {
			MainScript.money -= plane.UpgradePrice;
			UpdateWeaponLevel();
			UpdateWeapon(true);
		}
	}

	/// <summary>
	/// The level is clamped to 0..2 and the upgrade effects play only when it goes up. The plane's
	/// upgrade is then added: weapon level 1 plus upgrade 3 gives 4, so main level 1 and assist
	/// level 2.
	/// </summary>
	public void WeaponLevelUp(int level) {
		level = Mathf.Clamp(level, 0, WP_LEVEL_MAX - 1);
		if (MainScript.me && level > weaponLevel) {
			MainScript.effects.AddMember(Effect.UPER, transform, transform.position, transform.rotation);
			MainScript.effects.AddMember(Effect.UPER_TRAIL, transform, transform.position, transform.rotation);
		}
		weaponLevel = level;
		level += plane.Upgrade;
		int mainLevel = GetMainWeaponLevel(level);
		int assistLevel = GetAssistWeaponLevel(level);
		AssistWeaponLevelUp(assistLevel);
		mainWeaponLevel = Mathf.Clamp(mainLevel, 0, WP_LEVEL_MAX - 1);
		UpdateWeapon(false);
		// At a combined level of 0 the assist weapon is rebuilt again, after UpdateWeapon.
		if (level == 0) {
			AssistWeaponLevelUp(assistLevel);
		}
	}

	/// <summary>
	/// Stores the level clamped to 0..2, then rebuilds the assist weapon.
	/// </summary>
	private void AssistWeaponLevelUp(int level) {
		assistWeaponLevel = Mathf.Clamp(level, 0, WS_LEVEL_MAX - 1);
		UpdateAssistWeapon(level);
	}

	/// <summary>
	/// Replaces the assist weapon with "Prefabs/AssistWeapon/&lt;family&gt;&lt;level&gt;", where
	/// the family comes from the plane type. Unknown plane types or a missing prefab leave no new
	/// weapon. It is parented under the body so it moves with the plane.
	/// </summary>
	private void UpdateAssistWeapon(int level) {
		if (assistWeapon) {
			Destroy(assistWeapon);
		}
		string wpfKey;
		switch (planeType) {
		case 0:
			wpfKey = "Shot";
			break;
		case 1:
			wpfKey = "Missile";
			break;
		case 2:
			wpfKey = "Wheel";
			break;
		default:
			return;
		}
		GameObject prefabAW = Resources.Load("Prefabs/AssistWeapon/" + wpfKey + level) as GameObject;
		if (!prefabAW) {
			return;
		}
		assistWeapon = Instantiate(prefabAW, transform.position, Quaternion.identity) as GameObject;
		assistWeapon.transform.parent = body.transform;
		awAIs = assistWeapon.GetComponentsInChildren<AI>();
	}

	internal int GetWeaponLevel() {
		return mainWeaponLevel;
	}

	private bool IsLaser(int weaponType) {
		return weaponType == Plane.WT_LASER || weaponType == Plane.WT_CURVE || weaponType == Plane.WT_CURVE_ROCK;
	}

	/// <summary>
	/// Static, so it reloads the wing group when the cached one has another name. With Atk 10, Hp
	/// 100, 4 wing points and skill attack 50: body 10*10+100 = 200, wings 10*4/2 + 50*10/100 = 25,
	/// total 225.
	/// </summary>
	internal static float GetPower(int planeType, int wingType) {
		if (!wingTransform || wingTransform.name != "Wing_" + wingType) {
			wingTransform = WingsPositioner.GetMember("Wing_" + wingType);
		}
		var plane = Plane.GetInstance(planeType);
		float bodyPower = plane.Atk * 10 + plane.Hp;
		float wingPower = plane.Atk * wingTransform.childCount/2 + WingPlane.SkillAttacks[wingType] * plane.Atk / 100;
		return bodyPower + wingPower;
	}

	/// <summary>
	/// Splits the weapon's share over all fire points: ratio 1.2, Atk 10 and 6 points give 2 per
	/// bullet, doubled while the shield skill is on.
	/// </summary>
	internal float GetAtk() {
		return planeWeapon.AtkRatio * plane.Atk / weaponCount * (SkillShield.IsEnable ? 2 : 1);
	}

	internal float GetAtk(string bulletName) {
		return GetAtk();
	}

	internal float GetAtk(float ratio) {
		return plane.Atk * ratio * (SkillShield.IsEnable ? 2 : 1);
	}

	/// <summary>
	/// Only the straight laser has a hit spacing (0.2); other types return 0.
	/// </summary>
	internal float GetAtkSpace() {
		switch (weaponType) {
		case Plane.WT_LASER:
			return 0.2f;
		}
		return 0;
	}

	internal static bool IsPlayerBullet(string tag) {
		return tag == "PlayerBullet" || tag == "PlayerLaser";
	}

	/// <summary>
	/// An enemy bullet deals its own atk; touching an airborne enemy, boss or boss chain deals 100.
	/// Ground enemies are ignored.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.tag == "EnemyBullet") {
			float atk = other.gameObject.GetComponent<Bullet>().atk;
			Hurt(atk);
		}
		if (other.tag == "Enemy" || Enemy.IsBoss(other.tag) || Enemy.IsBossChain(other.tag)) {
			triggerEnemy = other.gameObject.GetComponent<Enemy>();
			if (triggerEnemy && triggerEnemy.isGround) {
				return;
			}
			Hurt(100);
		}
	}

	/// <summary>
	/// Contact that continues deals 1000 on each physics step, but Hurt ignores it during
	/// invulnerability.
	/// </summary>
	void OnTriggerStay(Collider other) {
		if (other.tag == "Enemy" || Enemy.IsBoss(other.tag) || Enemy.IsBossChain(other.tag)) {
			triggerEnemy = other.gameObject.GetComponent<Enemy>();
			if (triggerEnemy && triggerEnemy.isGround) {
				return;
			}
			Hurt(1000);
		}
	}

	/// <summary>
	/// During the first teaching the damage is zeroed but the hit still goes through. Hits are
	/// ignored while invulnerable, staging, using a skill or refreshing, and the hurt UI is shown
	/// only if the current phase survives.
	/// </summary>
	public void Hurt(float atk) {
		if (Teach.IsFirstTeaching()) {
			atk = 0;
		}
		if (hurtTime > 0 || IsStage() || Skill.IsSkill() || IsRefresh()) {
			return;
		}
		ChangeHp(-atk);
		if (life.IsSubDead()) {
			return;
		}
		UI.me.InitPlayerHurt();
	}

	/// <summary>
	/// A negative hp means death is already in progress. Otherwise the plane drops a phase with a 2
	/// second refresh and its beams are hidden; when no lower phase exists it dies.
	/// </summary>
	private void ChangeHp(float num) {
		if (life.ChangeHp(num)) {
			if (life.hp < 0) {
				return;
			}
			if (life.CanChangePhase(-1)) {
				ChangePhase(-1, 2f);
				if (IsLaser(weaponType)) {
					HideLaser();
				}
			} else {
				SetDead();
			}
		}
	}

	/// <summary>
	/// Raises the phase by one, through the same 2 second refresh as a lost phase.
	/// </summary>
	public void Bring() {
		ChangePhase(1, 2f);
	}

	/// <summary>
	/// Applies the phase change with 5 seconds of invulnerability, clears enemy bullets and tops up
	/// the gift count.
	/// </summary>
	private void ChangePhase(int changeValue) {
		hurtTime = hurtTimeMax;
		life.ChangePhase(changeValue);
		Enemy.HideBullet();
		SupplySkill();
	}

	private static bool IsRefresh() {
		return !float.IsNaN(refreshTime) && refreshTime > 0;
	}

	/// <summary>
	/// The change is deferred: the value and timer are stored, the plane is hidden at the start of
	/// the death path, and UpdateRefresh applies the change when the timer runs out.
	/// </summary>
	private void ChangePhase(int changeValue, float refreshTime) {
		phaseChangeValue = changeValue;
		Player.refreshTime = refreshTime;
		SetRefresh();
		MainScript.ranks[MainScript.gameRank].IsDamage = true;
	}

	internal void Upgrade(int weaponIndex) {
		// Switches only to a different weapon; index 7 is not switched to when it was also the
		// previous weapon. The weapon level always goes up by one.
		if (weaponIndex != this.weaponIndex && (weaponIndex != 7 || lastWeaponIndex != weaponIndex)) {
			ChangeWeapon(weaponIndex);
		}
		WeaponLevelUp(weaponLevel + 1);
	}

	/// <summary>
	/// Returns true while the countdown runs and on the step it expires, which shows the buy-life
	/// tip once; after that it returns false.
	/// </summary>
	private bool UpdateDead() {
		if (float.IsNaN(deathClock)) {
			return false;
		}
		if (deathClock > 0f) {
			deathClock -= Time.deltaTime;
			return true;
		}
		deathClock = float.NaN;
		
		UI.ShowTip(UI.TIP_BUYLIFE);
		return true;
	}

	/// <summary>
	/// Ignored once the body is hidden; the countdown starts only if it is not already running.
	/// </summary>
	public void SetDead() {
		if (!body.active) {
			return;
		}
		if (float.IsNaN(deathClock)) {
			deathClock = deathTime;
		}
		life.hp = -1f;
		Sound.PlaySound(Sound.BOMB);
		MainScript.effects.AddMember("playerbomb", transform.position, transform.rotation);
		MainScript.effects.AddMember("hurt", "Hurt", transform.position);
		Disable(false, false, true);
		HideFireEffect();
		if (IsLaser(weaponType)) {
			HideLaser();
		}
	}

	/// <summary>
	/// Moves the plane to the start of the death path and hides body and wings, but keeps the
	/// object active so FixedUpdate keeps counting refreshTime.
	/// </summary>
	private void SetRefresh() {
		Sound.PlaySound(Sound.BOMB);
		transform.position = deathStagePath[0];
		Disable(false, false, true);
	}

	public bool IsLife() {
		return life.hp > 0;
	}

	/// <summary>
	/// Deactivating the player's own object stops its FixedUpdate until something reactivates it.
	/// </summary>
	internal void Disable(bool showWings, bool showBody, bool showObject) {
		if (wingPlanes != null) {
			foreach (WingPlane wp in wingPlanes) {
				if (!wp) {
					continue;
				}
				if (showWings) {
					wp.Show();
				} else {
					wp.Hide();
				}
			}
		}
		body.SetActiveRecursively(showBody);
		gameObject.active = showObject;
	}

	/// <summary>
	/// Free clears Instance first, so later uses of Instance look the player up again.
	/// </summary>
	internal void Restart() {
		Free();
		InitLife();
		Disable(true, true, true);
		HideLaser();
		InitWeapon();
		ChangeWeapon(0);
		IsControl = false;
		giftNum = defGiftNum;
	}

	internal void Free() {
		canControl = true;
		Instance = null;
		refreshTime = float.NaN;
		isStage = false;
		offSetScreen = Vector2.zero;
		IsControl = false;
	}

	public bool IsStage() {
		return isStage || Launcher.IsStage();
	}

	private void ComeStageEnd() {
		isStage = false;
		Disable(true, true, true);
	}

	/// <summary>
	/// Starts a three-step entrance that PlaneStage drives through iTween's oncomplete callback.
	/// </summary>
	public void ComeInStage() {
		isStage = true;
		IsControl = false;
		stagePhase = 0;
		PlaneStage();
	}
	public void PlaneStage() {
		// Step 0 flies from the current position along comeStagePath for 2 seconds, spins the body
		// three turns after 1 second, and attaches a trail. Step 1 flies on to (0,20,-5). Step 2
		// removes the trail and ends staging.
		switch (stagePhase) {
		case 0:
			comeStagePath[0] = transform.position;
			iTween.MoveTo(gameObject, iTween.Hash(new object[] { "path", comeStagePath, "easetype", iTween.EaseType.easeInOutQuad, "time", 2f, "oncomplete", "PlaneStage" }));
			iTween.RotateTo(body.gameObject, iTween.Hash(new object[] { "rotation", Vector3.forward * 360 * 3, "delay", 1f, "easetype", iTween.EaseType.linear, "time", 1f }));
			bodyTrail = MainScript.effects.AddMember("aways_trail", "Aways_trail", body.transform.position);
			bodyTrail.transform.parent = body.transform;
			break;
		case 1:
			comeStagePath2[0] = transform.position;
			iTween.MoveTo(gameObject, iTween.Hash(new object[] { "path", comeStagePath2, "easetype", iTween.EaseType.linear, "time", 2f, "oncomplete", "PlaneStage" }));
			break;
		case 2:
			Destroy(bodyTrail);
			isStage = false;
			break;
		}
		stagePhase++;
	}

	/// <summary>
	/// Jumps to the path's start and flies it for 2 seconds with the body shown and wings hidden;
	/// ComeStageEnd then shows everything and ends staging.
	/// </summary>
	private void DeathInStage(Vector3[] path) {
		isStage = true;
		IsControl = false;
		transform.position = path[0];
		iTween.MoveTo(gameObject, iTween.Hash(new object[] { "path", path, "easetype", iTween.EaseType.easeInOutQuad, "time", 2f, "oncomplete", "ComeStageEnd" }));
		AddReliveEffect();
		Disable(false, true, true);
	}

	/// <summary>
	/// The flash effect is added when the relive effect is destroyed.
	/// </summary>
	internal void AddReliveEffect() {
		var effecter = MainScript.effects.AddMember("relive", transform, transform.position).GetComponent<Effecter>();
		effecter.destroyHandler += AddReliveFlashEffect;
	}

	private void AddReliveFlashEffect() {
		MainScript.effects.AddMember("relive_flash", transform, transform.position + Vector3.up * 0.15f);
	}

	/// <summary>
	/// Ignored while another stage flight runs; after the 3 second exit, LeaveStageEnd picks
	/// statistics in challenge mode and treasure otherwise.
	/// </summary>
	internal void LeaveStage() {
		if (isStage) {
			return;
		}
		isStage = true;
		IsControl = false;
		iTween.MoveTo(gameObject, iTween.Hash(new object[] { "path", leaveStagePath, "easetype", iTween.EaseType.easeInQuad, "time", 3f, "oncomplete", "LeaveStageEnd" }));
	}

	/// <summary>
	/// Unlike the stage flights, this neither sets isStage nor drops control.
	/// </summary>
	public void MoveToMiddle() {
		Vector3[] axis = new Vector3[] { transform.position, new Vector3(0, 20, -10) };
		iTween.MoveTo(gameObject, iTween.Hash(new object[] { "path", axis, "easetype", iTween.EaseType.easeInOutQuad, "time", 3f }));
	}

	private void LeaveStageEnd() {
		isStage = false;
		if (Game.IsChallengeMode) {
			Scene.SetNextState(Scene.ST_STATISTICS);
		} else {
			Scene.SetNextState(Scene.ST_TREASURE);
		}
	}

	public static byte state;
	public static byte nextState;

	private void SetState(byte state) {
		if (Player.state == state) {
			return;
		}
		Player.state = state;
		FlyMottion();
	}

	/// <summary>
	/// Turning applies on the next step, while returning to level waits 0.2 seconds. A request that
	/// matches the current or already queued state changes nothing.
	/// </summary>
	private void SetNextState(byte state) {
		if (Player.state == state || nextState == state) {
			return;
		}
		if (state == ST_STOP) {
			nextStateTime = 0.2f;
		} else {
			nextStateTime = 0;
		}
		nextState = state;
	}

	/// <summary>
	/// Applies the queued state once the delay has run out; SetState re-aims the roll only when the
	/// state actually changes.
	/// </summary>
	private void UpdateState() {
		if (nextStateTime > 0) {
			nextStateTime -= Time.deltaTime;
			return;
		}
		SetState(nextState);
	}

	private void FlyMottion() {
		switch (state) {
		case ST_LEFT:
			// Rolls 15 degrees about the forward axis, positive for left and negative for right.
			targetQuaternion = Quaternion.AngleAxis(15, Vector3.forward);
			break;
		case ST_RIGHT:
			targetQuaternion = Quaternion.AngleAxis(-15, Vector3.forward);
			break;
		default:
			targetQuaternion = Quaternion.identity;
			break;
		}
	}

	/// <summary>
	/// Active beams bend in alternating directions: index%2-1 is 0 for odd counts, and Unity's
	/// Mathf.Sign(0) is 1, while even counts give -1. The middle key moves toward the bend at 2*dt,
	/// the tail toward twice the bend at 1.2*dt.
	/// </summary>
	private void RockCurveMottion(float rockValue) {
		float t = Time.deltaTime * 2;
		int index = 0;
		CurveRenderer cr;
		for (int i = 0; i < bulletBranch.childCount; i++) {
			cr = bulletBranch.GetChild(i).GetComponent<CurveRenderer>();
			if (!cr || !cr.gameObject.active) {
				continue;
			}
			index++;
			float f = rockValue;
			float move = f * Mathf.Sign(index % 2 - 1);
			float mpt = Mathf.MoveTowards(cr.curve.keys[Bullet.POINT_MIDDLE].value, move, t);
			cr.MoveCurve(Bullet.POINT_MIDDLE, mpt);
			float hpt = Mathf.MoveTowards(cr.curve.keys[Bullet.POINT_TAIL].value, 2 * move, t * 0.6f);
			cr.MoveCurve(Bullet.POINT_TAIL, hpt);
			cr.curve.SmoothTangents(Bullet.POINT_MIDDLE, 10);
		}
	}

	/// <summary>
	/// With rockOff 1 and rockScale 0.5, f swings between -0.25 and 0.25. The tiny offset keeps the
	/// target off exact zero, and the tail follows at half the middle's bend.
	/// </summary>
	private void AutoRockCurveMottion(float rockOff, float rockScale) {
		float t = Time.deltaTime;
		float f = (Mathf.PingPong(Time.time, rockOff) - rockOff / 2) * rockScale;
		int index = 0;
		CurveRenderer cr;
		for (int i = 0; i < bulletBranch.childCount; i++) {
			cr = bulletBranch.GetChild(i).GetComponent<CurveRenderer>();
			if (!cr || !cr.gameObject.active) {
			    continue;
			}
			index++;
			float move = f * Mathf.Sign(index % 2 - 1) + 0.0001f;
			float mpt = Mathf.MoveTowards(cr.curve.keys[Bullet.POINT_MIDDLE].value, move, t);
			cr.MoveCurve(Bullet.POINT_MIDDLE, mpt);
			float hpt = Mathf.MoveTowards(cr.curve.keys[Bullet.POINT_TAIL].value, move * 0.5f, t);
			cr.MoveCurve(Bullet.POINT_TAIL, hpt);
		}
	}

	/// <summary>
	/// Hides the beam's previous hit markers, then places one marker per current hit point at the
	/// hit prefab's scale.
	/// </summary>
	private void CurveHit(CurveRenderer curveRenderer) {
		if (!curveRenderer) {
			return;
		}
		MemberManager.HideBranch(curveRenderer.transform);
		RaycastHit rh;
		string hName = "bullet" + curveRenderer.GetComponent<Bullet>().id;
		GameObject originPrefabsHit = laserMng.GetMemberPrefabs(hName + "_hit");
		GameObject showHit;
		for (int l = 0; l < curveRenderer.Hits.Count; l++) {
			rh = curveRenderer.Hits[l];
			showHit = laserMng.AddKeeper(hName + "_hit", l + "", curveRenderer.transform, rh.point);
			showHit.transform.localScale = originPrefabsHit.transform.localScale;
		}
	}
}
