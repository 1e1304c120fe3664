/*
 * Models a damageable enemy part with its own Life that takes bullet hits and flashes white. When
 * its hp empties it starts a timed boss explosion, a chain-boss move to the middle, or an
 * immediate death, then notifies the parent Enemy and any subscribers. In challenge mode, enabling
 * a part restarts the ChallengeEngine clock from limitTime, and its death adds the time used plus
 * score and gold rewards. Events let LimbBinder react to enabling, hiding and destruction.
 * InitLife must run before hits arrive, and the parent Enemy is found in Start.
 */
using UnityEngine;

public class Limb : MonoBehaviour {
	private Color lastColor;
	private float time;
	/// <summary>
	/// Length of the white hit flash in seconds; time is -1 when no flash is pending.
	/// </summary>
	private float timeMax = .1F;

	public int lifeId;
	public int activePhase;
	public float limitTime;
	internal int destoryPhase;
	internal Life life;

	private Enemy enemy;
	private AnimationAction[] animationActions;

	/// <summary>
	/// -1 means no explosion is running; SetBomb starts one at 5 seconds.
	/// </summary>
	private float bombTime = -1F;
	private float bombDelay;

	#region 死亡事件
	public delegate void DeathHanlder ();

	public class DeathEventBean
	{
		private string prefabName;

		public string PrefabName {
			get {
				return this.prefabName;
			}
			set {
				prefabName = value;
			}
		}
	}

	public event DeathHanlder deathHanlder;
	#endregion

	#region 激活事件
	public delegate void EnableHanlder (Limb limb);

	public event EnableHanlder enableHanlder;
	#endregion

	#region 切换显示事件
	public delegate void DisplayHanlder (Limb limb);

	public event DisplayHanlder displayHanlder;
	#endregion

	#region 销毁事件
	public delegate void DestoryHanlder (Limb limb);

	public event DestoryHanlder destoryHanlder;
	#endregion

	#region Unity方法
	internal void InitLife ()
	{
		// The template is looked up by lifeId and scaled to the current game rank.
		life = new Life (Data.GetLife (lifeId), MainScript.gameRank);
	}


	void OnEnable ()
	{
		animationActions = GetComponentsInChildren<AnimationAction> ();
	}

	void Start ()
	{
		enemy = Tool.GetComponentInFathers<Enemy> (transform);

		if (renderer) {
			lastColor = renderer.material.GetColor ("_Color");
		}
	}

	void FixedUpdate ()
	{
		RunBomb ();
		RestoreColor ();
	}

	#endregion

	public void SetEnable (bool isEnable)
	{
		enabled = isEnable;
		collider.enabled = isEnable;

		if (isEnable) {
			if (Game.IsChallengeMode) {
				// Each time the part is enabled, the clock and its handlers restart from this
				// part's limitTime.
				ChallengeEngine.me.ChallengeClock = limitTime;
				ChallengeEngine.me.SetChallengeTime (limitTime);
			}
			OnEnableEvent ();
		} else {
			// Disabling raises the display event, on which LimbBinder hides its objects.
			OnDisplayEvent ();
		}

		if (animationActions == null) {
			return;
		}
		foreach (AnimationAction animationAction in animationActions) {
			animationAction.enabled = isEnable;
		}
	}

	private void RestoreColor ()
	{
		if (!renderer) {
			return;
		}
		// While time is above 0 it counts down; on reaching 0 the stored colour comes back and
		// time rests at -1 until the next hit.
		if (time == -1F) {
			return;
		}
		if (time <= 0F) {
			renderer.material.SetColor ("_Color", lastColor);
			time = -1F;
		} else {
			time -= Time.deltaTime;
		}
	}

	private void ChangeColor ()
	{
		time = timeMax;

		if (!renderer) {
			return;
		}

		renderer.material.SetColor ("_Color", Color.white);
	}

	private void StayColor ()
	{
		// Refreshing the timer on every stay step keeps the part white while it overlaps a
		// collider.
		time = timeMax;
	}

	void OnTriggerEnter (Collider other)
	{
		// Parts of a stage enemy ignore hits entirely, with no flash.
		if (enemy && enemy.IsStage ()) {
			return;
		}

		ChangeColor ();

		Bullet bullet = other.GetComponent<Bullet> ();
		if (!bullet) {
			return;
		}

		// A bullet with atk 0 takes its damage from the player, looked up by the collider's name.
		Hurt (bullet.atk == 0 ? Player.Instance.GetAtk (other.name) : bullet.atk);
	}

	internal void Hurt (float num)
	{
		if (!enabled) {
			return;
		}

		if (!enemy) {		
			return;
		}

		if (life.ChangeHp (-num)) {
			// Checks the parent enemy's phases, not this part's own: with no further enemy phase,
			// bosses explode, chain bosses move to the middle first, and other enemies' parts die
			// at once.
			if (!enemy.life.CanChangePhase (1)) {

				if (Enemy.IsBoss (enemy.tag)) {
					SetBomb ();
				} else if (Enemy.IsBossChain (enemy.tag)) {
					// The isMovingToMiddle flag stops further hits during the move from starting
					// it again.
					if (!enemy.isMovingToMiddle) {
						ChallengeEngine.Pause ();
						OnBindDestoryEvent ();
						SetDeadBeforeMoveToMiddle ();
						enemy.MoveToMiddle ();
						// The rest of the death (LossLimb, Destroy and the death event) waits
						// until the move ends.
						enemy.moveToMiddleHandler += OnMoveToMiddle;
					}
				} else {
					SetDead (false);
				}
			} else {
				OnBindDestoryEvent ();
				// Further enemy phases remain, so the part dies now, with boss effects and gold
				// only for bosses and chain bosses.
				SetDead (Enemy.IsBoss (enemy.tag) || Enemy.IsBossChain (enemy.tag));
			}

			if (Enemy.IsBossChain (enemy.tag)) {
				// For a chain boss, any part whose hp empties pauses the clock, clears bullets and
				// shows the phase info.
				ChallengeEngine.Pause ();
				Enemy.HideBullet ();
				UI.me.InitChallengePhaseInfo ();
			}
		}

		if (!Enemy.IsBoss (enemy.tag)) {
			// For non-boss enemies, each enabled hit shows the hp bar for 3 more seconds.
			enemy.showHpTime = 3;
		}
	}

	private void DropGold ()
	{	
		if (!Game.IsChallengeMode) {
			MainScript.ThisRank.Score += 500;
		} else {
			int currentPhase = ChallengeEngine.me.ChallengePhase;
			//关长奖励
			int rewardBase = ChallengeEngine.me.GetRewardBase (currentPhase);
			//击破时间奖励
			int rewardScore = ChallengeEngine.me.GetRewardScore (ChallengeEngine.me.ChallengeClock);
			//奖励积分
			int reward = (rewardBase + rewardScore) * currentPhase;
			// For phase 3 with 10 seconds left: base 520 plus time score 100 gives 620 × 3 = 1860
			// score, and 1860 / 2 + 520 - 500 = 950 gold.
			MainScript.ThisRank.Score += reward;
			MainScript.ThisRank.GoldCount += reward / 2 + rewardBase - 500;

		}

		Vector3 position;
		BoxCollider boxCollider = GetComponent<BoxCollider> ();
		if (boxCollider) {
			// Gold drops from the box collider's centre, taken into world space.
			position = boxCollider.transform.TransformPoint (boxCollider.center);
		} else { 
			//肢体掉落位置微调Y值由敌人.
			position = new Vector3 (transform.position.x, enemy.transform.position.y, transform.position.z);
		}
		Item.DropGold (20, 1, position);
	}

	/// <summary>
	/// 执行部件死亡事件.
	/// </summary>
	private void OnDeathEvent ()
	{
		if (deathHanlder != null) {
			deathHanlder ();
		}
	}

	/// <summary>
	/// 敌机主体移动至中心后，处理肢体剩余的死亡属性.
	/// </summary>
	private void OnMoveToMiddle ()
	{
		SetDeadAfterMoveToMiddle ();
	}

	/// <summary>
	/// 设置肢体死亡.
	/// </summary>
	/// <param name='isBoss'>
	/// 1.肢体是否是Boss 2.死亡是否掉落金币
	/// </param>
	public void SetDead (bool isBoss)
	{
		if (ChallengeEngine.me) {
			// Adds the time this part took: the whole ChallengeTime if the clock ran out (NaN),
			// otherwise the limit minus what remains.
			ChallengeEngine.me.ConsumeTime += float.IsNaN (ChallengeEngine.me.ChallengeClock) ? 
				ChallengeEngine.me.ChallengeTime : ChallengeEngine.me.ChallengeTime - ChallengeEngine.me.ChallengeClock;
		}

		enemy.LossLimb (this);

		Sound.PlaySound (Sound.BOMB);
		MainScript.effects.AddMember (Effect.BOMB_PTC_3, "Bomb", 
		transform.position + Vector3.up * 3, Quaternion.identity);

		if (isBoss) {
			MainScript.effects.AddMember (Effect.SHOCKWAVE_BOSS, "ShockWave", 
			transform.position + Vector3.up * 3, Quaternion.identity);
			DropGold ();
		}

		// Destroy takes effect at the end of the frame, so the death handlers below still run on a
		// live object; disabled, the part takes no more hits meanwhile.
		enabled = false;
		Destroy (gameObject);

		OnDeathEvent ();
	}

	/// <summary>
	/// 1.巨大体特殊处理，有些武器导致敌机主体转移位置，先死亡肢体.
	/// 2.设置需要提前死亡的属性(声音、特效、掉落、关闭渲染)。
	/// </summary>
	public void SetDeadBeforeMoveToMiddle ()
	{
		Sound.PlaySound (Sound.BOMB);
		MainScript.effects.AddMember (Effect.BOMB_PTC_3, "Bomb", 
		transform.position + Vector3.up * 3, Quaternion.identity);
		// Effects and gold happen now and the renderers hide; LossLimb and Destroy follow in
		// SetDeadAfterMoveToMiddle.
		DropGold ();

		Renderer[] renderers = GetComponentsInChildren<Renderer> ();
		foreach (Renderer v in renderers) {
			v.enabled = false;
		}

	}

	/// <summary>
	/// 1.巨大体特殊处理，有些武器导致敌机主体转移位置，后死亡肢体，移动至中心。
	/// 2.剩余属性处理。
	/// </summary>
	public void SetDeadAfterMoveToMiddle ()
	{
		enemy.LossLimb (this);
		Destroy (gameObject);
		OnDeathEvent ();
	}

	/// <summary>
	/// 设置肢体爆炸.
	/// </summary>
	public void SetBomb ()
	{
		// An explosion already under way is not restarted by further hits.
		if (bombTime > -1F) {
			return;
		}

		bombTime = 5;
		bombDelay = 0.8F;
		enemy.DisableAllWeapons ();
	}

	/// <summary>
	/// 1.按bombDelay间隔播放爆炸，bombTime结束后死亡.
	/// 2.死亡必须设置为-1F，否则会尝试死亡次数大于setDead的次数
	/// </summary>
	public void RunBomb ()
	{
		if (bombTime == -1F) {
			return;
		}

		if (bombTime > 0F) {
			bombTime -= Time.deltaTime;
		} else {
			bombTime = -1F;
			SetDead (true);
		}

		// An explosion plays when the remaining time is within one step of a multiple of
		// bombDelay: 4.01 with a 0.02 step fires, since 4.01 % 0.8 is 0.01. On the final tick, -1
		// % 0.8 is negative, so it fires once more.
		if ((bombTime % bombDelay) < Time.deltaTime) {
			Sound.PlaySound (Sound.BOMB);
			Vector3 offset = Vector3.up * 3 + GMath.RandomVector3 (4, 0, 5) + Vector3.back * 2;
			MainScript.effects.AddMember (Effect.BOMB_PTC_3, "Bomb", 
			transform.position + offset, Quaternion.identity);
		}

	}

	void OnTriggerStay (Collider other)
	{
		StayColor ();
	}

	private void OnEnableEvent ()
	{
		if (enableHanlder != null) {
			enableHanlder (this);
		}
	}

	private void OnDisplayEvent ()
	{
		if (displayHanlder != null) {
			displayHanlder (this);
		}
	}

	private void OnBindDestoryEvent ()
	{
		if (destoryHanlder != null) {
			destoryHanlder (this);
		}
	}
}
