// Plain stand-in for the Unity engine's Java bridge (not the engine itself): the Android activity
// with its carrier billing SDK is a host that is not rebuilt here. This billing stand-in answers
// every pay point UNPAID: sendSDKMessage sends FailCallBack to the linker object on a later frame.
// Only a test's own call to AnswerPaidInTests may make it answer paid.
using System;
using System.Collections;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private static string linker;
		private static bool answerPaid;
		private readonly string className;

		public AndroidJavaObject (string className)
		{
			this.className = className;
		}

		// For tests only: the billing stand-in answers paid instead of unpaid.
		public static void AnswerPaidInTests (bool paid)
		{
			answerPaid = paid;
		}

		// The pay points that can be bought again; the one-time ones (0, 4) cannot.
		private static bool IsRepeat (int id)
		{
			return id != 0 && id != 4;
		}

		public void Call (string methodName, params object[] args)
		{
			Call<object> (methodName, args);
		}

		public T Call<T> (string methodName, params object[] args)
		{
			object result = null;
			switch (methodName) {
			case "setLinker":
				linker = (string)args [0];
				break;
			case "getMessageLen":
				result = 10;
				break;
			case "isRepeatMessage":
				result = IsRepeat ((int)args [0]);
				break;
			case "sendSDKMessage":
				Debug.Log ("Billing stand-in: pay point " + args [0] + " answered " + (answerPaid ? "paid" : "unpaid"));
				Answer (answerPaid ? "SuccessCallBack" : "FailCallBack");
				break;
			case "moreGame":
				Debug.Log ("Billing stand-in: moreGame");
				break;
			default:
				throw new InvalidOperationException ("The Android stand-in has no method " + methodName + " on " + className);
			}
			return result == null ? default(T) : (T)result;
		}

		// The SDK answers through UnitySendMessage, which reaches the object on a later frame.
		private static void Answer (string callback)
		{
			GameObject go = GameObject.Find (linker);
			MonoBehaviour b = go ? go.GetComponent<MonoBehaviour> () : null;
			if (b) {
				b.StartCoroutine (Later (go, callback));
			}
		}

		private static IEnumerator Later (GameObject go, string callback)
		{
			yield return null;
			go.SendMessage (callback);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className)
		{
		}

		public T GetStatic<T> (string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject ("com.unity3d.player.UnityActivity");
		}
	}
}
