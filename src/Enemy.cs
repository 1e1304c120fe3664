/*
 * Drives one enemy (a weak enemy, elite, boss or chained boss, told apart by its tag) from being
 * brought into play to its death. Bring sets up its life and the first path. After that, Ready and
 * SetMove alternate through the team's paths, with Ready called again by each finished tween.
 * FixedUpdate runs the pending state switch, waits, the hit flash and the phase-change timers. For
 * bosses, the life is split over child Limbs and phase-gated Weapons. Damage flows from triggers
 * through Hurt and ChangeHp into ChangePhase or SetDead, which handle drops, explosions and
 * boss-war bookkeeping.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour {
	public const byte AC_WAIT = 0;
	public const byte AC_PATH = 1;
	// Boss types of the first stages, in stage order (rankData's last row of each stage).
	public const int TYPE_BOSS_BAT = 30;
	public const int TYPE_BOSS_LIZZARD = 31;
	public const int TYPE_BOSS_FLY = 32;
	public const int TYPE_BOSS_BULLY = 33;

	private const int SHOW = 1;
	private const int HIDE = 2;

	public static Vector3 screenSize;

	public EnemyTeam team;

	internal Life life;

	private Path path;
	public int lifeId;
	private int pathId; //移动路径id
	private byte attackCondition;
	private bool ready;

	private float waitTime;
	internal float showHpTime;

	private float hurtTime;

	private float colTimeMax = 0.025f;

	internal int createIndex;
	private Color[] lastColors;
	private float colTime;

	private bool visible;

	[System.NonSerialized]
	public bool isMovingToMiddle;

	public delegate void MoveToMiddleHandler();

	public event MoveToMiddleHandler moveToMiddleHandler;

	internal float anger = 1f;
	private float angerOffset = 1f;

	/// <summary>
	/// These four tag checks are exact string matches, so an object tagged anything else, such as
	/// "EnemyBullet", counts as none of them.
	/// </summary>
	public static bool IsWeak(string tag)
	{
		return tag == "Enemy";
	}

	public static bool IsElite(string tag)
	{
		return tag == "Elite";
	}

	public static bool IsBoss(string tag)
	{
		return tag == "Boss";
	}

	public static bool IsBossChain(string tag)
	{
		return tag == "BossChain";
	}

	private void Init()
	{
		pathId = 0;
	}

	private List<Limb> limbs;

	private List<Weapon> weapons;

	public List<Limb> Limbs
	{
		get
		{
			return limbs;
		}
	}

	/// <summary>
	/// Uses the object's own renderer if it has one, otherwise every renderer below it. For weak
	/// enemies it also records each diffuse material's colour, so the hit flash can be undone.
	/// </summary>
	private void Awake()
	{
		life = new Life(Data.GetLife(lifeId));

		state = new State();

		if(renderer)
		{
			renderers = new Renderer[1];
			renderers[0] = renderer;
		}
		else
		{
			renderers = GetComponentsInChildren<Renderer>();
		}
		
		
		if(IsWeak(tag) && CanChangeColor())
		{
			lastColors = new Color[renderers.Length];

			for(int i = 0;i < renderers.Length;i ++)
			{
				if(ShaderManager.IsDiffuse(renderers[i].material.shader))
				{
					lastColors[i] = renderers[i].material.color;
				}
			}
		}
	}

	private float offSpace = 10;

	public Enemy()
	{
	}

	public bool isGround;

	/// <summary>
	/// Awake has already created state by the time this runs. An object tagged "EnemyBullet" starts
	/// out attacking and skips the bring animation.
	/// </summary>
	private void OnEnable()
	{
		showHpTime = 0;

		if(tag == "EnemyBullet")
		{
			state.SetState(State.ATTACK);
			return;
		}

		state.Bring();

		GameAnimation.Rewind(animation, GameAnimation.AT_BRING);
	}

	/// <summary>
	/// Type 15 enemies turn their collider on and off with their attack state, so it is switched on
	/// here at start.
	/// </summary>
	private void Start()
	{
		if(Is15())
		{
			collider.enabled = true;
		}
	}

	private float anmtTime;
	private float changeTime;

	/// <summary>
	/// Resets the enemy for a fresh run: new life, state FLY, and the first path. Ready then either
	/// schedules that path or hides the enemy if the team has none.
	/// </summary>
	internal void Bring()
	{
		InitLife();

		state = new State();

		pathId = 0;

		Ready();
		if(team.IsWaitingAttack())
		{
			attackCondition = AC_WAIT;
		}
		else
		{
			attackCondition = AC_PATH;
		}
	}

	/// <summary>
	/// Weak enemies get a life scaled by the current game rank. Every other enemy takes its life
	/// from its limbs through AwakeBoss.
	/// </summary>
	private void InitLife()
	{
		if(IsWeak(tag))
		{
			life = new Life(Data.GetLife(lifeId), MainScript.gameRank);
		}
		else
		{
			AwakeBoss();
		}
	}

	/// <summary>
	/// The phase count equals the number of Limbs found. A boss with three limbs therefore has
	/// phaseMax 3.
	/// </summary>
	private void AwakeBoss()
	{
		if(IsWeak(tag))
		{
			return;
		}

		limbs = Tool.GetComponentsInChildren<Limb>(transform);

		life.phaseMax = limbs.Count;

		weapons = Tool.GetComponentsInChildren<Weapon>(transform);

		// Only weapons named with '|' parts, such as "Gun|1|3", are kept for phase switching. i is
		// stepped back after each removal so the next element is not skipped.
		for(int i = 0;i < weapons.Count;i ++)
		{
			string[] nameParts = weapons[i].name.Split('|');

			int partCount = nameParts.Length;

			if(partCount <= 1)
			{
				weapons.Remove(weapons[i]);
				i --;
				continue;
			}

		}

		// The limbs and weapons for the starting phase are enabled before the limb lives are
		// summed.
		EnabledLimbs();
		EnabledWeapons();

		InitLimbsLife();
	}

	/// <summary>
	/// The boss's maximum hp is the sum of its limbs' hp right after each limb is initialised. For
	/// example, limbs of 100 and 50 give hpMax[0] 150.
	/// </summary>
	private void InitLimbsLife()
	{
		float hpMax = 0;

		foreach(Limb limb in limbs)
		{
			limb.InitLife();

			hpMax += limb.life.hp;
		}

		life.hpMax[0] = hpMax;
	}

	private void StartBoss()
	{
		if(limbs == null)
		{
			return;
		}

		float hp = 0;
		float hpMax = 0;

		foreach(Limb limb in limbs)
		{
			hp += limb.life.hp;
			hpMax += limb.life.GetHpMax();
		}

		life.hp = hp;
		life.hpMax[0] = hpMax;
	}

	private void OnGUI()
	{
		if(team == null)
		{
			return;
		}

		// The bar is drawn only for team types 4, 45 and 10 to 29. For example, type 15 shows a
		// bar and type 30 does not.
		if(team.type != 45 && team.type != 4 && (team.type < 10 || team.type >= 30))
		{
			return;
		}

		DrawHpBar();
	}

	/// <summary>
	/// The bar shows while showHpTime is not negative; Hurt sets it to 3.
	/// </summary>
	private void DrawHpBar()
	{
		if(showHpTime < 0)
		{
			return;
		}

		showHpTime -= Time.deltaTime;

		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);

		// Bosses show the hp of the first enabled limb, not the summed life.
		if(!IsWeak(tag))
		{
			Limb limb = GetEnabledLimbScript();

			if(!limb)
			{
				return;
			}

			UI.me.DrawEnemyHp(screenPos.x, screenPos.y, limb.life.hp, limb.life.HpMax);
		}
		else
		{
			UI.me.DrawEnemyHp(screenPos.x, screenPos.y, life.hp, life.HpMax);
		}
	}

	/// <summary>
	/// Nothing runs until Awake has made a life, and nothing runs after death.
	/// </summary>
	private void FixedUpdate()
	{
		if(life == null || life.IsDead())
		{
			return;
		}

		UpdateState();

		Move();
		UpdateColor();
		RunChangeTime();

		if(isGround)
		{
			CheckOutScreen();
		}
	}

	private State state;

	/// <summary>
	/// A switch set with a delay only takes effect once the delay has counted down to zero or
	/// below.
	/// </summary>
	private void UpdateState()
	{
		if(state.delay > 0)
		{
			state.delay -= Time.deltaTime;
			return;
		}

		state.ApplyState();
	}

	private Renderer[] renderers;

	private void UpdateColor()
	{
		if(!IsWeak(tag))
		{
			return;
		}

		if(!CanChangeColor())
		{
			return;
		}

		// -1 means no flash is active. When the flash time runs out, the recorded colours are
		// restored and the value goes back to -1.
		if(colTime == -1)
		{
			return;
		}

		if(colTime <= 0)
		{
			Renderer renderer;

			for(int i = 0;i < renderers.Length;i ++)
			{
				renderer = renderers[i];

				renderer.material.SetColor("_Color", lastColors[i]);
			}

			colTime = -1;
			return;
		}

		colTime -= Time.deltaTime;
	}

	private bool CanChangeColor()
	{
		return renderers != null && renderers.Length != 0;
	}

	/// <summary>
	/// Does nothing for enemies without recorded colours, that is, every enemy that is not weak.
	/// </summary>
	private void ChangeColor()
	{
		if(lastColors == null)
		{
			return;
		}
		
		colTime = colTimeMax;

		for(int i = 0;i < renderers.Length;i ++)
		{
			// Color addition is not clamped. For example, a grey of 0.2 becomes (1.2, 0.7, 0.7) in
			// RGB for colTimeMax seconds.
			renderers[i].material.SetColor("_Color", lastColors[i] + 0.5f * Color.white + 0.5f * Color.red);
		}
	}

	/// <summary>
	/// A half turn about the up axis, which enemies turn towards while they wait between paths.
	/// </summary>
	public static Quaternion stopQua = Quaternion.AngleAxis(180, Vector3.up);
	
	private void Move()
	{
		// During a wait the enemy turns towards stopQua at 180 degrees per second. The next path
		// starts only after the wait ends and Ready has set ready.
		if(waitTime > 0)
		{
			waitTime -= Time.deltaTime;

			transform.rotation = Quaternion.RotateTowards(transform.rotation, stopQua, Time.deltaTime * 180);

			return;
		}

		// ready is cleared before SetMove, so each Ready starts exactly one path.
		if(!ready)
		{
			return;
		}

		ready = false;

		SetMove();
	}

	/// <summary>
	/// Runs from Bring and as the oncomplete of every path tween.
	/// </summary>
	internal void Ready()
	{
		if(team == null)
		{
			return;
		}
		// Past the last path the enemy leaves play.
		if(team.IsMoveEnd(pathId))
		{
			MoveEnd();
			return;
		}

		ready = true;

		// A positive wait also triggers the attack, and the attack clip's length is added to the
		// wait. For example, a 1 s wait with a 0.5 s clip waits 1.5 s.
		waitTime = team.GetWaitTime(pathId);

		if(waitTime > 0)
		{
			waitTime += SetAttack();
		}
	}

	internal void Wait(float time)
	{
		waitTime += time;
	}

	/// <summary>
	/// Paths listed in the team's atkPaths switch the enemy to attack; all others switch it back to
	/// flying.
	/// </summary>
	internal void SetMove()
	{
		path = team.paths[pathId];

		if(team.IsAttackPath(pathId))
		{
			SetAttack();
		}
		else
		{
			SetFlyState();
		}

		// A path of one point starts no tween, so no oncomplete calls Ready for it.
		if(path.point.Length > 1)
		{
			iTween.MoveTo(gameObject, iTween.Hash("path", path.point, "speed", team.GetSpeed(pathId), "easetype", path.GetITweenMoveType(),
				"oncomplete", "Ready", "orienttopath", team.isLookPath));
		}

		// A looping path keeps pathId, so the next Ready replays the same path.
		if(!path.isLoop)
		{
			pathId ++;
		}
	}

	public void MoveToMiddle()
	{
		isMovingToMiddle = true;

		path = team.paths[0];

		// The current tween is removed first so its oncomplete cannot call Ready in the middle of
		// this move, and a Ready already given is taken back, so a wait that ends cannot start the
		// next path over it.
		Destroy(GetComponent<iTween>());
		ready = false;

		if(path.point.Length > 1)
		{
			// This uses a fixed 2 s duration and OnMoveToMiddleEvent as its oncomplete, so the
			// path cycle through Ready does not resume when it finishes.
			iTween.MoveTo(gameObject, iTween.Hash("path", path.point, "time", 2f, "easetype", path.GetITweenMoveType(),
				"oncomplete", "OnMoveToMiddleEvent", "orienttopath", team.isLookPath));
		}
	}

	private void OnMoveToMiddleEvent()
	{
		if(moveToMiddleHandler != null)
		{
			moveToMiddleHandler();
		}
	}
	
	private void MoveEnd()
	{
		Hide();
	}

	/// <summary>
	/// Weak enemies are only deactivated, and their tween removed, so the object can be reused.
	/// Every other enemy is destroyed.
	/// </summary>
	private void Hide()
	{
		if(IsWeak(tag))
		{
			gameObject.SetActiveRecursively(false);

			Destroy(GetComponent<iTween>());
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Every hit shows the hp bar for 3 s and flashes the enemy before the hp changes.
	/// </summary>
	internal void Hurt(float atk)
	{
		showHpTime = 3f;

		ChangeColor();

		ChangeHp(-atk);
	}

	private void Hurt(int atk, float offset)
	{
		if(hurtTime >= 0)
		{
			hurtTime -= Time.deltaTime;
			return;
		}

		hurtTime = offset;

		Hurt(atk);
	}

	private void Coll()
	{
		ChangeHp(-life.hp);
	}

	/// <summary>
	/// When life.ChangeHp reports true, the enemy either moves to its next phase or dies if no
	/// phase is left.
	/// </summary>
	private void ChangeHp(float num)
	{
		if(life.ChangeHp(num))
		{
			if(life.CanChangePhase(1))
			{
				ChangePhase();
			}
			else 
			{
				SetDead();
			}
		}
	}

	/// <summary>
	/// Swaps the fire effect of the old phase for the one of the new phase and clears enemy bullets
	/// on screen.
	/// </summary>
	private void ChangePhase()
	{	

		MainScript.effects.DestoryMember(name + "_Fire_" + life.phase, transform);

		life.ChangePhase(1);

		// Elites pause only 0.5 s. Other enemies wait 3 s before the phase animation and stay
		// inactive for 5 s.
		if(IsElite(tag))
		{
			SetChangeTime(0.5f, 0.5f);
		}
		else
		{
			SetChangeTime(3f, 5f);	
		}
		
		ClearBullet();

		MainScript.effects.AddMember(name + "_Fire_" + life.phase, transform, transform.position, transform.rotation);
	}

	/// <summary>
	/// All limbs are disabled until RunChangeTime re-enables them for the new phase. During a boss
	/// war the map also speeds up for anmtTime.
	/// </summary>
	internal void SetChangeTime(float anmtTime, float time)
	{
		this.anmtTime = anmtTime;
		this.changeTime = time;

		if(MainScript.me.isBossWar)
		{
			Map.me.SetFastMove(anmtTime, 1, 10);
		}

		EnabledLimbs(false);
	}

	/// <summary>
	/// changeTime -1 means no phase change is running. anmtTime -1 marks that the phase animation
	/// has already been started.
	/// </summary>
	private void RunChangeTime()
	{
		if(changeTime == -1)
		{
			return;
		}

		if(anmtTime > 0)
		{
			anmtTime -= Time.deltaTime;
		}

		// When the animation delay runs out, the phase clip plays once, followed by the stay clip
		// for that phase if there is one.
		if(anmtTime < 0 && anmtTime != -1f)
		{
			anmtTime = -1f;

			GameAnimation.Play(animation, GameAnimation.AT_PHASE, life.phase);

			if(animation && animation[GameAnimation.AT_STAY + life.phase] != null)
			{
				animation.PlayQueued(GameAnimation.AT_STAY + life.phase);
			}
		}

		if(IsChangePhase())
		{
			changeTime -= Time.deltaTime;
		}
		else 
		{
			// When the change time is over, limbs and weapons are enabled by the new phase's
			// rules. A chained boss then lets the challenge continue.
			if(changeTime < 0)
			{
				EnabledLimbs();
				EnabledWeapons();
				changeTime = -1;

				if(IsBossChain(tag))
				{
					ChallengeEngine.Continue();
				}
			}
		}
	}

	internal bool IsChangePhase()
	{
		return changeTime > 0;
	}

	/// <summary>
	/// Hide deactivates weak enemies, so the active check stops them from dying twice.
	/// </summary>
	private void SetDead()
	{
		if(!gameObject.active)
		{
			return;
		}

		Hide();

		// A chained boss with teams still pending gives no explosion or drops; it only moves the
		// challenge on to the next boss.
		if(IsBossChain(tag) && EnemyRunner.HasRunner())
		{
			UI.me.InitChangeBoss();

			MainScript.me.CheckBossWar();
			
			ChallengeEngine.me.BossIndex ++;

			MainScript.me.boss.Remove(this);
		}
		else
		{
			byte explosionType;
			Vector3 pos;

			// Ground enemies explode at the centre of their box collider, when they have one.
			if(isGround)
			{
				BoxCollider boxCollider = GetComponent<BoxCollider>();
				pos = boxCollider ? transform.TransformPoint(boxCollider.center) : transform.position;
			}
			else 
			{
				pos = transform.position;
			}


			// Enemies that carry a Bullet component explode without gold, items or a kill count.
			if(GetComponent<Bullet>())
			{
				explosionType = Effect.BOMB_PTC_4;
			}
			else
			{
				explosionType = IsBoss(tag) ? Effect.BOMB_PTC_2 : Effect.BOMB_PTC_1;
				DropGold();
				DropItem();
				MainScript.ThisRank.KillCount ++;
			}
			
			if(IsBoss(tag))
			{
				MainScript.me.CheckBossWar();

				MainScript.me.boss.Remove(this);

				// Beating the boss named "31" for the first time on this rank triggers the relive
				// effect, a 20 s fast map move, and team set 9 as the new runners.
				if(name == "31" && !MainScript.ThisRank.IsPlayed)
				{
					Player.Instance.AddReliveEffect();

					Map.me.SetFastMove(20, 1, 10);

					List<EnemyTeam> enemyRunners = Data.GetEnemyTeam(9);

					EnemyRunner.SetRunners(enemyRunners);
				}
			}

			Sound.PlaySound(Sound.BOMB);
			MainScript.effects.AddMember(explosionType, "BombFather", pos, transform.rotation);
		}
	}

	/// <summary>
	/// Only a team with a drop set gives it, and only capsules or upgraders drop. The item lands at
	/// the player's default height.
	/// </summary>
	private void DropItem()
	{
		if(team == null || !team.IsDrop())
		{
			return;
		}

		// Only the last member created drops the item. With num 5, that is the member with
		// createIndex 4.
		if(createIndex != (team.num - 1))
		{
			return;
		}

		int dropType = team.dropItem;

		switch(dropType)
		{
			case Item.CAPSULE:
			case Item.UPGRADER:
			Item.AddItem((byte)dropType, new Vector3(transform.position.x, 
				Player.defaultPosition.y, transform.position.z));
			break;
			default:
			return;
		}

		// Clearing dropItem means the team drops at most once.
		team.dropItem = -1;
	}

	/// <summary>
	/// Each gold is worth 25 points. For example, gold 4 adds 100 to the score.
	/// </summary>
	public void DropGold()
	{
		MainScript.ThisRank.Score += life.gold * 25;
		Item.DropGold(life.gold, 1, transform.position);
	}

	public bool IsStage()
	{
		return UI.IsWarning();
	}

	/// <summary>
	/// Hits outside the play space are ignored. A bullet with atk 0 takes its damage from the
	/// player by the bullet's name.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if(!AtSapce(0))
		{
			return;
		}
		
		if(Player.IsPlayerBullet(other.tag))
		{
			Bullet otherBullet = other.GetComponent<Bullet>();

			Hurt(otherBullet.atk == 0 ? Player.Instance.GetAtk(other.name) : otherBullet.atk);
			return;
		}

		// An airborne weak enemy that touches the player loses all its hp at once; ground enemies
		// ignore the contact.
		if(other.tag == "Player" && IsWeak(tag))
		{
			if(isGround)
			{
				return;
			}

			Coll();
			return;
		}
	}

	private float hurtDelay = 0;

	/// <summary>
	/// Repeats bullet damage while a bullet stays inside. The 0.08 s delay is shared by all
	/// colliders touching this enemy.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		if(hurtDelay > 0)
		{
			hurtDelay -= Time.deltaTime;
			return;
		}

		hurtDelay = 0.08f;

		if(!AtSapce(0))
		{
			return;
		}

		if(Player.IsPlayerBullet(other.tag))
		{
			Bullet otherBullet = other.GetComponent<Bullet>();

			Hurt(otherBullet.atk == 0 ? Player.Instance.GetAtk(other.name) : otherBullet.atk);
		}
	}

	/// <summary>
	/// offsetZ widens the checked space along z. CheckOutScreen uses 40 so that ground enemies are
	/// switched off only well past the edge.
	/// </summary>
	public bool AtSapce(float offsetZ)
	{
		if(isGround)
		{
			return FlatSpace.GroundSpace.Contains(transform.position, MainScript.translateMaxX, offsetZ);
		}

		return FlatSpace.SkySpace.Contains(transform.position, MainScript.translateMaxX, offsetZ);
	}

	internal GameObject GetEnabledLimb()
	{
		if(limbs == null)
		{
			return null;
		}

		foreach(Limb limb in limbs)
		{
			if(limb && limb.enabled)
			{
				return limb.gameObject;
			}
		}

		return null;
	}

	internal Limb GetEnabledLimbScript()
	{
		if(limbs == null)
		{
			return null;
		}

		foreach(Limb limb in limbs)
		{
			if(limb.enabled)
			{
				return limb;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Losing a limb moves the boss one phase on, or kills it if no phase is left. The limb is
	/// dropped from the list, and anger rises by angerOffset, for example from 1 to 2.
	/// </summary>
	internal void LossLimb(Limb limb)
	{
		if(life.CanChangePhase(1))
		{
			ChangePhase();
		}
		else 
		{
			// Setting the phase to hpMax.Length marks the life as past its final phase.
			life.hp = 0;
			life.phase = life.hpMax.Length;

			SetDead();
		}

		limbs.Remove(limb);

		anger += angerOffset;
	}

	/// <summary>
	/// Each limb is enabled from its own active and destroy phases.
	/// </summary>
	private void EnabledLimbs()
	{
		foreach(Limb limb in limbs)
		{
			limb.SetEnable(IsEnabledComponent(life.phase, limb.activePhase, limb.destoryPhase));
		}
	}

	private void EnabledLimbs(bool isEnable)
	{
		foreach(Limb limb in limbs)
		{
			limb.SetEnable(isEnable);
		}
	}

	private void EnabledWeapons()
	{
		foreach(Weapon weapon in weapons)
		{
			if(!weapon)
			{
				continue;
			}

			weapon.enabled = IsEnabledComponent(life.phase, weapon.name);
		}
	}

	public void DisableAllWeapons()
	{
		Weapon[] allWeapons = GetComponentsInChildren<Weapon>();
		
		foreach(Weapon weapon in allWeapons)
		{
			if(!weapon)
			{
				continue;
			}
			
			weapon.enabled = false;
		}
	}

	public void EnabledWeapons(bool enabled)
	{
		foreach(Weapon weapon in weapons)
		{
			if(!weapon)
			{
				continue;
			}

			weapon.enabled = enabled;
		}
	}

	/// <summary>
	/// Reads the phases from the name's '|' parts. For "Gun|1|3", the weapon is on in phases 1 and
	/// 2 and off from 3.
	/// </summary>
	private bool IsEnabledComponent(int phase, string name)
	{
		string[] nameParts = name.Split('|');

		int partCount = nameParts.Length;

		// Names without '|' are always enabled.
		if(partCount <= 1)
		{
			return true;
		}

		int showPhase = System.Convert.ToInt32(nameParts[1]);
		
		// A missing third part means the component is never hidden again.
		int hidePhase = partCount > 2 ? System.Convert.ToInt32(nameParts[2]) : -1;
		
		return IsEnabledComponent(phase, showPhase, hidePhase);
	}

	/// <summary>
	/// A component is on from showPhase onwards. A hidePhase of -1 or 0 keeps it on for good; any
	/// other value switches it off from that phase.
	/// </summary>
	private bool IsEnabledComponent(int phase, int showPhase, int hidePhase)
	{
		return phase >= showPhase && (hidePhase == -1 || hidePhase == 0 || phase < hidePhase);
	}

	internal float GetBossHpWithLimbs()
	{
		float hp = 0;

		foreach(Limb limb in limbs)
		{
			hp += limb.life.hp;
		}

		return hp;
	}

	internal float GetBossHpMaxWithLimbs()
	{
		float hp = 0;
		
		foreach(Limb limb in limbs)
		{
			hp += limb.life.hpMax[0];
		}
		
		return hp;
	}

	/// <summary>
	/// Takes a bullet from the enemy bullet pool, using the type as its key and "Bullet&gt;" plus
	/// the type as its group, and sets its attack when it has a Bullet component.
	/// </summary>
	public static GameObject AddBullet(int bulletType, float bulletAtk, Vector3 position, Quaternion rotation)
	{
		GameObject bullet = MainScript.enemyBullets.AddMember(bulletType + string.Empty, 
		                                                      "Bullet>" + bulletType, position, rotation);

		Bullet bulletScript = bullet.GetComponent<Bullet>(); 

		if(bulletScript)
		{
			bulletScript.SetAtk(bulletAtk);
		}

		return bullet;
	}

	private static GameObject ActiveBullet(List<GameObject> list, Vector3 position, Quaternion rotation,
		int atk)
	{
		GameObject obj;

		for(int i = 0;i < list.Count;i ++)
		{
			obj = list[i];

			if(obj == null)
			{
				list.RemoveAt(i);
				i --;
				continue;
			}

			if(!obj.active)
			{
				obj.transform.position = position;
				obj.transform.rotation = rotation;
				obj.GetComponent<AI>().Init();
				obj.GetComponent<Bullet>().SetAtk(atk);
				obj.active = true;
				return obj;
			}
		}
		
		return null;
	}

	private static GameObject CreateBullet(int bulletType, Vector3 position, Quaternion rotation, int atk)
	{
		GameObject bullet = MainScript.enemyBullets.AddMember(bulletType + string.Empty, 
		                                                      "Bullet>" + bulletType, position, rotation);
		
		Bullet bulletScript = bullet.GetComponent<Bullet>(); 

		if(bulletScript)
		{
			bulletScript.SetAtk(atk);
		}

		return bullet;
	}

	internal static void HideBullet()
	{
		MainScript.enemyBullets.HideBranchs();
	}

	internal static void ClearBullet()	
	{
		MainScript.enemyBullets.DestoryBranchs(false);
	}

	public static void DestoryAllBullet()
	{
		MainScript.enemyBullets.DestoryBranchs(true);
	}

	/// <summary>
	/// Ground enemies that leave the widened space are switched off.
	/// </summary>
	private void CheckOutScreen()
	{
		if(!AtSapce(40))
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Holds the current state and a pending one. Delayed switches fill only nextState, and
	/// UpdateState copies it over once the delay has passed.
	/// </summary>
	class State
	{
		public const byte FLY = 0;
		public const byte ATTACK = 1;

		private byte value;
		private byte nextState;

		public float delay;

		public State()
		{
			SetState(FLY);
		}

		public State(byte state)
		{
			this.value = state;
			this.nextState = state;
			this.delay = 0;
		}

		public bool IsState(byte state)
		{
			return value == state;
		}

		public bool SetState(byte state)
		{
			if(value == state || nextState == state)
			{
				return false;
			}

			value = state;
			nextState = state;
			
			return true;
		}
		
		/// <summary>
		/// Nothing changes if the state is already current or already pending, so the caller knows
		/// not to replay the animation.
		/// </summary>
		public bool SetState(byte state, float delay)
		{
			if(nextState == state || value == state)
			{
				return false;
			}
			
			nextState = state;
			this.delay = delay;

			return true;
		}

		public void ApplyState()
		{
			value = nextState;
		}

		public void Bring()
		{
			value = FLY;
			nextState = FLY;
			delay = 0;
		}
	}

	/// <summary>
	/// This becomes true only after the attack clip's delay has passed.
	/// </summary>
	public bool CanAttack()
	{
		return state.IsState(State.ATTACK);
	}

	/// <summary>
	/// Type 15 enemies show a water spray effect and turn their collider on when they attack.
	/// Returns the delay before attacking, or 0 if the attack was already set.
	/// </summary>
	private float SetAttack()
	{
		if(Is15())
		{
			MainScript.effects.AddMember("WarterSpray", "WarterSpray", transform.position);
			collider.enabled = true;
		}

		return PlayAnimationBeforeState(State.ATTACK, GameAnimation.AT_ATTACK);
	}

	/// <summary>
	/// The attack clip is rewound so the next attack plays from the start.
	/// </summary>
	private void SetFlyState()
	{
		if(Is15())
		{
			collider.enabled = false;
		}

		RewindAnimation(State.FLY, GameAnimation.AT_ATTACK);
	}

	private void RewindAnimation(byte stateValue, string anmName)
	{
		if(state.SetState(stateValue))
		{
			GameAnimation.Rewind(animation, anmName);
		}
	}

	private void PlayAnimation(byte stateValue, string anmName)
	{
		if(state.SetState(stateValue))
		{
			GameAnimation.Play(animation, anmName);
		}
	}

	/// <summary>
	/// The delay equals the clip length, so the state becomes ATTACK only once the clip has
	/// finished. For example, a 0.5 s clip delays CanAttack by 0.5 s.
	/// </summary>
	private float PlayAnimationBeforeState(byte stateValue, string anmName)
	{
		float awakeTime = 0;

		if(animation)
		{
			AnimationState anmState = animation[anmName];

			if(anmState)
			{
				awakeTime = anmState.length;
			}
		}

		if(state.SetState(stateValue, awakeTime))
		{
			GameAnimation.Play(animation, anmName);

			return awakeTime;
		}

		return 0;
	}
	
	/// <summary>
	/// A null team counts as not type 15.
	/// </summary>
	private bool Is15()
	{
		if(team == null)
		{
			return false;
		}

		return team.type == 15;
	}
}
