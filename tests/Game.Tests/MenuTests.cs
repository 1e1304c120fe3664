/*
 * Drives the menu screens through whole runs of the game. Each test starts from a data folder of
 * saved prefs and hands Start.Run a script of waits, taps, drags and screen dumps. It then checks
 * the run's log, static fields and the prefs written back. ToMenu and ToPlanes are the shared
 * openings, LaterRun seeds a save past the tutorial with a chosen amount of gold, and Last cuts
 * the log down to its final screen dump. Where progress must last, a second run reuses the same
 * folder.
 */
using System;
using System.IO;
using Xunit;
using static Start;

/// <summary>
/// The menu jobs on the "choosePlane" scene, run from the start with taps on the rects UI.cs draws.
/// </summary>
public class MenuTests
{
	// A fresh start: the daily screen closed by its X, then the menu's 5.5 s intro.
	private static readonly string[] ToMenu = { "wait 12", "tap 628 475", "wait 12" };
	// A later run (tutorial done): the menu's Start leads to the plane screen.
	private static readonly string[] ToPlanes = { "wait 12", "tap 628 475", "wait 12", "tap 360 964", "wait 6" };

	// Progress saved by an earlier run: the tutorial done, and this much gold.
	private static string LaterRun (int money, params string[] more)
	{
		// Each line is a type, a key and a value split by tabs; key 0 holds the gold, as the daily
		// test's saved line i 0 1000 shows.
		return NewDataFolder (Script (new string[] { "i\tTeach.IsFirstTeaching\t1", "i\t0\t" + money, "i\tCourse.ChoosePlane\t2", "i\tCourse.ChooseWing\t2",
			"i\tCourse.UpgradeFrame\t2", "i\tCourse.Wing2Rank\t2", "i\tSkillNum\t3", "i\tShieldNum\t3" }, more));
	}

	private static string Last (string log, string marker)
	{
		// Returns the log from the last occurrence of the marker onward, usually the final screen
		// dump; a log without the marker makes LastIndexOf give -1, and Substring then throws.
		return log.Substring (log.LastIndexOf (marker));
	}

	[Fact]
	public void ClaimingTheDailyRewardPaysTheStreakAndAClaimedDayGoesStraightToTheMenu ()
	{
		// Seeds a one-day streak with yesterday's entry of 500; claiming must write today's entry
		// at 1000, raise ComboDay to 2 and save 1000 gold, with both day keys in DateTime's
		// default string form.
		string folder = NewDataFolder ("i\tDaily|ComboDay\t1", "s\tDaily|" + DateTime.Today.AddDays (-1) + "\t500");
		Start run = Start.Run (folder, "wait 12", "tap 361 879", "wait 3");
		Assert.Equal (1000, run.Static ("MainScript", "money"));
		string prefs = Start.Prefs (folder);
		Assert.Contains ("i\tDaily|ComboDay\t2", prefs);
		Assert.Contains ("s\tDaily|" + DateTime.Today + "\t1000", prefs);
		Assert.Contains ("i\t0\t1000", prefs);

		// A second run on the same folder finds today already claimed and lands on the menu, state
		// 1, without the daily screen.
		Assert.Contains ("state 1 (choosePlane)", Start.Run (folder, "wait 12", "screen").log);
	}

	[Fact]
	public void TheDailyXClosesWithoutClaiming ()
	{
		string folder = Start.NewDataFolder ();
		Start run = Start.Run (folder, Script (ToMenu, "screen"));
		Assert.Contains ("state 1 (choosePlane)", run.log);
		Assert.Equal (0, run.Static ("MainScript", "money"));
		// Closing by the X writes no Daily entry at all, so no line with that prefix reaches the
		// prefs.
		Assert.DoesNotContain ("Daily|", Start.Prefs (folder));
	}

	[Fact]
	public void StartGoesStraightToPlayOnAFirstRunAndToThePlaneScreenLater ()
	{
		// A fresh folder has the tutorial not done, so Start leads into play, state 3; the
		// LaterRun save marks it done, and the same tap opens state 11 instead.
		Assert.Contains ("state 3 (play)", Start.Run (Start.NewDataFolder (), Script (ToMenu, "tap 360 964", "wait 8", "screen")).log);
		Assert.Contains ("state 11 (choosePlane)", Start.Run (LaterRun (0), Script (ToPlanes, "screen")).log);
	}

	[Fact]
	public void HelpOpensAndItsBackButtonReturnsToTheMenu ()
	{
		Start run = Start.Run (Start.NewDataFolder (), Script (ToMenu, "tap 77 1002", "wait 2", "screen", "tap 580 1204", "wait 2", "screen"));
		Assert.Contains ("state 9 (choosePlane)", run.log);
		Assert.Contains ("Box [HelpInfo]", run.log);
		// The first dump is the help screen, state 9; Last keeps only the dump after the back tap,
		// which must be the menu again.
		Assert.Contains ("state 1 (choosePlane)", Last (run.log, "state"));
	}

	[Fact]
	public void QuitAsksFirstCancelStaysAndConfirmEndsTheProgram ()
	{
		Start run = Start.Run (Start.NewDataFolder (), Script (ToMenu, "tap 642 1202", "wait 2", "screen", "tap 535 642", "wait 2", "screen"));
		Assert.Contains ("<querentuichu>", run.log);
		// The whole log holds the question from the first dump, but the last dump, taken after
		// cancel, must not.
		Assert.DoesNotContain ("<querentuichu>", Last (run.log, "state"));
		Assert.DoesNotContain ("application quit", run.log);

		run = Start.Run (Start.NewDataFolder (), Script (ToMenu, "tap 642 1202", "wait 2", "tap 180 642", "wait 2", "screen"));
		Assert.Contains ("application quit", run.log);
		// After confirming, the program has ended before the script's one screen command, so no
		// state line appears at all.
		Assert.DoesNotContain ("state", run.log);
	}

	[Fact]
	public void TheSoundButtonTurnsMusicAndSoundOffAndOn ()
	{
		Start run = Start.Run (Start.NewDataFolder (), Script (ToMenu, "tap 77 1202", "wait 1", "screen"));
		Assert.Contains ("Button [Closed]", run.log);
		// One tap turns both sound and music off; the second run taps twice and expects sound back
		// on and the button showing Opened.
		Assert.Equal (false, run.Static ("Sound", "openSound"));
		Assert.Equal (false, run.Static ("Sound", "openMusic"));

		run = Start.Run (Start.NewDataFolder (), Script (ToMenu, "tap 77 1202", "wait 1", "tap 77 1202", "wait 1", "screen"));
		Assert.Contains ("Button [Opened]", run.log);
		Assert.Equal (true, run.Static ("Sound", "openSound"));
	}

	[Fact]
	public void ThePlaneScreenBrowsesByDragAndArrowsAndGoesBackOrOnToTheWings ()
	{
		Start run = Start.Run (LaterRun (0), Script (ToPlanes, "drag 680 600 40 600 0.5", "wait 2", "screen", "tap 97 508", "wait 2", "screen", "tap 204 1116", "wait 3", "screen"));
		// The log is split at the arrow tap: CP_Name1 must show before it, after the drag alone,
		// and CP_Name0 after it.
		Assert.Contains ("Box [CP_Name1]", run.log.Substring (0, run.log.IndexOf ("> tap 97 508")));
		Assert.Contains ("Box [CP_Name0]", run.log.Substring (run.log.IndexOf ("> tap 97 508")));
		Assert.Contains ("state 1 (choosePlane)", Last (run.log, "state"));

		Assert.Contains ("state 12 (choosePlane)", Start.Run (LaterRun (0), Script (ToPlanes, "tap 515 1116", "wait 4", "screen")).log);
	}

	[Fact]
	public void BuyingALockedPlaneTakesItsPriceOrShowsTheShortfall ()
	{
		string[] buy = Script (ToPlanes, "tap 622 508", "wait 2", "tap 542 831", "wait 2", "tap 360 642", "wait 2", "screen");
		string folder = LaterRun (100000);
		Start run = Start.Run (folder, buy);
		// With 100000 gold the plane costs 40656, which leaves 59344, and the unlock line is
		// saved.
		Assert.Equal (100000 - 40656, run.Static ("MainScript", "money"));
		Assert.Contains ("i\t121\t1", Start.Prefs (folder));
		Assert.Contains ("<goumaichenggong>", run.log);

		folder = LaterRun (1000);
		run = Start.Run (folder, buy);
		Assert.Equal (1000, run.Static ("MainScript", "money"));
		// With 1000 gold nothing is taken, the shortfall shown is 40656 - 1000 = 39656, and the
		// gold-buying box is the last screen.
		Assert.Contains ("price = 39656", run.log);
		Assert.Contains ("<Title_BuyGold>", Last (run.log, "state"));
		Assert.DoesNotContain ("i\t121\t1", Start.Prefs (folder));
	}

	[Fact]
	public void AWingIsChosenAndALockedOneBoughtForGold ()
	{
		string folder = LaterRun (100000);
		Start run = Start.Run (folder, Script (ToPlanes, "tap 515 1116", "wait 4", "tap 240 983", "wait 1", "screen", "tap 240 983", "wait 2", "tap 360 642", "wait 2"));
		// The first tap on a wing only moves the focus frame to x 180; the second tap on it opens
		// the purchase, which the next tap confirms.
		Assert.Contains ("Box [CW_Frame_Wing_Focus] \"\" (x:180", run.log);
		Assert.Contains ("s\tWingPlane_Unlock|1\tTrue", Start.Prefs (folder));
		Assert.True ((int)run.Static ("MainScript", "money") < 100000);
	}

	[Fact]
	public void UpgradingThePlaneRaisesItsLevelForItsPriceOrShowsTheShortfall ()
	{
		string[] upgrade = Script (ToPlanes, "tap 515 1116", "wait 4", "tap 632 845", "wait 2", "tap 360 692", "wait 6", "screen");
		string folder = LaterRun (100000);
		Start run = Start.Run (folder, upgrade);
		Assert.Contains ("i\tPlane|0|Upgrade\t1", Start.Prefs (folder));
		// An upgrade costs 500 here, since 100000 drops to 99500; with 100 gold the log shows
		// price = 400, that is 500 minus the gold held, and no level is saved.
		Assert.Equal (99500, run.Static ("MainScript", "money"));

		folder = LaterRun (100);
		run = Start.Run (folder, upgrade);
		Assert.DoesNotContain ("Plane|0|Upgrade", Start.Prefs (folder));
		Assert.Contains ("price = 400", run.log);
	}

	[Fact]
	public void TheStageScreenRefusesALockedStageAndStartsAnOpenOneThroughTheLoader ()
	{
		// The extra pref gives the plane upgrade level 1 before the stage screen; the closing 8 s
		// wait gives the loader time to reach play.
		Start run = Start.Run (LaterRun (0, "i\tPlane|0|Upgrade\t1"), Script (ToPlanes, "tap 515 1116", "wait 4", "tap 515 1116", "wait 4",
			"tap 622 508", "wait 2", "tap 515 1116", "wait 2", "screen", "tap 360 642", "wait 2", "tap 97 508", "wait 2", "tap 515 1116", "wait 8", "screen"));
		Assert.Contains ("Box [CR_Name1]", run.log);
		Assert.Contains ("<chenggongtongguo>", run.log);
		Assert.Contains ("state 3 (play)", Last (run.log, "state"));
	}

	[Fact]
	public void TheShopSellsSkillsAndShieldsForGoldUpToTheirCapsAndGoesBack ()
	{
		string[] toShop = Script (ToPlanes, "tap 358 1257", "wait 3");
		Start run = Start.Run (LaterRun (30000), Script (toShop, "tap 573 598", "wait 3", "tap 573 726", "wait 3", "tap 204 1116", "wait 3", "screen"));
		// One tap on each item buys one of each, so both counts go from 3 to 4 and the gold drops
		// by both prices.
		Assert.Equal (4, run.Static ("Player", "skillNum"));
		Assert.Equal (4, run.Static ("Player", "shieldNum"));
		Assert.Equal (30000 - Player.PRICE_SKILL - Player.PRICE_SHIELD, run.Static ("MainScript", "money"));
		Assert.Contains ("state 11 (choosePlane)", Last (run.log, "state"));

		// With 100 gold the skill is not bought, and both the count and the gold stay as they
		// were.
		run = Start.Run (LaterRun (100), Script (toShop, "tap 573 598", "wait 3"));
		Assert.Equal (3, run.Static ("Player", "skillNum"));
		Assert.Equal (100, run.Static ("MainScript", "money"));

		// A saved count of 9 is already at the cap, so the shop shows its limit message and takes
		// no gold.
		run = Start.Run (LaterRun (30000, "i\tSkillNum\t9"), Script (toShop, "tap 573 598", "wait 2", "screen"));
		Assert.Contains ("<shuliangyida>", Last (run.log, "state"));
		Assert.Equal (30000, run.Static ("MainScript", "money"));
	}

	[Fact]
	public void ProgressSavedInOneRunIsThereInTheNext ()
	{
		string folder = LaterRun (100000);
		Start.Run (folder, Script (ToPlanes, "tap 622 508", "wait 2", "tap 542 831", "wait 2", "tap 360 642", "wait 2"));
		Start run = Start.Run (folder, "wait 12", "tap 628 475", "wait 1");
		// The second run only closes the daily screen, so the gold and planeUnlock it shows come
		// from the prefs the first run saved.
		Assert.Equal (100000 - 40656, run.Static ("MainScript", "money"));
		Assert.Equal (1, ((int[])run.Static ("MainScript", "planeUnlock")) [1]);
	}
}
