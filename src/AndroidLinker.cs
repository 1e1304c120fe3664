/*
 * Connects the game to the current Android activity for payment messages. Create builds one
 * persistent GameObject that holds the concrete subclass, gives its name to the activity, and
 * loads the purchase count for each message from PlayerPrefs. SendMessage allows only one message
 * at a time: it sets isSend, records thisMsgId, and passes the message to the subclass, to an
 * immediate success on the free and editor platforms, or to the activity. The three public
 * callbacks finish the message by calling the abstract handlers and clearing isSend.
 */
using UnityEngine;

public abstract class AndroidLinker : MonoBehaviour
{
	
	public const byte PF_FREE = 253;
	public const byte PF_EDITOR = 254;
	public const byte PF_ANDROID = 255;
	public static AndroidLinker me;
	public static bool isFocus;
	private static GameObject android;
	public static byte platform;
	private static AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
	public static AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
	private static string objectName = "Android";
	private static bool isSend = false;
	
	protected static int[] sendCount;
	
	private void Awake ()
	{
		me = this;
	}
	
	public static void Create<T> (byte platform) where T : AndroidLinker
	{
		// A second call keeps the first object, platform and subclass.
		if (android) {
			return;
		}
		
		AndroidLinker.platform = platform;
		android = new GameObject (objectName);
		android.AddComponent<T> ();
		DontDestroyOnLoad (android);
		
		activity.Call ("setLinker", objectName);

		sendCount = new int[activity.Call<int> ("getMessageLen")];
		// If the activity reports a length of zero, the array falls back to 10 entries, so ids up
		// to 9 can still index it.
		if (sendCount.Length < 1) {
			sendCount = new int[10];
			Debug.Log ("Init message error !!! a missed method of the activity >> getMessageLen");
		}
		ReadSendCount ();
	}
	
	public static bool IsSend ()
	{
		return isSend;
	}
	
	public static bool CanSendMessage (int msgId)
	{
		return IsActiveMessage (msgId) && CanSendAgain (msgId)
			&& !IsSend ();
	}
	
	public static void SendMessage (int msgId)
	{
		Debug.Log ("AndroidLinker SendMessage = " + msgId);
		if (isSend) {
			Debug.Log ("AndroidLinker isSend");
			return;
		}
		SetSend ();
		thisMsgId = msgId;
		// isSend and thisMsgId are set first because on PF_FREE and PF_EDITOR SuccessCallBack runs
		// at once and reads both.
		if (!me.SendMessageByOtherPlatform (platform, msgId)) {
			switch (platform) {
			case PF_FREE:
				me.SuccessCallBack ();
				break;
			case PF_EDITOR:
				me.SuccessCallBack ();
				break;
			default:
				activity.Call ("sendSDKMessage", msgId);
				break;
			}
		}
	}
	
	/// <summary>
	/// Message 0 is always active. The other messages become active only once message 0 cannot be
	/// sent again. For example, if 0 is not repeatable and sendCount[0] is 0, only id 0 passes;
	/// after one purchase of 0, every id passes.
	/// </summary>
	public static bool IsActiveMessage (int msgId)
	{
		return msgId == 0 || !CanSendAgain (0);
	}
	
	/// <summary>
	/// Repeatable messages, which the activity reports on each call, always pass. Other messages
	/// pass only while their count is 0.
	/// </summary>
	public static bool CanSendAgain (int msgId)
	{
		if (IsRepeat (msgId)) {
			return true;
		}
		
		return sendCount [msgId] <= 0;
	}
	
	public static bool IsRepeat (int msgId)
	{
		return activity.Call<bool> ("isRepeatMessage", msgId);
	}
	
	private static void SetSend ()
	{
		isSend = true;
	}
	
	private static void FreeSend ()
	{
		isSend = false;
	}
	
	private void SaveSendCount ()
	{
		for (int i = 0; i < sendCount.Length; i ++) {
			PlayerPrefs.SetInt ("paypoint" + i, sendCount [i]);
		}
	}
	
	public static void ReadSendCount ()
	{
		for (int i = 0; i < sendCount.Length; i ++) {
			sendCount [i] = PlayerPrefs.GetInt ("paypoint" + i, 0);
		}
	}

	public static int thisMsgId;

	public void SuccessCallBack ()
	{
		// The order matters. The handler sees the old count, then the count is raised and saved,
		// and isSend is cleared last, so any send started inside the handler is dropped.
		Debug.Log ("SuccessCallBack msgId = " + thisMsgId + ", sendCount = " + sendCount [thisMsgId]);
		SendSuccess (thisMsgId);
		sendCount [thisMsgId] ++;
		SaveSendCount ();
		FreeSend ();
	}
	
	public void FailCallBack ()
	{
		Debug.Log ("FailCallBack msgId = " + thisMsgId);
		SendFaild (thisMsgId);
		FreeSend ();
	}
	
	public void CancelCallBack ()
	{
		Debug.Log ("CancelCallBack msgId = " + thisMsgId);
		SendCancel (thisMsgId);
		FreeSend ();
	}

	internal abstract bool SendMessageByOtherPlatform (byte platform, int msgId);

	internal abstract void SendSuccess (int msgId);

	internal abstract void SendFaild (int msgId);

	internal abstract void SendCancel (int msgId);

	internal void OnResume ()
	{
		isFocus = true;
		GameResume ();
		Debug.Log ("OnResume");
	}

	internal void OnPause ()
	{
		isFocus = false;
		GamePause ();
		Debug.Log ("OnPause");
	}
	
	internal abstract void GameResume ();

	internal abstract void GamePause ();
	
	public static void MoreGame ()
	{
		activity.Call ("moreGame");
	}
}
