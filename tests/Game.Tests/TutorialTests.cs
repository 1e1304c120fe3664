using System.Collections.Generic;
using Xunit;
using static Start;

/// <summary>
/// The first-run tutorial (job 29) run from the start: the lessons in play on the menu's Start, then
/// the guides on the plane and wing screens.
/// </summary>
public class TutorialTests
{
	// From a fresh start to the menu, then its Start: a first run goes straight to stage 0.
	private static readonly string[] ToPlay = { "wait 12", "tap 628 475", "wait 12", "tap 360 964" };
	// Fire: the finger on the plane, moved a little so the plane flies and shoots. A lesson coming up
	// meanwhile stops the time, and the releases of the drags left tap its dialogue on.
	private const string Fire = "drag 360 862 362 862 8";
	// The boss's parts side by side: the finger sweeps the plane across them, firing.
	private const string Sweep = "drag 240 862 480 862", SweepBack = "drag 480 862 240 862";
	// The guide buttons: ChangeWeapon's on the right, Skill's and Shield's on the left.
	private const string RightGuide = "tap 645 805";
	private const string LeftGuide = "tap 75 805";

	[Fact]
	public void TheFirstRunTeachesEachLessonInPlayAndEachGuideOnThePlaneAndWingScreens ()
	{
		// The first lesson comes up at 21 s of the stage and stops the time: its dialogue goes on by
		// a tap anywhere, its guide only by a tap on the guide.
		string folder = Start.NewDataFolder ();
		Start run = Start.Run (folder, Script (ToPlay, new string[] {
			"wait 40", "screen", "tap 360 640", "wait 1", "tap 100 300", "tap 640 1200", "wait 10", "screen"
		}));
		string[] screens = Screens (run);
		Assert.Contains ("<Course2-0>", screens [0]);
		Assert.Contains ("<Course2-1>", screens [1]);
		Assert.Contains ("Button [BulletButton] \"\" (x:570, y:730, width:150, height:150)", screens [1]);
		Assert.DoesNotContain ("Box [BulletButton]", screens [1]);
		Assert.Equal (0f, run.Static ("UnityEngine.Time", "timeScale"));
		Assert.InRange ((float)run.Static ("EnemyRunner", "Runtime"), 21f, 21.1f);
		Assert.Equal (true, run.Static ("Teach", "IsTeaching"));
		Assert.DoesNotContain ("Course.", Start.Prefs (folder));

		// The whole tutorial: each lesson's HUD button shows once it is done; the stage won, the
		// plane, wing and upgrade guides lead on to the stage screen.
		folder = Start.NewDataFolder ();
		run = Start.Run (folder, Script (ToPlay, new string[] {
			"wait 30", "tap 360 640", "wait 1", RightGuide, "wait 1", "screen" }, Repeat (3, Fire),
			Repeat (2, LeftGuide, "wait 1"), new string[] { "screen" }, Repeat (10, Sweep + " 8", SweepBack + " 8"),
			Repeat (3, LeftGuide, "wait 1"), new string[] { "screen" }, Repeat (28, Sweep + " 2", SweepBack + " 2"),
			new string[] { "wait 6" }, Repeat (4, "tap 360 640", "wait 1"), new string[] {
				// a chest and the treasure's button, then the statistics, with pay point 0 offered
				// first: declined
				"wait 4", "tap 360 640", "wait 1", "tap 361 850", "wait 4", "tap 184 1190", "wait 5", "tap 187 821", "wait 8", "screen",
				"tap 360 640", "wait 2", "tap 515 1116", "wait 5", "screen",
				"tap 360 640", "wait 2", "screen", "tap 632 845", "wait 6", "screen", "tap 515 1116", "wait 5", "screen"
			}));
		screens = Screens (run);
		string[] lessons = { "ChangeWeapon", "Skill", "Shield", "Win", "ChoosePlane", "ChooseWing", "UpgradeFrame", "Wing2Rank" };
		// Each in its turn (the wing screen's last guide is let go with the screen, not freed).
		int at = 0;
		foreach (string lesson in lessons) {
			at = run.log.IndexOf ("TryToShow name = " + lesson, at);
			Assert.True (at >= 0, lesson);
		}
		Assert.Contains ("Box [BulletButton]", screens [0]);
		Assert.DoesNotContain ("Box [SkillButton]", screens [0]);
		Assert.Contains ("Box [SkillButton]", screens [1]);
		Assert.DoesNotContain ("Box [ShieldButton]", screens [1]);
		Assert.Contains ("Box [ShieldButton]", screens [2]);
		Assert.StartsWith ("state 11 (choosePlane)", screens [3]);
		Assert.Contains ("<Course7-0>", screens [3]);
		Assert.StartsWith ("state 12 (choosePlane)", screens [4]);
		Assert.Contains ("<Course8-1>", screens [4]);
		Assert.Contains ("<kuang>", screens [4]);
		Assert.Contains ("<jiantou>", screens [5]);
		Assert.Contains ("UpgradePlane", run.log);
		Assert.Contains ("<jiantou>", screens [6]);
		Assert.StartsWith ("state 2 (choosePlane)", screens [7]);
		string prefs = Start.Prefs (folder);
		foreach (string lesson in lessons) {
			Assert.Contains ("i	Course." + lesson + "	2", prefs);
		}
		Assert.Contains ("i	Teach.IsFirstTeaching	1", prefs);
		Assert.Contains ("i	Plane|0|Upgrade	1", prefs);
	}
}
