using System.Collections.Generic;
using System.IO;
using Xunit;
using static Start;

/// <summary>
/// Challenge mode (job 28) run from the start: the menu's Challenge, the plane and wing screens,
/// stage 8 on the clock with ChallengeEngine on the main camera; the billing stand-in answers
/// unpaid.
/// </summary>
public class ChallengeTests
{
	// From a start to the menu: the daily screen closed with its X, then the menu's intro.
	private static readonly string[] ToMenu = { "wait 12", "tap 628 475", "wait 12" };
	// The menu's Challenge, then Next on the plane screen and on the wing screen.
	private static readonly string[] ToStage8 = { "tap 360 1195", "wait 4", "tap 515 1116", "wait 4", "tap 515 1116" };
	// Fire at the boss chain: the finger on the plane, moved a little so the plane flies and shoots.
	private const string Fire = "drag 360 862 362 862 2";
	// A run that is not the first, with challenge mode opened by finishing stage 1 and the plane
	// upgraded to the top, so its shots break a chain part before the part's 30 s are up.
	private static readonly string[] Opened = {
		"i	Teach.IsFirstTeaching	1", "i	Course.ChoosePlane	2", "i	Course.ChooseWing	2", "i	Course.UpgradeFrame	2",
		"i	Course.Wing2Rank	2", "i	Course.Skill	2", "i	Course.Shield	2", "i	Course.ChangeWeapon	2",
		"i	Plane|0|Upgrade	5", "s	Challenge_Unlock	True"
	};

	private static string Folder (string[] prefs, params string[] more)
	{
		return NewDataFolder (Script (prefs, more));
	}

	private static int FirstWith (string[] screens, string text)
	{
		return System.Array.FindIndex (screens, s => s.Contains (text));
	}

	private static object Member (object obj, string name)
	{
		return obj.GetType ().GetProperty (name).GetValue (obj);
	}

	[Fact]
	public void ChallengeModeIsStage8OnTheClockWithAPhaseForEachPartAndItsPayAndFailPaths ()
	{
		// Locked on a fresh start: the lock is drawn and the button tells the conditions.
		string[] screens = Screens (Start.Run (Start.NewDataFolder (), Script (ToMenu, new string[] {
			"screen", "tap 360 1195", "wait 1", "screen"
		})));
		Assert.Contains ("Box [ChallengeLock]", screens [0]);
		Assert.StartsWith ("state 1 (choosePlane)", screens [1]);
		Assert.Contains ("<kaiqitiaojian>", screens [1]);

		// Opened: its tip once, then through the plane and wing screens to stage 8. The first chain
		// part broken shows the phase banner, then pay point 0 to go on; declined, back to the menu.
		Start run = Start.Run (Folder (Opened), Script (ToMenu, new string[] {
			"screen", "tap 360 642", "wait 12" }, ToStage8, new string[] { "wait 30" },
			Repeat (12, Fire, "screen"), new string[] { "wait 8", "screen", "tap 184 1190", "wait 12", "screen" }));
		screens = Screens (run);
		Assert.Contains ("<bossmoshikaiqi>", screens [0]);
		Assert.DoesNotContain ("ChallengeLock", screens [0]);
		Assert.Contains ("Phase = 2", run.log);
		int banner = FirstWith (screens, "Box [CH_PhaseString]");
		Assert.InRange (banner, 1, 12);
		Assert.StartsWith ("state 3 (play)", screens [banner]);
		Assert.StartsWith ("state 10 (play)", screens [13]);
		Assert.Contains ("<pay0>", screens [13]);
		Assert.Contains ("<leaveGame>", screens [13]);
		Assert.Contains ("SendFaild msgId = 0", run.log);
		Assert.StartsWith ("state 1 (choosePlane)", screens [14]);

		// Pay point 0 bought before: the parts go on breaking, and at phase 5, with one skill left,
		// skills are offered. Closed, the chain goes on: a phase for each part broken, the boss
		// (3 parts) and then one enemy a part, to its end (the later offers closed too), which goes
		// straight to the statistics, with no treasure.
		run = Start.Run (Folder (Opened, "s	OpenBossModeTip	True", "i	paypoint0	1", "i	SkillNum	1"), Script (ToMenu, ToStage8,
			new string[] { "wait 30" }, Repeat (46, Fire), new string[] { "screen", "tap 557 335", "wait 1" }, Repeat (10, Fire),
			Repeat (14, Fire, "tap 557 335"), new string[] { "wait 8", "screen" }));
		Assert.InRange (run.log.IndexOf ("Phase = 5"), 0, run.log.IndexOf ("> screen"));
		Assert.Contains ("<Title_BuySkill>", Screens (run) [0]);
		object engine = run.Static ("ChallengeEngine", "me");
		int chained = (int)Member (engine, "BossIndex");
		Assert.True (chained >= 3, chained + " enemies of the chain gone");
		Assert.InRange ((int)Member (engine, "ChallengePhase") - chained, 3, 4);
		Assert.StartsWith ("state 5 (play)", Screens (run) [1]);
		Assert.Contains ("Box [Phase]", Screens (run) [1]);
		Assert.DoesNotContain ("state 15", run.log);

		// Not firing: the clock warns at 30, 10, 3, 2 and 1 s left; out of time with the chain alive,
		// the plane is pulled off and the relive tip shown; its pay point answered unpaid ends the stage.
		run = Start.Run (Folder (Opened, "s	OpenBossModeTip	True"), Script (ToMenu, ToStage8,
			Repeat (80, "wait 1", "screen"), new string[] { "tap 360 692", "wait 8", "screen" }));
		screens = Screens (run);
		int[] warnings = new int[5];
		string[] seconds = { "30", "10", "3", "2", "1" };
		for (int i = 0; i < seconds.Length; i++) {
			warnings [i] = FirstWith (screens, "Box [box] \"<" + seconds [i] + ">\"");
			Assert.True (warnings [i] > (i == 0 ? 0 : warnings [i - 1]), seconds [i] + " s");
		}
		int fail = FirstWith (screens, "<fuhuo_boss>");
		Assert.True (fail > warnings [4]);
		Assert.Contains ("<Title_BuyLife>", screens [fail]);
		Assert.Contains ("<fuhuo_boss>", screens [79]);
		Assert.Contains ("SendFaild msgId = 3", run.log);
		Assert.StartsWith ("state 5 (play)", screens [80]);
		Assert.Contains ("Box [Phase]", screens [80]);
		Assert.Equal ("ChallengeMode", run.Static ("Game", "GameMode").ToString ());
		Assert.Equal (8, run.Static ("MainScript", "gameRank"));
		engine = run.Static ("ChallengeEngine", "me");
		Assert.Same (Member (run.Static ("UnityEngine.Camera", "main"), "gameObject"), Member (engine, "gameObject"));
	}
}
