/*
 * Runs the challenge-mode countdown on a component added to the main camera and kept in the static
 * me. While the engine is not paused, each FixedUpdate lowers ChallengeClock by the frame step.
 * Every assignment to ChallengeClock raises clockHandler, whose subscribers from SetChallengeTime
 * each show a clock texture once as the clock falls to 30, 10, 3, 2 and 1. When a step would take
 * the clock below zero it is set to NaN, which marks it as ended, and the challenge fails if
 * MainScript.GetActiveEnemy(true) reports an enemy. Phase power requirements and score rewards are
 * also looked up here.
 */
using System;
using UnityEngine;

public class ChallengeEngine : MonoBehaviour
{
	#region 脚本参数
	/// <summary>
	/// The one live engine, set by StartChallengeMode and cleared in OnDestroy; the static Pause
	/// and Continue and other classes reach the engine only through it.
	/// </summary>
	public static ChallengeEngine me;
	#region 挑战模式游戏参数
	#region 时间参数
	/// <summary>
	/// s.挑战模式时钟
	/// </summary>
	private float challengeClock;
	/// <summary>
	/// s.挑战模式时间
	/// </summary>
	private float challengeTime;
	/// <summary>
	/// s.消耗时间
	/// </summary>
	private float consumeTime;
	#endregion

	#region 计数参数
	private int challengePhase;
	#endregion
	#endregion
	#region Boss相关
	private int bossIndex;
	#endregion

	#region 全局逻辑控制
	/// <summary>
	/// Starts true, so the clock does not run until Continue is called.
	/// </summary>
	private bool isPause = true;
	#endregion
	#endregion

	#region 事件相关
	#region 时钟事件
	public delegate void ClockHandler ();

	public class ClockEventArgs
	{
		private int eventId;
		private float triggerTime;
		private Texture texture;

		public ClockEventArgs (int eventId, float triggerTime, string textureName)
		{
			this.eventId = eventId;
			this.triggerTime = triggerTime;
			texture = Resources.Load ("Prefabs/UI/Challenge/" + textureName) as Texture;
		}

		public int EventId {
			get {
				return eventId;
			}
			set {
				eventId = value;
			}
		}

		public float TriggerTime {
			get {
				return triggerTime;
			}
			set {
				triggerTime = value;
			}
		}

		public Texture Tx {
			get {
				return texture;
			}
			set {
				texture = value;
			}
		}

		public void OnClockEvnet ()
		{
			// Fires once the clock is at or below its trigger second, then unsubscribes so each
			// texture shows only once per SetChallengeTime; a NaN clock compares false and fires
			// nothing.
			if (me.ChallengeClock <= triggerTime) {
				ShowClockInfo (this);
				me.clockHandler -= OnClockEvnet;
			}
		}
	}

	public event ClockHandler clockHandler;
	#endregion

	#endregion

	public static bool Unlock {
		get {
			// Stored as text: value + "" writes True or False, which Convert.ToBoolean reads back
			// regardless of case, and a missing key reads as false.
			return Convert.ToBoolean (PlayerPrefs.GetString (Record.Keys.Challenge_Unlock + "", "false"));
		}
		set {
			PlayerPrefs.SetString (Record.Keys.Challenge_Unlock + "", value + "");
		}
	}

	#region getter/setter
	public float ChallengeClock {
		get {
			return this.challengeClock;
		}

		set {
			// Every assignment raises clockHandler, including the decrement on each tick.
			challengeClock = value;
			if (clockHandler != null) {
				clockHandler ();
			}
		}
	}

	public int BossIndex {
		get {
			return this.bossIndex;
		}

		set {
			bossIndex = value;
		}
	}

	public float ChallengeTime {
		get {
			return this.challengeTime;
		}
	}

	public float ConsumeTime {
		get {
			return this.consumeTime;
		}

		set {
			consumeTime = value;
		}
	}

	public int ChallengePhase {
		get {
			return challengePhase;
		}
		
		set {
			challengePhase = value;
		}
	}
	#endregion

	internal void SetChallengeTime (float challengeTime)
	{
		// Clearing first drops handlers left from an earlier time limit, so each call starts with
		// a fresh set of five.
		clockHandler = null;

		this.challengeTime = challengeTime;
		// With a clock of 5, the first decrement to about 4.98 fires the 10 and 30 handlers in the
		// same call, in subscription order.
		clockHandler += new ClockEventArgs (0, 1, "1").OnClockEvnet;
		clockHandler += new ClockEventArgs (0, 2, "2").OnClockEvnet;
		clockHandler += new ClockEventArgs (0, 3, "3").OnClockEvnet;
		clockHandler += new ClockEventArgs (0, 10, "10").OnClockEvnet;
		clockHandler += new ClockEventArgs (0, 30, "30").OnClockEvnet;

	}

	public static void StartChallengeMode ()
	{
		me = Camera.main.gameObject.AddComponent<ChallengeEngine> ();
	}

	public static void ShowClockInfo (ClockEventArgs clockEventArgs)
	{
		UI.me.InitChallengeClockInfo (clockEventArgs);
	}

	public static void ShowBossBomb (ClockEventArgs clockEventArgs)
	{
		
	}

	void FixedUpdate ()
	{
		if (isPause) {
			return;
		}

		UpdateChallengeClock ();
	}

	public bool IsEnoughPower (float playerPower)
	{
		int[] rankPowerRequest = new int[] {
			0, 0, 0, 0, 0,
			911,
			1042,
			1173,
			1304,
			2065,
			2113,
			2113,
			2386,
			2386,
			3355,
			3355,
			3700,
			3700,
			4045
		};

		// Phases 1 to 5 need a power of 0 and phase 6 needs 911; ChallengePhase must lie between 1
		// and 19 to index the table.
		return rankPowerRequest [ChallengePhase - 1] <= playerPower;
	}

	public static void Pause ()
	{
		me.isPause = true;
	}

	public static void Continue ()
	{
		me.isPause = false;
	}

	private void UpdateChallengeClock ()
	{
		// 时钟已经结束
		if (float.IsNaN (ChallengeClock)) {
			return;
		}

		// 时钟结束，但是仍然有boss存活
		if (ChallengeClock - Time.deltaTime >= 0) {
			ChallengeClock -= Time.deltaTime;
		} else {
			// The check comes before the subtraction, so the clock is never driven negative: at
			// 0.01 with a 0.02 step it becomes NaN, and the NaN check above then skips every later
			// tick.
			ChallengeClock = float.NaN;
			if (MainScript.GetActiveEnemy (true)) {
				ChallengeFail ();
			}
		}
	}

	private void ChallengeFail ()
	{
		UI.me.InitChallengeFail ();
	}

	public int GetRewardBase (int phase)
	{
		int[] rankRewards = new int[] {
			500,
			510,
			520,
			530,
			540,
			600,
			650,
			700,
			750,
			800,
			800,
			850,
			900,
			950,
			1000,
			1000,
			1060,
			1120,
			1180,
			1240
		};

		// A phase of 0 or less, or above 20, falls back to 500; phase 3 gives 520.
		if (phase <= 0 || phase > rankRewards.Length) {
			return rankRewards [0];
		}
		return rankRewards [phase - 1];
	}

	public int GetRewardScore (float time)
	{
		// Convert.ToInt32 rounds to the nearest whole second, so 12.6 becomes 13 and scores 169;
		// the cap of 40 limits the score to 1600, and an ended NaN clock scores 0.
		int convertTime = float.IsNaN (time) ? 0 : Convert.ToInt32 (time);
		return Mathf.Min (convertTime, 40) * Mathf.Min (convertTime, 40);
	}

	void OnDestroy ()
	{
		me = null;
	}
}
