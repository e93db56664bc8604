/*
 * Drives push-message registration on Android through a native class reached by name with
 * AndroidJavaObject. Each public request starts a coroutine that calls the native side and then
 * polls a shared result code, where -1 means no reply yet, 0 means success and any positive value
 * means failure. On failure it waits reconnectTime and calls again. The string callbacks at the
 * end set those codes and store the token, so topic requests wait until a token has arrived.
 * Global and server topics each have their own register and unregister receivers, so one of each
 * can run at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class GCMManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the latest instance.
	/// </summary>
	public static GCMManager sInstance;

	private string myName = "com.lanberex.gcmsimple.gcm";
	public static string token = string.Empty;
	[HideInInspector]
	public static string senderId = "YOUR_GCM_SENDER_ID";
	private int errorCode = -1;
	/// <summary>
	/// Separate receivers for each topic kind and direction; two concurrent requests of the same
	/// kind would read and reset the same code.
	/// </summary>
	private ResultCodeReceiver globalTopicErrorCode = new ResultCodeReceiver();
	private ResultCodeReceiver serverTopicErrorCode = new ResultCodeReceiver();

	private int unregistErrorCode = -1;
	private ResultCodeReceiver globalUntopicErrorCode = new ResultCodeReceiver();
	private ResultCodeReceiver serverUntopicErrorCode = new ResultCodeReceiver();

	public static byte[]	tokenBin;
	public static bool		tokenSent = false;
	public float reconnectTime = 5.0f;

	// 다국어 지원용
	string gTopicKey = "LanguageType";
	public string globalTopicName = string.Empty;
	public string serverTopicName = string.Empty;

	private void Awake()
	{
		sInstance = this;
	}

	/// <summary>
	/// Gives the native class this object's name for its callbacks and the sender id, once at
	/// startup.
	/// </summary>
	void Start ()
	{
		SendObjName();
		SendSenderId();
	}
	
	private void Update()
	{
	}

	/// <summary>
	/// Shared Preferences와 동기화한다.
	/// </summary>
	private void GetglobalTopicName()
	{
		// Without a stored key, globalTopicName keeps its current value.
		if (PlayerPrefs.HasKey(gTopicKey))
		{
			// Builds "L" plus the stored integer, an underscore and the build type; e.g. a stored
			// value of 2 gives "L2_" followed by the build type text.
			string topicName = string.Format("L{0}_{1}", PlayerPrefs.GetInt(gTopicKey), NetworkMgr.buildType.ToString());
			globalTopicName = topicName;
		}
	}

	private void SendSenderId()
	{
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("setSenderId", senderId);
	}

	/// <summary>
	/// 네이티브 클래스를 호출한다.
	/// </summary>
	private void SendObjName()
	{
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("setCallbackObjName", gameObject.name);
	}

	/// <summary>
	/// 대상 언어를 Publishing 한다.
	/// </summary>
	public void RegistLanguage()
	{
		GetglobalTopicName();
        // Falls back to "L0" when no name has been built or received.
        SendLanguage(globalTopicName == string.Empty ? "L0" : globalTopicName);
	}

	public void SendLanguage(string lang)
	{
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("setLang", lang);
	}

	public void GCMRegist()
	{
		StartCoroutine(CoGCMRegist());
	}

	public void GCMUnRegist()
	{
		StartCoroutine(CoGCMUnRegist());
	}

	public void GCMRegistGlobalTopic(string topicName, Action delegateAction = null)
	{
		StartCoroutine(CoGCMRegistTopic(globalTopicErrorCode, topicName, delegateAction));
	}

	public void GCMRegistServerTopic(string topicName, Action delegateAction = null)
	{
		StartCoroutine(CoGCMRegistTopic(serverTopicErrorCode, topicName, delegateAction));
	}

	public void GCMUnregistGlobalTopic(string topicName, Action delegateAction = null)
	{
		StartCoroutine(CoGCMUnRegistTopic(globalUntopicErrorCode, topicName, delegateAction));
	}

	public void GCMUnregistServerTopic(string topicName, Action delegateAction = null)
	{
		StartCoroutine(CoGCMUnRegistTopic(serverUntopicErrorCode, topicName, delegateAction));
	}

	/// <summary>
	/// Always returns true, so the first loop in CoGCMRegist exits on its first pass.
	/// </summary>
	private bool CallNativeRegist()
	{
		AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("call", Player.GetStatic<AndroidJavaObject>("currentActivity"));
		return true;
	}

	private bool CallNativeUnRegist()
	{
		AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("unregist", Player.GetStatic<AndroidJavaObject>("currentActivity"));
		return true;
	}

	private bool CallNativeRegistTopic(string topicName)
	{
		// Refuses to call native code until token_res has stored a token; the topic coroutines
		// then retry every frame.
		if (token == string.Empty)
			return false;

		AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("RegistTopic", Player.GetStatic<AndroidJavaObject>("currentActivity"), token, topicName);
		return true;
	}

	private bool CallNativeUnRegistTopic(string topicName)
	{
		if (token == string.Empty)
			return false;

		AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject javaClass = new AndroidJavaObject(myName);
		javaClass.CallStatic("UnRegistTopic", Player.GetStatic<AndroidJavaObject>("currentActivity"), token, topicName);
		return true;
	}

	private IEnumerator CoGCMRegist()
	{
		print("Call Regist Android");
		// Reset before the call so a code left from an earlier attempt is not read as this
		// attempt's result.
		errorCode = -1;
		while (true)
		{
			if (CallNativeRegist())
				break;
			else
				yield return new WaitForSeconds(reconnectTime);
		}
		while (true)
		{
			if (errorCode == 0)
				break;

			if (errorCode < 0)
				yield return null;
			else
			{
				// After a failure, waits reconnectTime and checks once more for a late success
				// before resetting to -1 and calling again; the loop has no retry limit and ends
				// only on 0.
				yield return new WaitForSeconds(reconnectTime);
				if (errorCode == 0)
					break;

				errorCode = -1;
				print("Call Regist has no response. Let's retry Regist");
				CallNativeRegist();
			}
		}
		print("Call Regist End Android");
	}

	private IEnumerator CoGCMRegistTopic(ResultCodeReceiver resultReceiver, string topicName, Action delegateAction)
	{
		print("Call RegistTopic : " + topicName);
		resultReceiver.errorCode = -1;
		while (true)
		{
			if (CallNativeRegistTopic(topicName))
				break;
			else
				yield return null;
		}
		while (true)
		{
			if (resultReceiver.errorCode == 0)
				break;

			if (resultReceiver.errorCode < 0)
				yield return null;
			else
			{
				yield return new WaitForSeconds(reconnectTime);
				if (resultReceiver.errorCode == 0)
					break;

				resultReceiver.errorCode = -1;
				CallNativeRegistTopic(topicName);
			}
		}
		print("RegistTopic End : " + topicName);

		// Runs only after a success code; a request that keeps failing never invokes it.
		if (delegateAction != null)
			delegateAction();
	}

	private IEnumerator CoGCMUnRegistTopic(ResultCodeReceiver resultReceiver, string topicName, Action delegateAction)
	{
		print("Call UnregistTopic : " + topicName);
		resultReceiver.errorCode = -1;
		while (true)
		{
			if (CallNativeUnRegistTopic(topicName))
				break;
			else
				yield return null;
		}
		while (true)
		{
			if (resultReceiver.errorCode == 0)
				break;

			if (resultReceiver.errorCode < 0)
				yield return null;
			else
			{
				yield return new WaitForSeconds(reconnectTime);
				if (resultReceiver.errorCode == 0)
					break;

				resultReceiver.errorCode = -1;
				CallNativeUnRegistTopic(topicName);
			}
		}
		print("UnRegistTopic End : " + topicName);

		if (delegateAction != null)
			delegateAction();
	}

	private IEnumerator CoGCMUnRegist()
	{
		print("Call UnRegist Android");

		while (true)
		{
			if (CallNativeUnRegist())
				break;
			else
				yield return new WaitForSeconds(reconnectTime);
		}
		// Here the code is reset after the native call rather than before it.
		unregistErrorCode = -1;
		while (true)
		{
			if (unregistErrorCode == 0)
				break;

			if (unregistErrorCode < 0)
				yield return null;
			else
			{
				yield return new WaitForSeconds(reconnectTime);
				if (unregistErrorCode == 0)
					break;

				unregistErrorCode = -1;
				print("Call UnRegist has no response. Let's retry UnRegist");
				CallNativeUnRegist();
			}
		}

		print("Call UnRegist End Android");
	}

	public void token_res(string str)
	{
		DBG.Log("token_res Result = " + str);
		// Success ends CoGCMRegist's wait, and storing the token lets topic calls proceed.
		errorCode = 0;
		token = str;
	}

	public void token_res_fail(string str)
	{
		DBG.Log("token_res_fail = " + str);
		errorCode = 1;
	}

	public void topic_res(string str)
	{
		DBG.Log("topic_res = " + str);
		// A name with exactly one underscore, so two pieces, counts as a global topic; any other
		// name goes to the server receiver.
		if (str.Split(new char[] { '_' }).Length == 2)
		{
			globalTopicName = str;
			globalTopicErrorCode.errorCode = 0;
		}
		else
		{
			serverTopicName = str;
			serverTopicErrorCode.errorCode = 0;
		}
	}

	public void topic_res_fail(string str)
	{
		DBG.Log("topic_res_fail = " + str);
		if (str.Split(new char[] { '_' }).Length == 2)
			globalTopicErrorCode.errorCode = 1;
		else
			serverTopicErrorCode.errorCode = 1;
	}

	public void untoken_res(string str)
	{
		DBG.Log("untoken_res = " + str);
		unregistErrorCode = 0;
	}

	public void untoken_res_fail(string str)
	{
		DBG.Log("untoken_res_fail = " + str);
		unregistErrorCode = 1;
	}

	public void untopic_res(string str)
	{
		DBG.Log("untopic_res = " + str);
		if (str.Split(new char[] { '_' }).Length == 2)
			globalUntopicErrorCode.errorCode = 0;
		else
			serverUntopicErrorCode.errorCode = 0;
	}

	/// <summary>
	/// Server failures are stored as 2; the coroutine treats any positive value as failure.
	/// </summary>
	public void untopic_res_fail(string str)
	{
		DBG.Log("untopic_res_fail = " + str);
		if (str.Split(new char[] { '_' }).Length == 2)
			globalUntopicErrorCode.errorCode = 1;
		else
			serverUntopicErrorCode.errorCode = 2;
	}

	public void android_res(string str)
	{
		print("android_res() : " + str);
	}

	/// <summary>
	/// Calls to print inside this class reach this method, which adds "ANDROID : " and logs through
	/// DBG.Log.
	/// </summary>
	private void print(string str)
	{
		DBG.Log("ANDROID : " + str);
	}
}
