using System.Collections.Generic;
using System.IO;
using Xunit;
using static Start;

/// <summary>
/// Pay points through the billing stand-in (it answers unpaid unless the test runs it paid), and
/// the Android pause and resume.
/// </summary>
public class PayTests
{
	// From a start to the menu: the daily screen closed with its X, then the menu's intro.
	private static readonly string[] ToMenu = { "wait 12", "tap 628 475", "wait 12" };
	// A run that is not the first, with the plane screen's course done: the menu's Start leads to
	// the plane screen and its buttons answer.
	private static readonly string[] NotFirstRun = { "i	Teach.IsFirstTeaching	1", "i	Course.ChoosePlane	2" };
	// A run that is not the first, with the courses done and the plane upgraded once: through the
	// plane and wing screens to the first stage's Go (never played, so free) and into play, where
	// the skill and shield buttons show; none of either is left.
	private static readonly string[] InPlay = {
		"i	Teach.IsFirstTeaching	1", "i	Course.ChoosePlane	2", "i	Course.ChooseWing	2", "i	Course.Wing2Rank	2",
		"i	Course.Skill	2", "i	Course.Shield	2", "i	Course.ChangeWeapon	2", "i	Plane|0|Upgrade	1",
		"i	SkillNum	0", "i	ShieldNum	0"
	};
	private static readonly string[] ToPlay = Script (ToMenu,
		"tap 360 964", "wait 4", "tap 515 1115", "wait 4", "tap 515 1115", "wait 4", "tap 515 1115", "wait 15");
	// A tip's Confirm.
	private const string Confirm = "tap 360 692";
	private const string PayFailTip = "Texture [] \"<goumaishibai>\"";
	private const string BackButton = "Box [Button] \"\" (x:85, y:1060, width:239, height:112)";

	private static bool MusicPlays (Start run)
	{
		object player = run.Static ("Sound", "soundPlayer");
		return (bool)player.GetType ().GetProperty ("isPlaying").GetValue (player);
	}

	[Fact]
	public void ThePayScreenDeclinesLocallyOnTheLeftAndSendsThePayPointOnTheRight ()
	{
		// Shop: the plane screen's Shop, then the big gift (pay id 5).
		Start run = Start.Run (NewDataFolder (NotFirstRun), Script (ToMenu, new string[] {
			"tap 360 964", "wait 6", "tap 360 1200", "wait 3",
			"tap 540 480", "wait 0.5", "screen",
			"tap 184 1190", "wait 5", "screen",
			"tap 540 480", "wait 0.5", "tap 550 1190", "wait 1", "screen"
		}));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 10 (choosePlane)", screens [0]);
		Assert.Contains ("Texture [] \"<pay5>\"", screens [0]);
		Assert.Contains ("Button [None] \"\" (x:49, y:1144, width:271, height:98)", screens [0]);
		Assert.Contains ("Button [None] \"\" (x:414, y:1144, width:271, height:98)", screens [0]);
		Assert.StartsWith ("state 16 (choosePlane)", screens [1]);
		string declined = run.log.Substring (0, run.log.IndexOf ("> tap 550 1190"));
		Assert.Contains ("SendFaild msgId = 5", declined);
		Assert.DoesNotContain ("AndroidLinker SendMessage", declined);
		string sent = run.log.Substring (run.log.IndexOf ("> tap 550 1190"));
		Assert.Contains ("AndroidLinker SendMessage = 5\nBilling stand-in: pay point 5 answered unpaid", sent);
		Assert.Contains ("FailCallBack msgId = 5\nSendFaild msgId = 5", sent);
		Assert.StartsWith ("state 16 (choosePlane)", screens [2]);
		Assert.Contains (PayFailTip, screens [2]);
	}

	[Fact]
	public void AShopGoldPackReachesTheStandInAndEveryUIButtonIsOffUntilItAnswers ()
	{
		Start run = Start.Run (NewDataFolder (NotFirstRun), Script (ToMenu, new string[] {
			"tap 360 964", "wait 6", "tap 360 1200", "wait 3", "screen",
			"tap 280 300", "screen", "wait 1", "screen"
		}));
		string[] screens = Screens (run);
		Assert.Contains (BackButton, screens [0]);
		Assert.Contains ("AndroidLinker SendMessage = 7\nBilling stand-in: pay point 7 answered unpaid", run.log);
		// The frame that sent the pay point: the shop's Back is off.
		Assert.DoesNotContain (BackButton, screens [1]);
		Assert.Contains ("FailCallBack msgId = 7\nSendFaild msgId = 7", run.log);
		Assert.Contains (BackButton, screens [2]);
		Assert.Contains (PayFailTip, screens [2]);
		Assert.Equal (0, (int)run.Static ("MainScript", "money"));
	}

	[Fact]
	public void ThePayGoldTipForAPlaneShortOfGoldSendsTheSmallestPackAndShowsTheFailTip ()
	{
		// 30000 gold against plane 1's 40656: 10656 short, the 20000 pack (id 6).
		Start run = Start.Run (NewDataFolder (Script (NotFirstRun, "i	0	30000")), Script (ToMenu, new string[] {
			"tap 360 964", "wait 4", "tap 622 508", "wait 2", "tap 515 1115", "wait 2",
			"tap 360 642", "wait 2", "screen", "tap 360 642", "wait 2", "screen"
		}));
		string[] screens = Screens (run);
		Assert.Contains ("price = 10656, id = 6", run.log);
		Assert.Contains ("Texture [] \"<pay3>\"", screens [0]);
		Assert.Contains ("Billing stand-in: pay point 6 answered unpaid", run.log);
		Assert.Contains ("SendFaild msgId = 6", run.log);
		Assert.StartsWith ("state 11 (choosePlane)", screens [1]);
		Assert.Contains (PayFailTip, screens [1]);
		Assert.Equal (30000, (int)run.Static ("MainScript", "money"));
	}

	[Fact]
	public void TheStageGoOfAPlayedStageSendsPayPointZeroAndUnpaidStaysOnTheStageScreen ()
	{
		Start run = Start.Run (NewDataFolder (Script (NotFirstRun, "i	Course.ChooseWing	2", "i	Course.Wing2Rank	2",
			"i	Plane|0|Upgrade	1", "s	Rank|0|IsPlayed	True")), Script (ToMenu, new string[] {
			"tap 360 964", "wait 4", "tap 515 1115", "wait 4", "tap 515 1115", "wait 4",
			"tap 515 1115", "wait 0.5", "screen", "tap 550 1190", "wait 1", "screen"
		}));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 10 (choosePlane)", screens [0]);
		Assert.Contains ("Texture [] \"<pay0>\"", screens [0]);
		Assert.Contains ("Billing stand-in: pay point 0 answered unpaid", run.log);
		Assert.Contains ("SendFaild msgId = 0", run.log);
		Assert.StartsWith ("state 2 (choosePlane)", screens [1]);
		Assert.Contains (PayFailTip, screens [1]);
	}

	[Fact]
	public void PayPointZeroDeclinedFromTheMenusChallengeGoesBackToTheMenu ()
	{
		Start run = Start.Run (NewDataFolder ("i	Teach.IsFirstTeaching	1", "s	Challenge_Unlock	True", "s	Rank|8|IsPlayed	True"),
			Script (ToMenu, new string[] {
				// the tip that the challenge mode is open
				"tap 360 642", "wait 12",
				"tap 360 1190", "wait 2", "screen", "tap 184 1190", "wait 12", "screen"
			}));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 10 (choosePlane)", screens [0]);
		Assert.Contains ("Texture [] \"<pay0>\"", screens [0]);
		Assert.Contains ("SendFaild msgId = 0", run.log);
		Assert.DoesNotContain ("AndroidLinker SendMessage", run.log);
		Assert.StartsWith ("state 1 (choosePlane)", screens [1]);
		Assert.Contains ("Button [Challenge]", screens [1]);
		Assert.Equal ((byte)1, (byte)run.Static ("Scene", "state"));
	}

	[Fact]
	public void AFirstGiftAnsweredPaidGivesGoldSkillAndShieldOnceAndIsSaved ()
	{
		// The first gift (4) is offered once pay point 0 has been bought.
		string folder = NewDataFolder ("i	Teach.IsFirstTeaching	1", "i	paypoint0	1");
		Start run = Start.RunPaid (folder, Script (ToMenu, new string[] {
			"screen", "tap 97 476", "wait 0.5", "screen", "tap 550 1190", "wait 1", "screen",
			"tap 97 476", "wait 0.5", "screen"
		}));
		string[] screens = Screens (run);
		Assert.Contains ("Button [FirstGift]", screens [0]);
		Assert.Contains ("Texture [] \"<pay4>\"", screens [1]);
		Assert.Contains ("Billing stand-in: pay point 4 answered paid", run.log);
		Assert.Contains ("SendSuccess msgId = 4", run.log);
		Assert.Equal (25000, (int)run.Static ("MainScript", "money"));
		Assert.Equal (4, (int)run.Static ("Player", "skillNum"));
		Assert.Equal (4, (int)run.Static ("Player", "shieldNum"));
		string prefs = Start.Prefs (folder);
		Assert.Contains ("i	paypoint4	1", prefs);
		Assert.Contains ("i	0	25000", prefs);
		// One time only: the gift is no longer offered, and its place opens nothing.
		Assert.DoesNotContain ("FirstGift", screens [2]);
		Assert.StartsWith ("state 1 (choosePlane)", screens [3]);
		Assert.Equal (2, run.log.Split ("AndroidLinker SendMessage").Length);
	}

	[Fact]
	public void AndroidPausePausesPlayAndItsMusicAndResumeOpensThePauseMenu ()
	{
		// A first run's Start goes straight to play.
		string[] toPlay = Script (ToMenu, "tap 360 964", "wait 15", "screen");
		Start played = Start.Run (Start.NewDataFolder (), toPlay);
		Assert.StartsWith ("state 3 (play)", Screens (played) [0]);
		Assert.True (MusicPlays (played));
		Assert.Equal (1f, (float)played.Static ("UnityEngine.Time", "timeScale"));

		Start paused = Start.Run (Start.NewDataFolder (), Script (toPlay, "pause", "wait 1", "screen"));
		Assert.Contains ("OnPause", paused.log);
		Assert.StartsWith ("state 3 (play)", Screens (paused) [1]);
		Assert.Equal (0f, (float)paused.Static ("UnityEngine.Time", "timeScale"));
		Assert.False (MusicPlays (paused));

		// Resumed during play: the pause menu, which keeps the music off; resumed there: music.
		Start resumed = Start.Run (Start.NewDataFolder (), Script (toPlay, "pause", "resume", "wait 1", "screen", "pause", "resume"));
		Assert.Contains ("OnResume", resumed.log);
		Assert.StartsWith ("state 4 (play)", Screens (resumed) [1]);
		Assert.Contains ("Box [Continue]", Screens (resumed) [1]);
		Assert.Equal ((byte)4, (byte)resumed.Static ("Scene", "state"));
		Assert.True (MusicPlays (resumed));
	}

	[Fact]
	public void ASkillBoughtInPlayWithoutGoldReachesTheStandInAndUnpaidShowsTheFailTip ()
	{
		Start run = Start.Run (NewDataFolder (InPlay), Script (ToPlay, "tap 77 1067", "wait 1", "screen", Confirm, "wait 3", "screen"));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 3 (play)", screens [0]);
		Assert.Contains ("Texture [] \"<Title_BuySkill>\"", screens [0]);
		Assert.Contains ("AndroidLinker SendMessage = 1\nBilling stand-in: pay point 1 answered unpaid", run.log);
		Assert.Contains ("SendFaild msgId = 1", run.log);
		Assert.StartsWith ("state 3 (play)", screens [1]);
		Assert.Contains (PayFailTip, screens [1]);
		Assert.Equal (0, (int)run.Static ("Player", "skillNum"));
	}

	[Fact]
	public void AReliveAnsweredUnpaidGoesToTheStatistics ()
	{
		// Left alone, the player dies about a minute into the stage.
		Start run = Start.Run (NewDataFolder (InPlay), Script (ToPlay, "wait 60", "screen", Confirm, "wait 1", "screen"));
		string[] screens = Screens (run);
		Assert.StartsWith ("state 3 (play)", screens [0]);
		Assert.Contains ("Texture [] \"<Title_BuyLife>\"", screens [0]);
		Assert.Contains ("Billing stand-in: pay point 3 answered unpaid", run.log);
		Assert.Contains ("SendFaild msgId = 3", run.log);
		Assert.StartsWith ("state 5 (play)", screens [1]);
		Assert.Contains (PayFailTip, screens [1]);
	}

	[Fact]
	public void AShieldAndAReliveAnsweredPaidGiveWhatTheySayAndAreCounted ()
	{
		string folder = NewDataFolder (InPlay);
		Start run = Start.RunPaid (folder, Script (ToPlay, "tap 77 1204", "wait 1", Confirm, "wait 3",
			"wait 56", "screen", Confirm, "wait 10", "screen"));
		string[] screens = Screens (run);
		Assert.Contains ("SendSuccess msgId = 2", run.log);
		Assert.Equal (4, (int)run.Static ("Player", "shieldNum"));
		Assert.Contains ("Texture [] \"<Title_BuyLife>\"", screens [0]);
		Assert.Contains ("SendSuccess msgId = 3", run.log);
		// Relived: still in play, alive, no tip.
		Assert.StartsWith ("state 3 (play)", screens [1]);
		Assert.DoesNotContain ("Texture", screens [1]);
		object player = run.Static ("Player", "Instance");
		object life = player.GetType ().GetField ("life").GetValue (player);
		Assert.True ((float)life.GetType ().GetField ("hp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue (life) > 0);
		string prefs = Start.Prefs (folder);
		Assert.Contains ("i	ShieldNum	4", prefs);
		Assert.Contains ("i	paypoint2	1", prefs);
		Assert.Contains ("i	paypoint3	1", prefs);
	}
}
