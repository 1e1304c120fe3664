using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using static Start;

/// <summary>
/// The stage-play jobs on the "play" scene, run from the start: a later run (tutorial done) goes
/// through the plane, wing and stage screens into stage 0. Three runs serve several jobs each: a
/// short one (launch, a drag, the trail weapon, the shield), the whole stage swept with fire to
/// the statistics, and the stage up to its boss, whose first limb the skill takes.
/// </summary>
public class PlayTests
{
	// Menu Start → plane screen Next → wing screen Next → stage 0's Go → loader → play, fly-in done.
	private static readonly string[] ToPlay = {
		"wait 12", "tap 628 475", "wait 12", "tap 360 964", "wait 6", "tap 515 1116", "wait 4", "tap 515 1116", "wait 4",
		"tap 515 1116", "wait 12"
	};
	private const string Pause = "tap 657 27";
	private const string Skill = "tap 77 1067";
	private const string Shield = "tap 77 1204";
	private const string WeaponButton = "tap 643 1204";
	// The treasure's first and last chests, and its button to the statistics.
	private const string FirstChest = "tap 157 503";
	private const string LastChest = "tap 561 702";
	private const string TreasureButton = "tap 361 850";

	// Saved progress of a later run: the courses done, this plane upgrade, 1000 gold, 3 skills and
	// shields, and pay point 0 bought (so the results are not replaced by its offer).
	private static string Folder (int upgrade, params string[] more)
	{
		return Folder (upgrade, 1, more);
	}

	private static string Folder (int upgrade, int paypoint0, params string[] more)
	{
		List<string> prefs = new List<string> { "i\tTeach.IsFirstTeaching\t1", "i\t0\t1000", "i\tSkillNum\t3", "i\tShieldNum\t3",
			"i\tPlane|0|Upgrade\t" + upgrade, "i\tpaypoint0\t" + paypoint0 };
		foreach (string course in new string[] { "ChoosePlane", "ChooseWing", "UpgradeFrame", "Wing2Rank", "ChangeWeapon", "Shield", "Skill", "Win" }) {
			prefs.Add ("i\tCourse." + course + "\t2");
		}
		prefs.AddRange (more);
		return NewDataFolder (prefs.ToArray ());
	}

	// The finger sweeps the plane left and right across the middle, so it fires all the while.
	private static IEnumerable<string> Sweeps (int count)
	{
		for (int i = 0; i < count; i++) {
			yield return "drag 240 900 480 900 1";
			yield return "drag 480 900 240 900 1";
		}
	}

	#region reading the game's objects (they live in the run's own load context)
	private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	private static object Get (object o, string member)
	{
		for (Type t = o.GetType (); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField (member, Any);
			if (f != null) {
				return f.GetValue (o);
			}
			PropertyInfo p = t.GetProperty (member, Any);
			if (p != null) {
				return p.GetValue (o);
			}
		}
		throw new ArgumentException (member);
	}

	private static object Call (object o, string method, params object[] args)
	{
		return o.GetType ().GetMethod (method, Any, null, Array.ConvertAll (args, a => a.GetType ()), null).Invoke (o, args);
	}

	private static float F (object o, string member)
	{
		return Convert.ToSingle (Get (o, member));
	}

	// A transform's children.
	private static List<object> Children (object transform)
	{
		List<object> children = new List<object> ();
		foreach (object child in (IEnumerable)transform) {
			children.Add (child);
		}
		return children;
	}

	private static bool Active (object transform)
	{
		return (bool)Get (Get (transform, "gameObject"), "active");
	}

	// The active members of a MemberManager's branches (enemies, bullets).
	private static List<object> Members (object manager)
	{
		List<object> members = new List<object> ();
		foreach (object branch in ((IDictionary)Get (manager, "branchs")).Values) {
			members.AddRange (Children (branch).FindAll (Active));
		}
		return members;
	}

	// A component of a transform's object, by its type's name in the game, asked for as the game
	// asks: GetComponent<T>.
	private static object Component (object transform, string type)
	{
		object go = Get (transform, "gameObject");
		Type t = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext (go.GetType ().Assembly).LoadFromAssemblyName (new AssemblyName ("Game")).GetType (type);
		return go.GetType ().GetMethod ("GetComponent", Type.EmptyTypes).MakeGenericMethod (t).Invoke (go, null);
	}

	private static bool IsNull (object unityObject)
	{
		return unityObject == null || unityObject.Equals (null);
	}

	// The gold that the treasure's first chest shows: Element.DrawDigit draws each digit as a box
	// on the strip of ten, shifted left by its value in tenths of the strip from the digit's place.
	private static int ChestGold (string screen)
	{
		int gold = 0, place = 137;
		foreach (string line in screen.Split ('\n')) {
			if (line.Contains ("Box [GoldNum]")) {
				int x = int.Parse (line.Substring (line.IndexOf ("(x:") + 3).Split (',') [0]);
				gold = gold * 10 + (place - x) / 28;
				place += 28;
			}
		}
		return gold;
	}
	#endregion

	#region the shared runs
	private static readonly string WholeFolder = Folder (5);

	// Launch, a drag to the left firing the shot, the shield, the weapon button twice (the trail),
	// and a drag back firing it to the end.
	private static readonly Lazy<Start> Short = new Lazy<Start> (() => Start.Run (Folder (1), Script (ToPlay,
		"drag 360 900 200 900 1", Shield, WeaponButton, WeaponButton, "drag 200 900 300 900 1.5")));

	// The shield at once, then sweeps through the waves, the boss's warning (a screen on its name)
	// and fight (a screen on its life bar) to the treasure (a screen before its first chest and after
	// each of two) and the statistics.
	private static readonly Lazy<Start> Whole = new Lazy<Start> (() => Start.Run (WholeFolder, Script (ToPlay, Shield,
		Sweeps (51), "screen", Sweeps (7), "screen", Sweeps (22), "wait 3", "screen", FirstChest, "wait 1", "screen",
		LastChest, "wait 1", "screen", TreasureButton, "wait 6", "screen")));

	// Sweeps until the waves are done, idle through the boss's arrival, then a short hold (the
	// plane under control) while a second finger taps the skill; the plane then stays idle.
	private static readonly Lazy<Start> ToTheBoss = new Lazy<Start> (() => Start.Run (Folder (5), Script (ToPlay, Shield,
		Sweeps (49), "wait 18", "hold 360 900 350 900 0.04", Skill, "release", "wait 4")));
	#endregion

	[Fact]
	public void TheStageStartsWithItsSchedulePreheatAndMapAndItsPowerGate ()
	{
		Start run = Short.Value;
		Assert.DoesNotContain ("Exception", run.log);
		Assert.Equal (0, run.Static ("MainScript", "gameRank"));
		float runtime = (float)run.Static ("EnemyRunner", "Runtime");
		Assert.True (runtime > 8, "runtime " + runtime);
		// Stage 0's schedule holds 87 teams; those fully created are dropped, the rest wait.
		int left = ((IList)run.Static ("EnemyRunner", "allRunners")).Count;
		Assert.InRange (left, 60, 86);
		Assert.True (((IDictionary)Get (run.Static ("MainScript", "enemys"), "branchs")).Contains ("Preheat"));
		Assert.True (((IDictionary)Get (run.Static ("MainScript", "effects"), "branchs")).Contains ("Preheat"));
		Assert.True (((IDictionary)run.Static ("Item", "fathers")).Contains ("capsule"));
		Assert.True (F (run.Static ("Map", "floorSize"), "z") > 0);

		// Stage 3 asks 670 power: the first plane upgraded once has 648, so its Go shows the gate's
		// tip; "continue" goes on to the stage anyway.
		run = Start.Run (Folder (1, "s\tRank|3|Unlock\tTrue"), "wait 12", "tap 628 475", "wait 12", "tap 360 964", "wait 6",
			"tap 515 1116", "wait 4", "tap 515 1116", "wait 4", "tap 515 1116", "wait 2", "screen", "tap 535 642", "wait 10", "screen");
		string[] screens = Screens (run);
		Assert.StartsWith ("state 2 (choosePlane)", screens [0]);
		Assert.Contains ("Texture [] \"<ciguandiren>\"", screens [0]);
		Assert.StartsWith ("state 3 (play)", screens [1]);
		Assert.Equal (3, run.Static ("MainScript", "gameRank"));
	}

	[Fact]
	public void TheLauncherFliesThePlayerInAndHandsItTheControl ()
	{
		Start run = Short.Value;
		Assert.Equal ("End", run.Static ("Launcher", "state").ToString ());
		object player = run.Static ("Player", "Instance");
		object transform = Get (player, "transform");
		Assert.True (IsNull (Get (transform, "parent")));
		Assert.InRange (F (Get (transform, "position"), "y"), 19.9f, 20.1f);
		Assert.False ((bool)run.Static ("Player", "isStage"));
		Assert.True ((bool)run.Static ("Player", "CanControl"));
		// The launcher's end gives the plane its wings.
		Assert.Equal (2, ((Array)Get (player, "wingPlanes")).Length);
	}

	[Fact]
	public void ADragSteersThePlaneAndItFiresItsWeaponsBulletsTrailShotsHoming ()
	{
		Start run = Short.Value;
		object player = run.Static ("Player", "Instance");
		// 160 to the left, then 100 back: about 1.4 units left of the middle.
		float x = F (Get (Get (player, "transform"), "position"), "x");
		Assert.InRange (x, -2f, -0.8f);
		Assert.Equal ((byte)2, (byte)Get (player, "weaponIndex"));
		IDictionary bullets = (IDictionary)Get (run.Static ("Player", "BulletMng"), "branchs");
		Assert.NotEmpty (Children (bullets ["Bullet0"]));
		// Trail shots turn towards the enemies the player picks for them.
		List<object> trails = Children (bullets ["Bullet2"]).FindAll (Active);
		Assert.NotEmpty (trails);
		Assert.Contains (trails, t => Math.Abs (F (Get (t, "forward"), "x")) > 0.05f);

		// A shot takes one bullet from the pool and wakes no other where it was left.
		object shots = bullets ["Bullet0"];
		foreach (object shot in Children (shots)) {
			Call (Get (shot, "gameObject"), "SetActiveRecursively", false);
		}
		object transform = Get (player, "transform");
		Call (player, "AddBullet", "0", Get (transform, "localScale"), Get (transform, "position"), Get (transform, "rotation"));
		Assert.Single (Children (shots).FindAll (Active));
	}

	[Fact]
	public void EnemiesComeOnScheduleFlyTheirPathsAndFire ()
	{
		Start run = Short.Value;
		List<object> enemies = Members (run.Static ("MainScript", "enemys"));
		Assert.NotEmpty (enemies);
		Assert.Contains (enemies, e => !IsNull (Component (e, "iTween")));
		// Their bullets fly down the screen, toward the player.
		List<object> bullets = Members (run.Static ("MainScript", "enemyBullets"));
		Assert.NotEmpty (bullets);
		Assert.All (bullets, b => Assert.True (F (Get (b, "forward"), "z") < 0));
		// Every team still waiting is not yet due.
		float runtime = (float)run.Static ("EnemyRunner", "Runtime");
		foreach (object team in (IList)run.Static ("EnemyRunner", "allRunners")) {
			Assert.False ((bool)Call (team, "IsTimeToNext", runtime - 0.05f));
		}
	}

	[Fact]
	public void HitsKillEnemiesWhoseGoldAndScoreTheStageTallies ()
	{
		Start run = Whole.Value;
		object rank = ((Array)run.Static ("MainScript", "ranks")).GetValue (0);
		int kills = (int)Get (rank, "KillCount"), score = (int)Get (rank, "Score"), gold = (int)Get (rank, "GoldCount");
		Assert.True (kills > 40, "kills " + kills);
		Assert.True (score > 0);
		Assert.True (gold > 0);
		// The dead drop their coins.
		Assert.NotEmpty (Children (((IDictionary)run.Static ("Item", "fathers")) ["money"]));
		string results = Screens (run) [5];
		Assert.Contains ("TextArea [textarea] \"" + score + "\" (x:387, y:319", results);
		Assert.Contains ("TextArea [textarea] \"" + gold + "\" (x:387, y:438", results);

		// A part whose hp is gone takes no second hit before it goes: two hits in one frame on an
		// elite's last part (once the first is gone and the next is on) count one kill.
		run = Start.Run (Folder (1), Script (ToPlay, "wait 30"));
		object elite = Members (run.Static ("MainScript", "enemys")).Find (e => (string)Get (Get (e, "gameObject"), "tag") == "Elite");
		object enemy = Component (elite, "Enemy");
		rank = ((Array)run.Static ("MainScript", "ranks")).GetValue (0);
		for (int hits = 1; hits <= 2; hits++) {
			if (hits == 2) {
				elite.GetType ().Assembly.GetType ("UnityEngine.EngineHost").GetMethod ("Run").Invoke (null, new object[] { 1f });
			}
			object limb = ((IList)Get (enemy, "Limbs")).Cast<object> ().First (l => (bool)Get (l, "enabled"));
			object life = Get (limb, "life");
			life.GetType ().GetField ("hp", Any).SetValue (life, 1f);
			kills = (int)Get (rank, "KillCount");
			for (int i = 0; i < hits; i++) {
				Call (limb, "Hurt", 5f);
			}
		}
		Assert.Equal (kills + 1, (int)Get (rank, "KillCount"));
	}

	[Fact]
	public void CoinsAndUpgradersArePickedUp ()
	{
		Start run = Whole.Value;
		object rank = ((Array)run.Static ("MainScript", "ranks")).GetValue (0);
		// The stage's gold is the treasure chest's and that of the coins picked up, 25 each.
		int gold = (int)Get (rank, "GoldCount") - ChestGold (Screens (run) [3]);
		Assert.True (gold > 0);
		Assert.Equal (0, gold % 25);
		// Upgraders dropped by the teams that carry one raised the weapon's level.
		Assert.True (((IDictionary)run.Static ("Item", "fathers")).Contains ("upgrader"));
		Assert.True ((int)Get (run.Static ("Player", "Instance"), "WeaponLevel") > 0);
	}

	[Fact]
	public void TheSkillButtonTappedWhileSteeringBlastsTheBosssFirstLimb ()
	{
		Start run = ToTheBoss.Value;
		Assert.Equal (2, run.Static ("Player", "skillNum"));
		Assert.False ((bool)run.Static ("AuraSkill", "isSkill"));
		// The boss's first limb (6000) went in the blast: one phase on, two limbs left.
		object boss = Children (Get (run.Static ("MainScript", "bossFather"), "transform")) [0];
		object enemy = Component (boss, "Enemy");
		Assert.Equal (1, (int)Get (Get (enemy, "life"), "phase"));
		Assert.Equal (2, ((IList)Get (enemy, "Limbs")).Count);
	}

	[Fact]
	public void TheShieldTurnsThePlayersColliderOffAndBackOn ()
	{
		// Two seconds after the tap the shield is up and the plane cannot be hit.
		Start run = Short.Value;
		Assert.Equal (2, run.Static ("Player", "shieldNum"));
		Assert.True ((bool)run.Static ("SkillShield", "IsEnable"));
		Assert.False ((bool)Get (Get (run.Static ("Player", "Instance"), "collider"), "enabled"));

		// Used at the start of the whole stage, it is long gone by its end.
		run = Whole.Value;
		Assert.Equal (2, run.Static ("Player", "shieldNum"));
		Assert.False ((bool)run.Static ("SkillShield", "IsEnable"));
		Assert.True ((bool)Get (Get (run.Static ("Player", "Instance"), "collider"), "enabled"));
	}

	[Fact]
	public void TheBossComesAfterItsWarningLosesItsLimbsToAChainAndItsEndEndsTheStage ()
	{
		Start run = Whole.Value;
		Assert.DoesNotContain ("Exception", run.log);
		string[] screens = Screens (run);
		Assert.StartsWith ("state 3 (play)", screens [0]);
		Assert.Contains ("Texture [] \"<name0>\" (x:139, y:538, width:442, height:204)", screens [0]);
		Assert.Contains ("Box [BossHpBarBg]", screens [1]);
		// Cleared, the stage opens the treasure: the first chest tapped shows its gold, a tap on
		// another then changes nothing, and the button goes on to the statistics.
		Assert.StartsWith ("state 15 (play)", screens [2]);
		Assert.DoesNotContain ("Box [GoldIcon]", screens [2]);
		Assert.Contains ("Box [Halo] \"\" (x:23, y:368,", screens [3]);
		Assert.Contains (ChestGold (screens [3]), new int[] { 3000, 500, 1000, 5000, 2000, 1500 });
		Assert.Equal (screens [3], screens [4]);
		Assert.StartsWith ("state 5 (play)", screens [5]);
		object main = run.Static ("MainScript", "me");
		Assert.False ((bool)Get (main, "isBossWar"));
		Assert.Empty ((IList)Get (main, "boss"));
		Assert.Empty (Children (Get (run.Static ("MainScript", "bossFather"), "transform")));
		Assert.True ((bool)Get (((Array)run.Static ("MainScript", "ranks")).GetValue (0), "IsFinished"));
		Assert.Contains ("ranid = 0, IsPlayed = True", run.log);

		// The first limb's death brings on the next enemy of its chain, which flies the boss's team.
		run = ToTheBoss.Value;
		Assert.DoesNotContain ("Exception", run.log);
		List<object> enemies = Members (run.Static ("MainScript", "enemys"));
		object escort = Assert.Single (enemies);
		Assert.Equal ("40", Get (escort, "name"));
		Assert.Equal (30, (int)Get (Get (Component (escort, "Enemy"), "team"), "type"));
	}

	[Fact]
	public void ThePlayerLosesAPhaseThenDiesAndTheDeclinedReliveTipShowsTheStatistics ()
	{
		// Left alone, the plane is rammed out of its first phase, flies back in, and dies in the
		// second; the relive tip comes when the death clock runs out. Its X declines at once.
		Start run = Start.Run (Folder (1), Script (ToPlay, "wait 42", "screen", "tap 557 335", "wait 4", "screen"));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 3 (play)", screens [0]);
		Assert.Contains ("Texture [] \"<Title_BuyLife>\"", screens [0]);
		Assert.DoesNotContain ("AndroidLinker SendMessage = 3", run.log);
		Assert.Contains ("SendFaild msgId = 3", run.log);
		Assert.StartsWith ("state 5 (play)", screens [1]);
		Assert.Contains ("Box [Fail]", screens [1]);
		object player = run.Static ("Player", "Instance");
		object life = Get (player, "life");
		Assert.Equal (0, (int)Get (life, "phase"));
		Assert.True (F (life, "hp") < 0);
		Assert.True (float.IsNaN (F (player, "deathClock")));
		object rank = ((Array)run.Static ("MainScript", "ranks")).GetValue (0);
		Assert.True ((bool)Get (rank, "IsDamage"));
		Assert.False ((bool)Get (rank, "IsFinished"));
	}

	[Fact]
	public void ThePauseMenuContinuesThroughTheCountdownRestartsAndGoesBackToTheMenu ()
	{
		// Continue: 3-2-1-Go, then play on; Restart: the stage again from its launch.
		Start run = Start.Run (Folder (1), Script (ToPlay, Pause, "wait 1", "screen", "tap 360 456", "wait 1", "screen",
			"wait 5", "screen", Pause, "wait 1", "tap 360 656", "wait 3"));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 4 (play)", screens [0]);
		Assert.Contains ("Box [Continue]", screens [0]);
		Assert.StartsWith ("state 18 (play)", screens [1]);
		Assert.StartsWith ("state 3 (play)", screens [2]);
		Assert.Equal ((byte)3, (byte)run.Static ("Scene", "state"));
		Assert.NotEqual ("End", run.Static ("Launcher", "state").ToString ());
		Assert.True ((float)run.Static ("EnemyRunner", "Runtime") < 3);
		Assert.Equal (0, (int)Get (((Array)run.Static ("MainScript", "ranks")).GetValue (0), "Score"));
		Assert.Equal (1f, (float)run.Static ("UnityEngine.Time", "timeScale"));

		// Back: through the loader to the menu.
		run = Start.Run (Folder (1), Script (ToPlay, Pause, "wait 1", "tap 360 856", "wait 10", "screen"));
		Assert.StartsWith ("state 1 (choosePlane)", Screens (run) [0]);
	}

	[Fact]
	public void TheStatisticsSaveTheHighScoreUnlockTheNextStageAndAddTheGoldToTheMoney ()
	{
		Start run = Whole.Value;
		string results = Screens (run) [5];
		Assert.Contains ("Box [Success]", results);
		Assert.Contains ("Box [NextRank]", results);
		object rank = ((Array)run.Static ("MainScript", "ranks")).GetValue (0);
		int score = (int)Get (rank, "Score"), gold = (int)Get (rank, "GoldCount");
		Assert.Equal (score, ((int[])run.Static ("MainScript", "highScores")) [0]);
		Assert.Equal (1000 + gold, run.Static ("MainScript", "money"));
		Assert.True ((bool)Get (((Array)run.Static ("MainScript", "ranks")).GetValue (1), "Unlock"));
		string prefs = Start.Prefs (WholeFolder);
		Assert.Contains ("i\t100\t" + score + "\n", prefs);
		Assert.Contains ("s\tRank|1|Unlock\tTrue\n", prefs);
		Assert.Contains ("i\t0\t" + (1000 + gold) + "\n", prefs);
	}

	[Fact]
	public void WithPayPointZeroNotBoughtAClearedStagesResultsGiveWayToItsOfferWhichUnpaidShowsTheFailTip ()
	{
		string folder = Folder (5, 0);
		Start run = Start.Run (folder, Script (ToPlay, Shield, Sweeps (80), "wait 3", FirstChest, "wait 1", TreasureButton,
			"wait 3", "screen", "tap 550 1190", "wait 1", "screen"));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 10 (play)", screens [0]);
		Assert.Contains ("Texture [] \"<pay0>\"", screens [0]);
		Assert.Contains ("SendFaild msgId = 0", run.log);
		Assert.Contains ("Texture [] \"<goumaishibai>\"", screens [1]);
		Assert.Contains ("s\tRank|1|Unlock\tTrue", Start.Prefs (folder));
	}
}
