/*
 * Holds the game's current screen state in static fields and maps each state to the Unity scene
 * that hosts it. Callers run SetScenes once and then request states through SetNextState or its
 * variants. If the target's scene is already loaded, SetState switches at once. Otherwise
 * nextState and sceneName are stored and a util overlay state starts. LoadScene loads the stored
 * scene, or the "load" scene first when a loading step was asked for, and ApplyState moves
 * nextState into state. UI.me receives each state change.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景
/// </summary>
public class Scene
{
	/// <summary>
	/// Transition overlay values are stored in utilState and reuse numbers that the screen states
	/// below also use.
	/// </summary>
	public const byte ST_UTIL_NULL = 0;
	public const byte ST_UTIL_OPENEYES = 2;				//开眼界面
	public const byte ST_UTIL_CLOSEEYES = 3;			//闭眼界面
	public const byte ST_UTIL_OPEN_ANIMATION = 4;
	public const byte ST_UTIL_CLOSE_ANIMATION = 5;

	/// <summary>
	/// Startup and loading states sit at the top of the byte range, apart from the screen numbers
	/// that count up from 1.
	/// </summary>
	public const byte ST_LOAD = 255;
	public const byte ST_SP = 254;
	public const byte ST_CP = 253;

	public const byte ST_MENU = 1;						//主界面
	public const byte ST_CHOOSERANK = 2;				//选榜
	public const byte ST_PLAY = 3;						//游戏界面
	public const byte ST_MIDMENU = 4;					//中途菜单
	public const byte ST_STATISTICS = 5;				//统计
	public const byte ST_SETUP = 6;						//设置
	public const byte ST_BOSSHELP = 7;					//Boss详情
	public const byte ST_ABOUT = 8;
	public const byte ST_HELP = 9;						//游戏帮助

	public const byte ST_PAYPOINT = 10;
	public const byte ST_CHOOSEPLANE = 11;				//选机
	public const byte ST_CHOOSEWING = 12;				//选机翅
	public const byte ST_UPGRADE = 13;					//飞机升级
	public const byte ST_DAILY = 14;					//每日任务
	public const byte ST_TREASURE = 15;					//宝箱
	public const byte ST_SHOP = 16;						//商城

	public const byte ST_EVEMENTTIP = 17;				//不满足条件提示界面
	public const byte ST_321GO = 18;					//321go界面
	public const byte MANUAL_PLAYING = 19;				//手动游戏: the player steers; no screen enters it

	/// <summary>
	/// Combined weapon level (weapon level plus plane upgrade) from which the super weapon's "+"
	/// prefabs are used: the highest one.
	/// </summary>
	public const int SW_LEVEL = Player.WP_LEVEL_MAX - 1 + Plane.UPGRADE_MAX;

	public static AsyncOperation async = null;

	public Scene ()
    {
    }

	public static byte utilState = ST_UTIL_NULL;
	public static byte state = ST_SP;
	public static byte nextState = ST_SP;
	public static byte lastState = ST_SP;

	/// <summary>
	/// This is the target scene name, written by each SetNextState variant and read by LoadScene
	/// and NeedLoadScene.
	/// </summary>
	public static string sceneName = "menu";

	public static Dictionary<byte, string> scenes = new Dictionary<byte, string> ();

	public static byte GetState ()
	{
		// Several states share one scene, so this returns the first key in enumeration order whose
		// scene is loaded, which identifies a scene rather than a specific screen. If no key
		// matches, the stored state is returned.
		foreach (byte i in scenes.Keys) {
			if (scenes [i] == Application.loadedLevelName) {
				return i;
			}
		}
		return state;
	}

	public static void SetScenes ()
	{
		// Dictionary.Add throws on duplicate keys, so this guard lets SetScenes be called more
		// than once.
		if (scenes.Count > 0) {
			return;
		}
		scenes.Add (ST_LOAD, "load");
		scenes.Add (ST_SP, "sp");
		scenes.Add (ST_CP, "cp");

		scenes.Add (ST_DAILY, "choosePlane");
		scenes.Add (ST_MENU, "choosePlane");
		scenes.Add (ST_HELP, "choosePlane");
		scenes.Add (ST_SETUP, "choosePlane");
		scenes.Add (ST_CHOOSEPLANE, "choosePlane");
		scenes.Add (ST_CHOOSERANK, "choosePlane");
		scenes.Add (ST_CHOOSEWING, "choosePlane");
		scenes.Add (ST_SHOP, "choosePlane");
		scenes.Add (ST_UPGRADE, "choosePlane");

		scenes.Add (ST_PLAY, "play");
		scenes.Add (ST_MIDMENU, "play");
		scenes.Add (ST_TREASURE, "play");
		scenes.Add (ST_STATISTICS, "play");
		scenes.Add (ST_BOSSHELP, "play");
		scenes.Add (ST_EVEMENTTIP, "play");
		scenes.Add (ST_321GO, "play");
	}

	public static void SetNextState (byte state)
	{
		// Asking again for the state that is already pending does nothing, so repeated calls start
		// only one transition.
		if (nextState == state) {
			return;
		}

		scenes.TryGetValue (state, out sceneName);
		// ST_SHOP from ST_MENU shares the choosePlane scene and switches in place, while ST_PLAY
		// from ST_MENU needs "play" and goes through the close-eyes overlay.
		if (sceneName != Application.loadedLevelName) {
			nextState = state;
			SetUtilState (ST_UTIL_CLOSEEYES);
		} else {
			SetState (state);
		}
	}

	public static void SetNextStateWithCloseEyes (byte state)
	{
		// This always goes through the overlay, even when the scene is already loaded.
		scenes.TryGetValue (state, out sceneName);
		nextState = state;
		SetUtilState (ST_UTIL_CLOSEEYES);
	}

	public static void SetNextStateAfterLoading (byte state)
	{
		scenes.TryGetValue (state, out sceneName);
		if (sceneName != Application.loadedLevelName) {
			nextState = state;
			// Setting isLoad makes the next LoadScene go through the "load" scene first.
			isLoad = true;
			SetUtilState (ST_UTIL_CLOSEEYES);
		} else {
			SetState (state);
		}
	}

	public static void SetStateAfterUtil (byte state, byte util)
	{
		scenes.TryGetValue (state, out sceneName);
		if (sceneName != Application.loadedLevelName) {
			nextState = state;
			isLoad = true;
			SetUtilState (util);
		} else {
			SetState (state);
		}
	}

	public static bool NeedLoadScene ()
	{
		return sceneName != Application.loadedLevelName;
	}

	private static bool isLoad = false;

	public static void LoadScene ()
	{
		// isLoad is a one-shot flag that is cleared as soon as the loading scene is requested.
		if (isLoad) {
			Application.LoadLevel ("load");
			isLoad = false;
		} else {
			Application.LoadLevel (sceneName);
		}
	}

	public static void LoadSceneAsync ()
	{
		async = Application.LoadLevelAsync (sceneName);
	}

	public static void LoadSceneAdditive ()
	{
		Application.LoadLevelAdditive (sceneName);
	}

	public static void ApplyState ()
	{
		// Leaving the loading state does not overwrite lastState, so it keeps the screen shown
		// before the load.
		if (state != ST_LOAD) {
			lastState = state;
		}
		state = nextState;
		UI.me.InitState (state);
	}

	public static void SetState (byte state)
	{
		// lastState stays unchanged when entering ST_LOAD or leaving ST_PAYPOINT, so it keeps the
		// screen shown before those.
		if (state != ST_LOAD && Scene.state != Scene.ST_PAYPOINT) {
			lastState = Scene.state;
		}
		// Keeping nextState in step lets SetNextState's equality guard see the state that is now
		// current.
		nextState = state;
		Scene.state = state;
		UI.me.InitState (state);
	}

	public static void SetUtilState (byte state)
	{
		// Inside the load scene, an open-eyes request becomes ST_UTIL_NULL, so no overlay opens
		// there.
		if (Application.loadedLevelName == "load" && state == ST_UTIL_OPENEYES) {
			state = ST_UTIL_NULL;
		}
		utilState = state;
		UI.InitUtilState (state);
	}

	private static bool IsUtilState ()
	{
		return state == ST_LOAD || state == ST_UTIL_OPENEYES || state == ST_UTIL_CLOSEEYES;
	}

	public static bool IsState (byte state)
	{
		return Scene.state == state;
	}

	/// <summary>
	/// This checks the loaded scene, not the state field.
	/// </summary>
	public static bool IsLoad ()
	{
		return Application.loadedLevelName == "load";
	}
}
