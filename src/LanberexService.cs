/*
 * Keeps sign-in state in static properties, plus an auth type held on one hidden GameObject that
 * Activate creates and keeps across scene loads. SignIn clears state through SignOut and then
 * signs in as a guest. The guest ID comes from PlayerPrefs under "MyLogin"; on first use it falls
 * back to the device's unique identifier and stores it there. Each change of auth type is saved to
 * PlayerPrefs. Activate must run before SignIn, because SignIn calls through the instance.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;

// サインイン管理サービス
public class LanberexService : MonoBehaviour {
	const string AuthTypePrefKey = "LastAuthType";
	const string GameObjectName = "LanberexAuth";

	public enum AuthType {
		None,
		Guest
	}

	static LanberexService instance;

	AuthType currentAuthType;

	/// <summary>
	/// Reads None until Activate has created the instance.
	/// </summary>
	public static AuthType CurrentAuthType {
		get {
			return instance == null ? AuthType.None : instance.currentAuthType;
		}
	}

	public static string CurrentPlayerName { get; private set; }

	public static string CurrentPlayerUniqueId { get; private set; }

	public static string CurrentThirdPartyId { get; private set; }

	// 強制的にPlayerIdを上書きできるようにする
	public static void ChangeCurrentPlayerUniqueId(string newVal) {
		CurrentPlayerUniqueId = newVal;
	}

	// サインイン管理サービスを有効化
	public static Coroutine Activate() {
		// Only the first call creates the object. Later calls reuse it and start another
		// ActivateInternal run.
		if (instance == null) {
			instance = new GameObject(GameObjectName).AddComponent<LanberexService>();

			// サインイン処理中やGUIレイアウト処理中以外でオブジェクトが破棄されないように
			DontDestroyOnLoad(instance.gameObject);
			instance.gameObject.hideFlags = HideFlags.HideInHierarchy;
		}

		return instance.StartCoroutine(instance.ActivateInternal());
	}

	/// <summary>
	/// Yields one frame, so callers that wait on Activate resume on the next frame.
	/// </summary>
	IEnumerator ActivateInternal() {
		yield return null;
	}

	static string ConvertToUtf8(string unicodeString) {
		var unicodeBytes = Encoding.Unicode.GetBytes(unicodeString);
		var utf8Bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, unicodeBytes);
		return Encoding.UTF8.GetString(utf8Bytes);
	}

	// サインイン
	public static Coroutine SignIn(AuthType type, Action<bool> resultDelegate) {
		SignOut();

		instance.SignInGuestInternal(resultDelegate);

		// Guest sign-in finishes before this returns and resultDelegate has already been called,
		// so there is nothing to wait on.
		return null;
	}

	// サインアウト
	public static void SignOut() {
		CurrentPlayerUniqueId = string.Empty;
		CurrentPlayerName = string.Empty;
		CurrentThirdPartyId = string.Empty;
		// Skips the PlayerPrefs write when nothing is signed in, and avoids touching instance
		// before Activate has run.
		if (CurrentAuthType != AuthType.None) {
			instance.SetSignIn(AuthType.None);
		}
	}

#region Guest Login Methods

	void SignInGuestInternal(Action<bool> resultDelegate) {
		string id = UnityEngine.PlayerPrefs.GetString("MyLogin", string.Empty);
		if (id == null || id == string.Empty) {
			id = SystemInfo.deviceUniqueIdentifier;
			UnityEngine.PlayerPrefs.SetString("MyLogin", id);
		}
		CurrentPlayerUniqueId = id;
		CurrentPlayerName = string.Empty;
		CurrentThirdPartyId = string.Empty;
		SetSignIn(AuthType.Guest);
		resultDelegate(true);
	}

#endregion

#region Sign in Methods

	void SetSignIn(AuthType type) {
		currentAuthType = type;
		UnityEngine.PlayerPrefs.SetString(AuthTypePrefKey, type.ToString());
		// Save writes PlayerPrefs to disk at once instead of waiting for the application to quit.
		UnityEngine.PlayerPrefs.Save();
	}

	public static void SendNotification(int id, string title, string name, string label, int second) {
	}

	public static void SendClearNotification(int id) {
	}

	public static void SendAllClearNotification() {
	}

	public static void SendGeneralShare(){
		GeneralShare generalShare = new GeneralShare();

		string shareTextBody = string.Format( "{0}\n{1}{2}\n", Translation.GetStr(6123), Translation.GetStr(6130), EpicTales.s_Instance.m_playerName);
		generalShare.shareText( Translation.GetStr(6123), shareTextBody, "https://play.google.com/store/apps/details?id=net.jalmevik.granvilier");
	}

#endregion
}
