/*
 * Turns the results of payment messages into game effects. A success grants money, skills, shields
 * or a revive and then saves the record. A failure or cancel steers the scene and shows the
 * pay-fail tip. It also sends PF_CMCC_MM messages through its own activity call, and pauses sound
 * and play when the app loses focus.
 */
using UnityEngine;


public class Android : AndroidLinker
{
	
	public const byte PF_UNICOM = 0;
	public const byte PF_CT = 1;
	public const byte PF_CMCC_MM = 2;
	public const byte PF_MOPO = 3;
	public const int VAR_PAYPOING_0	= 0;
	public const int VAR_PAY_SKILL = 1;
	public const int VAR_PAY_SHIELD = 2;
	public const int VAR_PAY_RELIVE = 3;
	public const int VAR_PAYPOING_5	= 4;
	public const int VAR_PAYPOING_6	= 5;
	public const int VAR_PAY_20000G	= 6;
	public const int VAR_PAY_55000G	= 7;
	public const int VAR_PAY_120000G = 8;
	public const int VAR_PAY_250000G = 9;

	/// <summary>
	/// Returning false makes AndroidLinker.SendMessage fall back to its own platform switch. Only
	/// PF_CMCC_MM is handled here, through a sendSDKMessage call that carries an extra false
	/// argument.
	/// </summary>
	internal override bool SendMessageByOtherPlatform (byte platform, int msgId)
	{
		switch (platform) {
		case PF_CMCC_MM:
			activity.Call ("sendSDKMessage", msgId, false);
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// SuccessCallBack calls this before it increments sendCount, so any count read here is the one
	/// from before this purchase.
	/// </summary>
	internal override void SendSuccess(int msgId)
	{
		Debug.Log ("SendSuccess msgId = " + msgId);
		switch (msgId) {
		case VAR_PAYPOING_0:
			if (Scene.lastState == 2) {
				UI.me.FreeChooseRank ();
				Scene.SetNextState (3);
			} else if (Scene.lastState == 1) {
				Record.Load ();
				UI.me.guiTxs["Title"].gameObject.active = false;
				Game.GameMode = Game.GameModeEnum.ChallengeMode;
				Scene.SetNextState (11);
				UI.me.FreeMenu ();
			}
			MainScript.money += 10000;
			break;
		case VAR_PAY_RELIVE:
			MainScript.me.role.Bring ();
			if (Game.IsChallengeMode) {
				ChallengeEngine.me.ChallengeClock = ChallengeEngine.me.ChallengeTime;
			}
			break;
		case VAR_PAY_SKILL:
			Player.skillNum += 4;
			break;
		case VAR_PAY_SHIELD:
			Player.shieldNum += 4;
			break;
		case VAR_PAYPOING_5:
			// Because the count has not been raised yet, the bonus is given only on the first
			// success: the first purchase reads 0 and grants it, and a second purchase reads 1 and
			// grants nothing.
			if (sendCount [AndroidLinker.thisMsgId] <= 0) {
				MainScript.money += 25000;
				Player.skillNum ++;
				Player.shieldNum ++;
			}
			break;
		case VAR_PAYPOING_6:
			MainScript.money += 40000;
			Player.skillNum += 2;
			Player.shieldNum += 2;
			break;
		case VAR_PAY_20000G:
			MainScript.money += 20000;
			break;
		case VAR_PAY_55000G:
			MainScript.money += 55000;
			break;
		case VAR_PAY_120000G:
			MainScript.money += 120000;
			break;
		case VAR_PAY_250000G:
			MainScript.money += 250000;
			break;
		}
		
		// Runs for every id, including ids that have no case above.
		Record.Save ();
	}

	internal override void SendFaild(int msgId)
	{
		Debug.Log ("SendFaild msgId = " + msgId);
		switch (msgId) {
		case VAR_PAYPOING_0:
			if (Scene.lastState == 5 && MainScript.gameRank == 1) {
				UI.me.StatisticsToOther (1);
			} else if (Game.IsChallengeMode) {
				UI.me.StatisticsToOther (1);
			} else if (Scene.lastState == 1) {
				UI.me.InitMenu ();
			} 
			break;
		case VAR_PAY_RELIVE:
			Scene.SetNextState (5);
			break;
		case VAR_PAY_SKILL:
			break;
		case VAR_PAY_20000G:
			break;
		}
		
		// Shown for every failed or cancelled id, including ids that have no case above.
		UI.ShowTip (UI.TIP_PAY_FAIL, 0f);
	}

	internal override void SendCancel(int msgId)
	{
		SendFaild (msgId);
	}

	/// <summary>
	/// Play is not continued directly: a game left in ST_PLAY is moved to ST_MIDMENU.
	/// </summary>
	internal override void GameResume()
	{
		Sound.Continue ();
		if (Scene.IsState (Scene.ST_PLAY)) {
			Scene.SetState (Scene.ST_MIDMENU);
		}
	}

	internal override void GamePause()
	{
		Sound.Pause ();
		if (Scene.IsState (Scene.ST_PLAY)) {
			MainScript.SetGameSpeed (MainScript.GS_PAUSE);
		}
	}
}
