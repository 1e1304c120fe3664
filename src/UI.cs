/*
 * Runs the whole screen-space interface of the game from one MonoBehaviour. Awake scales the
 * 720×1280 design plane to the real screen, collects scene objects and enters the current Scene
 * state; OnGUI then dispatches on Scene.state to one Draw method per screen (intro, daily reward,
 * menu, plane/wing/rank choice, shop, play HUD, pause menu, countdown, treasure, statistics, pay
 * point). Each screen's Init method fills the shared static indexs array with Index animation
 * timers, and its Free method tears down that screen's objects, so what an array slot means
 * depends on which screen last filled it. Modal tips, the fade overlays and the teaching courses
 * are drawn after the scene's own drawing on every pass. Touch input goes through the Button
 * overloads, which hit-test GameTouch positions converted to plan units and consume the touch they
 * react to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI : GameContraler {
	#region vars
	/// <summary>
	/// Passed to AndroidLinker.Create in Awake as the platform identifier.
	/// </summary>
	public const byte platform = 255;

	public const byte SKIN_FIRST = 0;
	public const byte SKIN_SECOND = 1;
	public const byte SKIN_THIRD = 2;
	public const byte SKIN_FOURTH = 3;

	#region GUI textures and GameObects
	/* GUI Textures */
	internal Dictionary<string, GUITexture> guiTxs = new Dictionary<string, GUITexture>();
	/// <summary>
	/// Filled in Awake by LoadUIObjects from the children of "UI Objects", keyed by name; the
	/// choose screens switch these objects on and off by name, so each name they use must exist in
	/// the scene.
	/// </summary>
	private Dictionary<string, GameObject> uiObjects = new Dictionary<string, GameObject>();
	#endregion

	#region UI GState
	/// <summary>
	/// Set in Awake. Static methods such as SetWarning, IsWarning and InitAnmtCloseEyes reach
	/// instance state through it, so they must not run before Awake.
	/// </summary>
	public static UI me;
	/// <summary>
	/// The draw methods pick skins by fixed position: 0 for the default and play screens, 1 for the
	/// choose screens, 2 for the daily reward and 3 for setup. OnGUI draws no scene content at all
	/// while the array is empty.
	/// </summary>
	public GUISkin[] skin;
	/// <summary>
	/// Loaded from Resources once and kept across scene loads because the field is static.
	/// </summary>
	private static GUISkin globalSkin;
	private GUISkin lastSkin;

	/* index */
	private static Index[] indexs;
	/// <summary>
	/// Timers for the fade overlays: InitCloseEyes and InitOpenEyes set eyesIndex, and
	/// InitAnmtCloseEyes sets both.
	/// </summary>
	private static Index eyesIndex;
	private static Index eyesIndex2;
	/// <summary>
	/// Caches resources by folder and name. Tips, the pay screen, the shop skin and the unlock
	/// banners load through it and release their folder with Free when they close.
	/// </summary>
	private static ResourceLoader resourceLoader = new ResourceLoader();

	/* platform */
	public static float autoScaleWidth;
	public static float autoScaleHeight;
	public static Vector3 autoScale;

	/* shock */
	private float shockTime;
	private float shockRange;
	private Vector2 shockOffset;

	/// <summary>
	/// Plan-sized group rectangle; ShockBegin overwrites its x and y with the shake offset before
	/// each GUI.BeginGroup.
	/// </summary>
	private Rect shockRect = new Rect(0, 0, planWidth, planHeight);

	/* teach */
	public static Teach teach = new Teach();
	/// <summary>
	/// Timer for the swinging finger hint drawn by TeachGUI.
	/// </summary>
	private Index shouzhi = new Index(0f, 1f, -1f, 1f);

	/* choose */
	private static Window dragWindow;
	/// <summary>
	/// Player found once by EnablePlayer and reused by the choose screens and by the nested window
	/// listeners.
	/// </summary>
	private static Player player;
	/// <summary>
	/// 3D plane ring instantiated by InitChoosePlane and destroyed in FreeChoosePlane; it turns
	/// planeOffAngle degrees per plane, and the rank ring turns rankOffAngle degrees per rank.
	/// </summary>
	private GameObject planeGroups;
	private int planeOffAngle = 10;
	private int rankOffAngle = 20;

	private static int earnedMoney;
	#endregion

	#region Declare

	/// <summary>
	/// Design plane size in plan units; every layout number in this class is relative to it.
	/// </summary>
	public const float planWidth = 720.0f;
	public const float planHeight = 1280.0f;

	/// <summary>
	/// Slot constants into indexs. Values repeat across groups because each screen builds its own
	/// array of UI_Max entries.
	/// </summary>
	const byte Daily_Frame = 0;
	const byte Daily_RewardGold = 1;

	const byte Pay_Stage = 0;

	const byte Menu_Title = 0;
	const byte Menu_Plane2Right = 1;
	const byte Menu_Plane2Left = 2;
	const byte Menu_Options = 3;
	const byte Menu_PlaneLeave = 4;
	const byte Menu_Other = 5;
	const byte Menu_Frame = 6;
	const byte Menu_Line = 7;

	const byte Plane_Halo = 1;

	const byte Wing_Animation_Bar = 1;
	const byte Wing_Animation_Halo = 2;
	const byte Wing_Animation_Halo_PP = 3;

	const byte Rank_World = 0;
	const byte Rank_Map = 1;
	const byte Rank_Halo = 2;

	const byte Play_BossFrame = 0;
	const byte Play_BossIcon = 1;
	const byte Play_BossStay = 3;
	const byte Play_BossWaring = 4;
	const byte Play_CB_Mask = 5;
	const byte Play_CB_Clock = 6;
	const byte Play_Challenge_Clock = 7;
	const byte Play_Challenge_Phase = 8;
	const byte Play_PlayerHurt = 9;
	const byte Play_Challenge_Bomb = 10;
	const byte Play_Unlock = 11;
	const byte Play_ButtonWave = 12;

	const byte Trea_Click = 0;

	/// <summary>
	/// Slots 10 to 14 are used by the choose screens and the shared stage transition: UI_Stage
	/// slides a screen in and out and holds the next state in its focus, and UI_Stage_2 gates the
	/// wing screen's Back and Next buttons.
	/// </summary>
	const byte Choose_PingPong = 10;
	const byte Choose_PlaneWindow = 11;
	const byte Choose_WingWindow = 12;
	const byte UI_Stage = 13;
	const byte UI_Stage_2 = 14;
	const byte UI_Max = 16;

	/* tip */
	private static Index[] topindexs = new Index[3];
	const byte TOP_TIP = 0;
	const byte TOP_TIPWAIT = 1;
	const byte TOP_MIDMENU = 2;
	const byte TOP_321GO = 2;
	/// <summary>
	/// Tip type identifiers used by ShowTip and TouchTip; TIP_NULL means no tip is showing.
	/// </summary>
	const byte TIP_NULL = 0;
	const byte TIP_BUYPLANE = 1;
	const byte TIP_MUSIC = 2;
	public const byte TIP_QUIT = 3;
	public const byte TIP_MARKETPLANE = 4;
	public const byte TIP_LOCK = 5;
	public const byte TIP_LESSPOWER = 6;
	public const byte TIP_BUYWING = 7;
	public const byte TIP_UPGRADE = 8;
	public const byte TIP_RANKLOCKED = 9;
	public const byte TIP_ITEMFULL = 10;
	public const byte TIP_BUYSKILL = 11;
	public const byte TIP_BUYSHIELD = 12;
	public const byte TIP_BUYGOLD = 13;
	public const byte TIP_BUYGOLD_20000 = 14;
	public const byte TIP_BUYLIFE = 15;
	public const byte TIP_OPENCONDITIONS = 16;
	public const byte TIP_OPENBOSSMODE = 17;
	public const byte TIP_PAY_SUCCESS = 18;
	public const byte TIP_PAY_FAIL = 19;
	public const byte TIP_GETWING = 20;
	/// <summary>
	/// Type of the tip on screen, or TIP_NULL. IsShowTip tests it, and the enable overload of
	/// Button refuses touches while it is set.
	/// </summary>
	private static byte tipType = TIP_NULL;
	/// <summary>
	/// Tip queued by the delayed ShowTip overload; WaitTip opens it when the wait timer ends.
	/// </summary>
	private static byte nextTipType = TIP_NULL;
	/// <summary>
	/// How long self-closing tips stay, counted in DrawTip calls rather than seconds; copied into
	/// tipClock by the payment-result and wing tips.
	/// </summary>
	private static float tipTime = 2f;
	private static Rect tipRect;
	/// <summary>
	/// When x is zero or more, DrawTip uses the TipNewBG background at this rect and places the
	/// confirm button 50 units lower. FreeTip puts x back to -1, which selects the TipBG
	/// background.
	/// </summary>
	private static Rect tipBgRect = new Rect(-1, -1, 0, 0);
	/// <summary>
	/// NaN marks a tip without auto-close. For self-closing tips DrawTip subtracts 0.03333 per
	/// OnGUI call once the tip has finished opening and reverses the tip when the clock runs out,
	/// so a value of 2 lasts about 60 calls.
	/// </summary>
	private static float tipClock = float.NaN;
	/// <summary>
	/// Layout built by the InitTip overloads. Slot 0 is the title texture, the next contentNum
	/// slots are content textures (an empty name turns that slot into an invisible button), and the
	/// last slot is a number drawn in gold digits. tipRects runs in parallel.
	/// </summary>
	private static string[] tipStrs;
	private static Rect[] tipRects;
	private static int contentNum;
	/// <summary>
	/// Extra numbers, set by the upgrade tip, drawn at tipNumRect with the GoldNum digits unless
	/// tipNumImg names a texture for each number.
	/// </summary>
	private static int[] tipNum;
	private static string[] tipNumImg;
	private static Rect[] tipNumRect;
	/// <summary>
	/// Texture names of the confirm, cancel and close buttons; a null or empty name hides that
	/// button.
	/// </summary>
	private static string tipButtonConfirm;
	private static string tipButtonCancel;
	private static string tipButtonX;
	/// <summary>
	/// Upper bounds of the four gold tiers. GetGoldPaypointId returns pay point 6, 7, 8 or 9 for
	/// the first tier whose bound is at least the price.
	/// </summary>
	private static int[] sellGolds = new int[] { 20000, 55000, 120000, 250000, };
	private Vector3 tipScale = new Vector3(1f, 1f, 1f);
	#endregion
	#endregion

	#region Sence-Init

	/// <summary>
	/// Runs start-up in dependency order. The static me reference comes first, then sound and the
	/// platform linker, saved records before the scene tables, the screen scale before any layout,
	/// and the scene objects before InitState, because the Init methods read guiTxs and uiObjects.
	/// </summary>
	void Awake() {
		// Camera.current is null outside rendering callbacks; in that case the background colour
		// is left as it is.
		if (Camera.current) {
			Camera.current.backgroundColor = Color.black;
		}

		me = this;
		Sound.Create();
		AndroidLinker.Create<Android>(platform);

		Record.FirstLoad();
		Scene.SetScenes();
		autoScaleWidth = Screen.width / UI.planWidth;
		autoScaleHeight = Screen.height / UI.planHeight;
		autoScale = new Vector3(autoScaleWidth, autoScaleHeight, 1f);

		if (!globalSkin) {
			globalSkin = Resources.Load("Prefabs/Skin/global") as GUISkin;
		}

		LoadGUITexure();
		LoadUIObjects();

		// After the splash state or a scene load, the target state comes from Scene.GetState and
		// is initialised here. lastState is not overwritten when arriving from ST_LOAD, so code
		// that looks back (InitShop, InitTeach, FreePaypoint) still sees the screen before the
		// loading step. Otherwise Scene.ApplyState handles entry.
		if (Scene.IsState(Scene.ST_SP) || Scene.IsLoad()) {
			if (Scene.state != Scene.ST_LOAD) {
				Scene.lastState = Scene.state;
			}
			Scene.state = Scene.GetState();
			InitState(Scene.state);
		}
		else {
			Scene.ApplyState();
		}
		// Every scene entry starts with the open-eyes fade overlay.
		Scene.SetUtilState(Scene.ST_UTIL_OPENEYES);
	}

	void Start() {
		GameTouch.OnStart();
	}

	/// <summary>
	/// GameTouch is refreshed before OnTouch so the GUI pass that follows sees this frame's touch
	/// releases.
	/// </summary>
	void Update() {
		GameTouch.OnUpdate();
		OnTouch();
	}

	/// <summary>
	/// Advances the queued-tip timer and the choose-screen player demo at the fixed step, then lets
	/// the teaching controller test its start and end conditions.
	/// </summary>
	void FixedUpdate() {
		WaitTip();

		switch (Scene.state) {
			case Scene.ST_PLAY:
				break;
			case Scene.ST_CHOOSEWING:
			case Scene.ST_UPGRADE:
				UpdateChoosePlane();
				break;
		}

		teach.OnRegistTeachHandler();
	}

	/// <summary>
	/// Runs the Init method for the state being entered, then creates the teaching courses that
	/// state needs; ST_LOAD also starts the asynchronous scene load.
	/// </summary>
	public void InitState(byte state) {
		switch (state) {
			case Scene.ST_LOAD:
				InitLoad();
				Scene.LoadSceneAsync();
				break;
			case Scene.ST_DAILY:
				InitDaily();
				break;
			case Scene.ST_CHOOSERANK:
			case Scene.ST_CHOOSEPLANE:
			case Scene.ST_CHOOSEWING:
			case Scene.ST_UPGRADE:
				InitChoose();
				break;
			case Scene.ST_SHOP:
				InitShop();
				break;
			case Scene.ST_MENU:
				InitMenu();
				break;
			case Scene.ST_PLAY:
				InitPlay();
				break;
			case Scene.ST_MIDMENU:
				InitMidmenu();
				break;
			case Scene.ST_321GO:
				Init321Go();
				break;
			case Scene.ST_TREASURE:
				InitTreasure();
				break;
			case Scene.ST_EVEMENTTIP:
				InitEvementtip();
				break;
			case Scene.ST_STATISTICS:
				InitStatistics();
				break;
			case Scene.ST_PAYPOINT:
				InitPaypoint();
				break;
		}

		InitTeach(state);
	}

	/// <summary>
	/// Inits the teach.
	/// </summary>
	/// <param name='state'>
	/// State.
	/// </param>
	private void InitTeach(byte state) {
		// Resuming from the pause menu skips this, so play-time courses are not created twice.
		// CreateCourse filters further and returns null for finished courses outside the first
		// teaching run.
		if (Scene.lastState == Scene.ST_MIDMENU) {
			return;
		}

		switch (state) {
			case Scene.ST_PLAY:
				// The win course gets ClickDefaultButton, so closing it resets the teaching plane
				// and ends the beginner run.
				if (Teach.IsFirstTeaching()) {
					Course winCourse = CreateCourse(Course.CourseName.Win);
					if (winCourse != null) {
						winCourse.defaultClickHandler += new Course.DefaultClickHandler(ClickDefaultButton);
					}

					CreateCourse(Course.CourseName.ChangeWeapon);
					CreateCourse(Course.CourseName.Shield);
					CreateCourse(Course.CourseName.Skill);
				}
				break;
			case Scene.ST_CHOOSEPLANE:
				CreateCourse(Course.CourseName.ChoosePlane);
				break;
			case Scene.ST_CHOOSEWING:
				CreateCourse(Course.CourseName.ChooseWing);
				CreateCourse(Course.CourseName.Wing2Rank);
				break;
		}
	}

	/// <summary>
	/// Creates the course.
	/// </summary>
	/// <returns>
	/// The course.
	/// </returns>
	/// <param name='courseName'>
	/// Course name.
	/// </param>
	public Course CreateCourse(Course.CourseName courseName) {
		// Returns null when the course was already completed, unless the first teaching run is
		// still active, so callers must null-check before attaching handlers. The course type is
		// chosen by name: GuideDialog courses get a tappable GuideButton in plan coordinates that
		// forwards to ClickGuideButton, Dialog courses use ClickDefaultButton or TeachGUI, and
		// every course gets the shared start and end checks.
		if (Course.IsCoursed(courseName) && !Teach.IsFirstTeaching()) {
			return null;
		}

		Course.CourseContent content = Course.CourseContent.CreateContent(courseName);
		Course course;
		Course.GuideDialog guideDialog;
		switch (courseName) {
			case Course.CourseName.Course2:
				course = new Course.Course2(courseName, teach, content);
				break;
			case Course.CourseName.ChangeWeapon:
				guideDialog = new Course.GuideDialog(courseName, teach, content);
				guideDialog.buttons.Add(1, new Course.GuideButton(Element.GetRect(570, 730, 150, 150), skin[0].GetStyle("BulletButton")));
				guideDialog.guideButtonHandler += new Course.GuideDialog.GuideButtonHandler(ClickGuideButton);
				course = guideDialog;
				break;
			case Course.CourseName.Skill:
				guideDialog = new Course.GuideDialog(courseName, teach, content);
				guideDialog.buttons.Add(1, new Course.GuideButton(Element.GetRect(0, 730, 150, 150), skin[0].GetStyle("SkillButton")));
				guideDialog.guideButtonHandler += new Course.GuideDialog.GuideButtonHandler(ClickGuideButton);
				course = guideDialog;
				break;
			case Course.CourseName.Shield:
				guideDialog = new Course.GuideDialog(courseName, teach, content);
				guideDialog.buttons.Add(2, new Course.GuideButton(Element.GetRect(0, 730, 150, 150), skin[0].GetStyle("ShieldButton")));
				guideDialog.guideButtonHandler += new Course.GuideDialog.GuideButtonHandler(ClickGuideButton);
				course = guideDialog;
				break;
			case Course.CourseName.ChoosePlane:
				course = new Course.Dialog(courseName, teach, content, false);
				course.defaultClickHandler += new Course.DefaultClickHandler(ClickDefaultButton);
				break;
			case Course.CourseName.ChooseWing:
				// Passes a full-plan rect moved 400 units up as the dialog area.
				course = new Course.Dialog(courseName, teach, content, false, Element.GetRect(0, -400, planWidth, planHeight));
				course.guiAdderHandler += new Course.GUIAdderHandler(TeachGUI);
				course.defaultClickHandler += new Course.DefaultClickHandler(ClickDefaultButton);
				break;
			case Course.CourseName.UpgradeFrame:
				guideDialog = new Course.GuideDialog(courseName, teach, content, false, Element.GetRect(0, -400, planWidth, planHeight));
				// The UpgradeFrame and Wing2Rank guide buttons use the same rects as the upgrade
				// button and the Next button in DrawChooseWing, and ClickGuideButton repeats those
				// buttons' actions, so the taught tap behaves like the real control.
				guideDialog.buttons.Add(0, new Course.GuideButton(Element.GetRect(555, 768, 155, 155), "None"));
				guideDialog.guideButtonHandler += new Course.GuideDialog.GuideButtonHandler(ClickGuideButton);
				course = guideDialog;
				break;
			case Course.CourseName.Wing2Rank:
				guideDialog = new Course.GuideDialog(courseName, teach, content, false, Element.GetRect(0, -400, planWidth, planHeight));
				guideDialog.buttons.Add(0, new Course.GuideButton(Element.GetRect(396, 1060, 239, 112), "None"));
				guideDialog.guideButtonHandler += new Course.GuideDialog.GuideButtonHandler(ClickGuideButton);
				course = guideDialog;
				break;
			case Course.CourseName.ChooseWingEnd:
				course = new Course.Dialog(courseName, teach, content, false);
				break;
			default:
				course = new Course.Dialog(courseName, teach, content);
				break;
		}

		// All courses share CheckTeachStart and CheckTeachEnd, which switch on the course name.
		course.checkStartHandler += new Course.CheckStartHandler(CheckTeachStart);
		course.checkEndHandler += new Course.CheckEndHandler(CheckTeachEnd);
		return course;
	}

	/// <summary>
	/// Handles a course's default button. Finishing ChooseWing chains into the UpgradeFrame course,
	/// the Wing course equips wing 4 and sets a skill clock of 1 on each wing plane, and the Win
	/// course resets the teaching plane's upgrade and the wing type to 0 before ending the beginner
	/// flow.
	/// </summary>
	private void ClickDefaultButton(Course.CourseName courseName) {
		switch (courseName) {
			case Course.CourseName.ChooseWing:
				CreateCourse(Course.CourseName.UpgradeFrame);
				break;
			case Course.CourseName.Wing:
				Player.Instance.ChangeWings(4);
				foreach (WingPlane wingPlane in Player.Instance.wingPlanes) {
					wingPlane.SkillClock = 1f;
				}
				break;
			case Course.CourseName.Win:
				Plane.GetInstance(Player.planeType).Upgrade = 0;
				Player.wingType = 0;
				Teach.NoobEnd();
				break;
		}
	}

	/// <summary>
	/// Performs the real action behind a guide button, so actions taught through the course have
	/// the same effect as the normal controls.
	/// </summary>
	private void ClickGuideButton(Course.CourseName courseName) {
		switch (courseName) {
			case Course.CourseName.UpgradeFrame:
				// Same check as the TIP_UPGRADE confirm. With enough money the wing bar animation
				// starts, and DrawChooseWing applies the upgrade when the halo that follows it
				// ends. Otherwise a gold tip for the shortfall opens after 0.4 seconds: a price of
				// 8000 with 5000 gold asks for 3000, which falls in the first tier.
				if (MainScript.HasMoney(Player.Instance.plane.NextUpgradePrice)) {
					indexs[Wing_Animation_Bar].SetLastDirection(true);
				} else {
					ShowPayGoldTip(Player.Instance.plane.NextUpgradePrice - MainScript.money, 0.4f);
				}
				break;
			case Course.CourseName.Wing2Rank:
				// click the wing's next button
				if (WingPlane.UNLOCKS[indexs[Choose_WingWindow].focus]) {
					FreeChooseWing();
					if (Game.IsChallengeMode) {
						MainScript.gameRank = 8;
						ClickChooseButton(Scene.ST_PLAY, false);
					} else {
						ClickChooseButton(Scene.ST_CHOOSERANK, false);
					}
				} else {
					ShowTip(TIP_BUYWING);
				}
				Teach.IsTeaching = false;
				Course.CourseFinished(courseName);
				break;
			case Course.CourseName.ChangeWeapon:
				Player.Instance.ChangeWeapon(1);
				break;
			case Course.CourseName.Shield:
				Player.Instance.SetShield(false);
				break;
			case Course.CourseName.Skill:
				Player.Instance.SetSkill(false);
				break;
			case Course.CourseName.ChoosePlane:
				dragWindow.Next(1);
				break;
		}
	}

	/// <summary>
	/// Extra drawing for dialog courses that registered this handler. For ChoosePlane a finger
	/// texture swings sideways: PpTime ping-pongs between 0 and 1, so the offset (PpTime - 0.5) ×
	/// 180 runs from -90 to +90 plan units.
	/// </summary>
	private void TeachGUI(Course course) {
		switch (course.courseName) {
			case Course.CourseName.ChoosePlane:
				Texture texture = course.textures["shouzhi"];
				Rect shouzhiRect = Element.GetRect(317, 321, (shouzhi.PpTime - 0.5f) * 180, 0, planWidth, planHeight);	// 180 is range
				GUI.DrawTexture(shouzhiRect, texture);
				shouzhi.PpTime = Mathf.PingPong(shouzhi.time, 1);
				// The phase advances a fixed 0.005 per OnGUI call rather than by elapsed time, and
				// OnGUI can run several times per frame.
				shouzhi.time += 5 * 0.001f;
				break;
			case Course.CourseName.ChooseWing:
				texture = course.textures["kuang"];
				shouzhiRect = Element.GetRect(0, 902, planWidth, 166);
				GUI.DrawTexture(shouzhiRect, texture);
				break;
			case Course.CourseName.UpgradeFrame:
				texture = course.textures["kuang"];
				shouzhiRect = Element.GetRect(0, 768, planWidth, 155);
				GUI.DrawTexture(shouzhiRect, texture);
				break;
		}
	}

	/// <summary>
	/// Tells the teaching controller when each course may open. Shield waits for a boss fight in
	/// which the combined boss HP from GetBossHp has dropped more than 10000 below its maximum:
	/// with a maximum of 50000, 39999 starts it and 40000 does not.
	/// </summary>
	private bool CheckTeachStart(Course.CourseName courseName) {
		switch (courseName) {
			case Course.CourseName.Course1:
				return (Launcher.state == Launcher.StateEnum.Emit);
			case Course.CourseName.Course2:
				return (Launcher.state == Launcher.StateEnum.End);
			case Course.CourseName.ChangeWeapon:
				return (EnemyRunner.Runtime > 21);
			case Course.CourseName.SlowMode:
				return (Player.isSlow);
			case Course.CourseName.Shield:
				if (!MainScript.me.isBossWar) {
					return false;
				}
				float[] bossHps = GetBossHp();
				return (bossHps[0] < (bossHps[1] - 10000));
			case Course.CourseName.Skill:
				return (EnemyRunner.Runtime > 38);
			case Course.CourseName.Win:
				return MainScript.me.IsRankEnd();
			case Course.CourseName.ChoosePlane:
				Index index = indexs[UI_Stage];
				return index.IsBusy();
			case Course.CourseName.ChooseWing:
				// ChooseWing opens only once the stage timer is busy and no iTween component
				// remains on the main camera from the move InitChooseWing started; otherwise the
				// switch falls through to false.
				if (indexs[UI_Stage].IsBusy() && !Camera.main.GetComponent<iTween>()) {
					return true;
				}
				break;
			case Course.CourseName.UpgradeFrame:
				return true;
			case Course.CourseName.Wing2Rank:
				// Wing2Rank waits until the plane has at least one upgrade, which is what the
				// UpgradeFrame course leads to.
				if (Player.Instance.plane == null) {
					return false;
				}
				return (Player.Instance.plane.Upgrade != 0);
			case Course.CourseName.ChoosePlaneEnd:
			case Course.CourseName.ChooseWingEnd:
				if (dragWindow == null) {
					return false;
				}
				return (dragWindow.Index.focus == 1);
		}
		return false;
	}

	/// <summary>
	/// ChoosePlane ends once the carousel focus reaches plane 1, and UpgradeFrame once the plane
	/// has any upgrade; no other course ends through this check.
	/// </summary>
	private bool CheckTeachEnd(Course.CourseName courseName) {
		switch (courseName) {
			case Course.CourseName.ChoosePlane:
				if (dragWindow == null) {
					return false;
				}
				return (dragWindow.Index.focus == 1);
			case Course.CourseName.UpgradeFrame:
				return (Player.Instance.plane.Upgrade != 0);
		}
		return false;
	}

	/// <summary>
	/// Starts one of the overlay effects; OnGUI draws the open and close fades after the scene.
	/// </summary>
	public static void InitUtilState(byte state) {
		switch (state) {
			case Scene.ST_UTIL_OPENEYES:
				InitOpenEyes();
				break;
			case Scene.ST_UTIL_CLOSEEYES:
				InitCloseEyes();
				break;
			case Scene.ST_UTIL_CLOSE_ANIMATION:
				InitAnmtCloseEyes();
				break;
		}
	}

	/// <summary>
	/// Registers every child of "GUI Textures" by name. Each child must carry a GUITexture and
	/// names must be unique, because Dictionary.Add throws on a repeated key; a scene without the
	/// root leaves the dictionary empty.
	/// </summary>
	private void LoadGUITexure() {
		GameObject root = GameObject.Find("GUI Textures");
		if (!root) {
			return;
		}
		for (int i = 0; i < root.transform.childCount; i++) {
			GUITexture guiTexture = root.transform.GetChild(i).GetComponent<GUITexture>();
			guiTxs.Add(guiTexture.name, guiTexture);
		}
	}

	/// <summary>
	/// Same registration for "UI Objects"; repeated child names throw, and a missing root leaves
	/// the dictionary empty.
	/// </summary>
	private void LoadUIObjects() {
		GameObject root = GameObject.Find("UI Objects");
		if (!root) {
			return;
		}
		for (int i = 0; i < root.transform.childCount; i++) {
			GameObject uiObject = root.transform.GetChild(i).gameObject;
			uiObjects.Add(uiObject.name, uiObject);
		}
	}
	#endregion

	#region Sence-Draw
	/// <summary>
	/// Draw order matters. The scene is drawn inside the shake group, then the fade overlay, then
	/// the tip, then the teaching layer, so each later layer covers the earlier ones and does not
	/// move with the shake.
	/// </summary>
	void OnGUI() {
		// Scaling the matrix lets all rects use plan units; the shake offset is in the same units.
		GUI.matrix *= Matrix4x4.Scale(autoScale);
		ShockBegin();
		if (skin.Length > 0) {
			// Draw methods may switch GUI.skin, so it is reset to the default skin at the start of
			// each pass.
			GUI.skin = skin[0];
			switch (Scene.state) {
				case Scene.ST_SP:
					DrawSP();
					break;
				case Scene.ST_CP:
					DrawCP();
					break;
				case Scene.ST_LOAD:
					DrawLoad();
					break;
				case Scene.ST_CHOOSERANK:
					DrawChoose();
					break;
				case Scene.ST_DAILY:
					DrawDaily();
					break;
				case Scene.ST_MENU:
				case Scene.ST_CHOOSEPLANE:
				case Scene.ST_CHOOSEWING:
				case Scene.ST_UPGRADE:
					DrawMenuAndChoose();
					break;
				case Scene.ST_SHOP:
					DrawShop();
					break;
				case Scene.ST_PLAY:
					DrawPlay();
					break;
				case Scene.ST_MIDMENU:
					DrawMidmenu();
					break;
				case Scene.ST_321GO:
					Draw321Go();
					break;
				case Scene.ST_TREASURE:
					DrawTreasure();
					break;
				case Scene.ST_EVEMENTTIP:
					DrawEvementtip();
					break;
				case Scene.ST_STATISTICS:
					DrawStatistics();
					break;
				case Scene.ST_ABOUT:
					DrawAbout();
					break;
				case Scene.ST_HELP:
					DrawHelp();
					break;
				case Scene.ST_SETUP:
					DrawSetup();
					break;
				case Scene.ST_PAYPOINT:
					DrawPaypoint();
					break;
			}
		}
		ShockEnd();

		switch (Scene.utilState) {
			case Scene.ST_UTIL_OPENEYES:
				DrawOpenEyes();
				break;
			case Scene.ST_UTIL_CLOSEEYES:
				DrawCloseEyes();
				break;
		}
		DrawTip(tipRect);

		teach.OnShowTeachHandler();
	}

	/// <summary>
	/// Starts a shake lasting shockTime seconds with offsets of up to shockRange plan units either
	/// way; a new call replaces a running shake.
	/// </summary>
	private void SetShock(float shockTime, float shockRange) {
		this.shockTime = shockTime;
		this.shockRange = shockRange;
	}

	private void ShockBegin() {
		UpdateShock();

		shockRect.x = shockOffset.x;
		shockRect.y = shockOffset.y;
		GUI.BeginGroup(shockRect);
	}

	private void ShockEnd() {
		GUI.EndGroup();
	}

	/// <summary>
	/// Example: with shockRange 8, a Random.value of 0.25 gives 0.25 × 16 - 8 = -4. When the time
	/// runs out the offset goes back to zero and the scene is drawn in place.
	/// </summary>
	private void UpdateShock() {
		if (shockTime <= 0) {
			shockOffset = Vector2.zero;
			return;
		}
		shockTime -= Time.deltaTime;
		shockOffset.x = UnityEngine.Random.value * shockRange * 2 - shockRange;
		shockOffset.y = UnityEngine.Random.value * shockRange * 2 - shockRange;
	}

	//-------------------------------------------
	// C_Introg
	private void DrawSP() {
		// Creates a temporary indexs array if none exists, paints black once, queues the intro
		// state and clears the array so DrawCP builds its own.
		if (indexs == null) {
			indexs = new Index[1];
			indexs[0] = new Index(0, 3, true);
		}

		Index index = indexs[0];
		if (index == null) {
			return;
		}
		DrawColor(Color.black);

		Scene.SetNextState(Scene.ST_CP);
		indexs = null;
	}
	//-------------------------------------------
	// C_Intro
	private void DrawCP() {
		// Shows the intro logo on white until its timer ends, then requests the daily reward
		// screen behind a loading step.
		if (indexs == null) {
			indexs = new Index[1];
			indexs[0] = new Index(0, 3, true);
		}

		Index index = indexs[0];
		if (index == null) {
			return;
		}
		DrawColor(Color.white);
		GUI.Box(Element.GetRect(470, 470, Element.fullRect), "", "CP");
		if (index.IsEnd()) {
			Scene.SetNextStateAfterLoading(Scene.ST_DAILY);
			index.End();
		} else {
			index.ToMax(Time.deltaTime);
		}
	}
	//-------------------------------------------
	// D_Buyered
	public static void ShowPaypoint(int msgId) {
		// Remembers which pay point to show and switches to scene state 10, the value DrawPaypoint
		// and FreePaypoint test for.
		AndroidLinker.thisMsgId = msgId;
		Scene.SetState(10);
	}

	private static void InitPaypoint() {
	}

	/// <summary>
	/// Returns to the state that was active before the pay screen and sets game speed 1 unless that
	/// state is 4, then unloads the tip textures.
	/// </summary>
	public static void FreePaypoint() {
		if (Scene.IsState(10)) {
			Scene.state = Scene.lastState;
		}
		if(MainScript.speedLevel != 1 && Scene.state != 4)
			MainScript.SetGameSpeed(1);
		resourceLoader.Free("Prefabs/UI/Tip/");
	}

	/// <summary>
	/// Draws the full-screen offer for the stored pay point with two invisible buttons over its
	/// left and right areas: the left one reports failure and the right one sends the purchase
	/// request. Both call FreePaypoint and recreate indexs[UI_Stage], so indexs must already exist
	/// when this screen is shown; the new timer replays the slide-in of the screen underneath.
	/// </summary>
	private void DrawPaypoint() {
		if (!Scene.IsState(10)) {
			return;
		}
		GUI.BeginGroup(Element.GetRect(0, 0, planWidth, planHeight));
		DrawPayScreen(AndroidLinker.thisMsgId);
		Texture2D tx;
		switch (AndroidLinker.thisMsgId) {
			case 0:
				tempRect = Element.GetRect(49, 1144, 271, 98);
				if (GUI.Button(tempRect, "", "None")) {
					FreePaypoint();
					indexs[UI_Stage] = new Index(0, 0.5f);
					AndroidLinker.me.SendFaild(AndroidLinker.thisMsgId);
				}
				// Pay point 0 gets a labelled left button whose texture depends on whether rank 0
				// is being played.
				tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", MainScript.gameRank == 0 ? "continueGame" : "leaveGame");
				GUI.DrawTexture(tempRect, tx);

				tempRect = Element.GetRect(414, 1144, 271, 98);
				if (GUI.Button(tempRect, "", "None")) {
					FreePaypoint();
					indexs[UI_Stage] = new Index(0, 0.5f);
					AndroidLinker.SendMessage(AndroidLinker.thisMsgId);
				}
				tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", "payGame");
				GUI.DrawTexture(tempRect, tx);
				break;
			default:
				tempRect = Element.GetRect(49, 1144, 271, 98);
				if (GUI.Button(tempRect, "", "None")) {
					FreePaypoint();
					indexs[UI_Stage] = new Index(0, 0.5f);
					AndroidLinker.me.SendFaild(AndroidLinker.thisMsgId);
				}
				tempRect = Element.GetRect(414, 1144, 271, 98);
				if (GUI.Button(tempRect, "", "None")) {
					FreePaypoint();
					indexs[UI_Stage] = new Index(0, 0.5f);
					AndroidLinker.SendMessage(AndroidLinker.thisMsgId);
				}
				break;
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// The texture name is "pay" plus the id, so every id passed here needs a matching texture in
	/// Prefabs/UI/Tip.
	/// </summary>
	private void DrawPayScreen(int payId) {
		Texture2D tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", "pay" + payId);
		GUI.DrawTexture(Element.fullRect, tx);
	}

	/// <summary>
	/// Dialog version drawn on the tip background: Confirm sends the request and Cancel reports a
	/// cancel for the stored id, both after FreePaypoint.
	/// </summary>
	private void DrawPayDialog(int payId) {
		Texture2D tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", "TipBG");
		tempRect = Element.GetRect(574, 267, 0, 0, planWidth, planHeight);
		GUI.DrawTexture(tempRect, tx);

		tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", "pay" + payId);
		GUI.DrawTexture(tempRect, tx);

		tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", "Confirm");
		Rect rect = Element.GetRect(tempRect.x + 9, tempRect.y + 162, 200, 84);
		GUI.DrawTexture(rect, tx);
		if (GUI.Button(rect, "", "None")) {
			FreePaypoint();
			AndroidLinker.SendMessage(AndroidLinker.thisMsgId);
		}

		tx = resourceLoader.Load<Texture2D>("Prefabs/UI/Tip/", "Cancel");
		rect = Element.GetRect(tempRect.x + 365, tempRect.y + 162, 200, 84);
		GUI.DrawTexture(rect, tx);
		if (GUI.Button(rect, "", "None")) {
			FreePaypoint();
			AndroidLinker.me.SendCancel(AndroidLinker.thisMsgId);
		}
	}
	//-------------------------------------------
	// H_Helps
	private void DrawHelp() {
		// The single button returns to the menu.
		GUI.Box(Element.fullRect, "", "HelpInfo");
		tempRect = Element.GetRect(461, 1148, 239, 112);
		if (GUI.Button(tempRect, "", "Button")) {
			Sound.PlaySound(Sound.BUTTON);
			Scene.SetNextState(Scene.ST_MENU);
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "Back");
	}
	//-------------------------------------------
	// I_About
	private void DrawAbout() {
		if (GUI.Button(new Rect(0, 1200, 187, 74), "", "Back")) {
			Sound.PlaySound("button");
			Scene.SetNextState(Scene.ST_MENU);
		}
	}
	//-------------------------------------------
	// Loading
	private static void InitLoad() {
	}

	private void DrawLoad() {
	}
	//-------------------------------------------
	// UtilAnmtCloseEyes
	private static void InitAnmtCloseEyes() {
		// Starts the closing animation used before play: both eye timers start moving and the
		// Loading object's Loader is told to show. It reads me.uiObjects, so Awake must have run.
		eyesIndex = new Index(0, 1f);
		eyesIndex.SetLastDirection(true);

		eyesIndex2 = new Index(0, 1f);
		eyesIndex2.SetLastDirection(true);

		me.uiObjects["Loading"].GetComponent<Loader>().SetState(Loader.LoaderState.Show);
	}

	private void DrawAnmtCloseEyes() {
	}
	//-------------------------------------------
	// UtilCloseEyes
	private static void InitCloseEyes() {
		// Prepares the black fade-out: the timer is pointed forward and a new 1×1 texture is made
		// for DrawColor.
		eyesIndex = new Index(0, 1f);
		eyesIndex.SetLastDirection(true);
		colorTexture = new Texture2D(1, 1);
	}

	private void DrawCloseEyes() {
		// The overlay alpha follows the timer; when it ends the next scene is loaded.
		DrawColor(new Color(0, 0, 0, eyesIndex.LackTime()));
		if (eyesIndex.IsEnd()) {
			Scene.LoadScene();
			eyesIndex.End();
		}
		eyesIndex.ToMax(Time.deltaTime);
	}
	//-------------------------------------------
	// setColor
	private static Texture2D colorTexture;

	/// <summary>
	/// Writes the colour into every pixel and uploads it with Apply, which is needed before the
	/// change shows; DrawColor() then draws it without rewriting.
	/// </summary>
	public void SetColor(Color color) {
		for (int x = 0; x < colorTexture.width; x++) {
			for (int y = 0; y < colorTexture.height; y++) {
				colorTexture.SetPixel(x, y, color);
			}
		}
		colorTexture.Apply();
	}

	public void DrawColor() {
		GUI.DrawTexture(Element.fullRect, colorTexture);
	}

	/// <summary>
	/// Used for fades and dimmed backgrounds. Color.black * 0.5f gives half-transparent black,
	/// because multiplying a Color scales its alpha as well.
	/// </summary>
	public void DrawColor(Color color) {
		for (int x = 0; x < colorTexture.width; x++) {
			for (int y = 0; y < colorTexture.height; y++) {
				colorTexture.SetPixel(x, y, color);
			}
		}
		colorTexture.Apply();
		GUI.DrawTexture(Element.fullRect, colorTexture);
	}
	//-------------------------------------------
	// UtilOpenEyes
	private static void InitOpenEyes() {
		// Starts the fade-in timer pointed backward; DrawOpenEyes steps it down with ToMin.
		eyesIndex = new Index(2, 2f);
		eyesIndex.SetLastDirection(false);
		colorTexture = new Texture2D(1, 1);
	}

	private void DrawOpenEyes() {
		// When the fade ends the overlay state is set to ST_UTIL_NULL, so OnGUI stops drawing it.
		DrawColor(new Color(0, 0, 0, eyesIndex.LackTime()));
		if (eyesIndex.IsEnd()) {
			Scene.SetUtilState(Scene.ST_UTIL_NULL);
			eyesIndex.End();
		}
		eyesIndex.ToMin(Time.deltaTime);
	}
	//-------------------------------------------
	// FreeTip
	internal static void ShowTip(byte tipType, float waitTime) {
		// Queues a tip instead of opening it at once. When the wait ends, WaitTip closes whatever
		// tip is open and then opens this one, which is how a tip gets replaced while the
		// immediate ShowTip refuses. A second call before the wait ends replaces the queued type
		// and restarts the wait.
		topindexs[TOP_TIPWAIT] = new Index(0, waitTime, true);
		nextTipType = tipType;
	}

	internal static void ShowPayGoldTip(int price) {
		// Chooses the single-offer tip when the shortfall fits the first tier (pay point 6) and
		// the four-tier gold tip otherwise. Example: 15000 maps to 6 and shows TIP_BUYGOLD_20000;
		// 60000 maps to 8 and shows TIP_BUYGOLD.
		byte payId = GetGoldPaypointId(price);
		if (payId == 6) {
			ShowTip(TIP_BUYGOLD_20000);
		} else {
			ShowTip(TIP_BUYGOLD);
		}
	}

	internal static void ShowPayGoldTip(int price, float nextTime) {
		// Same choice as the overload above, but the tip is queued through the delayed ShowTip.
		byte payId = GetGoldPaypointId(price);
		UnityEngine.Debug.Log("price = " + price + ", id = " + payId);
		if (payId == 6) {
			ShowTip(UI.TIP_BUYGOLD_20000, nextTime);
		} else {
			ShowTip(UI.TIP_BUYGOLD, nextTime);
		}
	}

	internal static void ShowTip(byte tipType) {
		// Opens a tip at once unless one is already showing. The guard also matches when both
		// values are TIP_NULL, so ShowTip(TIP_NULL) does nothing. Opening takes player control and
		// pauses the game; each case fills the layout through InitTip and sets the button
		// textures, and FreeTip undoes all of it.
		if (UI.tipType == tipType || UI.tipType != TIP_NULL) {
			return;
		}
		Player.CanControl = false;
		MainScript.SetGameSpeed(MainScript.GS_PAUSE);
		topindexs[TOP_TIP] = new Index(1, 1f);
		Rect rect = Element.GetRect(69, 430, 574, 267);
		// The tip rect is the 574×267 base box scaled by 1.176.
		const float tipScale = 1.176f;
		tipRect = Element.GetScaleRect(tipScale, 69, 430, 574, 267);
		string[] strs;
		Rect[] rects;
		Rect cRect;
		UI.tipType = tipType;
		switch (tipType) {
			case TIP_MUSIC:
				// Each toggle label shows the action a tap would perform: Close when that channel
				// is on, Open when it is off.
				strs = new string[] { "Music", "Sound", Sound.openMusic ? "Close" : "Open", Sound.openSound ? "Close" : "Open" };
				rects = new Rect[] { new Rect(59, 60, 86, 43), new Rect(59, 102, 86, 43), new Rect(187, 65, 48, 33), new Rect(187, 107, 48, 33) };
				InitTip("SetupTitle", new Rect(0, 0, 109, 55), strs, rects, "", new Rect());
				break;
			case TIP_QUIT:
				InitTip("querentuichu", tipRect);
				tipButtonConfirm = "Confirm";
				tipButtonCancel = "Cancel";
				break;
			case TIP_MARKETPLANE:
				InitTip("BuyTitle", new Rect(0, 0, 109, 55), "MarketPlane", new Rect(85, 62, 188, 84), "", new Rect(160, 108, 10, 1));
				break;
			case TIP_LOCK:
				InitTip("BuyTitle", new Rect(0, 0, 109, 55), "LockText", new Rect(85, 62, 188, 84), "", new Rect(160, 108, 10, 1));
				break;
			case TIP_LESSPOWER:
				InitTip("", new Rect(0, 0, 109, 55), "ciguandiren", Element.GetRect(527, 120, tipRect), "", tipRect);
				tipButtonConfirm = "tishengzhanli";
				tipButtonCancel = "jixutiaozhan";
				break;
			case TIP_BUYPLANE:
				// The plane picture and price come from the focused carousel slot, so
				// indexs[Choose_PlaneWindow] must be set when this tip opens.
				strs = new string[] { "goumaizhanji", "plane" + indexs[Choose_PlaneWindow].focus };
				rects = new Rect[] { tipRect, Element.GetRect(340, 485, 195, 65) };
				InitTip("", new Rect(0, 0, 109, 55), strs, rects, "" + MainScript.GetPlanePrice(indexs[Choose_PlaneWindow].focus), Element.GetRect(350, 555, 200, 50));
				tipButtonConfirm = "Confirm";
				tipButtonX = "X";
				break;
			case TIP_BUYWING:
				strs = new string[] { "goumailiaoji", "wing" + indexs[Choose_WingWindow].focus };
				rects = new Rect[] { tipRect, Element.GetScaleRect(tipScale, rect.center, rect.x + 315 - 63, rect.y + 40 - 21, 252, 84) };
				InitTip("", tipRect, strs, rects, "" + WingPlane.PRICES[indexs[Choose_WingWindow].focus], Element.GetRect(350, 515, 200, 50));
				tipButtonConfirm = "Confirm";
				tipButtonX = "X";
				break;
			case TIP_UPGRADE:
				tipBgRect = Element.GetRect(0, 200, planWidth, 600);
				InitTip("", tipRect, "qianghuaxiaohao", rect, "", tipRect);
				tipButtonConfirm = "qianghua";
				tipButtonX = "X";
				// Three figures: the next upgrade price, the level it leads to, and Atk × 10 + Hp.
				// Each rect moves left by half the digit count times 28 so the number stays
				// roughly centred: a price of 12000 has five digits, giving x = 435 - 70 + 120 =
				// 485.
				tipNum = new int[] {
					Player.Instance.plane.NextUpgradePrice,
					Player.Instance.plane.Upgrade + 1,
					Player.Instance.plane.Atk * 10 + Player.Instance.plane.Hp
				};
				tipNumRect = new Rect[] {
					Element.GetRect(435 - (tipNum[0] + "").Length * 28 / 2 + 120, 470, 280, 37),
					Element.GetRect(435 - (tipNum[1] + "").Length * 28 / 2 + 200, 532, 280, 37),
					Element.GetRect(435 - (tipNum[2] + "").Length * 28 / 2 + 200, 532 + 62, 280, 37)
				};
				break;
			case TIP_ITEMFULL:
				InitTip("shuliangyida", tipRect);
				tipButtonConfirm = "Confirm";
				break;
			case TIP_BUYSKILL:
				tipBgRect = Element.GetRect(0, 200, planWidth, 600);
				cRect = Element.GetRect(tipBgRect.x + 142, tipBgRect.y + 113, 154, 46);
				// Below 12760 gold the tip shows the cash-price texture and no gold figure, and
				// confirming goes to pay point 1 in TouchTip.
				if (!MainScript.HasMoney(12760)) {
					strs = new string[] { "buchongbisha", "2yuan" };
					rects = new Rect[] { tipRect, Element.GetScaleRect(tipScale, tipRect.x + 244 * tipScale, tipRect.y + 39 * tipScale + 67, 75, 55) };
					InitTip("Title_BuySkill", cRect, strs, rects, "", tipRect);
				} else {
					strs = new string[] { "buchongbisha", "GoldIcon" };
					rects = new Rect[] { tipRect, Element.GetScaleRect(tipScale, tipRect.x + 382 * tipScale, tipRect.y + 29 * tipScale + 67, 77, 77) };
					InitTip("Title_BuySkill", cRect, strs, rects, 12760 + "", Element.GetScaleRect(tipScale, tipRect.x + 244 * tipScale, tipRect.y + 67 + 49 * tipScale, 280, 37));
				}
				tipButtonConfirm = "Confirm";
				tipButtonX = "X";
				break;
			case TIP_BUYSHIELD:
				tipBgRect = Element.GetRect(0, 200, planWidth, 600);
				cRect = Element.GetRect(tipBgRect.x + 142, tipBgRect.y + 113, 154, 46);
				if (!MainScript.HasMoney(10440)) {
					strs = new string[] { "buchonghudun", "2yuan" };
					rects = new Rect[] { tipRect, Element.GetScaleRect(tipScale, tipRect.x + 244 * tipScale, tipRect.y + 39 * tipScale + 67, 75, 55) };
					InitTip("Title_BuyShield", cRect, strs, rects, "", tipRect);
				} else {
					strs = new string[] { "buchonghudun", "GoldIcon" };
					rects = new Rect[] { tipRect, Element.GetScaleRect(tipScale, tipRect.x + 382 * tipScale, tipRect.y + 29 * tipScale + 67, 77, 77) };
					InitTip("Title_BuyShield", cRect, strs, rects, 10440 + "", Element.GetScaleRect(tipScale, tipRect.x + 244 * tipScale, tipRect.y + 67 + 49 * tipScale, 280, 37));
				}
				tipButtonConfirm = "Confirm";
				tipButtonX = "X";
				break;
			case TIP_BUYGOLD:
				tipBgRect = Element.GetRect(0, 200, planWidth, 600);
				cRect = Element.GetRect(tipBgRect.x + 142, tipBgRect.y + 113, 154, 46);
				// Slots 1 to 4 are left empty so DrawTip makes them invisible buttons over the
				// four gold tiers; they report keys 'b' to 'e', which TouchTip maps to pay points
				// 6 to 9.
				strs = new string[] { "goumaijinbi", "", "", "", "" };
				rects = new Rect[5];
				rects[0] = rect;
				for (int i = 0; i < 4; i++) {
					rects[i + 1] = Element.GetRect(rect.x + 94 + i * 98, rect.y + 59, 91, 147);
				}
				InitTip("Title_BuyGold", cRect, strs, rects, "", tipRect);
				tipButtonX = "X";
				break;
			case TIP_BUYGOLD_20000:
				InitTip("pay3", tipRect);
				tipButtonConfirm = "Confirm";
				tipButtonX = "X";
				break;
			case TIP_BUYLIFE:
				tipBgRect = Element.GetRect(0, 200, planWidth, 600);
				cRect = Element.GetRect(tipBgRect.x + 142, tipBgRect.y + 113, 154, 46);
				if (!Game.IsChallengeMode) {
					InitTip("Title_BuyLife", cRect, "fuhuo_guanqia", rect, "", tipRect);
				} else {
					InitTip("Title_BuyLife", cRect, "fuhuo_boss", rect, "", tipRect);
				}
				tipButtonConfirm = "Confirm";
				tipButtonX = "X";
				break;
			case TIP_OPENCONDITIONS:
				InitTip("kaiqitiaojian", tipRect);
				tipButtonConfirm = "Confirm";
				break;
			case TIP_RANKLOCKED:
				InitTip("chenggongtongguo", tipRect);
				tipButtonConfirm = "Confirm";
				break;
			case TIP_OPENBOSSMODE:
				InitTip("bossmoshikaiqi", tipRect);
				tipButtonConfirm = "Confirm";
				break;
			case TIP_PAY_SUCCESS:
				// Result tips set tipClock, so they close on their own after their count runs out.
				tipBgRect = Element.GetRect(0, planHeight, planWidth, 600);
				InitTip("goumaichenggong", Element.GetRect(279, 94, Element.fullRect));
				tipClock = tipTime;
				break;
			case TIP_PAY_FAIL:
				tipBgRect = Element.GetRect(0, planHeight, planWidth, 600);
				InitTip("goumaishibai", Element.GetRect(279, 94, Element.fullRect));
				tipClock = tipTime;
				break;
			case TIP_GETWING:
				tipBgRect = Element.GetRect(0, planHeight, planWidth, 600);
				InitTip("huodeliaoji", Element.GetRect(233, 79, Element.fullRect));
				tipClock = tipTime;
				break;
		}
	}

	/// <summary>
	/// Single-picture layout: empty title and number slots, one content slot, all three sharing one
	/// rect.
	/// </summary>
	internal static void InitTip(string content, Rect cRect) {
		tipStrs = new string[] { "", content, "" };
		tipRects = new Rect[] { cRect, cRect, cRect };
		contentNum = 1;
	}

	/// <summary>
	/// Three-slot layout with title, one content picture and a number; the number must be digits or
	/// empty, because DrawTip parses it.
	/// </summary>
	internal static void InitTip(string title, Rect tRect, string content, Rect cRect, string text, Rect txRect) {
		tipStrs = new string[] { title, content, text };
		tipRects = new Rect[] { tRect, cRect, txRect };
		contentNum = 1;
	}

	/// <summary>
	/// General layout: title first, then each content entry with its rect, then the number last.
	/// cRect needs at least as many entries as content. For TIP_BUYGOLD the arrays end up with
	/// seven entries: title, five contents and the empty number slot.
	/// </summary>
	internal static void InitTip(string title, Rect tRect, string[] content, Rect[] cRect, string text, Rect txRect) {
		contentNum = content.Length;
		tipStrs = new string[contentNum + 2];
		tipRects = new Rect[contentNum + 2];
		tipStrs[0] = title;
		tipRects[0] = tRect;
		for (int i = 0; i < contentNum; i++) {
			tipStrs[i + 1] = content[i];
			tipRects[i + 1] = cRect[i];
		}
		tipStrs[tipStrs.Length - 1] = text;
		tipRects[tipStrs.Length - 1] = txRect;
	}

	/// <summary>
	/// Clears all tip state. Game speed returns to normal only if it is still paused and neither
	/// the pause menu nor the countdown owns the pause; control returns except during the
	/// countdown, where Free321Go gives it back.
	/// </summary>
	internal static void FreeTip() {
		if (MainScript.speedLevel == MainScript.GS_PAUSE
			&& !Scene.IsState(Scene.ST_MIDMENU)
			&& !Scene.IsState(Scene.ST_321GO))
			MainScript.SetGameSpeed(MainScript.GS_NORMAL);
		tipType = TIP_NULL;
		resourceLoader.Free("Prefabs/UI/Tip/");
		tipBgRect = new Rect(-1, -1, 1, 1);
		tipStrs = null;
		tipRects = null;
		tipButtonConfirm = null;
		tipButtonCancel = null;
		tipButtonX = null;
		tipNum = null;
		if (!Scene.IsState(Scene.ST_321GO))
			Player.CanControl = true;
	}

	internal static bool IsShowTip() {
		return tipType != TIP_NULL;
	}

	/// <summary>
	/// Called from FixedUpdate, so Time.deltaTime is the fixed step. The wait slot is cleared after
	/// firing, so the queued tip opens once.
	/// </summary>
	private void WaitTip() {
		if (topindexs[TOP_TIPWAIT] != null) {
			if (topindexs[TOP_TIPWAIT].IsEnd()) {
				FreeTip();
				ShowTip(nextTipType);
				topindexs[TOP_TIPWAIT] = null;
				return;
			}
			topindexs[TOP_TIPWAIT].ToChange(Time.deltaTime, Time.deltaTime);
		}
	}

	/// <summary>
	/// Draws the open tip on every OnGUI pass and drives its animation. The whole tip is offset
	/// down by LackTime() × planHeight and the background scales with the timer; then buttons,
	/// title, content and number are drawn. Buttons call TouchTip with 'O' for confirm, 'C' for
	/// cancel or the close X, and a lowercase letter for empty content slots. Once the timer ends
	/// the tip is freed.
	/// </summary>
	private void DrawTip(Rect rect) {
		if (!IsShowTip()) {
			return;
		}
		Index tipIndex = topindexs[TOP_TIP];
		Texture tx;
		float markY = tipIndex.LackTime() * planHeight;
		GUI.BeginGroup(Element.GetRect(0, markY, planWidth, planHeight));
		bool isNew = tipBgRect.x >= 0;
		if (!isNew) {
			rect = Element.GetRect(rect.width * tipIndex.SurplusTime(), rect.height * tipIndex.SurplusTime(), rect);
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", "TipBG");
		} else {
			rect = tipBgRect;
			rect = Element.GetRect(rect.width * tipIndex.SurplusTime(), rect.height * tipIndex.SurplusTime(), rect);
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", "TipNewBG");
		}
		GUI.DrawTexture(rect, tx);

		if (tipNum != null) {
			for (int ii = 0; ii < tipNum.Length; ii++) {
				tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", tipNumImg == null ? "GoldNum" : tipNumImg[ii]);
				Element.DrawDigit(tipNum[ii], tipNumRect[ii], 0, tx);
			}
		}

		if (!string.IsNullOrEmpty(tipButtonConfirm)) {
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", tipButtonConfirm);
			int isNewMark = isNew ? 50 : 0;
			// With no cancel button the confirm button is centred across the plane width; with one
			// it sits on the left at x 80 and cancel sits at x 435.
			tempRect = string.IsNullOrEmpty(tipButtonCancel) ? Element.GetRect(200, 84, 0, 600 + isNewMark, planWidth, 84) : Element.GetRect(80, 600 + isNewMark, 200, 84);
			GUI.DrawTexture(tempRect, tx);
			if (GUI.Button(tempRect, "", "None")) {
				TouchTip(tipIndex, 'O');
			}
		}

		if (!string.IsNullOrEmpty(tipButtonCancel)) {
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", tipButtonCancel);
			tempRect = Element.GetRect(435, 600, 200, 84);
			GUI.DrawTexture(tempRect, tx);
			if (GUI.Button(tempRect, "", "None")) {
				TouchTip(tipIndex, 'C');
			}
		}

		if (!string.IsNullOrEmpty(tipButtonX)) {
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", tipButtonX);
			// The close X sits at the right of whichever background is in use; in the new layout
			// its y follows the animated background rect.
			tempRect = isNew ? Element.GetRect(517, rect.y + 105, 80, 60) : Element.GetRect(585, tipRect.y + 25, 80, 60);
			if (GUI.Button(tempRect, "", "None")) {
				TouchTip(tipIndex, 'C');
			}
			GUI.DrawTexture(tempRect, tx);
		}

		if (!string.IsNullOrEmpty(tipStrs[0])) {
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", tipStrs[0]);
			GUI.DrawTexture(tipRects[0], tx);
		}

		Rect contentRect;
		for (int i = 0; i < contentNum; i++) {
			contentRect = tipRects[1 + i];
			if (string.IsNullOrEmpty(tipStrs[i + 1])) {
				if (GUI.Button(contentRect, "", "None")) {
					// Convert.ToChar(i + 97) turns content slot i into a letter: slot 0 gives 'a',
					// slot 1 gives 'b', and so on.
					TouchTip(tipIndex, Convert.ToChar(i + 97));
				}
			} else {
				tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", tipStrs[i + 1]);
				GUI.DrawTexture(contentRect, tx);
			}
		}

		if (!string.IsNullOrEmpty(tipStrs[tipStrs.Length - 1])) {
			tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", "GoldNum");
			// Convert.ToInt32 parses the number slot, so InitTip callers must pass digits or an
			// empty string there.
			int label = Convert.ToInt32(tipStrs[tipStrs.Length - 1]);
			Element.DrawDigit(label, tipRects[tipStrs.Length - 1], 0, tx);
		}

		GUI.EndGroup();

		// The auto-close count only starts once the tip has finished opening; reversing the timer
		// then plays the closing animation, and IsEnd frees the tip.
		if (!float.IsNaN(tipClock) && tipIndex.IsFeel()) {
			if (tipClock > 0) {
				tipClock -= .03333f;
			} else {
				tipIndex.SetLastDirection(!tipIndex.direction);
				tipClock = float.NaN;

			}
		}

		if (tipIndex.IsEnd()) {
			FreeTip();
		}
		// Pausing changes Time.timeScale, which scales Time.deltaTime, so whenever the scale is
		// not 1 a fixed 0.03 per call keeps the tip animating.
		if (Time.timeScale == 1) {
			tipIndex.ToChange(Time.deltaTime);
		} else {
			tipIndex.ToChange(0.03f);
		}
	}

	/// <summary>
	/// Handles a tip button by key and tip type. Confirm and cancel also reverse the tip timer so
	/// the tip animates out and DrawTip frees it; the letter keys leave the tip open.
	/// </summary>
	private void TouchTip(Index index, char key) {
		switch (key) {
			case 'O':
				Sound.PlaySound(Sound.BUTTON);
				switch (tipType) {
					case TIP_BUYWING:
						MainScript.BuyWing(indexs[Choose_WingWindow].focus);
						break;
					case TIP_BUYPLANE:
						MainScript.BuyPlane(indexs[Choose_PlaneWindow].focus);
						break;
					case TIP_MUSIC:
						InitMenu();
						break;
					case TIP_QUIT:
						Application.Quit();
						break;
					case TIP_MARKETPLANE:
						dragWindow.Next(MainScript.GetLockPlane());
						// Jumps the carousel to the first locked plane and opens its purchase tip
						// after 0.5 seconds, once WaitTip has freed this one.
						ShowTip(TIP_BUYPLANE, 0.5f);
						break;
					case TIP_LESSPOWER:
						// Sends the player somewhere to get stronger: the upgrade screen while the
						// plane can still be upgraded, otherwise the next plane (for types below
						// 2) or the next wing. Each goes through a loading step and frees the
						// running game.
						if (Scene.IsState(Scene.ST_CHOOSERANK))
							FreeChooseRank();
						if (Player.Instance.plane.Upgrade < Plane.UPGRADE_MAX) {
							Scene.SetNextStateAfterLoading(Scene.ST_CHOOSEWING);
						} else {
							if (Player.planeType < 2) {
								Scene.SetNextStateAfterLoading(Scene.ST_CHOOSEPLANE);
								Player.planeType++;
							} else {
								Scene.SetNextStateAfterLoading(Scene.ST_CHOOSEWING);
								Player.wingType++;
							}
						}
						if (MainScript.me)
							MainScript.me.Free(true);
						break;
					case TIP_UPGRADE:
						if (MainScript.HasMoney(Player.Instance.plane.NextUpgradePrice)) {
							if (Scene.IsState(Scene.ST_PLAY)) {
								Player.Instance.UpgradePlane();
							} else {
								indexs[Wing_Animation_Bar].SetLastDirection(true);
							}
						} else {
							ShowPayGoldTip(Player.Instance.plane.NextUpgradePrice - MainScript.money, 0.4f);
						}
						break;
					case TIP_BUYSKILL:
						int needGolds = 12760;
						// 12760 gold buys 4 skills; the count is written to the record and a
						// success tip replaces this one. Without the gold the request goes to pay
						// point 1.
						if (MainScript.HasMoney(needGolds)) {
							MainScript.money -= needGolds;
							Player.skillNum += 4;
							Record.Write(Record.Keys.SkillNum, Player.skillNum);
							ShowTip(TIP_PAY_SUCCESS, .0f);
							Debug.Log("UI.ShowTip(UI.TIP_PAY_SUCCESS, .5f);");
						} else {
							AndroidLinker.SendMessage(1);
						}
						break;
					case TIP_BUYSHIELD:
						needGolds = 10440;
						if (MainScript.HasMoney(needGolds)) {
							MainScript.money -= needGolds;
							Player.shieldNum += 4;
							Record.Write(Record.Keys.ShieldNum, Player.shieldNum);
							ShowTip(TIP_PAY_SUCCESS, .0f);
						} else {
							AndroidLinker.SendMessage(2);
						}
						break;
					case TIP_BUYGOLD_20000:
						AndroidLinker.SendMessage(6);
						break;
					case TIP_BUYLIFE:
						//pay life
						AndroidLinker.SendMessage(3);
						break;
				}
				index.SetLastDirection(!index.direction);
				break;
			case 'C':
				Sound.PlaySound(Sound.BUTTON);
				switch (tipType) {
					case TIP_MUSIC:
					case TIP_QUIT:
						InitMenu();
						break;
					case TIP_LESSPOWER:
						if (Scene.IsState(Scene.ST_CHOOSERANK)) {
							FreeChooseRank();
							ClickChooseButton(Scene.ST_PLAY, false);
						}
						break;
					case TIP_BUYLIFE:
						AndroidLinker.me.SendFaild(3);
						break;
				}
				index.SetLastDirection(!index.direction);
				break;
			// Keys 'b' to 'e' come from the empty content slots; for TIP_BUYGOLD they are the four
			// tiers, in the same order as the shop's pay points 6 to 9.
			case 'b':
				Sound.PlaySound(Sound.BUTTON);
				switch (tipType) {
					case TIP_BUYGOLD:
						AndroidLinker.SendMessage(6);
						break;
				}
				break;
			case 'c':
				Sound.PlaySound(Sound.BUTTON);
				switch (tipType) {
					case TIP_MUSIC:
						Sound.SetMusic(!Sound.openMusic);
						tipStrs[3] = !Sound.openMusic ? "Open" : "Close";
						break;
					case TIP_BUYGOLD:
						AndroidLinker.SendMessage(7);
						break;
				}
				break;
			case 'd':
				switch (tipType) {
					case TIP_MUSIC:
						Sound.SetSound(!Sound.openSound);
						tipStrs[4] = !Sound.openSound ? "Open" : "Close";
						break;
					case TIP_BUYGOLD:
						AndroidLinker.SendMessage(8);
						break;
				}
				Sound.PlaySound(Sound.BUTTON);
				break;
			case 'e':
				Sound.PlaySound(Sound.BUTTON);
				switch (tipType) {
					case TIP_BUYGOLD:
						AndroidLinker.SendMessage(9);
						break;
				}
				break;
		}
	}
	#endregion

	#region Sence-Free daily

	private void InitDaily() {
		// Builds the daily reward screen, or skips straight to the menu when today's reward is
		// already taken. The highlighted day is the stored combo count, 0 to 4.
		indexs = new Index[UI_Max];
		indexs[UI_Stage] = new Index(0, 1f);

		DateTime today = DateTime.Today;
		if (IsReceive(today)) {
			Scene.SetNextState(Scene.ST_MENU);
			return;
		}
		int comboDay = GetReceiveComboDay(today);
		int focus = IsReceive(today) ? comboDay - 1 : comboDay;
		indexs[Daily_Frame] = new Index(focus, 0, 4);
		indexs[Daily_RewardGold] = new Index(0, 1f);
		indexs[Daily_RewardGold].SetDirection(false);
	}

	private void FreeDaily() {
	}

	/// <summary>
	/// The panel slides in with UI_Stage and goes to the menu once it has slid back out; content is
	/// only drawn while the stage timer is busy. Taking the reward starts Daily_RewardGold, which
	/// grows a gold board, holds for 2 seconds, shrinks back and then closes the whole panel.
	/// </summary>
	private void DrawDaily() {
		GUI.skin = skin[2];
		Index stage = indexs[UI_Stage];

		Index x = indexs[Daily_Frame];
		Index c = indexs[Daily_RewardGold];

		#region frame
		tempRect = Element.GetRect(659 * stage.LackTime(), 464 * stage.LackTime(), 30, 444, 659, 464);
		GUI.Box(tempRect, "", "BG");	// bg

		stage.ToChange(Time.deltaTime);	// animate
		if (stage.IsEnd()) {
			stage.End();
			Scene.SetNextState(Scene.ST_MENU);
		}
		if (!stage.IsBusy()) {
			return;
		}
		#endregion

		GUI.Box(Element.GetRect(60, 409, 325, 88), "", "Title");
		// Reward per day slot; GetReceive keeps its own copy, so both tables must stay equal.
		int[] nextRewards = new int[] { 500, 1000, 2000, 3000, 5000, };

		for (int i = 0; i < x.focusLen; i++) {
			bool thisFocus = i == x.focus;
			#region draw days
			tempRect = Element.GetRect(51 + 120 * i, 533, 137, 53);
			GUI.Box(tempRect, "", thisFocus ? "LightDayFrame" : "DarkDayFrame");
			GUI.Box(Element.GetRect(95 + 120 * i, 541, 77, 35), "", "Day" + (i + 1));

			// next reward: rect
			tempRect = Element.GetRect(74 + 120 * i, 758, 103, 38);
			GUI.Box(tempRect, "", thisFocus ? "LightBottomFrame" : "DarkBottomFrame");

			float pp2 = 0.7058824f;
			tempRect = Element.GetRect(112 * pp2, 34 * pp2, tempRect);
			tempRect = Element.GetRect(tempRect.x, tempRect.y, 280 * pp2, 34 * pp2);
			Element.DrawDigit(nextRewards[i], tempRect, 0, "GoldNum");

			// free gold
			tempRect = Element.GetRect(181, 150, 51 + 120 * i, 586, 137, 172);
			GUI.Box(tempRect, "", "Gold" + (i + 1));
			tempRect = Element.GetRect(181, 150, tempRect);
			// Days before the focused one get the already-collected mark.
			if (i < x.focus) {
				GUI.Box(tempRect, "", "Already");
			}
			#endregion
		}

		// The X closes the panel without taking the reward.
		if (GUI.Button(Element.GetRect(600, 450, 56, 50), "", "X")) {
			stage.SetLastDirection(false);
		}

		#region gold reward  (Daily_RewardGold)
		if (!c.IsFeel()) {
			float pp = c.LackTime();
			if (c.IsLast) {
				GUI.BeginGroup(Element.GetRect(0, -1380 + planHeight * pp, planWidth, planHeight));
			} else {
				GUI.BeginGroup(Element.GetRect(0, -100, planWidth, planHeight));
			}
			// gold board
			tempRect = Element.GetRect(376, 125, Element.fullRect);
			tempRect = Element.GetScaleRect(pp, tempRect);
			GUI.Box(tempRect, "", "GoldBoard");

			// gold icon
			tempRect = Element.GetScaleRect(pp, 250, 587, 77, 77);
			GUI.Box(tempRect, "", "GoldIcon");

			// gold num
			float pp2 = 1.7647059f * pp;
			tempRect = Element.GetRect(112 * pp2, 34 * pp2, 416, 630, 0, 0);
			tempRect = Element.GetRect(tempRect.x, tempRect.y, 280 * pp2, 34 * pp2);
			Element.DrawDigit(nextRewards[x.focus], tempRect, 0, "GoldNum");
			GUI.EndGroup();

			if (c.IsBusy() && !c.IsLast) {
				c.Wait(2);
				c.SetLastDirection(false);
			}
		} else if (c.IsEnd()) {
			c.End();
			stage.SetLastDirection(false);
		}
		#endregion


		DateTime nowTime = DateTime.Today;
		#region button
		// Once today's key exists the button is drawn disabled, so a second tap on the same day
		// pays nothing.
		if (IsReceive(nowTime)) {
			GUI.Box(Element.GetRect(209, 824, 304, 111), "", "ButtonReceiveNan");
		} else if (GUI.Button(Element.GetRect(209, 824, 304, 111), "", "ButtonReceive")) {
			GetReceive(nowTime);
			c.SetDirection(true);
		}
		#endregion

		c.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// Pays today's reward from the combo count, stores the next count and marks today as taken.
	/// Example: with yesterday taken and a stored count of 2 it pays 2000 and stores 3; after a
	/// missed day the count is 0 and it pays 500. Counts above 4 use the last reward, and the
	/// stored count is clamped to 4.
	/// </summary>
	private void GetReceive(DateTime nowTime) {
		int[] rewards = new int[] { 500, 1000, 2000, 3000, 5000, };

		DateTime today = DateTime.Today;

		int comboDay = GetReceiveComboDay(today);
		int reward = comboDay < rewards.Length ? rewards[comboDay] : rewards[rewards.Length - 1];

		// receive
		MainScript.money += reward;
		comboDay++;
		PlayerPrefs.SetInt("Daily|ComboDay", Mathf.Clamp(comboDay, 0, 4));
		// The key embeds DateTime.ToString(), which follows the current culture, so IsReceive must
		// build its keys the same way to find it.
		PlayerPrefs.SetString("Daily|" + today, "" + reward);

		Record.Save();
	}

	private bool IsReceive(DateTime dateTime) {
		return !string.IsNullOrEmpty(PlayerPrefs.GetString("Daily|" + dateTime, null));
	}

	/// <summary>
	/// Continues the streak only when yesterday was collected; otherwise returns 1 if today was
	/// already collected and 0 if not.
	/// </summary>
	private int GetReceiveComboDay(DateTime dateTime) {
		DateTime yesterday = dateTime.AddDays(-1);
		if (IsReceive(yesterday)) {
			return PlayerPrefs.GetInt("Daily|ComboDay", 0);
		}
		return IsReceive(dateTime) ? 1 : 0;
	}
	#endregion

	#region Sence-menu
	internal void InitMenu() {
		// menuMotion lists which entries of menuTitles appear as the two main buttons: 0 (Start)
		// and 6 (Challenge). The boss-mode tip appears once, the first time the menu opens after
		// challenge mode is unlocked.
		menuMotion = new int[] { 0, 6 };
		InitChoose();

		bool show = false;
		Record.Read(Record.Keys.OpenBossModeTip, ref show, false);
		if (!show && ChallengeEngine.Unlock) {
			ShowTip(TIP_OPENBOSSMODE);
			Record.Write(Record.Keys.OpenBossModeTip, true);
		}
	}

	/// <summary>
	/// Hides the line effect and clears menuMotion, which stops DrawMenu from drawing.
	/// </summary>
	internal void FreeMenu() {
		uiObjects["MenuLine"].SetActiveRecursively(false);
		menuMotion = null;
	}

	private void DrawMenuAndChoose() {
		switch (Scene.state) {
			case Scene.ST_MENU:
				DrawMenu();
				break;
			case Scene.ST_CHOOSEPLANE:
			case Scene.ST_CHOOSEWING:
			case Scene.ST_UPGRADE:
			case Scene.ST_SHOP:
				DrawChoose();
				break;
		}
	}

	private static int[] menuMotion;
	private string[] menuTitles = new string[] { "Start", "Setup", "Help", "More", "Quit", "About", "Challenge" };
	private AnimationCurve tempCurve;
	private Rect tempRect;
	/// <summary>
	/// Animated main menu. The title and airplane are GUITextures placed through pixelInset, while
	/// the buttons are GUI calls in plan units. A tap reverses indexOptions and starts the leave
	/// animations; only when indexOptions ends is TouchMenu run with the stored focus.
	/// </summary>
	private void DrawMenu() {
		if (!Scene.IsState(Scene.ST_MENU) || menuMotion == null) {
			return;
		}

		Index indexTitle = indexs[Menu_Title];
		Index indexPlane2Right = indexs[Menu_Plane2Right];
		Index indexPlane2Left = indexs[Menu_Plane2Left];
		Index indexOptions = indexs[Menu_Options];
		Index indexOthers = indexs[Menu_Other];
		Index indexPlaneLeave = indexs[Menu_PlaneLeave];
		Index indexFrame = indexs[Menu_Frame];
		Index indexLine = indexs[Menu_Line];


		GUITexture title = guiTxs["Title"];
		if (tempCurve == null) {
			tempCurve = title.GetComponent<Curve>().animationCurve;
		}
		float tempPP = indexTitle.LackTime();
		title.gameObject.active = true;
		title.color = Element.Alpha(tempPP * .5f, title.color);

		float tempRatio = tempCurve.Evaluate(tempPP);
		/* from top to bottom */
		tempRect = Element.GetScaleRect(tempRatio, new Rect(0, 0 + 31, planWidth, 390));
		// pixelInset is in screen pixels, so the plan-unit rect is converted with autoScale.
		title.pixelInset = Element.GetGUITxRect(autoScale, tempRect);

		// plane
		GUITexture airPlane = guiTxs["Air Plane"];
		float tempPP2 = indexPlane2Right.LackTime();
		if (tempPP2 > 0) {
			airPlane.gameObject.active = true;
			float tempRatio2 = tempPP2 * 2;
			airPlane.color = Element.Alpha(tempPP2, airPlane.color);
			tempRect = Element.GetScaleRect(tempRatio2, new Rect(tempPP2 * 1307, 500 + tempPP2 * 500 - 200, -293.5f, 208));
			airPlane.pixelInset = Element.GetGUITxRect(autoScale, tempRect);
		}
		float tempPP3 = indexPlane2Left.LackTime();
		float tempPP5 = indexPlaneLeave.LackTime();
		if (tempPP3 > 0 || tempPP5 > 0) {
			float tempRatio2 = tempPP3 * .5f + .5f;
			float tempOffX = indexPlane2Left.SurplusTime() * 360 - tempPP5 * planWidth;
			float tempOffY = indexPlane2Left.SurplusTime() * -180 + tempPP5 * 360;
			airPlane.color = Element.Alpha(tempPP3, airPlane.color);
			tempRect = Element.GetScaleRect(tempRatio2, new Rect(127 + tempOffX, 657 + tempOffY - 200, 587, 416));
			airPlane.pixelInset = Element.GetGUITxRect(autoScale, tempRect);
		}

		// bottom
		tempRect = Element.GetRect(-5, planHeight - 507 * indexFrame.LackTime(), 730, 512);
		GUI.Box(tempRect, "", "FrameBottom");

		float offX, offY;
		float offX2 = 358.4f;
		float offY2 = 168.8f;
		float rate2;
		// Buttons alternate sides: even entries slide in from the left and odd ones from the
		// right, by up to 360 units, as the options timer runs.
		float tempFocusPP5 = 360 * indexOptions.SurplusTime();
		for (int ii = 0; ii < menuMotion.Length; ii++) {
			bool focus = indexOptions.focus == ii;
			rate2 = indexOptions.LackTime();
			offX = ii % 2 == 0 ? -tempFocusPP5 : tempFocusPP5;
			offY = 880 + ii * 230 * rate2;
			// Entry 1 is the challenge button; while challenge mode is locked it only shows the
			// unlock-condition tip and carries a lock overlay.
			if (ii == 1 && !ChallengeEngine.Unlock) {
				tempRect = Element.GetRect(offX2 * rate2, offY2 * rate2, (planWidth - offX2) / 2 + offX, offY, offX2, offY2);
				if (GUI.Button(tempRect, "", menuTitles[menuMotion[ii]])) {
					ShowTip(TIP_OPENCONDITIONS);
				}
				GUI.Box(Element.GetRect(369 * rate2, 218 * rate2, tempRect), "", "ChallengeLock");
			} else if (GUI.Button(Element.GetRect(offX2 * rate2, offY2 * rate2, (planWidth - offX2) / 2 + offX, offY, offX2, offY2), "", menuTitles[menuMotion[ii]])) {
				indexOptions.focus = ii;
				indexOptions.SetLastDirection(!indexOptions.direction);
				Sound.PlaySound(Sound.SWISHOUT);
				Sound.PlaySound(Sound.BUTTON);
				// Start and Challenge also send the plane away and close the bottom frame; other
				// entries only hide the side buttons.
				switch (menuMotion[indexOptions.focus]) {
					case 0:
					case 6:
						indexPlaneLeave.SetLastDirection(true);
						indexOthers.direction = false;
						indexFrame.direction = false;
						break;
					default:
						indexOthers.direction = false;
						break;
				}
			}
		}

		// line
		GameObject tempLineObject = uiObjects["MenuLine"];
		Material tempLineMaterial = tempLineObject.transform.GetChild(0).renderer.material;
		if (!indexLine.IsFeel()) {
			if (!tempLineObject.active) {
				tempLineObject.SetActiveRecursively(true);
			}

			// change line alpha
			Color color_ = tempLineMaterial.GetColor("_Color");
			// While the line timer is busy the alpha pulses between 0.5 and 1 (PingPong over 1.5,
			// divided by 3, plus 0.5); otherwise it follows the timer.
			float tempPP6 = indexLine.IsBusy() ?
				Mathf.PingPong(Time.time, 1.5f) / 3 + .5f :
				indexLine.LackTime();
			tempLineMaterial.SetColor("_Color", new Color(1f, 1f, 1f, tempPP6));
		}

		// others
		float offXFirstGift = indexOthers.SurplusTime();
		if (AndroidLinker.CanSendMessage(4)) {
			if (GUI.Button(Element.GetRect(-offXFirstGift * 195, 425, 195, 102), "", "FirstGift")) {
				ShowPaypoint(4);
			}
		}

		// Switches music and sound together by flipping each flag.
		if (GUI.Button(new Rect(-offXFirstGift * 155, 1125, 155, 155), "", Sound.openMusic ? "Opened" : "Closed")) {
			Sound.SetMusic(!Sound.openMusic);
			Sound.SetSound(!Sound.openSound);
		}
		if (GUI.Button(new Rect(-offXFirstGift * 155, 925, 155, 155), "", "Help")) {
			Scene.SetNextState(Scene.ST_HELP);
		}
		if (GUI.Button(new Rect(565 + offXFirstGift * 155, 1125, 155, 155), "", "Quit")) {
			ShowTip(TIP_QUIT);
		}

		// focus is reset to -1 after use, and TouchMenu ignores -1, so one tap triggers one
		// action.
		if (indexOptions != null && indexOptions.IsEnd()) {
			TouchMenu(indexOptions.focus);
			indexOptions.focus = -1;
		}

		indexFrame.ToChange(Time.deltaTime);
		indexTitle.ToMax(Time.deltaTime);
		indexPlane2Right.ToMax(Time.deltaTime);
		indexPlane2Left.ToMax(Time.deltaTime);
		indexOptions.ToChange(Time.deltaTime, Time.deltaTime);
		indexOthers.ToChange(Time.deltaTime);
		indexPlaneLeave.ToChange(Time.deltaTime);
		indexLine.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// Acts on the entry code stored in menuMotion, not on the button position. Start goes straight
	/// to play on rank 0 with plane 0 during the first teaching run. Challenge opens pay point 0
	/// instead when that pay point is available and rank 8 has been played.
	/// </summary>
	private void TouchMenu(int index) {
		if (index < 0) {
			return;
		}
		switch (menuMotion[index]) {
			case 0:
				Record.Load();
				guiTxs["Title"].gameObject.active = false;
				Game.GameMode = Game.GameModeEnum.StoryMode;
				if (Teach.IsFirstTeaching()) {
					MainScript.gameRank = 0;
					Player.planeType = 0;
					Scene.SetNextState(Scene.ST_PLAY);
				} else {
					Scene.SetNextState(Scene.ST_CHOOSEPLANE);
				}
				FreeMenu();
				break;
			case 6:
				if (AndroidLinker.CanSendMessage(0) && MainScript.ranks[8].IsPlayed) {
					ShowPaypoint(0);
				} else {
					Record.Load();
					guiTxs["Title"].gameObject.active = false;
					Game.GameMode = Game.GameModeEnum.ChallengeMode;
					Scene.SetNextState(Scene.ST_CHOOSEPLANE);
					FreeMenu();
				}
				break;
			case 1:
				Scene.SetNextState(Scene.ST_SETUP);
				FreeMenu();
				break;
			case 2:
				InitMenu();
				break;
			case 3:
				Scene.SetNextState(Scene.ST_HELP);
				FreeMenu();
				break;
			case 5:
				InitMenu();
				break;
			default:
				InitMenu();
				break;
		}
	}

	private void DrawSetup() {
		// Music and sound volumes are edited in place on Sound as values from 0 to 100; this
		// screen uses absolute rects inside its group.
		GUI.skin = skin[3];
		GUI.BeginGroup(new Rect(4, 189, 700, 790), "", "BG");
		GUI.Box(new Rect(130, 245, 138, 42), "", "MusicText");
		GUI.Box(new Rect(106, 294, 520, 59), "", "SliderBG");
		Sound.volumeMusic = GUI.HorizontalSlider(new Rect(106, 294, 520, 59), Sound.volumeMusic, 0, 100, "SliderBG", "Thumb");

		GUI.Box(new Rect(130, 401, 138, 42), "", "MusicText");
		GUI.Box(new Rect(106, 450, 520, 59), "", "SliderBG");
		Sound.volumeSound = GUI.HorizontalSlider(new Rect(106, 450, 520, 59), Sound.volumeSound, 0, 100, "SliderBG", "Thumb");

		if (GUI.Button(new Rect(185, 675, 271, 82), "", "Confirm")) {
			Scene.SetNextState(Scene.ST_MENU);
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Starts the transition out of a choose screen. The target state is stored in the UI_Stage
	/// focus, and DrawChoose switches to it when the stage timer ends, so the slide-out plays
	/// first.
	/// </summary>
	internal void ClickChooseButton(byte nextState, bool lastDirection) {
		Sound.PlaySound(Sound.BUTTON);
		Index stage = indexs[UI_Stage];
		stage.focus = nextState;
		if (lastDirection) {
			stage.Feel();
		} else {
			stage.Busy();
		}
		stage.SetLastDirection(lastDirection);
	}
	#endregion

	#region Sence-Choose Plane & Wing
	/// <summary>
	/// Shared setup for the menu and choose screens: resets the time scale and the drag window,
	/// creates a fresh indexs array and the stage timers, then adds the screen's own timers. Slot 9
	/// gets the timer for the player's sway demo read by UpdateChoosePlane.
	/// </summary>
	private void InitChoose() {
		Time.timeScale = 1;
		dragWindow = null;
		indexs = new Index[UI_Max];
		indexs[UI_Stage] = new Index(0, 0.5f);
		indexs[UI_Stage_2] = new Index(0, 0.5f, 1f);

		Sound.Pause();
		switch (Scene.state) {
			case Scene.ST_MENU:
				indexs[Menu_Title] = new Index(0, 2f);

				indexs[Menu_Plane2Right] = new Index(0, 1, 2f);
				indexs[Menu_Plane2Left] = new Index(0, .5f, 3.5f);
				indexs[Menu_Frame] = new Index(0, .5f, 4.5f);

				indexs[Menu_Options] = new Index(0, .5f, 5f);
				indexs[Menu_Other] = new Index(0, 1, 5.5f);
				indexs[Menu_PlaneLeave] = new Index(0, .5f);
				indexs[Menu_PlaneLeave].direction = false;

				indexs[Menu_Line] = new Index(0, 2, 5.5f);
				break;
			case Scene.ST_CHOOSEPLANE:
				indexs[Plane_Halo] = new Index(0, 5f);
				indexs[Choose_PlaneWindow] = new Index(0, 0, 2, 0, 0.3f, true);
				indexs[Choose_PlaneWindow].focus = Player.planeType;
				indexs[Choose_PlaneWindow].next = Player.planeType;

				Rect range = new Rect(0, 150, planWidth, 850);
				dragWindow = new Window(indexs[Choose_PlaneWindow], range, range, 740, 600, null);
				InitChoosePlane();
				break;
			case Scene.ST_CHOOSEWING:
				InitChooseWing();
				indexs[UI_Stage_2] = new Index(0, .5f, 3f);
				break;
			case Scene.ST_CHOOSERANK:
				InitChooseRank();
				break;
		}
		indexs[9] = new Index(0, 0, 3, 2, 2);
		indexs[Choose_PingPong] = new Index(0, 0.5f, false);
	}

	/// <summary>
	/// Maps a slot index to an offset from the centre slot. With max 5, index 0 gives -2, 2 gives 0
	/// and 4 gives 2. With an even max the integer division rounds toward zero, so max 4 gives -1,
	/// 0, 1, 2.
	/// </summary>
	private int GetIndexWithMiddle(int index, int max) {
		return -(max - 1) / 2 + index;
	}

	/// <summary>
	/// Loads data and finds the Player only the first time; later calls only reapply the body.
	/// </summary>
	private void EnablePlayer() {
		if (!player) {
			Data.LoadAll();
			player = FindObjectOfType(typeof(Player)) as Player;
			player.enabled = true;
		}
		player.ApplyBody();
	}

	private void DisablePlayer() {
		player.enabled = false;
		player.Disable(false, false, true);
	}

	/// <summary>
	/// Shared frame for the plane, wing and rank screens. The top part slides in from above by 1280
	/// × SurplusTime and the bottom part from below by 640 × SurplusTime; screen content is only
	/// drawn once the sliding has stopped.
	/// </summary>
	private void DrawChoose() {
		GUI.skin = skin[1];
		Index windowIndex = indexs[Choose_PlaneWindow];
		Index stageInIndex = indexs[UI_Stage];
		Index stageInStage = indexs[UI_Stage_2];
		Index wingWindowIndex = indexs[Choose_WingWindow];

		float sxx = stageInIndex.SurplusTime();

		#region frame
		bool isSliding = sxx > 0;
		Rect rect = Element.GetRect(0, -1280 * sxx, planWidth, planHeight);
		GUI.BeginGroup(rect);

		if (Scene.IsState(Scene.ST_CHOOSEWING)) {
			tempRect = Element.GetRect(0, 29, planWidth, 904);
			GUI.Box(tempRect, "", "CW_Frame");
		} else {
			tempRect = Element.GetRect(0, 0, planWidth, 1080);
			GUI.Box(tempRect, "", "BGFrame");
		}

		tempRect = Element.GetRect(45, 0, 629, 187);
		GUI.Box(tempRect, "", "TopFrame");

		tempRect = Element.GetRect(172, 0, 376, 125);
		GUI.Box(tempRect, "", "GoldFrame");
		GUI.EndGroup();

		Rect rect2 = Element.GetRect(0, 640 * sxx, planWidth, planHeight);
		GUI.BeginGroup(rect2);
		tempRect = Element.GetRect(0, 1026, 360, 254);
		GUI.Box(tempRect, "", "BottomFrame");
		tempRect = Element.GetRect(planWidth, 1026, -360, 254);
		GUI.Box(tempRect, "", "BottomFrame");

		/* button */
		tempRect = Element.GetRect(155, 1158, 406, 198);
		// The Shop button sits inside the rect2 group, so this overload adds the group origin for
		// hit-testing.
		if (Button(rect2, tempRect, "", "Shop", !Teach.IsTeaching)) {
			switch (Scene.state) {
				case Scene.ST_CHOOSEPLANE:
					FreeChoosePlane();
					break;
				case Scene.ST_CHOOSERANK:
					FreeChooseRank();
					break;
				case Scene.ST_CHOOSEWING:
					FreeChooseWing();
					break;
			}
			ClickChooseButton(Scene.ST_SHOP, false);
		}
		GUI.EndGroup();
		#endregion

		// window
		if (dragWindow != null) {
			dragWindow.Update(begin, move);
		}

		if (!isSliding) {
			switch (Scene.state) {
				case Scene.ST_CHOOSEPLANE:
					DrawChoosePlane(windowIndex, stageInStage);
					DrawGem();
					break;
				case Scene.ST_CHOOSEWING:
					DrawChooseWing(wingWindowIndex, stageInIndex);
					DrawGem();
					break;
				case Scene.ST_CHOOSERANK:
					DrawChooseRank();
					DrawGem();
					break;
			}
		}

		// ST_PLAY is entered through the closing animation overlay; other targets switch directly.
		if (stageInIndex.IsEnd()) {
			if (stageInIndex.focus == Scene.ST_PLAY) {
				Scene.SetStateAfterUtil(Convert.ToByte(stageInIndex.focus), Scene.ST_UTIL_CLOSE_ANIMATION);
			} else {
				Scene.SetNextState(Convert.ToByte(stageInIndex.focus));
			}
			stageInIndex.End();
		}

		if (stageInStage.IsFeel() && !stageInStage.direction) {
			stageInStage.direction = true;
		}
		stageInIndex.ToChange(Time.deltaTime);
		stageInStage.ToChange(Time.deltaTime);
		GUI.skin = skin[0];
	}

	private void DrawGem() {
		GUI.Box(Element.GetRect(219, 13, 77, 77), "", "GoldIcon");
		Element.DrawDigit(MainScript.money, Element.GetRect(296, 34, 280, 37), 0, "GoldNum");
	}

	private void InitChooseWing() {
		// Points the upgrade bar and halo timers backward, opens the wing carousel on the current
		// wing type, shows the wing masks, enables the player model and moves the camera to the
		// wing view over one second.
		indexs[Wing_Animation_Bar] = new Index(0, 3f);
		indexs[Wing_Animation_Bar].SetDirection(false);
		indexs[Wing_Animation_Halo] = new Index(0, 2f);
		indexs[Wing_Animation_Halo].SetDirection(false);
		indexs[Choose_WingWindow] = new Index(Player.wingType, 0, 4, 0, 0.3f, true);

		uiObjects["ChooseWingMask"].SetActiveRecursively(true);
		uiObjects["ChooseWingBord"].SetActiveRecursively(true);

		EnablePlayer();

		iTween.MoveTo(SecurityCamera.CurrentCamera, SecurityCamera.Cameras["ChooseWing"].transform.position, 1F);
	}

	private void FreeChooseWing() {
		dragWindow = null;
		uiObjects["ChooseWingMask"].SetActiveRecursively(false);
		uiObjects["ChooseWingBord"].SetActiveRecursively(false);
		DisablePlayer();
		teach.DestroyHandler();
	}

	/// <summary>
	/// Wing screen with the plane upgrade bar. The bar width is 59 + 96 per upgrade level + 96 ×
	/// the bar timer: at level 2 with the timer halfway it is 59 + 192 + 48 = 299. An upgrade runs
	/// as a chain: the tip confirm starts the bar timer, its end starts the halo, and the halo's
	/// end resets both and calls UpgradePlane and Record.Save.
	/// </summary>
	private void DrawChooseWing(Index windowIndex, Index stageInIndex) {
		if (windowIndex == null)
			return;
		bool isReady = indexs[UI_Stage_2].IsBusy();

		Index x = indexs[Wing_Animation_Bar];
		Index c = indexs[Wing_Animation_Halo];
		float sxx = stageInIndex.SurplusTime();

		tempRect = Element.GetRect(160, 140, 400, 68);
		GUI.Box(tempRect, "", "CW_Title");

		tempRect = Element.GetRect(-23, 823 - 1, 59 + 96 * Player.Instance.plane.Upgrade + 96 * x.LackTime(), 69);
		GUI.BeginGroup(tempRect);
		tempRect = Element.GetRect(0, 0, 542, 69);
		GUI.Box(tempRect, "", "CW_Bar");
		GUI.EndGroup();

		float shine_time = c.LackTime();

		AnimationCurve animationCurve = uiObjects["UpgradeCurve"].GetComponent<Curve>().animationCurve;

		float tempRate = animationCurve.Evaluate(shine_time);
		// The halo has three looks: a curve-driven burst while the halo timer runs, a small halo
		// at the growing tip of the bar, and a slow pulse on the current level when idle.
		if (shine_time > 0) {

			tempRect = Element.GetRect(200 * tempRate, 200 * tempRate, Player.Instance.plane.Upgrade * 96 + 96 + 36 - 28, 823 + 32 + 1, 0, 0);
			GUI.Box(tempRect, "", "CW_Halo");
		} else if (x.LackTime() > 0) {
			float pp = 0.5f;
			tempRect = Element.GetRect(200 * pp, 200 * pp, Player.Instance.plane.Upgrade * 96 + 96 * x.LackTime() + 36, 823 + 32 + 1, 0, 0);
			// The moving halo stays hidden until its centre passes x 70.
			if (tempRect.x + tempRect.width / 2 >= 70)
				GUI.Box(tempRect, "", "CW_Halo");
		} else if (Player.Instance.plane.Upgrade > 0) {
			float tempRate2 = Mathf.PingPong(Time.time, 2) / 4 + 1;
			tempRect = Element.GetRect(200 * tempRate2, 200 * tempRate2, Player.Instance.plane.Upgrade * 96 + 36 - 28, 823 + 32 + 1, 0, 0);
			GUI.Box(tempRect, "", "CW_Halo");
		}

		tempRect = Element.GetRect(555, 768, 155, 155);
		if (Button(tempRect, "", "CW_Button_Upgrade", !Teach.IsTeaching)) {
			// A new upgrade can only start when both timers are idle and the plane is below
			// UPGRADE_MAX.
			if (c.LackTime() <= 0 && x.LackTime() <= 0 && Player.Instance.plane.Upgrade < Plane.UPGRADE_MAX) {
				ShowTip(TIP_UPGRADE);
			}
		}
		if (Time.time % 2 < 1) {
			GUI.Box(tempRect, "", "CW_Button_Upgrade_Halo");
		}

		for (int i = 0; i < Player.Instance.plane.Upgrade; i++) {
			tempRect = Element.GetRect(88 + i * 96, 839, 32, 32);
			GUI.Box(tempRect, "", "CW_" + i);
		}

		GUI.Box(Element.GetRect(0, 902, planWidth, 166), "", "CW_Frame_Choose");
		float space = 0 * 40;
		// Wing frames are centred: with five frames of 120 units, x2 = (720 - 600) / 2 = 60.
		float x2 = (planWidth - (120 + space) * windowIndex.focusLen - space) / 2;
		for (int i = 0; i < windowIndex.focusLen; i++) {
			tempRect = Element.GetRect(x2 + (120 + space) * i, 913, 120, 140);
			if (Button(tempRect, "", i == windowIndex.focus ? "CW_Frame_Wing_Focus" : "CW_Frame_Wing", !Teach.IsTeaching)) {
				// The first tap on a locked wing selects it; tapping it again while it has focus
				// opens the purchase tip.
				if (windowIndex.IsFocus(i) && !WingPlane.UNLOCKS[i]) {
					ShowTip(TIP_BUYWING);
				} else {
					windowIndex.focus = i;
					Player.Instance.ChangeWings(i);
				}
			}

			tempRect = Element.GetRect(216, 216, tempRect);
			tempRect = Element.GetScaleRect(.5f, tempRect);
			GUI.Box(tempRect, "", "CW_W" + i);
			if (!WingPlane.UNLOCKS[i]) {
				GUI.Box(Element.GetRect(93, 112, tempRect), "", "Lock");
			}
		}
		GUI.Box(Element.GetRect(65, 932, -65, 107), "", "CW_Arrow");
		if (Button(Element.GetRect(0, 932, 65, 107), "", "None", !Teach.IsTeaching)) {
			windowIndex.Next(-1);//To last one
			windowIndex.focus = windowIndex.next;
			Player.Instance.ChangeWings(windowIndex.next);
		}
		if (Button(Element.GetRect(655, 932, 65, 107), "", "CW_Arrow", !Teach.IsTeaching)) {
			windowIndex.Next(1);
			windowIndex.focus = windowIndex.next;
			Player.Instance.ChangeWings(windowIndex.next);
		}

		tempRect = Element.GetRect(85 - sxx * 360, 1008 + 52, 239, 112);
		if (Button(tempRect, "", "Button", !Teach.IsTeaching) && isReady) {
			FreeChooseWing();
			Player.BulletMng.HideBranchs();
			ClickChooseButton(Scene.ST_CHOOSEPLANE, false);
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "Back");

		tempRect = Element.GetRect(396f + sxx * 360, 1008 + 52, 239, 112);
		// Next also needs the Wing2Rank course finished and at least one upgrade.
		if (Button(tempRect, "", "Button", !Teach.IsTeaching) && isReady
			&& Course.IsCoursed(Course.CourseName.Wing2Rank)
			&& Player.Instance.plane.Upgrade >= 1) {
			if (WingPlane.UNLOCKS[windowIndex.focus]) {
				FreeChooseWing();
				if (Game.IsChallengeMode) {
					MainScript.gameRank = 8;
					ClickChooseButton(Scene.ST_PLAY, false);
				} else {
					ClickChooseButton(Scene.ST_CHOOSERANK, false);
				}
			} else {
				ShowTip(TIP_BUYWING);
			}
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "Next");

		if (x.IsEnd()) {
			x.End();
			c.SetLastDirection(true);
		}

		if (c.IsEnd()) {
			c.End();
			x.SetDirection(false);
			x.time = 0f;
			c.SetDirection(false);
			c.time = 0f;
			Player.Instance.UpgradePlane();
			Record.Save();
		}

		x.ToChange(Time.deltaTime);
		c.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// Creates the 3D plane ring turned so the current plane faces front, at its centre offset × 10
	/// degrees; if Plane.MAX were 3, plane 0 would sit at -10 degrees. The drag and change handlers
	/// keep the ring following the carousel.
	/// </summary>
	private void InitChoosePlane() {
		int angle = GetIndexWithMiddle(Player.planeType, Plane.MAX) * planeOffAngle;
		const string resName = "Prefabs/UI/Choose/Plane Groups";
		UnityEngine.Object obj = Resources.Load(resName);
		planeGroups = Instantiate(obj) as GameObject;
		planeGroups.transform.position = new Vector3(-50f, 13f, -31.5f);
		planeGroups.transform.eulerAngles = Vector3.forward * angle;

		uiObjects["ChooseMask"].SetActiveRecursively(true);

		dragWindow.dragWindowHandler += new Window.DragWindowHandler(OnDragPlaneWindow);
		dragWindow.changeWindowHandler += new Window.ChangeWindowHandler(OnChangePlaneWindow);

		iTween.MoveTo(SecurityCamera.CurrentCamera, SecurityCamera.Cameras["ChoosePlane"].transform.position, 1F);
	}

	private void FreeChoosePlane() {
		Destroy(planeGroups);
		uiObjects["ChooseMask"].SetActiveRecursively(false);
	}

	/// <summary>
	/// While dragging, the ring turns in proportion to how far the focused member has moved,
	/// measured in window spaces. Example: target 0 degrees and a member moved 300 units with a
	/// space of 600 gives 0.5, so the ring sits at -5 degrees.
	/// </summary>
	private void OnDragPlaneWindow(Window window) {
		int focus = window.Index.focus;
		int destAngle = GetIndexWithMiddle(focus, Plane.MAX) * planeOffAngle;
		float dst = (window.dragingMembers[focus].x - window.members[focus].x) / window.WindowSpace;
		// negative: " - "
		planeGroups.transform.eulerAngles = Vector3.forward * (destAngle - dst * planeOffAngle);
	}

	/// <summary>
	/// After a change, the ring eases to the new plane's angle over one second and UI_Stage_2 is
	/// pointed backward.
	/// </summary>
	private void OnChangePlaneWindow(Window window) {
		int focus = window.Index.next;
		int destAngle = GetIndexWithMiddle(focus, Plane.MAX) * planeOffAngle;
		iTween.RotateTo(planeGroups, Vector3.forward * destAngle, 1);

		Index x = indexs[UI_Stage_2];
		x.direction = false;
	}

	/// <summary>
	/// Draws the page dots, name, halo sweep and stat bars for the focused plane, lock and key
	/// buttons for a locked plane, the arrows, and Back and Next. Of the four ratios, only the
	/// first three get a bar.
	/// </summary>
	private void DrawChoosePlane(Index windowIndex, Index stageInStage) {
		if (windowIndex == null)
			return;
		Index x = indexs[Plane_Halo];
		float sxx = stageInStage.SurplusTime();

		// Dots are 56 units apart and centred on the 720 width using focusMax.
		tempRect = Element.GetRect((720 - windowIndex.focusMax * 56) / 2, 208, planWidth, planHeight);
		GUI.BeginGroup(tempRect);
		for (int i = 0; i < windowIndex.focusLen; i++) {
			tempRect = Element.GetRect(i * 56, 0, 46, 52);
			if (windowIndex.IsFocus(i)) {
				GUI.Box(tempRect, "", "CR_Focus");
			} else {
				GUI.Box(tempRect, "", "CR_Point");
			}
		}
		GUI.EndGroup();

		tempRect = Element.GetRect(200, 140, 321, 65);
		GUI.Box(tempRect, "", "CP_Title");

		tempRect = Element.GetRect(393 + 360 * sxx, 241, 266, 88);
		GUI.Box(tempRect, "", "CP_Name" + windowIndex.focus);

		GUI.BeginGroup(Element.GetRect(0, 106, planWidth, 818));
		GUI.Box(Element.GetRect(573, 300, 0, 2560 * x.SurplusTime() - planHeight, planWidth, 300), "", "CP_Halo");
		GUI.EndGroup();

		float oldOffX = -360 * sxx;
		GUI.BeginGroup(Element.GetRect(oldOffX, 0, planWidth, planHeight));
		tempRect = Element.GetRect(72, 756, 107, 148);
		GUI.Box(tempRect, "", "CP_Pro_Text");

		Rect bar = new Rect(0, 0, 276, 14);
		Plane plane = Plane.GetInstance(windowIndex.focus);
		if (plane != null) {
			float[] atks = {
				(1f * plane.Atk / Plane.ATK_MAX),
				(1f * plane.Hp / Plane.HP_MAX),
				(1f * plane.Dep / Plane.DEP_MAX),
				(1f * plane.Upgrade / Plane.UPGRADE_MAX),
			};
			for (int i = 0; i < 3; i++) {
				tempRect = Element.GetRect(192, 774 + 46 * i, bar.width * atks[i], bar.height);
				GUI.BeginGroup(tempRect);
				GUI.Box(bar, "", "CP_Pro_Bar");
				GUI.EndGroup();
			}
		}
		GUI.EndGroup();

		if (!MainScript.IsUnlockPlane(windowIndex.focus)) {
			tempRect = Element.GetRect(186, 224, 0, 0, planWidth, 1080);
			if (Button(tempRect, "", "Lock", !Teach.IsTeaching)) {
				ShowTip(TIP_BUYPLANE);
			}
			tempRect = Element.GetRect(460 + 360 * sxx, 770, 164, 122);
			if (Button(tempRect, "", "Key", !Teach.IsTeaching)) {
				ShowTip(TIP_BUYPLANE);
			}
		}

		// left and right
		tempRect = Element.GetRect(65, 455, 65, 107);
		// The arrows turn the ring directly here, while drags rely on the window handlers.
		if (windowIndex.focus != 0 && Button(tempRect, "", "Arrow")) {
			dragWindow.Next(-1);
			float destAngle = GetIndexWithMiddle(dragWindow.Index.next, Plane.MAX) * planeOffAngle;
			iTween.RotateTo(planeGroups, Vector3.forward * destAngle, 1F);
		}
		tempRect = Element.GetRect(655, 455, -65, 107);
		if (windowIndex.focus != windowIndex.focusLen - 1) {
			if (!Teach.IsTeaching) {
				GUI.Box(tempRect, "", "Arrow");
			}

			if (Button(Element.GetRect(590, 455, 65, 107), "", "None")) {
				dragWindow.Next(1);
				float destAngle = GetIndexWithMiddle(dragWindow.Index.next, Plane.MAX) * planeOffAngle;
				iTween.RotateTo(planeGroups, Vector3.forward * destAngle, 1F);
			}
		}

		tempRect = Element.GetRect(85 - sxx * 360, 1008 + 52, 239, 112);
		if (Button(tempRect, "", "Button", !Teach.IsTeaching)) {
			FreeChoosePlane();
			ClickChooseButton(Scene.ST_MENU, false);
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "Back");

		tempRect = Element.GetRect(396 + sxx * 360, 1008 + 52, 239, 112);
		if (Button(tempRect, "", "Button", !Teach.IsTeaching)) {
			if (MainScript.IsUnlockPlane(windowIndex.focus)) {
				FreeChoosePlane();
				Player.planeType = windowIndex.focus;
				ClickChooseButton(Scene.ST_CHOOSEWING, false);
			} else {
				ShowTip(TIP_BUYPLANE);
			}
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "Next");

		if (x.IsBusy()) {
			x.Feel();
		}

		x.ToChange(Time.deltaTime);
	}

	private void UpdateChoosePlane() {
		// Runs at the fixed step on the wing and upgrade screens: the player fires while its body
		// is active and the sway demo advances.
		Index indexPP = indexs[9];
		player.Attack(Player.Instance.body.active);
		PingPongPlayer(indexPP, 50, 3);
	}
	int ppTime;
	int lastPPSign;
	/// <summary>
	/// Sway demo. While the timer is not busy the player is held at the centre (360, 740 in plan
	/// units, converted to pixels). After that it sways by PingPong × range - range / 2, so with
	/// range 50 it moves between -25 and +25 pixels around the centre. Each change of sign is
	/// counted, and after 7 the timer restarts, the weapon changes and the player returns to the
	/// centre.
	/// </summary>
	private void PingPongPlayer(Index index, float range, float speed) {
		if (!index.IsBusy()) {
			player.ox = 0;
			index.ToMax(Time.deltaTime);
			player.Moving(360 * autoScaleWidth, 740 * autoScaleHeight, false);
			return;
		}
		if (ppTime >= 7) {
			index.time = 0;
			ppTime = 0;
			player.ChangeWeapon();
			player.MoveEnd(360 * autoScaleWidth, 740 * autoScaleHeight);
			return;
		}
		float x = Mathf.PingPong(Time.time * speed, 1) * range - range / 2f;
		int pp = Math.Sign(x);
		if (pp != lastPPSign) {
			ppTime++;
			lastPPSign = pp;
		}
		player.Moving(x + 360 * autoScaleWidth, 740 * autoScaleHeight, false);
	}

	/// <summary>
	/// Instantiates the boss ring and registers it in SceneObject.GameObjects so later calls find
	/// it by name. The carousel opens on the highest unlocked rank, or on rank 0 when that rank is
	/// at or above STORY_RANKMAX. OnChangeRankWindow is called once before the handlers are
	/// attached, so the ring starts at the right angle.
	/// </summary>
	private void InitChooseRank() {
		const string resName = "Prefabs/UI/Choose/Boss Groups";
		UnityEngine.Object obj = Resources.Load(resName);
		SceneObject.GameObjects.Add("Boss Groups", Instantiate(obj) as GameObject);
		indexs[Rank_Halo] = new Index(0, 5f);
		iTween.MoveTo(SecurityCamera.CurrentCamera, SecurityCamera.Cameras["ChooseRank"].transform.position, 1F);
		uiObjects["ChooseRankMask"].SetActiveRecursively(true);

		int current = 0;
		for (int i = MainScript.ranks.Length - 1; i >= 0; i--) {
			if (MainScript.ranks[i].Unlock) {
				current = i;
				break;
			}
		}
		if (current >= Rank.STORY_RANKMAX) {
			current = 0;
		}
		indexs[Rank_Map] = new Index(current, 0, 6, 0, 0.3f);
		Rect range = new Rect(0, 150, planWidth, 850);
		dragWindow = new Window(indexs[Rank_Map], range, range, 740, 600, null);

		OnChangeRankWindow(dragWindow);

		dragWindow.dragWindowHandler += new Window.DragWindowHandler(OnDragRankWindow);
		dragWindow.changeWindowHandler += new Window.ChangeWindowHandler(OnChangeRankWindow);
	}

	internal void FreeChooseRank() {
		dragWindow = null;
		// Removes the ring from the scene and from the name registry.
		uiObjects["ChooseRankMask"].SetActiveRecursively(false);
		Destroy(SceneObject.GameObjects["Boss Groups"]);
		SceneObject.GameObjects.Remove("Boss Groups");
	}

	/// <summary>
	/// Same as the plane ring, but 20 degrees per rank and centred on the rank count.
	/// </summary>
	private void OnDragRankWindow(Window window) {
		int focus = window.Index.focus;
		int destAngle = GetIndexWithMiddle(focus, window.Index.focusLen) * rankOffAngle;
		float tempDestAngle = (window.dragingMembers[focus].x - window.members[focus].x) / window.WindowSpace;
		// negative: " - "
		SceneObject.GameObjects["Boss Groups"].transform.eulerAngles = Vector3.forward * (destAngle - tempDestAngle * rankOffAngle);
	}

	private void OnChangeRankWindow(Window window) {
		int focus = window.Index.next;
		int destAngle = GetIndexWithMiddle(focus, window.Index.focusLen) * rankOffAngle;
		iTween.RotateTo(SceneObject.GameObjects["Boss Groups"], Vector3.forward * destAngle, 1);
	}

	/// <summary>
	/// Go stores the focused rank as gameRank before checking it, then leaves for play only if both
	/// CanPlayRank and MainScript.CheckPower pass; either may raise its own tip or pay point.
	/// </summary>
	private void DrawChooseRank() {
		if (!Scene.IsState(Scene.ST_CHOOSERANK)) {
			return;
		}
		Index x = indexs[Rank_Halo];
		Index windowIndex = indexs[Rank_Map];
		Index stageInIndex = indexs[UI_Stage];

		windowIndex.ToChange(Time.deltaTime);
		stageInIndex.ToChange(Time.deltaTime);

		GUI.BeginGroup(Element.GetRect(0, 106, planWidth, 818));
		GUI.Box(Element.GetRect(573, 300, 0, 2560 * x.SurplusTime() - planHeight, planWidth, 300), "", "CP_Halo");
		GUI.EndGroup();

		tempRect = Element.GetRect((720 - windowIndex.focusMax * 56) / 2, 208, planWidth, planHeight);
		GUI.BeginGroup(tempRect);
		for (int i = 0; i < windowIndex.focusLen; i++) {
			tempRect = Element.GetRect(i * 56, 0, 46, 52);
			if (windowIndex.IsFocus(i)) {
				GUI.Box(tempRect, "", "CR_Focus");
			} else {
				GUI.Box(tempRect, "", "CR_Point");
			}
		}
		GUI.EndGroup();

		tempRect = Element.GetRect(254, 140, 211, 68);
		GUI.Box(tempRect, "", "CR_Page");
		GUI.Box(Element.GetRect(72, 68, tempRect), "", "CR_P" + windowIndex.focus);

		tempRect = Element.GetRect(90, 656, 524, 241);
		GUI.Box(tempRect, "", "CR_Bottom");
		tempRect = Element.GetRect(146, 756, 403, 153);
		GUI.Box(tempRect, "", "CR_Name_Bord");
		GUI.Box(Element.GetRect(237, 805, 219, 49), "", "CR_Name" + windowIndex.focus);
		if (!MainScript.ranks[windowIndex.focus].Unlock) {
			GUI.Box(Element.GetRect(93, 112, 0, 0, planWidth, 1080), "", "Lock");
		}

		// left and right
		tempRect = Element.GetRect(65, 455, 65, 107);
		if (Button(tempRect, "", "Arrow")) {
			// The rank group is turned through the window's change handler.
			dragWindow.Next(-1);
		}
		tempRect = Element.GetRect(655, 455, -65, 107);
		if (!Teach.IsTeaching)
			GUI.Box(tempRect, "", "Arrow");

		if (Button(Element.GetRect(590, 455, 65, 107), "", "None")) {
			dragWindow.Next(1);
		}

		tempRect = Element.GetRect(85 - stageInIndex.SurplusTime() * 360, 1008 + 52, 239, 112);
		if (Button(tempRect, "", "Button", !Teach.IsTeaching)) {
			FreeChooseRank();
			ClickChooseButton(Scene.ST_CHOOSEPLANE, false);
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "CR_Plane");

		tempRect = Element.GetRect(396 + stageInIndex.SurplusTime() * 360, 1008 + 52, 239, 112);
		if (Button(tempRect, "", "Button", !Teach.IsTeaching)) {
			MainScript.gameRank = windowIndex.focus;
			if (CanPlayRank(windowIndex.focus) && MainScript.CheckPower()) {
				FreeChooseRank();
				ClickChooseButton(Scene.ST_PLAY, false); // choose boss
			}
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "CR_Go");

		if (x.IsBusy()) {
			x.Feel();
		}
		x.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// A locked rank shows the lock tip. When pay point 0 is available, any rank above 1, or any
	/// rank already played, opens that pay point instead of starting.
	/// </summary>
	private static bool CanPlayRank(int rankId) {
		if (!MainScript.ranks[rankId].Unlock) {
			ShowTip(TIP_RANKLOCKED);
			return false;
		}
		if (AndroidLinker.CanSendMessage(0)) {
			if (rankId > 1 || MainScript.ranks[rankId].IsPlayed) {
				ShowPaypoint(0);
				return false;
			}
		}
		return true;
	}
	#endregion

	#region Sence-Shop
	private void InitShop() {
		// Remembers where Back returns to, except when coming back from a pay point, so Back does
		// not lead into the pay screen again.
		indexs[UI_Stage] = new Index(0f, 0.5f);
		if (Scene.lastState != Scene.ST_PAYPOINT) {
			shopBeforeState = Scene.lastState;
		}
	}

	private void FreeShop() {
		resourceLoader.Free("Prefabs/Skin/", "shop");
	}

	/// <summary>
	/// Example: 30000 is not ≤ 20000 but is ≤ 55000, giving 7. Anything above 250000 also gives 9,
	/// and zero or negative prices give 6.
	/// </summary>
	public static byte GetGoldPaypointId(int price) {
		byte[] paypointIds = new byte[] { 6, 7, 8, 9 };
		for (int i = 0; i < sellGolds.Length; i++) {
			if (price <= sellGolds[i]) {
				return paypointIds[i];
			}
		}
		return 9;
	}

	private byte shopBeforeState;
	/// <summary>
	/// The shop skin comes from the resource cache on each pass, and FreeShop releases it. Gold
	/// buttons go straight to pay points 6 to 9; skill and shield buy one item each for 3190 and
	/// 2610 gold, capped at 9 and 5. Back reverses the stage timer, and the previous state is
	/// restored when it ends.
	/// </summary>
	private void DrawShop() {
		Index x = indexs[UI_Stage];
		GUI.skin = resourceLoader.Load<GUISkin>("Prefabs/Skin/", "shop");
		float m = x.SurplusTime();
		DrawColor(Color.black * .8f * x.LackTime());
		Rect rect = Element.GetRect(0, -1280 * m, planWidth, planHeight);
		GUI.BeginGroup(rect);
		tempRect = Element.GetRect(0, 0, planWidth, 1080);
		GUI.Box(tempRect, "", "BGFrame");
		tempRect = Element.GetRect(45, 0, 629, 187);
		GUI.Box(tempRect, "", "TopFrame");
		tempRect = Element.GetRect(172, 0, 376, 125);
		GUI.Box(tempRect, "", "GoldFrame");
		DrawGem();
		for (int i = 0; i < 4; i++) {
			if (GUI.Button(Element.GetRect(70 + 143 * i, 189, 141, 223), "", "Gold" + i)) {
				byte[] paypointIds = new byte[] { 6, 7, 8, 9 };
				AndroidLinker.SendMessage(paypointIds[i]);
			}
		}
		GUI.Box(Element.GetRect(67, 533, 579, 127), "", "InfoFrame");
		GUI.Box(Element.GetRect(67, 661, 579, 127), "", "InfoFrame");
		GUI.Box(Element.GetScaleRect(.84f, 65, 530, 116, 116), "", "SkillIcon");
		GUI.Box(Element.GetRect(193, 562, 300, 77), "", "SkillInfo");
		if (GUI.Button(Element.GetRect(494, 550, 158, 96), "", "Buy")) {
			if (Player.skillNum >= 9) {
				ShowTip(TIP_ITEMFULL);
			} else if (MainScript.HasMoney(3190)) {
				MainScript.money -= 3190;
				Player.skillNum++;
				Record.Save();
				ShowTip(TIP_PAY_SUCCESS);
			}
		}
		GUI.TextField(Element.GetRect(544, 605, 158, 96), Player.skillNum + "/" + 9);

		GUI.Box(Element.GetScaleRect(.84f, 65, 658, 116, 116), "", "ShieldIcon");
		GUI.Box(Element.GetRect(193, 690, 300, 77), "", "ShieldInfo");
		if (GUI.Button(Element.GetRect(494, 678, 158, 96), "", "Buy")) {
			if (Player.shieldNum >= 5) {
				ShowTip(TIP_ITEMFULL);
			} else if (MainScript.HasMoney(2610)) {
				MainScript.money -= 2610;
				Player.shieldNum++;
				Record.Save();
				ShowTip(TIP_PAY_SUCCESS);
			}
		}
		GUI.TextField(Element.GetRect(544, 733, 158, 96), Player.shieldNum + "/" + 5);

		if (AndroidLinker.CanSendMessage(4)) {
			if (GUI.Button(Element.GetRect(78, 425, 195, 102), "", "FirstGift")) {
				ShowPaypoint(4);
			}
		}

		DrawBigGift(408, 345);

		GUI.EndGroup();

		Rect rect2 = Element.GetRect(0, 300 * m, planWidth, planHeight);
		GUI.BeginGroup(rect2);
		tempRect = Element.GetRect(0, 1026, 360, 254);
		GUI.Box(tempRect, "", "BottomFrame");
		tempRect = Element.GetRect(planWidth, 1026, -360, 254);
		GUI.Box(tempRect, "", "BottomFrame");
		tempRect = Element.GetRect(155, 1158, 406, 198);
		GUI.EndGroup();

		tempRect = Element.GetRect(85 - m * 360, 1008 + 52, 239, 112);
		if (Button(tempRect, "", "Button", !Teach.IsTeaching)) {
			FreeShop();
			x.SetLastDirection(false);
		}
		tempRect = Element.GetRect(211, 68, tempRect);
		GUI.Box(tempRect, "", "Back");

		if (x.IsEnd()) {
			x.End();
			Scene.SetNextState(shopBeforeState);
		}
		x.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// Draws a spinning halo behind the gift button and returns whether the button was pressed; a
	/// press also opens pay point 5. The halo turns 0.9 degrees per OnGUI call, and the rotation is
	/// undone right after the halo so nothing else is rotated.
	/// </summary>
	private bool DrawBigGift(float x, float y) {
		tempRect = Element.GetRect(x, y, 259, 259);
		Vector2 pivot = new Vector2((tempRect.x + tempRect.width / 2) * autoScaleWidth,
				 (tempRect.y + tempRect.height / 2) * autoScaleHeight);
		GUIUtility.RotateAroundPivot(tempAngle, pivot);
		GUI.Box(tempRect, "", "Halo");
		GUIUtility.RotateAroundPivot(-tempAngle, pivot);
		tempAngle += .9f;

		bool result = GUI.Button(Element.GetRect(x + 40, y + 417 - 345, 184, 139), "", "BigGift");
		if (result) {
			ShowPaypoint(5);
		}
		return result;
	}
	#endregion
	#region Sence-Play

	private static void InitPlay() {
		indexs = new Index[UI_Max];
		indexs[UI_Stage] = new Index(0, 0.5f);
		indexs[Play_ButtonWave] = new Index(0, 2f);
	}

	/// <summary>
	/// In-play HUD, hidden while a boss change runs. Teaching gates the buttons: weapon, skill and
	/// shield controls only appear once their courses are done, and the upgrade button is hidden
	/// during the first teaching run and at max upgrade. Pressing skill or shield with none left
	/// pauses the game and offers the purchase tip. After the HUD come the warning, boss name, boss
	/// change and challenge overlays, in that order.
	/// </summary>
	private void DrawPlay() {
		Player player = Player.Instance;
		if (!Scene.IsState(Scene.ST_PLAY) || !player || player.life == null) {
			return;
		}
		Index x = indexs[Play_ButtonWave];
		DrawPlayerHurt();

		#region draw life
		if (!IsChangeBoss) {
			GUI.Box(Element.GetRect(0, 0, planWidth, 102), "", "TopFrame");

			Life life = Player.Instance.life;
			GUI.Box(new Rect(152, 2, 416, 28), "", "HpBarBg");
			// The HP bar is clipped by a group 416 × hp / hpMax units wide, using the maximum for
			// the current phase.
			GUI.BeginGroup(new Rect(152, 2, 416 * life.hp / life.hpMax[life.phase], 28));
			GUI.Box(new Rect(0, 0, 416, 28), "", "HpBar");
			GUI.EndGroup();

			string allGoldStr = MainScript.ThisRank.GoldCount + "";
			// The gold count is centred by its digit count at 46 units per digit: 1234 gives x =
			// (720 - 184) / 2 = 268.
			Element.DrawDigit(MainScript.ThisRank.GoldCount, Element.GetRect((720 - 46 * allGoldStr.Length) / 2, 34, 460, 60), 0, "SmallNum");

			GUI.Box(Element.GetRect(3, -8, 82, 64), "", "LifeIcon");
			Element.DrawSingleDigit(life.phase, Element.GetRect(77, -8 + 8, 460, 60), "SmallNum");
			GUI.Box(Element.GetRect(637, 4, 39, 46), "", "Pause");

			if (Button(Element.GetRect(525, 0, 195, 80), "", "None", !Teach.IsTeaching)) {
				Sound.PlaySound(Sound.BUTTON);
				Scene.SetNextState(Scene.ST_MIDMENU);
				return;
			}

			if (Course.IsCoursed(Course.CourseName.ChangeWeapon)
				&& Button(Element.GetRect(585, 1146, 116, 116), "", "BulletButton")) {
				Sound.PlaySound(Sound.BUTTON);
				Player.Instance.ChangeWeapon();
			}

			if (Course.IsCoursed(Course.CourseName.Skill)) {
				tempRect = Element.GetRect(19, 1146 - 137, 116, 116);
				if (Button(tempRect, "", "SkillButton")) {
					Sound.PlaySound(Sound.BUTTON);
					if (Player.skillNum <= 0) {
						MainScript.SetGameSpeed(MainScript.GS_PAUSE);
						ShowTip(TIP_BUYSKILL);
					} else {
						MainScript.me.role.SetSkill(true);
					}
				}
				if (!Teach.IsTeaching) {
					DrawButtonWave(x, 3, tempRect, Player.skillNum <= 0);
					tempRect = Element.GetRect(89, 1065, 460, 60);
					Element.DrawDigit(Player.skillNum, tempRect, 0, "SmallNum");
				}

				if (Player.Instance) {
					// The cooldown overlay covers skillClock / skillDelay of the 116-unit button,
					// measured up from its bottom.
					float tempDrawH = Player.Instance.skillClock / Player.Instance.skillDelay * 116;
					tempRect = Element.GetRect(19, 1262 - 137 - tempDrawH, 116, tempDrawH);
					GUI.BeginGroup(tempRect);
					GUI.Box(Element.GetRect(0, tempDrawH - 116, 116, 116), "", "CDIcon");
					GUI.EndGroup();
				}
			}

			Plane plane = Player.Instance.plane;
			if (plane != null && Player.Instance.plane.Upgrade != Plane.UPGRADE_MAX && !Teach.IsFirstTeaching()) {
				tempRect = Element.GetRect(585, 1146 - 137, 116, 116);
				if (Button(tempRect, "", "UpgradeButton")) {
					Sound.PlaySound(Sound.BUTTON);
					ShowTip(TIP_UPGRADE);
				}
			}

			if (Course.IsCoursed(Course.CourseName.Shield)) {
				tempRect = Element.GetRect(19, 1146, 116, 116);
				if (Button(tempRect, "", "ShieldButton")) {
					Sound.PlaySound(Sound.BUTTON);
					if (Player.shieldNum <= 0) {
						MainScript.SetGameSpeed(MainScript.GS_PAUSE);
						ShowTip(TIP_BUYSHIELD);
					} else {
						MainScript.me.role.SetShield(true);
					}
				}
				if (!Teach.IsTeaching) {
					DrawButtonWave(x, 3, tempRect, Player.shieldNum <= 0);

					tempRect = Element.GetRect(89, 1202, 460, 60);
					Element.DrawDigit(Player.shieldNum, tempRect, 0, "SmallNum");
				}
			}
			if (Game.IsChallengeMode) {
				// In challenge mode the bar follows the first boss's enabled limb; otherwise it
				// shows the sum over all living bosses.
				if (MainScript.me.boss.Count > 0) {
					GameObject obj = MainScript.me.boss[0].GetEnabledLimb();
					if (obj) {
						Limb limb = obj.GetComponent<Limb>();
						DrawBossLife(limb.life.hp, limb.life.HpMax);
					}
				}
			} else {
				float[] tempHps = GetBossHp();
				DrawBossLife(tempHps[0], tempHps[1]);
			}
		}
		#endregion

		DrawWarning();

		DrawBossName();
		DrawChangeBoss();
		DrawChallengeMode();

		// The wave timer wraps with %=, so the button rings loop.
		x.time += Time.deltaTime;
		x.time %= x.timeMax;
	}

	/// <summary>
	/// Draws num expanding rings, each offset by 1 / num, only when enable is true (no items left).
	/// Example: num 3 with the timer at 0.5 gives scales 0.5, 0.833 and 0.167.
	/// </summary>
	private void DrawButtonWave(Index index, int num, Rect rect, bool enable) {
		if (!enable) {
			return;
		}
		float offPP = 1f / num;
		for (int i = 0; i < num; i++) {
			float pp = (index.LackTime() + i * offPP) % 1f;
			tempRect = Element.GetScaleRect(pp, rect);
			GUI.Box(tempRect, "", "ButtonWave");
		}
	}

	#region player hurt
	/// <summary>
	/// Restarts the hurt overlay only when none is running or the running one is already fading, so
	/// repeated hits do not restart it while it is coming in.
	/// </summary>
	public void InitPlayerHurt() {
		if (indexs[Play_PlayerHurt] == null || indexs[Play_PlayerHurt].IsLast) {
			indexs[Play_PlayerHurt] = new Index(0, 1f);
		}
	}

	private void FreePlayerHurt() {
		indexs[Play_PlayerHurt] = null;
	}

	/// <summary>
	/// The overlay scale is SurplusTime × 0.5 + 1. Once it is in, it holds for 1 second, reverses,
	/// and is freed when it ends.
	/// </summary>
	private void DrawPlayerHurt() {
		Index x = indexs[Play_PlayerHurt];
		if (x == null) {
			return;
		}
		tempRect = Element.GetScaleRect(x.SurplusTime() * .5f + 1, 0, 0, planWidth, planHeight);
		GUI.Box(tempRect, "", "Hurt");

		if (x.IsBusy() && !x.IsLast) {
			x.Wait(1f);
			x.SetLastDirection(false);
		} else if (x.IsEnd()) {
			x.End();
			FreePlayerHurt();
		}
		x.ToChange(Time.deltaTime);
	}
	#endregion

	/// <summary>
	/// The clock is shown in hundredths: 125.37 seconds rounds to 12537 and shows minutes 2,
	/// seconds 5, hundredths 37. A negative clock hides the timer, but the challenge overlays are
	/// still drawn.
	/// </summary>
	private void DrawChallengeMode() {
		ChallengeEngine ce = ChallengeEngine.me;
		if (!ce) {
			return;
		}
		int clock = Mathf.RoundToInt(ce.ChallengeClock * 100);

		if (clock >= 0) {
			int part = clock / 100 / 60;
			Element.DrawDigit(part, 2, Element.GetRect(11 - 3, 82, 460, 60), -18, "SmallNum");
			GUI.Box(Element.GetRect(67 - 3, 97, 24, 37), "", "CH_Colon");

			part = clock / 100 % 60;
			Element.DrawDigit(part, 2, Element.GetRect(73, 82, 460, 60), -18, "SmallNum");
			GUI.Box(Element.GetRect(131 - 3, 97, 24, 37), "", "CH_Colon");

			part = clock % 100;
			Element.DrawDigit(part, 2, Element.GetRect(138, 82, 460, 60), -15, "SmallNum");
		}

		DrawChallengeClockInfo();
		DrawChallengePhaseInfo();
		DrawChallengeFail();
	}

	/// <summary>
	/// Same split without zero padding: 12537 becomes "2:5:37".
	/// </summary>
	private string FormatClock(int clock) {
		return clock / 100 / 60 + ":" + clock / 100 % 60 + ":" + clock % 100;
	}

	#region challenge phase info
	/// <summary>
	/// Only runs in challenge mode below phase 20 while no phase banner is showing, and advances
	/// the phase counter as the banner starts. Outside challenge mode or from phase 20 on, it goes
	/// straight to FreeChallengePhaseInfo, which still shows the boss name.
	/// </summary>
	public void InitChallengePhaseInfo() {
		if (!Game.IsChallengeMode || ChallengeEngine.me.ChallengePhase >= 20) {
			FreeChallengePhaseInfo();
			return;
		}
		if (indexs[Play_Challenge_Phase] != null) {
			return;
		}
		indexs[Play_Challenge_Phase] = new Index(0, 1, 3f);
		ChallengeEngine.me.ChallengePhase++;
	}

	/// <summary>
	/// After the banner: show the boss name, check the skill stock for the phase, and from phase 2
	/// on open pay point 0 if it is available, setting game speed 3 first.
	/// </summary>
	private void FreeChallengePhaseInfo() {
		indexs[Play_Challenge_Phase] = null;
		InitBossName();
		if (!Game.IsChallengeMode) {
			return;
		}
		// skill
		CheckSkillEnough();
		// pause
		if (AndroidLinker.CanSendMessage(0)
			&& ChallengeEngine.me.ChallengePhase > 1) {
			MainScript.SetGameSpeed(3);
			ShowPaypoint(0);
		}
	}

	/// <summary>
	/// Grows the phase banner. Once it is fully in, the slot gets a new Index started from value 1
	/// and reversed, so the banner shrinks back out before it is freed.
	/// </summary>
	private void DrawChallengePhaseInfo() {
		Index index = indexs[Play_Challenge_Phase];
		if (index == null) {
			return;
		}
		float pp = index.LackTime();
		tempRect = Element.GetScaleRect(index.LackTime(), 164, 501, 400, 80);
		GUI.Box(tempRect, "", "CH_PhaseString");
		string focus = ChallengeEngine.me.ChallengePhase + "";
		tempRect = Element.GetScaleRect(index.LackTime(), Element.GetRect(focus.Length * 80, 80, tempRect));
		Element.DrawDigit(ChallengeEngine.me.ChallengePhase, Element.GetRect(tempRect.x, tempRect.y, 800 * pp, 80 * pp), 0, "BigNum");

		if (index.IsBusy() && !index.IsLast) {
			indexs[Play_Challenge_Phase] = new Index(1, 1, 3f);
			indexs[Play_Challenge_Phase].SetLastDirection(false);
		} else if (index.IsEnd()) {
			index.End();
			FreeChallengePhaseInfo();
		}
		index.ToChange(Time.deltaTime);
	}
	#endregion

	#region challenge fail
	/// <summary>
	/// Starts the fail sequence and takes all control away until FreeChallengeFail.
	/// </summary>
	public void InitChallengeFail() {
		indexs[Play_Challenge_Bomb] = new Index(0, 3f);
		Player.CanControl = false;
		Player.IsControl = false;
	}

	public void FreeChallengeFail() {
		indexs[Play_Challenge_Bomb] = null;
		Player.CanControl = true;
		Player.IsControl = true;
		ShowTip(TIP_BUYLIFE);
	}

	/// <summary>
	/// Moves the player toward (0, 0, -20) at distance / remaining time per second, so it arrives
	/// as the timer ends. When the timer becomes busy the fail is freed and the buy-life tip opens.
	/// </summary>
	private void DrawChallengeFail() {
		Index index = indexs[Play_Challenge_Bomb];
		if (index == null) {
			return;
		}
		Vector3 oldPos = Player.Instance.transform.position;
		Vector3 toPos = new Vector3(0, 0, -20);
		if (!index.IsFeel()) {
			float speed = Vector3.Distance(oldPos, toPos) / (index.timeMax - index.time);
			Player.Instance.transform.position = Vector3.MoveTowards(oldPos, toPos, speed * Time.deltaTime);
		}
		if (index.IsBusy()) {
			FreeChallengeFail();
		}
		index.ToMax(Time.deltaTime);
	}
	#endregion

	public ChallengeEngine.ClockEventArgs clockEventArgs;
	#region challenge clock info
	/// <summary>
	/// Stores the event whose texture DrawChallengeClockInfo shows; clockEventArgs must stay set
	/// for as long as the slot is filled.
	/// </summary>
	public void InitChallengeClockInfo(ChallengeEngine.ClockEventArgs clockEventArgs) {
		this.clockEventArgs = clockEventArgs;
		indexs[Play_Challenge_Clock] = new Index(0, 2f);
	}

	private void FreeChallengeClockInfo() {
		clockEventArgs = null;
		indexs[Play_Challenge_Clock] = null;
	}

	/// <summary>
	/// Two phases: the notice grows in at y 300, then the slot gets a reversed timer and the notice
	/// rises toward y 0 while shrinking. Both rects are scaled by 1.5.
	/// </summary>
	private void DrawChallengeClockInfo() {
		Index x = indexs[Play_Challenge_Clock];
		if (x == null) {
			return;
		}
		float scale;
		if (!x.IsLast) {
			scale = x.LackTime();
			tempRect = Element.GetRect(387 * scale, 28 * scale, 166, 300, 387, 28);
			tempRect = Element.GetScaleRect(1.5f, tempRect);
			if (x.IsBusy()) {
				indexs[Play_Challenge_Clock] = new Index(2f, 2f, 2f);
				indexs[Play_Challenge_Clock].SetLastDirection(false);
			}
		} else {
			float rise = x.SurplusTime();
			scale = x.LackTime();
			tempRect = Element.GetRect(387 * scale, 28 * scale, 166, 300 - 300 * rise, 387, 28);
			tempRect = Element.GetScaleRect(1.5f, tempRect);
		}

		GUI.Box(tempRect, clockEventArgs.Tx);
		x.ToChange(Time.deltaTime);
	}
	#endregion

	#region change boss
	public bool IsChangeBoss {
		get {
			return isChangeBoss;
		}
		set {
			isChangeBoss = value;
		}
	}
	private bool isChangeBoss;

	/// <summary>
	/// Takes control away, moves the player to the middle, and starts the black mask and the change
	/// clock; the camera moves to (0, 40, -10) over 2 seconds.
	/// </summary>
	public void InitChangeBoss() {
		Player player = Player.Instance;
		Player.IsControl = false;
		Player.CanControl = false;
		player.MoveToMiddle();

		IsChangeBoss = true;
		indexs[Play_CB_Mask] = new Index(0, .5f);
		indexs[Play_CB_Clock] = new Index(0, 6, 1f);
		indexs[Play_CB_Clock].SetLast();
		SecurityCamera.currentScript.MoveTowards(new Vector3(0, 40, -10), 2f);
	}

	private void FreeChangeBoss() {
		Player.CanControl = true;
		IsChangeBoss = false;
		indexs[Play_CB_Mask] = null;
		indexs[Play_CB_Clock] = null;

		GameObject boss = MainScript.GetEnemy();
		MainScript.effects.DestoryMember("lightningBossAura|", MainScript.effects.GetBranch("LightningBoss"));
		MainScript.effects.DestoryMember("mask|", MainScript.effects.GetBranch("LightningBoss"));
		MainScript.effects.AddMember("lightningBossComplete", boss.transform, boss.transform.position - Vector3.up * 3);
	}

	/// <summary>
	/// The mask fades in. Once it is full and an enemy exists, the mask reverses and the lightning
	/// mask effect is added; until an enemy exists the check repeats. Then the clock runs, and when
	/// it ends FreeChangeBoss gives control back and swaps the aura effects.
	/// </summary>
	private void DrawChangeBoss() {
		Index index = indexs[Play_CB_Mask];
		Index index2 = indexs[Play_CB_Clock];
		if (index == null || index2 == null) {
			return;
		}
		DrawColor(Color.black * index.LackTime());
		index.ToChange(Time.deltaTime);
		if (index.IsBusy()) {
			GameObject boss = MainScript.GetEnemy();
			if (boss) {
				index.SetLastDirection(false);
				MainScript.effects.AddKeeper("mask", "", "LightningBoss", Vector3.up * 10);
			}
		} else if (index2.IsEnd()) {
			FreeChangeBoss();
		} else {
			index2.ToChange(Time.deltaTime);
		}
	}
	#endregion

	#region warning & phase in
	public static bool IsWarning() {
		return me.isWarning;
	}
	private bool isWarning;
	/// <summary>
	/// Starts the boss warning only once until FreeWarning clears the flag, takes manual control
	/// from the player and plays the warning sound.
	/// </summary>
	public static void SetWarning() {
		if (me.isWarning) {
			return;
		}
		indexs[Play_BossWaring] = new Index(0, 5, 0f);
		indexs[Play_BossWaring].SetLastDirection(true);
		Player.IsControl = false;
		me.isWarning = true;

		Sound.PlaySound(Sound.WARING);
	}

	/// <summary>
	/// True once the boss name intro exists and has finished.
	/// </summary>
	public static bool IsWaringEnd() {
		return indexs[Play_BossIcon] != null && indexs[Play_BossIcon].IsEnd();
	}

	public static void SetWaringEnd() {
		FreeWarning();
		indexs[Play_BossIcon].End();
	}

	public static void FreeWarning() {
		if (!me.isWarning) {
			return;
		}
		me.isWarning = false;
	}

	/// <summary>
	/// While the timer is under way the warning GUITexture is shown with its alpha ping-ponging
	/// between 0 and 0.5 over Time.time; otherwise it is hidden. When the timer ends, the challenge
	/// phase banner starts.
	/// </summary>
	private void DrawWarning() {
		if (!isWarning) {
			return;
		}
		Index index = indexs[Play_BossWaring];
		float x = index.LackTime();
		if (x > 0 && !index.IsBusy()) {
			guiTxs["Waring"].gameObject.active = true;
			float tempPP = Mathf.PingPong(Time.time, 0.5f);
			guiTxs["Waring"].guiTexture.color =
				Element.Alpha(
					tempPP,
					guiTxs["Waring"].guiTexture.color);
		} else {
			guiTxs["Waring"].gameObject.active = false;
		}

		if (index.IsEnd()) {
			InitChallengePhaseInfo();
			index.End();
		}
		index.ToChange(Time.deltaTime);
	}
	#endregion

	/// <summary>
	/// At each listed challenge phase the player is asked to buy skills when holding no more than
	/// that phase's minimum. Example: at phase 10 the minimum is 3, so 3 skills pause the game and
	/// open the tip, while 4 do not.
	/// </summary>
	private void CheckSkillEnough() {
		if (!Game.IsChallengeMode) {
			return;
		}
		Debug.Log("Phase = " + ChallengeEngine.me.ChallengePhase);
		int[] phases = new int[] { 1, 5, 8, 10, 13, 15, 19, 20 };
		int[] minSkillNums = new int[] { -1, 1, 2, 3, 4, 4, 4, 5 };
		for (int i = 0; i < phases.Length; i++) {
			if (phases[i] != ChallengeEngine.me.ChallengePhase) {
				continue;
			}
			if (Player.skillNum <= minSkillNums[i]) {
				MainScript.SetGameSpeed(MainScript.GS_PAUSE);
				ShowTip(TIP_BUYSKILL);
				break;
			}
		}
	}

	/// <summary>
	/// In challenge mode the name intro only appears at phases 1, 3, 6, 9, 11 and 16; in story mode
	/// it always appears. Manual control is taken away when it starts.
	/// </summary>
	private void InitBossName() {
		if (Game.IsChallengeMode) {
			switch (ChallengeEngine.me.ChallengePhase) {
				case 1:
				case 3:
				case 6:
				case 9:
				case 11:
				case 16:
					break;
				default:
					return;
			}
		}
		indexs[Play_BossIcon] = new Index(0, 0.5f);
		indexs[Play_BossStay] = new Index(0, 5, 1f);
		indexs[Play_BossStay].SetLastDirection(true);
		Player.IsControl = false;
	}

	private void FreeBossName() {
		if (!me.isWarning) {
			return;
		}
		me.isWarning = false;
	}

	/// <summary>
	/// Two light strips slide across in opposite directions while the boss name drops in. The name
	/// index comes from nameLoop by rank: ranks 6 and 7 share index 6, rank 8 uses 7, and challenge
	/// mode adds the boss index. When the stay timer ends the name reverses out.
	/// </summary>
	private void DrawBossName() {
		Index nameIndex = indexs[Play_BossIcon];
		Index stayIndex = indexs[Play_BossStay];
		if (nameIndex == null) {
			return;
		}
		float tempPP = nameIndex.LackTime();
		float tempPP2 = nameIndex.SurplusTime();
		Texture tx;
		if (tempPP > 0) {
			tx = Resources.Load("Prefabs/UI/waring/guangxian") as Texture;
			Rect rect, rect2;
			if (!nameIndex.IsLast) {
				rect = Element.GetRect(-900 + planWidth * tempPP, 540, planWidth, 80);
				rect2 = Element.GetRect(900 - planWidth * tempPP, 680, planWidth, 80);
			} else {
				rect = Element.GetRect(-900 + planWidth * tempPP2 + planWidth, 540, planWidth, 80);
				rect2 = Element.GetRect(900 - planWidth * tempPP2 - planWidth, 680, planWidth, 80);
			}
			GUI.Box(rect, tx);
			GUI.Box(rect2, tx);
		}

		const int loopStart = 6;
		const int loopEnd = 7;
		int[] nameLoop = new int[] { 0, 1, 2, 3, 4, 5, loopStart, loopStart, loopEnd };
		string bossName = "Prefabs/UI/waring/name" + (nameLoop[MainScript.gameRank] + (Game.IsChallengeMode ? ChallengeEngine.me.BossIndex : 0));
		tx = Resources.Load(bossName) as Texture;
		tempRect = Element.GetRect(442, 204 * nameIndex.LackTime(), Element.fullRect);
		GUI.DrawTexture(tempRect, tx);

		if (stayIndex.IsEnd()) {
			nameIndex.SetLastDirection(false);
		}
		nameIndex.ToChange(Time.deltaTime);
		stayIndex.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// Sums the current HP (including limbs) and the first-phase maximum of every boss that exists,
	/// is alive and is active; returns {0, 0} when none qualifies.
	/// </summary>
	private float[] GetBossHp() {
		float hp = 0;
		float hpMax = 0;
		for (int i = 0; i < MainScript.me.boss.Count; i++) {
			Enemy enemy = MainScript.me.boss[i];
			if (!enemy || enemy.life.IsDead() || !enemy.gameObject.active) {
				continue;
			}
			hp += enemy.GetBossHpWithLimbs();
			hpMax += enemy.life.hpMax[0];
		}
		return new float[] { hp, hpMax };
	}

	/// <summary>
	/// Vertical bar 565 units tall, filled from the bottom: at half HP the filled part is 282.5
	/// units, starting at y 896 - 282.5.
	/// </summary>
	private void DrawBossLife(float hp, float hpMax) {
		if (!MainScript.me.isBossWar) {
			return;
		}
		GUI.Box(Element.GetRect(652, 256, 71, 708), "", "BossHpBarBg");
		float barHeight = hp * 565 / hpMax;
		GUI.BeginGroup(Element.GetRect(688, 896 - barHeight, 35, 565));
		GUI.Box(Element.GetRect(0, barHeight - 565, 35, 565), "", "BossHpBar");
		GUI.EndGroup();
	}

	/// <summary>
	/// Draws one capsule per remaining phase below the bar, at most phaseMax - 1.
	/// </summary>
	private void DrawPlayerLife(float x, float y) {
		Life life = MainScript.me.role.life;
		GUI.Box(new Rect(x, y, 206, 15), "", "LifePlane");
		GUI.BeginGroup(new Rect(x + 16, y, 165 * life.hp / life.hpMax[life.phase], 8));
		GUI.Box(new Rect(0, 0, 165, 8), "", "HpBar");
		GUI.EndGroup();
		for (int i = 0; i < life.phaseMax - 1; i++) {
			if (i < life.phase) {
				GUI.Box(new Rect(x + 2 + 33 * i, y + 18, 29, 30), "", "Capsule");
			}
		}
		GUI.Box(new Rect(x + 190, y + 14, 56, 18), "", "LifeText");
	}

	/// <summary>
	/// Takes a screen-pixel position measured from the bottom, converts it to plan units, flips y
	/// and places the bar 50 units lower. It multiplies GUI.matrix by autoScale itself, so the
	/// matrix it starts from must not already be scaled. A zero or negative maximum draws nothing.
	/// </summary>
	internal void DrawEnemyHp(float sx, float sy, float hp, float hpMax) {
		if (hpMax <= 0) {
			return;
		}
		GUI.matrix *= Matrix4x4.Scale(autoScale);
		float realX = sx / autoScaleWidth;
		float realY = planHeight - sy / autoScaleHeight + 50;
		GUI.skin = skin[0];
		tempRect = Element.GetRect(163, 58, new Rect(realX, realY, 0, 0));
		GUI.Box(tempRect, "", "EnemyHpBarBG");
		GUI.BeginGroup(new Rect(tempRect.x, tempRect.y, tempRect.width * hp / hpMax, tempRect.height));
		GUI.Box(new Rect(0, 0, tempRect.width, tempRect.height), "", "EnemyHpBar");
		GUI.EndGroup();
	}
	#endregion

	#region Sence-Evementtip
	/// <summary>
	/// Writes into the existing indexs array: the unlock sequence uses the Play_Unlock slot, and
	/// the slide curve comes from a resource prefab.
	/// </summary>
	private void InitEvementtip() {
		indexs[UI_Stage] = new Index(0, 0.5f);
		indexs[Play_Unlock] = new Index(0, 0, 3, 0, 0.5f);
		tempCurve = resourceLoader.Load<GameObject>("Prefabs/UI/Tip/", "EvementCurve").GetComponent<Curve>().animationCurve;
	}

	private void FreeEvementtip() {
		resourceLoader.Free("Prefabs/UI/Tip/");
	}

	/// <summary>
	/// Slides the panel down along the curve and shows the unlock banners through
	/// DrawStatisticsUnlocks, which moves on to statistics after the last banner.
	/// </summary>
	private void DrawEvementtip() {
		Index x = indexs[UI_Stage];

		float tempRatio = tempCurve.Evaluate(x.LackTime());
		GUI.BeginGroup(Element.GetRect(0, planHeight * tempRatio - planHeight, planWidth, planHeight));

		Texture tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", "cb");
		tempRect = Element.GetRect(0, 427, planWidth, 426);
		GUI.DrawTexture(tempRect, tx);

		tx = resourceLoader.Load<Texture>("Prefabs/UI/Tip/", "TipBG");
		tempRect = Element.GetRect(574, 267, tempRect);
		GUI.DrawTexture(tempRect, tx);

		DrawStatisticsUnlocks();

		GUI.EndGroup();

		x.ToChange(Time.deltaTime);
	}
	#endregion

	#region Sence-Midmenu
	private static void InitMidmenu() {
		MainScript.SetGameSpeed(MainScript.GS_PAUSE);
		Sound.Pause();
		topindexs[TOP_MIDMENU] = new Index(0, 0.5f);
		Sound.PlaySound(Sound.SWISHIN);
	}

	private void FreeMidmenu() {
		MainScript.SetGameSpeed(MainScript.GS_NORMAL);
	}

	/// <summary>
	/// Buttons appear only when the frame is fully in. A tap stores its index in focus and reverses
	/// the frame; once the frame is gone, 0 resumes through the countdown, 1 restarts the rank
	/// through SetNextStateWithCloseEyes, and 2 saves and returns to the menu after a loading step.
	/// The timer uses a fixed 0.02 step, independent of Time.deltaTime, while InitMidmenu has the
	/// game paused.
	/// </summary>
	private void DrawMidmenu() {
		Index x = topindexs[TOP_MIDMENU];
		float pp = x.LackTime();
		GUI.Box(Element.GetRect(planWidth, 924 * pp, Element.fullRect), "", "MidmenuFrame");

		if (pp == 1) {
			float buttonX = 240.5f;
			string[] labels = new string[] { "Continue", "Restart", "Back" };
			for (int i = 0; i < 3; i++) {
				tempRect = Element.GetRect(buttonX, 400 + 200 * i, 239, 112);
				if (GUI.Button(tempRect, "", "Button")) {
					x.focus = i;
					x.SetLastDirection(false);
				}
				tempRect = Element.GetRect(211, 68, buttonX, 400 + 200 * i, 239, 112);
				GUI.Box(tempRect, "", labels[i]);
			}
		}

		if (x.IsEnd()) {
			switch (x.focus) {
				case 0:
					Scene.SetNextState(Scene.ST_321GO);
					Sound.Continue();
					break;
				case 1:
					Scene.SetNextStateWithCloseEyes(Scene.ST_PLAY);
					MainScript.me.Restart();
					FreeMidmenu();
					Sound.Continue();
					x.focus = -1;
					break;
				case 2:
					teach.DestroyHandler();
					x.focus = -1;
					Record.Save();
					Scene.SetNextStateAfterLoading(Scene.ST_MENU);
					MainScript.me.Free(true);
					FreeMidmenu();
					break;
			}
			x.End();
		}

		DrawBigGift(461, 0);
		x.ToChange(0.02f);
	}
	#endregion

	#region Sence-321
	void Init321Go() {
		// The countdown starts with focus 3 and counts down to 0, which shows Go.
		MainScript.SetGameSpeed(MainScript.GS_PAUSE);
		topindexs[TOP_321GO] = new Index(3, 0, 3, 0, 0.5f);
		Player.CanControl = false;
	}

	void Free321Go() {
		Player.CanControl = true;
		MainScript.SetGameSpeed(MainScript.GS_NORMAL);
	}

	/// <summary>
	/// Each number spins in around the screen point for plan (360, 600) while growing, waits 1
	/// second, then shrinks, and the focus counts down when it ends. After Go the scene state is
	/// set to play directly, and control and normal speed return.
	/// </summary>
	void Draw321Go() {
		Index x = topindexs[TOP_321GO];
		float pp2 = x.LackTime() * 2;
		float offAngle = x.IsLast ? 0 : pp2 * 360;
		Vector2 scaleCenter = new Vector2(360 * autoScaleWidth, 600 * autoScaleHeight);
		GUIUtility.RotateAroundPivot(offAngle, scaleCenter);
		if (x.focus == 0) {
			float offSprit = x.IsLast ? -640 * x.SurplusTime() : 0;
			tempRect = Element.GetScaleRect(pp2, 273.5f, 560 + offSprit, 173, 80);
			GUI.Box(tempRect, "", "Go");
		} else {
			tempRect = Element.GetRect((planWidth - 80 * pp2) / 2, 640 - 80 * pp2, 800 * pp2, 80 * pp2);
			Element.DrawSingleDigit(x.focus, tempRect, "AlphaNum");
		}
		GUIUtility.RotateAroundPivot(-offAngle, scaleCenter);
		if (x.IsEnd()) {
			if (x.focus == 0) {
				Scene.nextState = Scene.ST_PLAY;
				Scene.state = Scene.ST_PLAY;
				Free321Go();
			} else {
				x.focus--;
			}
			x.SetDirection(true);
			x.End();
		} else if (x.IsBusy() && x.direction) {
			x.Wait(1f);
			x.SetLastDirection(false);
		}

		x.ToChange(0.0333f);

	}
	#endregion
	#region Sence-Treasure
	void InitTreasure() {
		indexs[UI_Stage] = new Index(0, 0.5f);
		indexs[Trea_Click] = new Index(0, 0.5f);
		indexs[Trea_Click].SetDirection(false);

		// On the teaching rank the collected gold is zeroed before the chest pick.
		if (MainScript.gameRank == Rank.TEACH_RANK) {
			MainScript.ThisRank.GoldCount = 0;
		}
	}

	void FreeTreasure() {

	}

	/// <summary>
	/// Six chests in a 3 × 2 grid; chest i sits at x 58 + (i % 3) × 201 and y 401 + (i / 3) × 199.
	/// Only the first pick counts: the weighted reward is added to the rank gold, and its amount is
	/// kept in focusLen for display. After the pick a continue button leads to statistics.
	/// </summary>
	void DrawTreasure() {
		Index x = indexs[UI_Stage];

		Index xx = indexs[Trea_Click];
		GUI.skin = resourceLoader.Load<GUISkin>("Prefabs/Skin/", "treasure");
		DrawColor(Color.black * 0.5f);

		GUI.BeginGroup(Element.GetRect(0, -1280 + planHeight * x.LackTime(), planWidth, planHeight));
		GUI.Box(Element.GetRect(14, 382, 695, 473), "", "BG");
		GUI.Box(Element.GetRect(173, 309, 376, 125), "", "Frame");
		GUI.Box(Element.GetRect(254, 330, 203, 60), "", "Title");
		if (xx.IsLast) {
			GUI.Box(Element.GetRect(173, 896, 376, -125), "", "Frame");
			if (GUI.Button(Element.GetRect(173, 771, 376, 125), "", "None")) {
				Scene.SetNextState(Scene.ST_STATISTICS);
			}
			GUI.Box(Element.GetRect(254, 816, 203, 60), "", "Button");
		}

		for (int i = 0; i < 6; i++) {
			if (GUI.Button(Element.GetRect(58 + i % 3 * 201, 401 + i / 3 * 199, 199, 205), "", "Treasure")) {
				if (!xx.IsLast) {
					int[] ratios = new int[] { 5, 14, 50, 1, 10, 20, };
					int[] rewards = new int[] { 3000, 500, 1000, 5000, 2000, 1500 };
					int ratioIndex = GetRewardIndex(ratios);
					xx.focus = i;
					xx.focusLen = rewards[ratioIndex];
					xx.SetLastDirection(true);
					MainScript.ThisRank.GoldCount += rewards[ratioIndex];
				}
			}
		}

		if (!xx.IsFeel()) {
			GUI.BeginGroup(Element.GetRect(xx.focus % 3 * 201, xx.focus / 3 * 199, planWidth, planHeight));
			GUI.Box(Element.GetScaleRect(xx.LackTime(), 23, 368, 259, 259),
				"", "Halo");

			if (xx.IsBusy()) {
				GUI.Box(Element.GetRect(113, 435, 77, 77), "", "GoldIcon");
				GUI.Box(Element.GetRect(107, 517, 28, 37), "", "+");
				Element.DrawDigit(xx.focusLen, Element.GetRect(137, 517, 280, 37), 0, "GoldNum");
			}
			GUI.EndGroup();
		}
		GUI.EndGroup();

		x.ToChange(Time.deltaTime);
		xx.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// Weighted choice: Random.Range excludes its upper int bound, so the draw is 1 to 99, and the
	/// loop walks the cumulative sums. With the treasure ratios the sums are 5, 19, 69, 70, 80,
	/// 100: a draw of 60 gives index 2 (1000 gold) and 70 gives index 3. The ratios must add up to
	/// at least 99 or the loop reads past the array.
	/// </summary>
	int GetRewardIndex(int[] ratio) {
		int randomRatio = UnityEngine.Random.Range(1, 100);
		int index = -1;
		int next = 0;
		do {
			next += ratio[++index];
		} while (randomRatio > next);
		return index;
	}
	#endregion

	#region Sence-Stat
	/// <summary>
	/// Settles the finished run. The teaching rank grants 4300 gold and queues the unlock banners;
	/// a finished rank is marked played and passed, rank 1 also unlocks challenge mode, and pay
	/// point 0 opens when it is available. Unlocked ranks rise to at least gameRank + 2, clamped to
	/// 1..RANKMAX, so rank 3 gives 5. The rank gold is then added to money and saved.
	/// </summary>
	internal void InitStatistics() {
		indexs = new Index[UI_Max];
		indexs[0] = new Index(0f, 1f);
		indexs[1] = new Index(0, 0, 2);
		indexs[2] = new Index(0, 1, 2f);

		Sound.Pause();
		if (MainScript.gameRank == Rank.TEACH_RANK) {
			MainScript.ThisRank.GoldCount += 4300;
			InitStatisticsUnlocks();
		} else if (MainScript.ThisRank.IsFinished) {
			MainScript.ThisRank.IsPlayed = true;
			MainScript.PassRank();
			if (MainScript.gameRank == 1) {
				ChallengeEngine.Unlock = true;
			}
			if (AndroidLinker.CanSendMessage(0)) {
				FreeStatistics();
				ShowPaypoint(0);
			}
		} else if (Game.IsChallengeMode) {
			MainScript.ThisRank.IsPlayed = true;
		}
		Sound.PlaySound(Sound.SWISHIN);
		MainScript.me.SetHighScore();
		MainScript.unlockRank = Math.Max(MainScript.unlockRank, Mathf.Clamp(MainScript.gameRank + 2, 1, Rank.RANKMAX));
		Debug.Log("MainScript.ThisRank.GoldCount = " + MainScript.ThisRank.GoldCount);
		MainScript.money += MainScript.ThisRank.GoldCount;
		Record.Save();
	}

	internal void FreeStatistics() {
		Time.timeScale = 1;
	}
	/// <summary>
	/// Count-up state for the statistics row being revealed: the number shown so far and the budget
	/// left before the row jumps to its final value.
	/// </summary>
	private int st_cur_num = 0;
	private float st_cur_time = 3f;
	/// <summary>
	/// Rows count up one at a time. The current row adds its step (10 for score and money, 1 for
	/// time and phase) per call until it reaches its value or 100 calls pass (3 at 0.03 each), then
	/// the next row starts; a score of 500 takes 50 calls. After all rows, outside challenge mode,
	/// the rank letter and the success or fail banner appear. Buttons store a code in x.focus,
	/// which TouchStatistics runs once the frame has closed.
	/// </summary>
	void DrawStatistics() {
		bool challengeMode = Game.IsChallengeMode;

		Index x = indexs[0];
		Index xx = indexs[1];
		Index xxx = indexs[2];

		x.ToChange(0.03f);

		/* frame */
		GUI.Box(Element.GetScaleRect(x.LackTime(), 0, 117 - 1, planWidth, 924), "", "MidmenuFrame");

		if (x.IsEnd()) {
			TouchStatistics(x.focus);
			x.focus = -1;
		}

		if (!x.IsBusy()) {
			return;
		}

		GUI.Box(new Rect(160, 100, 400, 200), "", "Title");

		string[] strs = { "Score", "Money" };
		int[] bases = {
			MainScript.ThisRank.Score,
			MainScript.ThisRank.GoldCount,
		};
		int[] addPPs = { 10, 10, 1, 1 };
		if (challengeMode) {
			strs = new string[] { "Score", "Money", "Time", "Phase" };
			bases = new int[] {
				MainScript.ThisRank.Score,
				MainScript.ThisRank.GoldCount,
				Convert.ToInt32((ChallengeEngine.me.ConsumeTime * 100)),
				MainScript.ThisRank.IsFinished ?
				ChallengeEngine.me.ChallengePhase :
				ChallengeEngine.me.ChallengePhase - 1
			};
		}
		for (int i = 0; i < strs.Length; i++) {
			GUI.BeginGroup(Element.GetRect(67, 269 + 119 * i, 579, 127), "", "Form1");

			if (i > xx.focus) {
				GUI.EndGroup();
				continue;
			}

			GUI.Box(Element.GetRect(15, 30, 450, 62), "", strs[i]);
			int value;
			if (i < xx.focus)
				value = bases[i];
			else if (i == xx.focus) {
				value = st_cur_num;

				if (st_cur_num >= bases[i] || st_cur_time < 0) {
					st_cur_num = 0;
					st_cur_time = 3;
					xx.focus++;
				} else {
					st_cur_num += addPPs[i];
					st_cur_time -= .03f;
				}
			} else
				value = 0;

			string label;
			if (i == 2) {
				label = FormatClock(value);
			} else {
				label = value + "";
			}
			GUI.TextArea(Element.GetRect(320, 50, 140, 40), label);
			GUI.EndGroup();
		}

		DrawBigGift(461, 0);

		if (GUI.Button(Element.GetRect(68, 765, 239, 112), "", "Button")) {
			Sound.PlaySound(Sound.BUTTON);
			Sound.PlaySound(Sound.SWISHOUT);
			x.SetLastDirection(!x.direction);
			x.focus = 4;
		}
		GUI.Box(Element.GetRect(211, 68, 68, 765, 239, 112), "", "ChoosePlane");

		if (GUI.Button(Element.GetRect(68 + 346, 765, 239, 112), "", "Button")) {
			Sound.PlaySound(Sound.BUTTON);
			Sound.PlaySound(Sound.SWISHOUT);
			// After a finished rank the right button goes to the menu in challenge mode or from
			// rank 6 on, to plane choice while the upgrade course is pending, and to rank choice
			// otherwise; after a failed rank it restarts.
			x.SetLastDirection(!x.direction);
			if (MainScript.ThisRank.IsFinished) {
				if (challengeMode || MainScript.gameRank >= 6) {
					x.focus = 5;
				} else if (!Course.IsCoursed(Course.CourseName.UpgradeFrame)) {
					x.focus = 4;
				} else {
					x.focus = 3;
				}
			} else {
				x.focus = 2;
			}
		}

		if (MainScript.ThisRank.IsFinished) {
			if (challengeMode || MainScript.gameRank >= 6) {
				GUI.Box(Element.GetRect(211, 68, 68 + 346, 765, 239, 112), "", "Back");
			} else {
				GUI.Box(Element.GetRect(211, 68, 68 + 346, 765, 239, 112), "", "NextRank");
			}
		} else {
			GUI.Box(Element.GetRect(211, 68, 68 + 346, 765, 239, 112), "", "Restart");
		}

		if (xx.focus < strs.Length) {
			return;
		} else if (!challengeMode) {
			int resultLevel = MainScript.ThisRank.GetResult();
			if (MainScript.gameRank == Rank.TEACH_RANK) {
				resultLevel = 4;
			}
			string[] resultStr = { "D", "C", "B", "A", "S" };
			float resultScale = xxx.LackTime();
			GUI.Box(Element.GetScaleRect(resultScale, new Rect(76, 490, 254, 301)), "", "ResultBG");
			GUI.Box(Element.GetScaleRect(resultScale, new Rect(76, 490, 254, 301)), "", resultStr[resultLevel]);
			float sx = xxx.SurplusTime();
			GUI.Box(
				Element.GetScaleRect(sx + 1, new Rect(238 + (480) * sx + 26, 647 - 240 * sx - 86, 416, 160))
				, "", MainScript.ThisRank.IsFinished ? "Success" : "Fail");
		}
		xxx.ToChange(0.03f);
	}

	private void InitStatisticsUnlocks() {
		indexs[Play_Unlock] = new Index(0, 0, 3, 0, 0.5f);
	}

	private void FreeStatisticsUnlocks() {
		resourceLoader.Free("Prefabs/Teach/");
	}

	/// <summary>
	/// Shows the four unlock banners in turn. Each grows in, holds 2 seconds and shrinks out; after
	/// the fourth the slot is cleared and the statistics screen is entered.
	/// </summary>
	private void DrawStatisticsUnlocks() {
		Index x = indexs[Play_Unlock];
		if (x == null) {
			return;
		}
		tempRect = Element.GetScaleRect(x.LackTime() * 2, 45, 550, 527, 120);
		Texture tx = resourceLoader.Load<Texture>("Prefabs/Teach/", "unlockSuccess");
		GUI.DrawTexture(tempRect, tx);

		string[] styles = {
				"plane0",
				"wing0",
				"planeSystem",
				"wingSystem",
		};
		tempRect = Element.GetScaleRect(x.LackTime() * 2, 418, 590, 126, 42);
		tx = resourceLoader.Load<Texture>("Prefabs/Teach/", styles[x.focus]);
		GUI.DrawTexture(tempRect, tx);

		if (x.IsBusy() && !x.IsLast) {
			x.SetLastDirection(false);
			x.Wait(2);
		} else if (x.IsEnd()) {
			x.End();
			if ((++x.focus) >= styles.Length) {
				indexs[Play_Unlock] = null;
				Scene.SetNextState(Scene.ST_STATISTICS);
			} else {
				x.SetDirection(true);
			}
		}

		x.ToChange(Time.deltaTime);
	}

	/// <summary>
	/// -1 and 0 do nothing. 1 moves to the next rank (at most 6) and 2 replays, both through
	/// SetNextStateWithCloseEyes with the level restarted; 3 to 5 go to rank choice, plane choice
	/// or the menu after a loading step.
	/// </summary>
	void TouchStatistics(int focus) {
		switch (focus) {
			case -1:
			case 0:
				return;
			case 1:
				MainScript.gameRank = Mathf.Clamp(MainScript.gameRank + 1, 0, 6);
				Scene.SetNextStateWithCloseEyes(Scene.ST_PLAY);
				MainScript.me.Restart();
				FreeStatistics();
				break;
			case 2:
				Scene.SetNextStateWithCloseEyes(Scene.ST_PLAY);
				MainScript.me.Restart();
				FreeStatistics();
				Sound.Continue();
				break;
			case 3:
				StatisticsToOther(Scene.ST_CHOOSERANK);
				break;
			case 4:
				StatisticsToOther(Scene.ST_CHOOSEPLANE);
				break;
			case 5:
				StatisticsToOther(Scene.ST_MENU);
				break;
		}
	}

	public void StatisticsToOther(byte otherState) {
		// Frees the running game before queueing the next state, then puts the time scale back to
		// 1.
		MainScript.me.Free();
		Scene.SetNextStateAfterLoading(otherState);
		FreeStatistics();
	}
	#endregion
	#region OnTouch

	public override void OnTouchBegan(GameTouch touch, int touchIndex, float x, float y) {
	}

	public override void OnTouchMoved(GameTouch touch, int touchIndex, float x, float y) {
	}

	/// <summary>
	/// Plays the swish sound when the carousel reports that a drag was released.
	/// </summary>
	public override void OnTouchEnded(GameTouch touch, int touchIndex, float x, float y) {
		if (dragWindow != null && dragWindow.Released()) {
			Sound.PlaySound(Sound.SWISHOUT);
		}
	}

	/// <summary>
	/// Rotation of the big gift halo in degrees, advanced by DrawBigGift.
	/// </summary>
	private float tempAngle;

	/// <summary>
	/// Touch-driven button drawn with GUI.Box rather than GUI.Button. It converts each touch to
	/// plan units, reacts to a touch that has just ended inside rect, and sets that touch to
	/// TS_NULL so no later button in the same pass reacts to it. Nothing reacts while a platform
	/// message is being sent, and this overload also ignores touches during teaching. Strings
	/// passed as style are looked up in the current GUI.skin through Unity's implicit conversion.
	/// </summary>
	public bool Button(Rect rect, string con, GUIStyle style) {
		if (AndroidLinker.IsSend() || Teach.IsTeaching) {
			return false;
		}
		GUI.Box(rect, con, style);
		for (int i = 0; i < GameTouch.TOUCH_MAX; i++) {
			position.x = GameTouch.convertPositions[i].x / UI.autoScaleWidth;
			position.y = GameTouch.convertPositions[i].y / UI.autoScaleHeight;
			if (rect.Contains(position) && GameTouch.touchStates[i] == GameTouch.TS_ENDED) {
				GameTouch.touchStates[i] = GameTouch.TS_NULL;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// With enable false the button is still drawn but does nothing; it also does nothing while a
	/// tip is open, so taps on a tip do not reach the controls underneath.
	/// </summary>
	public bool Button(Rect rect, string con, GUIStyle style, bool enable) {
		if (AndroidLinker.IsSend()) {
			return false;
		}
		GUI.Box(rect, con, style);

		if (!enable)
			return false;

		if (IsShowTip()) {
			return false;
		}
		for (int i = 0; i < GameTouch.TOUCH_MAX; i++) {
			position.x = GameTouch.convertPositions[i].x / UI.autoScaleWidth;
			position.y = GameTouch.convertPositions[i].y / UI.autoScaleHeight;
			if (rect.Contains(position) && GameTouch.touchStates[i] == GameTouch.TS_ENDED) {
				GameTouch.touchStates[i] = GameTouch.TS_NULL;
				return true;
			}
		}
		return false;
	}

	private Vector2 position = new Vector2();
	/// <summary>
	/// For rects inside a GUI.BeginGroup: drawing uses rect relative to the group, but touches are
	/// in plan units, so the hit test adds the group origin.
	/// </summary>
	public bool Button(Rect beginGroup, Rect rect, string con, GUIStyle style) {
		if (AndroidLinker.IsSend()) {
			return false;
		}
		Rect newRect = new Rect(rect.x + beginGroup.x, rect.y + beginGroup.y, rect.width, rect.height);
		GUI.Box(rect, con, style);
		for (int i = 0; i < GameTouch.TOUCH_MAX; i++) {
			position.x = GameTouch.convertPositions[i].x / UI.autoScaleWidth;
			position.y = GameTouch.convertPositions[i].y / UI.autoScaleHeight;
			if (newRect.Contains(position) && GameTouch.touchStates[i] == GameTouch.TS_ENDED) {
				GameTouch.touchStates[i] = GameTouch.TS_NULL;
				return true;
			}
		}
		return false;
	}

	public bool Button(Rect beginGroup, Rect rect, string con, GUIStyle style, bool enable) {
		if (AndroidLinker.IsSend()) {
			return false;
		}
		Rect newRect = new Rect(rect.x + beginGroup.x, rect.y + beginGroup.y, rect.width, rect.height);
		GUI.Box(rect, con, style);
		if (!enable) {
			return false;
		}
		for (int i = 0; i < GameTouch.TOUCH_MAX; i++) {
			position.x = GameTouch.convertPositions[i].x / UI.autoScaleWidth;
			position.y = GameTouch.convertPositions[i].y / UI.autoScaleHeight;
			if (newRect.Contains(position) && GameTouch.touchStates[i] == GameTouch.TS_ENDED) {
				GameTouch.touchStates[i] = GameTouch.TS_NULL;
				return true;
			}
		}
		return false;
	}
	#endregion

	/// <summary>
	/// Jitters a rect around its start position. Whenever the clock runs out, it snaps to the
	/// target and picks a new one within ±offsetSpace, with a scale of 1 ± offsetScale. Each step
	/// moves by the remaining distance × deltaTime / clock, so it arrives as the clock reaches
	/// zero: 10 units to go, a clock of 0.5 and a 0.1 step move 2 units.
	/// </summary>
	class Star2D {
		private Rect defaultRect;
		public Rect rect;
		private Rect targetRect;
		private float targetScale;
		public float scale;
		private float offsetSpace;
		private float offsetScale;
		private float clock;
		private float time;

		public Star2D(Rect rect, float offsetSpace, float offsetScale, float time) {
			defaultRect = rect;
			this.rect = rect;
			targetRect = rect;
			this.offsetSpace = offsetSpace;
			this.offsetScale = offsetScale;
			this.time = time;
			this.scale = 1;
		}

		private void SetTarget(float offsetSpace, float offsetScale) {
			targetRect.x = defaultRect.x + UnityEngine.Random.Range(-offsetSpace, offsetSpace);
			targetRect.y = defaultRect.y + UnityEngine.Random.Range(-offsetSpace, offsetSpace);
			targetScale = 1 + UnityEngine.Random.Range(-offsetScale, offsetScale);
			clock = time;
		}

		public void Move() {
			if (clock <= 0) {
				rect.x = targetRect.x;
				rect.y = targetRect.y;
				SetTarget(offsetSpace, offsetScale);
			} else {
				rect.x += (targetRect.x - rect.x) * Time.deltaTime / clock;
				rect.y += (targetRect.y - rect.y) * Time.deltaTime / clock;
				scale += (targetScale - scale) * Time.deltaTime / clock;
				clock -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// When the window reports isInvalid on release, the player model switches to the plane at the
	/// window's next index and reloads its weapon; it uses the static player, so EnablePlayer must
	/// have run.
	/// </summary>
	class PlaneWindowListener : Window.WindowListener {

		public PlaneWindowListener() {
		}

		internal override void Released(Window window, bool isInvalid) {
			if (!isInvalid) {
				return;
			}
			player.ChangeBody(window.Index.next);
			player.InitWeapon();
		}
	}

	/// <summary>
	/// When the window reports isInvalid on release, the player switches to the wings at the
	/// window's next index.
	/// </summary>
	class WingsWindowListener : Window.WindowListener {

		public WingsWindowListener() {
		}

		internal override void Released(Window window, bool isInvalid) {
			if (!isInvalid) {
				return;
			}
			player.ChangeWings(window.Index.next);
		}
	}
}
