// The start's prefabs: what the game loads through Resources.Load, each with the project's own
// components and the children that the code looks up. Art is left blank.
//
// World: the sky plane is y = 20 (x -10..10, z -18..22), the ground is y = 0; planes fly towards +z
// and enemies come down towards -z. Layer 8 ("BulletLayer") holds what player lasers and beams hit:
// enemies and their limbs. Bullets have no Rigidbody, so they meet only what has one (the player,
// enemies) and never each other. The player's side is solid (player, its shots, its shield) and
// the enemies' side is trigger, so the player's shots never meet the player or its shield.
using System;
using UnityEngine;

public static class Prefabs
{
	public const int EnemyLayer = 8;
	public const int EnemyMask = 1 << EnemyLayer;

	// Plane weapon ids (Plane.pws rows): 3 a plane, 0..8. Their kind (Plane.WT_*) comes from the
	// data pack, loaded before a bullet is first built; these (the first plane's) stand in before.
	public const int PlaneWeapons = 9;
	private static readonly int[] weaponTypes = { Plane.WT_SHOT, Plane.WT_LASER, Plane.WT_TRAIL };

	// AIObject rows of the data pack the prefabs run: 2 straight ahead fast, 3 speeding up, 7 to the
	// player (coins fly to it), 8 fast ahead turning towards the target the shooter gave (trail shots
	// home on the enemies the player picks). Enemy bullet <n> (weapon row n shoots bullet n) runs
	// enemyBulletAI[n]: straight, speeding up, aimed at the player (4), spinning (6).
	public const int AI_SHOT = 2;
	public const int AI_FAST = 3;
	public const int AI_TO_TARGET = 7;
	public const int AI_HOMING = 8;
	private static readonly int[] enemyBulletAI = { 1, 0, 1, 3, 4, 6, 4, 2, 1, 0 };

	// Weapon rows of the data pack for the player's helpers: single shots (3), pairs (4), a stream (5),
	// a spread of 3 (1), a fan of 7 (9). Enemies use row type % 10.
	private static readonly int[] wingWeapons = { 3, 4, 5, 1, 9 };

	// Wing and assist guns shoot these player bullets (bullet13 straight, bullet14 speeding up).
	public const int WING_BULLET = 13;
	public const int WING_FAST = 14;

	public static void Register ()
	{
		EngineHost.SetLayerName (EnemyLayer, "BulletLayer");

		Resources.RegisterArt ("Prefabs/UI/", typeof(Texture2D));
		Resources.RegisterArt ("Prefabs/Teach/", typeof(Texture2D));
		Resources.RegisterArt ("Prefabs/Map/", typeof(Texture2D));
		Resources.RegisterArt ("Prefabs/GUITexture/", typeof(Texture2D));
		Resources.RegisterArt ("Prefabs/Skin/", typeof(GUISkin));
		Resources.RegisterArt ("Prefabs/Sound/", typeof(AudioClip));

		Resources.Register ("Prefabs/Player/Player", BuildPlayer);
		for (int i = 0; i < Plane.MAX; i++) {
			Resources.Register ("Prefabs/Player/" + i, BuildBody);
		}
		for (int i = 0; i < WingPlane.TYPES; i++) {
			Register ("Prefabs/WingPlane/" + i, BuildWing, i);
		}
		foreach (string kind in new string[] { "Shot", "Missile", "Wheel" }) {
			for (int level = 1; level < Player.WS_LEVEL_MAX + 1; level++) {
				RegisterAssist (kind, level);
			}
		}
		RegisterEnemies ();
		RegisterBullets ();
		RegisterEffects ();

		Resources.Register ("Prefabs/Item/capsule", BuildCapsule);
		Resources.Register ("Prefabs/Item/money", BuildMoney);
		Resources.Register ("Prefabs/Item/upgrader", BuildUpgrader);
		for (int i = 0; i < 8; i++) {
			Resources.Register ("Prefabs/Map/" + i, BuildMap);
		}
		Resources.Register ("Prefabs/Sound/Audio", BuildAudio);
		Resources.Register ("Prefabs/UI/Choose/Plane Groups", () => BuildGroup (Plane.MAX, "Plane"));
		Resources.Register ("Prefabs/UI/Choose/Boss Groups", () => BuildGroup (7, "Boss"));
		Resources.Register ("Prefabs/UI/Tip/EvementCurve", BuildEvementCurve);
	}

	private static void Register (string path, Func<int, GameObject> build, int id)
	{
		Resources.Register (path, () => build (id));
	}

	#region helpers
	private static GameObject Make (string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject (name);
		if (parent) {
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		// As an authored prefab's child: its place and turn are kept under a turned root.
		go.transform.localRotation = Quaternion.identity;
		go.transform.localPosition = localPosition;
		return go;
	}

	private static BoxCollider Box (GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	private static void Kinematic (GameObject go)
	{
		Rigidbody body = go.AddComponent<Rigidbody> ();
		body.isKinematic = true;
		body.useGravity = false;
	}

	private static void Shape (GameObject go, Vector3 size)
	{
		go.AddComponent<MeshFilter> ().mesh = new Mesh { bounds = new Bounds (Vector3.zero, size) };
		go.AddComponent<MeshRenderer> ();
	}

	private static int[] Fill (int value, int count)
	{
		int[] values = new int[count];
		for (int i = 0; i < count; i++) {
			values [i] = value;
		}
		return values;
	}

	private static AnimationCurve Rise ()
	{
		return new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 1));
	}

	private static AI Brain (GameObject go, params int[] aiObjs)
	{
		AI ai = go.AddComponent<AI> ();
		ai.aiObjs = aiObjs;
		return ai;
	}

	// A gun: the weapon row gives the pattern; friends shoot player bullets given here (one a
	// bullet of a volley, so any fill style finds one), enemies the row's enemy bullets.
	private static Weapon Gun (GameObject go, int weaponId, int friendBullet)
	{
		Weapon weapon = go.AddComponent<Weapon> ();
		weapon.weaponId = weaponId;
		weapon.isFriend = friendBullet >= 0;
		weapon.bulletTypesFromUnity = weapon.isFriend ? Fill (friendBullet, 16) : new int[0];
		return weapon;
	}
	#endregion

	#region player, wings, assist weapons
	// Weapons positioner: "Id_<weapon>|Lev_<main level>" -> groups -> gun points named after the
	// weapon id, whose bullets are "bullet<id>". Level n has n + 1 groups: the first a gun in the
	// middle (lasers use only it), the others a pair spreading outwards.
	private static GameObject BuildPlayer ()
	{
		GameObject go = new GameObject ();
		go.tag = "Player";
		Box (go, new Vector3 (1.2f, 2, 1.2f), false);
		Kinematic (go);
		Player player = go.AddComponent<Player> ();
		GameObject weapons = Make ("Weapons", go, Vector3.zero);
		for (int id = 0; id < PlaneWeapons; id++) {
			for (int level = 0; level < Player.WP_LEVEL_MAX; level++) {
				GameObject key = Make ("Id_" + id + "|Lev_" + level, weapons, Vector3.zero);
				for (int g = 0; g <= level; g++) {
					GameObject group = Make ("Group_" + g, key, Vector3.zero);
					for (int side = g == 0 ? 0 : -1; side <= (g == 0 ? 0 : 1); side += 2) {
						GameObject point = Make (id + "", group, new Vector3 (side * 0.7f * g, 0, 1 - 0.4f * g));
						point.transform.localRotation = Quaternion.AngleAxis (side * 4 * g, Vector3.up);
					}
				}
			}
		}
		player.weaponsPositioner = weapons.AddComponent<MemberPositioner> ();
		return go;
	}

	private static GameObject BuildBody ()
	{
		GameObject go = new GameObject ();
		Shape (go, new Vector3 (2, 0.5f, 2));
		return go;
	}

	private static GameObject BuildWing (int id)
	{
		GameObject go = new GameObject ();
		Shape (go, new Vector3 (1, 0.3f, 1));
		go.AddComponent<WingPlane> ().skillDelay = 10;
		Gun (go, wingWeapons [id], WING_BULLET);
		return go;
	}

	// Prefabs/AssistWeapon/<Shot|Missile|Wheel><level>: level pairs of pods on the plane's body,
	// each aimed (AI target) and shooting with the player.
	private static void RegisterAssist (string kind, int level)
	{
		Resources.Register ("Prefabs/AssistWeapon/" + kind + level, delegate {
			GameObject go = new GameObject ();
			for (int i = 0; i < level * 2; i++) {
				GameObject pod = Make ("Pod" + i, go, new Vector3 ((i % 2 == 0 ? -1 : 1) * (1.5f + i / 2), 0, -0.5f));
				Brain (pod);
				Gun (pod, wingWeapons [level], kind == "Missile" ? WING_FAST : WING_BULLET);
			}
			return go;
		});
	}
	#endregion

	#region enemies
	// Prefabs/Enemy/<type> for every type in Data.rankData, its life row the data pack's row <type>.
	// "Enemy" (0..9, 40..59): one life phase, a box of its own. "Elite" (10..29), "Boss" (30..39,
	// 600) and "BossChain" (60..69, the challenge's chain) go through their life phases a limb each:
	// limb i is on in phase i and its gun "Weapon|<i>|<i + 1>" fires then. A boss's first limb is a
	// link of a chain (EnemyChain): when it dies, the next enemy, an escort, comes out where it was.
	public const int BOSS_ESCORT = 40;

	private static void RegisterEnemies ()
	{
		foreach (int[,] rank in Data.rankData) {
			for (int i = 0; i < rank.GetLength (0); i++) {
				Register ("Prefabs/Enemy/" + rank [i, Data.RD_TYPE], BuildEnemy, rank [i, Data.RD_TYPE]);
				for (int phase = 1; phase < 3; phase++) {
					RegisterEffect (rank [i, Data.RD_TYPE] + "_Fire_" + phase, 0);
				}
			}
		}
	}

	private static string EnemyTag (int type)
	{
		if (type >= 30 && type < 40 || type == 600) {
			return "Boss";
		}
		if (type >= 60 && type < 70) {
			return "BossChain";
		}
		return type >= 10 && type < 30 ? "Elite" : "Enemy";
	}

	// The hp phases of the data pack's life row <type>.
	private static int Phases (int type)
	{
		if (type >= 10 && type < 30) {
			return 2;
		}
		return type >= 30 && type < 40 || type == 60 || type == 600 ? 3 : 1;
	}

	private static GameObject BuildEnemy (int type)
	{
		GameObject go = new GameObject ();
		go.tag = EnemyTag (type);
		go.layer = EnemyLayer;
		go.transform.rotation = Enemy.stopQua;
		Kinematic (go);
		go.AddComponent<Enemy> ().lifeId = type;
		if (Enemy.IsWeak (go.tag)) {
			Shape (go, new Vector3 (3, 1, 3));
			Box (go, new Vector3 (3, 2, 3), true);
			Gun (Make ("Weapon", go, new Vector3 (0, 0, 1)), type % 10, -1);
			return go;
		}
		if (type == 15) {
			Box (go, new Vector3 (6, 2, 3), true);	// type 15 turns its own collider on and off
		}
		int limbs = Phases (type);
		float size = Enemy.IsElite (go.tag) ? 3 : 4;
		for (int i = 0; i < limbs; i++) {
			GameObject part = Make ("Limb" + i, go, new Vector3 ((i - (limbs - 1) / 2f) * size, 0, 0));
			part.tag = go.tag;
			Shape (part, new Vector3 (size, 1, size));
			Box (part, new Vector3 (size, 2, size), true);
			Limb limb = part.AddComponent<Limb> ();
			limb.lifeId = type;
			limb.activePhase = i;
			limb.limitTime = 30;
			if (i == 0 && Enemy.IsBoss (go.tag)) {
				part.AddComponent<EnemyChain> ().nextEnemyName = BOSS_ESCORT + "";
			}
			// The gun just past the limb's front: a limb takes any bullet's hit, its own too.
			string phases = "|" + i + (i + 1 < limbs ? "|" + (i + 1) : "");
			Gun (Make ("Weapon" + phases, part, new Vector3 (0, 0, size / 2 + 0.5f)), (type + i) % 10, -1);
		}
		return go;
	}
	#endregion

	#region bullets
	private static void RegisterBullets ()
	{
		string path = "Prefabs/Bullet/Player/bullet";
		for (int id = 0; id < PlaneWeapons; id++) {
			Register (path + id, BuildPlaneBullet, id);
			Register (path + id + "+", BuildPlaneBullet, id);
			RegisterPlain (path + id + "_fire");
			RegisterPlain (path + id + "_trail");
			RegisterPlain (path + id + "_hit");
		}
		Register (path + WING_BULLET, BuildPlayerBullet, Plane.WT_SHOT);
		Register (path + WING_FAST, BuildPlayerBullet, Plane.WT_SUPER);
		Register (path + "_skill", BuildPlayerBullet, Plane.WT_SHOT);
		RegisterPlain (path + "_skill_trail");
		Register (path + "40", BuildPlayerBullet, Plane.WT_LASER);
		Register (path + "40+", BuildPlayerBullet, Plane.WT_LASER);
		RegisterPlain (path + "40+_fire");
		for (int i = 0; i < enemyBulletAI.Length; i++) {
			Register ("Prefabs/Bullet/Enemy/" + i, BuildEnemyBullet, enemyBulletAI [i]);
		}
	}

	private static void RegisterPlain (string path)
	{
		Resources.Register (path, delegate {
			GameObject go = new GameObject ();
			go.AddComponent<ResourceObject> ();
			if (path.EndsWith ("_trail")) {
				go.tag = "Trail";
			}
			return go;
		});
	}

	private static GameObject BuildPlaneBullet (int id)
	{
		int type = Plane.pws != null && id < Plane.pws.Length ? Plane.pws [id].Type : weaponTypes [id % weaponTypes.Length];
		return BuildPlayerBullet (type);
	}

	// Shots fly by their AI and hit by trigger; lasers and curve beams hit by ray (layer 8). The
	// super kind (bullet14) speeds up.
	private static GameObject BuildPlayerBullet (int type)
	{
		GameObject go = new GameObject ();
		Bullet bullet = go.AddComponent<Bullet> ();
		bullet.trailName = bullet.hitName = "";
		switch (type) {
		case Plane.WT_LASER:
			go.tag = "PlayerLaser";
			Shape (go, new Vector3 (1, 0, 1));
			Laser laser = go.AddComponent<Laser> ();
			laser.targetLayer = EnemyMask;
			laser.distance = 60;
			laser.autoScale = true;
			break;
		case Plane.WT_CURVE:
		case Plane.WT_CURVE_ROCK:
			go.tag = "PlayerLaser";
			go.AddComponent<MeshFilter> ().mesh = new Mesh { bounds = new Bounds (Vector3.zero, new Vector3 (1, 0, 1)) };
			go.AddComponent<LineRenderer> ();
			go.AddComponent<CurveRenderer> ().targetLayer = EnemyMask;
			break;
		default:
			go.tag = "PlayerBullet";
			Shape (go, new Vector3 (0.4f, 0.1f, 1.2f));
			Box (go, new Vector3 (0.6f, 2, 1.2f), false);
			Brain (go, type == Plane.WT_SUPER ? AI_FAST : type == Plane.WT_TRAIL ? AI_HOMING : AI_SHOT);
			break;
		}
		return go;
	}

	private static GameObject BuildEnemyBullet (int ai)
	{
		GameObject go = new GameObject ();
		go.tag = "EnemyBullet";
		Bullet bullet = go.AddComponent<Bullet> ();
		bullet.trailName = bullet.hitName = "";
		Shape (go, new Vector3 (0.5f, 0.1f, 0.5f));
		Box (go, new Vector3 (0.5f, 2, 0.5f), true);
		Brain (go, ai);
		return go;
	}
	#endregion

	#region effects
	// Prefabs/Effect/<name>: what MainScript.effects adds by name or by Effect.keys.
	private static void RegisterEffects ()
	{
		foreach (string name in Effect.names) {
			RegisterEffect (name, 1);
		}
		foreach (string name in new string[] { "playerbomb", "hurt", "relive", "WarterSpray", "lightningBossComplete" }) {
			RegisterEffect (name, 1);
		}
		foreach (string name in new string[] { "aways_trail", "aura", "mask" }) {
			RegisterEffect (name, 0);
		}
		Resources.Register ("Prefabs/Effect/uper", BuildUper);
		Resources.Register ("Prefabs/Effect/shockWave", BuildShockWave);
		Resources.Register ("Prefabs/Effect/relive_flash", BuildReliveFlash);
		Resources.Register ("Prefabs/Effect/shield", BuildShield);
		Resources.Register ("Prefabs/Effect/skill_fire", BuildAuraSkill);
		Resources.Register ("Prefabs/Effect/skill_lightning", BuildAuraSkill);
	}

	// A blank effect that goes away after its time (0: stays until the code hides it).
	private static void RegisterEffect (string name, float time)
	{
		Resources.Register ("Prefabs/Effect/" + name, () => BuildEffect (time));
	}

	private static GameObject BuildEffect (float time)
	{
		GameObject go = new GameObject ();
		if (time > 0) {
			go.AddComponent<Effecter> ().destoryTime = time;
		}
		return go;
	}

	private static GameObject BuildUper ()
	{
		GameObject go = new GameObject ();
		Uper uper = go.AddComponent<Uper> ();
		uper.space = 2;
		uper.range = 6;
		uper.left = Make ("Left", go, Vector3.zero).transform;
		uper.right = Make ("Right", go, Vector3.zero).transform;
		return go;
	}

	private static GameObject BuildShockWave ()
	{
		GameObject go = new GameObject ();
		ShockWave wave = go.AddComponent<ShockWave> ();
		wave.destoryTime = 1;
		wave.scaleTime = 0.5f;
		wave.scaleValue = 4;
		wave.scaleCurve = Rise ();
		return go;
	}

	private static GameObject BuildReliveFlash ()
	{
		GameObject go = BuildEffect (1);
		go.AddComponent<MeshRenderer> ();
		AuraFlash flash = go.AddComponent<AuraFlash> ();
		flash.enableTime = flash.stayTime = flash.disableTime = 0.3f;
		return go;
	}

	// The skill shield: grows, stays and shrinks away; its child (renderer, collider tagged
	// "Shield") stops enemy bullets meanwhile.
	private static GameObject BuildShield ()
	{
		GameObject go = new GameObject ();
		SkillShield shield = go.AddComponent<SkillShield> ();
		shield.enableCurve = Rise ();
		shield.enableTime = 0.5f;
		shield.stayTime = 5;
		shield.disableTime = 0.5f;
		GameObject ball = Make ("Ball", go, Vector3.zero);
		ball.tag = "Shield";
		Shape (ball, new Vector3 (4, 1, 4));
		Box (ball, new Vector3 (4, 2, 4), false);
		return go;
	}

	private static GameObject BuildAuraSkill ()
	{
		GameObject go = BuildEffect (3);
		AuraSkill skill = go.AddComponent<AuraSkill> ();
		skill.fireBalls = new Transform[3];
		for (int i = 0; i < skill.fireBalls.Length; i++) {
			skill.fireBalls [i] = Make ("FireBall" + i, go, Vector3.zero).transform;
		}
		return go;
	}
	#endregion

	#region items, maps, sound, UI
	private static GameObject BuildCapsule ()
	{
		GameObject go = new GameObject ();
		Shape (go, new Vector3 (1.5f, 0.5f, 1.5f));
		Box (go, new Vector3 (1.5f, 2, 1.5f), true);
		Capsule capsule = go.AddComponent<Capsule> ();
		capsule.spdx = capsule.spdz = 5;
		return go;
	}

	private static GameObject BuildMoney ()
	{
		GameObject go = new GameObject ();
		Shape (go, new Vector3 (1, 0.2f, 1));
		Box (go, new Vector3 (1.2f, 2, 1.2f), true);
		Brain (go, AI_TO_TARGET);
		go.AddComponent<Money> ();
		return go;
	}

	// The upgrade pickup cycles through 3 colours a plane.
	private static GameObject BuildUpgrader ()
	{
		GameObject go = new GameObject ();
		Shape (go, new Vector3 (1.5f, 0.5f, 1.5f));
		Box (go, new Vector3 (1.5f, 2, 1.5f), true);
		Upgrader upgrader = go.AddComponent<Upgrader> ();
		upgrader.materials = new Material[Plane.MAX * 3];
		for (int i = 0; i < upgrader.materials.Length; i++) {
			upgrader.materials [i] = new Material ((Shader)null);
		}
		return go;
	}

	// A map scrolls its floor: 32 wide (the ground), 80 deep.
	private static GameObject BuildMap ()
	{
		GameObject go = new GameObject ();
		Shape (Make ("Floor", go, Vector3.zero), new Vector3 (32, 0, 80));
		return go;
	}

	private static GameObject BuildAudio ()
	{
		GameObject go = new GameObject ();
		go.AddComponent<Sound> ();
		return go;
	}

	// The planes (bosses) on a wheel that the choose screens turn.
	private static GameObject BuildGroup (int count, string name)
	{
		GameObject go = new GameObject ();
		for (int i = 0; i < count; i++) {
			Quaternion turn = Quaternion.AngleAxis (i * 360f / count, Vector3.forward);
			Shape (Make (name + i, go, turn * new Vector3 (0, 8, 0)), new Vector3 (2, 0.5f, 2));
		}
		return go;
	}

	private static GameObject BuildEvementCurve ()
	{
		GameObject go = new GameObject ();
		go.AddComponent<Curve> ().animationCurve = Rise ();
		return go;
	}
	#endregion
}
