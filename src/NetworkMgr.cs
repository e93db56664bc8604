using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Linq;


using Locus.NetMessage;
using SimpleJson;

using Debug = DBG;



/// <summary>
/// 클라이언트의 네트워크 메시지 관련 루틴을 수행하는 Manager이다.
/// </summary>
public partial class NetworkMgr : MonoBehaviour, INetListener {

	public static string buildVer = "1.0.0";
	/// <summary>
	/// buildType also becomes part of the push topic names built after login; for example,
	/// localization type 1 with Live gives "L1_Live".
	/// </summary>
	public static eBuildType buildType = eBuildType.Live;
	/// <summary>
	/// GetMarketType and GetRealMarketType both return this value, and SetUserInfoParam and
	/// CoIAPApplyPurchase send it to the server as a byte.
	/// </summary>
	static eMarketType androidMarketType = eMarketType.PlayStore;
	public static string minorVer = "p001";
	public static bool isJpMode = true;
	/// <summary>
	/// When true, GetUserInfoOPR skips the public-IP lookup, so myIp stays as it was when the login
	/// request is built.
	/// </summary>
	public static bool isReviewVer = false;

	/// <summary>
	/// Number of SKUs that IAPInit and CoIAPRefresh register with the store. It matches indices 0
	/// to 7 of ConvertIdxToProductId, which returns an empty string past that range.
	/// </summary>
	const byte MAX_IAP_PRODUCT_COUNT = 8;

	/// <summary>
	/// Set once in Start; a second NetworkMgr reaching Start throws instead of replacing it.
	/// </summary>
	public static NetworkMgr Instance { get; private set; }
	Locus.NetMessage.ClientPeer client;
	/// <summary>
	/// Set true in Start as soon as the peer is started; nothing shown here ties it to the game
	/// server link.
	/// </summary>
	static bool isConnected = false;
	/// <summary>
	/// Public IP from CoGetIP, copied into UserInfo.IPAddress by SetUserInfoParam. It stays empty
	/// if every lookup fails, and the login still goes ahead.
	/// </summary>
	string myIp					= string.Empty;
	/// <summary>
	/// Holds the moment the cached IP expires, 10 minutes after a successful lookup, not the time
	/// of the last lookup. Its default DateTime.MinValue lets the first call through.
	/// </summary>
	DateTime lastGetIPTime;
	/// <summary>
	/// Sent with sendLordInfoOPR and createLordInfoOPR. After a new lord is created, a value above
	/// 0 sets bFirstStory to false.
	/// </summary>
	long TutoSkip;
	/// <summary>
	/// Store purchases from the last successful refresh, or null after a failed one.
	/// CoConsumeOldPurchaseList replays these against the server.
	/// </summary>
	List<IAPService.PurchaseRequest> purchases;

	/// <summary>
	/// When true, OnConnected and OnDisconnected return before logging or showing any popup.
	/// </summary>
	public bool IsServerTestMode = false;
	public string lastMethodName = string.Empty;

	public string userId { get; set; }
	/// <summary>
	/// Holds a UserInfoState value as an int. SetPreset refuses to run while it is registered, and
	/// DeleteUser sets it back to unregistered.
	/// </summary>
	public int userInfoState { get; set; }

    // 운영자 메세지 띄우기
    public float m_fShutDownTime = 0.0f;
	/// <summary>
	/// m_fShutDownTime above is the absolute shutdown moment on the
	/// TimeManager.realtimeSinceStartup clock, with 0 meaning no countdown is running. This flag is
	/// raised by SetShutDown when that moment moves by more than a second; CoShutDownDisplay clears
	/// it and recomputes its schedule on its next frame.
	/// </summary>
	private bool m_bResetTime = false;
	/// <summary>
	/// Replaced on every connect and reconnect and passed to the sub-managers. It is null until the
	/// first connect, so every request coroutine below needs a connect first.
	/// </summary>
	public static NetConnection GameServer { get; private set; }

	// Use this for initialization
	void Start() {
		Application.targetFrameRate = 30;
		if (Application.isEditor) {
			// In the editor, runInBackground keeps coroutines and connection polling running when
			// the editor window loses focus.
			Application.runInBackground = true;
		}

		// Guards the singleton before any component is added or the peer is started.
		if (Instance != null) throw new ArgumentException("Instane has been already set");

		Instance = this;
		GameServer = null;

        Serializers.ApplyCommonSerializers();
        
		NetMethod.CollectMethodInfo(this.GetType());

		// The sub-managers share this GameObject. SetNetConnectionForSDKs later passes the
		// connection to four of them, but not to BoardMgr.
		gameObject.AddComponent<FriendMgr>();
		gameObject.AddComponent<PostMgr>();
		gameObject.AddComponent<BoardMgr>();
		gameObject.AddComponent<ArenaMgr>();
		gameObject.AddComponent<GuildMgr>();
		// BoardMgr.s_Instance is read right after AddComponent<BoardMgr>, so the area code is set
		// before any connection exists.
		BoardMgr.s_Instance.areaCode = 102;

		// Each test scene adds at most one debug GUI for its subsystem; other scenes add none.
		if (SceneDefine.IsScene("TestFriendSystemScene"))
			gameObject.AddComponent<FriendGUI>();
		else if (SceneDefine.IsScene("TestPostSystemScene"))
			gameObject.AddComponent<PostGUI>();
		else if (SceneDefine.IsScene("TestBoardSystemScene"))
			gameObject.AddComponent<BoardGUI>();
		else if (SceneDefine.IsScene("TestArenaSystemScene"))
			gameObject.AddComponent<ArenaGUI>();
		else if (SceneDefine.IsScene("TestGuildSystemScene"))
			gameObject.AddComponent<GuildGUI>();

		client = gameObject.AddComponent<ClientPeer>();
		// Handshake is tried 5 times, 5 seconds apart. The connection timeout is 86400 seconds,
		// which is 24 hours, and pings are sent every 50 seconds.
		NetPeerConfiguration config = new NetPeerConfiguration("MyApp");
		config.MaximumHandshakeAttempts = 5;
		config.ResendHandshakeInterval = 5.0f;
        config.ConnectionTimeout = 86400.0f;
		config.PingInterval = 50.0f;
		config.UseSendPing = true;

		// The background-disconnect settings are applied only after StartPeer has run with this
		// config.
		client.StartPeer(config);

		client.BackgroundDisconnectTimeout = 3000000;
		client.UseBackgroundPingDisable = true;


		isConnected = true;

		// Registers the SKUs if the store has none and starts a refresh that does not consume old
		// purchases.
		IAPInit();
	}

	public bool CheckIPEnvChange()
	{
		return client.CheckIPEnvChange();
	}
	public static bool IsConnected() {
		return isConnected;
	}

	/// <summary>
	/// 게임서버에 접속 시도
	/// </summary>
	/// <param name="ip"></param>
	/// <param name="port"></param>
	public void ConnectToGameServer(string ip, int port) {
		// The coroutine reports the outcome later through ServerSelectManager.CheckConnect instead
		// of returning it to the caller.
		StartCoroutine(coConnectToGameServer( ip, port));
	}

    public void ReConnectToGameServer(string ip, int port) {
        // Unlike ConnectToGameServer, a successful reconnect goes on to reload lord and hero data
        // through GetReConnectServerUserInfo.
        StartCoroutine(coReConnectToGameServer(ip, port));
    }

    public void SetRetryConnectGlue() {
        client.SetRetryConnectGlue(3);
    }
    public void GetServerUserInfo() {
        // Resets the logo-scene loading bar to 0. The device identifier passed here appears only
        // in GetUserInfoOPR's logs.
        LogoSceneManager.s_Instance.SettingLoading(0, "");
        StartCoroutine(GetUserInfoOPR(SystemInfo.deviceUniqueIdentifier));
    }

	/// <summary>
	/// Hands the same connection to the friend, post, arena and guild managers so their requests
	/// share GameServer's link.
	/// </summary>
	void SetNetConnectionForSDKs( NetConnection netConnection)
	{
		FriendMgr.SetNetConnection(netConnection);
		PostMgr.SetNetConnection(netConnection);
		ArenaMgr.SetNetConnection(netConnection);
		GuildMgr.SetNetConnection(netConnection);
	}

	IEnumerator coConnectToGameServer( string ip, int port)
	{
		// Loading is shown for the whole attempt and hidden on both the timeout path and the
		// success path.
		EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true); //네트워크 로딩 활성화 (접속 중에 로딩이 사라져서 다시 넣음)
		
        Debug.Log(ip + " : " + port);
		// A live connection is closed, and the coroutine waits until its status is Disconnected,
		// so the new ConnectToServer starts from a closed link.
		if (null != GameServer &&
            GameServer.IsConnected() == true)
		{
			GameServer.Disconnect();
			while( GameServer.Status != NetConnectionStatus.Disconnected)
            {
				yield return null;
			}
		}

		// The editor connects with the device identifier; builds use the current player unique id
		// from LanberexService.
		string devToken = SystemInfo.deviceUniqueIdentifier;
        if (Application.isEditor == false)
            devToken = LanberexService.CurrentPlayerUniqueId;

		// ConnectToServer returns the connection object at once. The link completes later and is
		// polled below, and this object receives OnConnected and OnDisconnected.
		GameServer = client.ConnectToServer( this, devToken, ip, port, "hi there");

        SetNetConnectionForSDKs( GameServer);

        bool isFail = false;
        // The timeout sums Time.deltaTime. At the 30 fps target set in Start, that is about 600
        // frames before 20 seconds pass.
        float f_ConnectTime = 0.0f;
        while (GameServer.IsConnected() == false)
		{

            f_ConnectTime += Time.deltaTime;
            if (f_ConnectTime > 20.0f)
            {
                // On timeout the half-open connection is closed and fully disconnected before the
                // failure popup is shown.
                isFail = true;
                GameServer.Disconnect();
                while (GameServer.Status != NetConnectionStatus.Disconnected)
                {
                    yield return null;
                }
                EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false); 
                //게임서버에 접속 실패했다는 팝업 출력
                LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().CheckConnect(false);
                yield break;
            }

            yield return null;
		}
        // Reaching this point means the loop ended because the link connected, since the timeout
        // path leaves with yield break.
        if (isFail == false)
        {
            EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false); //접속 끝났으니까 로딩 비활성화
            LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().CheckConnect(true);

        }
    }

    IEnumerator coReConnectToGameServer(string ip, int port) {
        
        Debug.Log(ip + " : " + port);
        // Same teardown as the first connect, so a reconnect never leaves two links open.
        if (null != GameServer && GameServer.IsConnected() == true)
        {
            GameServer.Disconnect();
            while (GameServer.Status != NetConnectionStatus.Disconnected)
            {
                yield return null;
            }
        }

        string devToken = SystemInfo.deviceUniqueIdentifier;
        if (Application.isEditor == false)
            devToken = LanberexService.CurrentPlayerUniqueId;

        GameServer = client.ConnectToServer(this, devToken, ip, port, "hi there");

        SetNetConnectionForSDKs(GameServer);


        bool isFail=false;
        float f_ConnectTime = 0.0f;
        // Here loading is shown only after ConnectToServer, and a timeout hides it without any
        // failure popup.
        EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
        while (GameServer.IsConnected() == false)
        {
            f_ConnectTime += Time.deltaTime;
            if (f_ConnectTime > 20.0f)
            {
                isFail = true;
                GameServer.Disconnect();
                while (GameServer.Status != NetConnectionStatus.Disconnected)
                {
                    yield return null;
                }
                EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
                yield break;
            }
            yield return null;
        }

        if (isFail == false)
        {
            EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false); //접속 끝났으니까 로딩 비활성화
            // Lord and hero data are fetched again on the new link, and then refreshAction runs.
            StartCoroutine(GetReConnectServerUserInfo());
        }
    }

    /// <summary>
    /// 서버와 연결되었을때 호출됨.
    /// INetListener의 래퍼
    /// </summary>
    public void OnConnected() {
		if (IsServerTestMode) { return; }
		// Logs the remote end point of GameServer, the connection created in the connect
		// coroutines.
		Debug.Log( "Connected to Game Server! IP : " + GameServer.RemoteEndPoint.Address.ToString() + " port : " + GameServer.RemoteEndPoint.Port );
	}

	/// <summary>
	/// 서버와 연결이 끊겼을 때 호출됨.
	/// INetListener의 래퍼
	/// </summary>
	public void OnDisconnected(string reason) {

		if (IsServerTestMode) { return; }

		Debug.Log("Disconnected from Game Server! Reason : " + reason + " IP : " + GameServer.RemoteEndPoint.Address.ToString() + " port : " + GameServer.RemoteEndPoint.Port);
        // Reason "0" is logged but raises no popup; every other reason opens the warning popup.
        if (reason == "0")
        {
            return;
        }

		// 이 위치는 서버와 연결이 끊겼을 경우에 해당함.
		EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);

        // "550" maps to the same-ID disconnect state and "511" to restart. Any other code shows
        // the generic disconnected state with the code appended.
        if (reason == "550")
        {
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.DisconnectedBySameID, "(CODE : " + reason + ")");
        }
		else if ( reason == "511")
        {
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart, "(CODE : " + reason + ")");
        }
		else
        {
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Disconnected, "(CODE : " + reason + ")");
        }


	}

	/// <summary>
	/// Looks up this device's public IP as JSON and caches it in myIp for 10 minutes. Failures
	/// leave myIp unchanged.
	/// </summary>
	public IEnumerator CoGetIP()
	{	
		JsonObject versionJsonObj		= null;

		// The cache check compares against the expiry time, so calls within 10 minutes of a
		// success return at once.
		if (lastGetIPTime > DateTime.Now) //유효시간 체크 10분.
			yield break;

		
		// The setting HERO_SERVER_HOST, when set, points the public-IP lookup at that host's /ip as well.
		string serverHost = System.Environment.GetEnvironmentVariable("HERO_SERVER_HOST");
		string ipLookup = string.IsNullOrEmpty(serverHost) ? "https://api.ipify.org" : "http://" + serverHost + "/ip";
		// The random value makes each request URL different, so an earlier cached response is not
		// reused.
		using (WWW www = new WWW(ipLookup + "?format=json&t=" + UnityEngine.Random.value)) {
			yield return www;

			// On a network error, or below on JSON that fails to parse, the coroutine ends without
			// touching myIp or the expiry time.
			if (www.error != null) {
				Debug.LogWarning("IP Faild : " + www.error.ToString());
				yield break;
			}

			try
			{
				string jsonText = www.text;
				// The as-cast leaves versionJsonObj null when the JSON is valid but not an object.
				versionJsonObj = SimpleJson.SimpleJson.DeserializeObject(jsonText) as JsonObject;
			} 
			catch
			{
				Debug.LogWarning("IP Json Decrypt Faild");
				yield break;
			}
		}


		if (versionJsonObj.ContainsKey("ip") == true)
		{
			// Only a response with an "ip" key updates myIp and starts the next 10-minute cache
			// window.
			myIp = versionJsonObj["ip"].ToString();
			Debug.Log("My IP is : "+myIp);
			lastGetIPTime = DateTime.Now.AddMinutes(10);
		}
	}

	/// <summary>
	/// 시스템 메시지를 받을 때 호출됨.
	/// </summary>
	/// <param name="strMsg">메시지 문자열</param>
	[Locus.NetMessage.LidRPC(LidCond.AuthRequired)]
	public void OnSystemMessage(string strMsg) {
		Debug.Log(strMsg);
	}

	/// <summary>
	/// 채팅 메시지를 받을 때 호출됨.
	/// 
	/// </summary>
	/// <param name="senderId">배포 메시지 방식에 따라 발신자를 구별하는 유일 키</param>
	/// <param name="strMsg">메시지 문자열</param>
	[Locus.NetMessage.LidRPC(LidCond.AuthRequired)]
	public void OnChatMsg(long senderId, string strMsg) {
		// Empty or null messages are dropped without logging.
		if( string.IsNullOrEmpty( strMsg) == true)
			return;

		Debug.Log(senderId + " : " + strMsg);
	}

	/// <summary>
	/// 그룹의 채팅 방식을 받을 때 호출됨.
	/// 
	/// </summary>
	/// <param name="sender">배포 메시지 방식에 따라 발신자를 구별하는 유일 키</param>
	/// <param name="strMsg">메시지 문자열</param>
	[Locus.NetMessage.LidRPC(LidCond.AuthRequired)]
	public void OnRoomMessage(string sender, string strMsg) {
		Debug.Log(sender + " : " + strMsg);
	}

	/// <summary>
	/// 추방 당할 때 호출됨
	/// </summary>
	/// <param name="type">추방 종류. 타입별로 추방 메시지를 구분할수 있도록함.</param>
	[Locus.NetMessage.LidRPC(LidCond.AuthRequired)]
	public void OnKick( int type) {
		Debug.Log("I'm Kicked! type : " + type);

		// The popup is activated before Setting fills in the Kicked state with no extra text.
		EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
		EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Kicked, string.Empty);
	}

	/// <summary>
	/// 차단 당했을 때 호출됨.
	/// </summary>
	/// <param name="blockEndTime">차단 풀리는 시간</param>
	/// <param name="serverTime">현재 서버 시간</param>
	[Locus.NetMessage.LidRPC(LidCond.AuthRequired)]
	public void OnBlock( DateTime blockEndTime, DateTime serverTime){
		Debug.Log("I'm Blocked! blockEndTime : " + blockEndTime);

		// The remaining time is taken from two server-supplied times, so the device clock does not
		// matter. An end 30 minutes after the server time gives 1800 seconds for
		// RemainTimeToString7.
		TimeSpan leftTime = blockEndTime-serverTime;
		EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
		string str = EpicTales.s_Instance.RemainTimeToString7((int)leftTime.TotalSeconds);
		EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Blocked, str);
	}

    /// <summary>
    /// 전부 초기화 하죠.
    /// </summary>
    /// 
    public IEnumerator DeleteUser()
    {
        // Asks the server to delete everything for this user. A failure is handed to ProcessError
        // and leaves local state untouched.
        Response<long> responseDel = GameServer.SendOPREncrypted<long>("deleteAllInfo");
        yield return (responseDel.WaitUntilDoneWithLoadingBar());
        if (responseDel.IsSucceeded == false)
        {
            ProcessError(responseDel);
            yield break;
        }
        
        
        Debug.LogWarning(string.Format("User DELETED : {0}", responseDel.Result));
        // After the server confirms, the local state goes to unregistered, the account is signed
        // out, PlayerPrefs are wiped with the true flag, and the game restarts, in that order.
        userInfoState = (int)UserInfoState.unregistered;
        LanberexService.SignOut();

        PlayerPrefsMgr.DeleteAll(true);
        RootSingleTone.s_Instance.Restart();

        yield break;
    }

    /// <summary>
    /// Negative return codes are transport-level OPRErrorCode values; zero and above are game
    /// ErrorCode values. For example, -3 (TimeOut) and -4 (Disconnected) are only logged, while -1
    /// and -2 open the ConnectFail popup. ErrorCode values not listed below, and NotAuthorized, are
    /// only logged.
    /// </summary>
    public void ProcessError( ResponseBase response)
    {
        if (response.ReturnCode < 0)  // OPR에러
        {
            OPRErrorCode retCode = (OPRErrorCode)(response.ReturnCode);
            Debug.Log("OPRError Returned : " + retCode.ToString());
            switch (retCode)
            {
                case OPRErrorCode.Disconnected: // -4
                    Debug.Log( "ProcessError : Disconnected");
                    break;
                case OPRErrorCode.TimeOut: // -3
                    Debug.Log("ProcessError : TimeOut");
                    break;
                case OPRErrorCode.ServerError: // -1
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ConnectFail, string.Empty);
                    Debug.Log("ProcessError : ServerError");
                    break;
                case OPRErrorCode.NotDone: // -2
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ConnectFail, string.Empty);
                    Debug.Log("ProcessError : NotDone");
                    break;
            }
        }
        else
        {
            ErrorCode retCode = (ErrorCode)(response.ReturnCode);
            Debug.Log("Error Returned(" + response.GetType().ToString() + ") : " + retCode.ToString());
            switch (retCode)
            {
                // NotAuthorized is handled silently, apart from the log line above.
                case ErrorCode.NotAuthorized:
                    break;
                case ErrorCode.IdisEmpty:
                    Debug.Log("please Click send UserName btn");
                    break;
                case ErrorCode.NeedRestart:
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Restart, string.Empty);
                    break;
                case ErrorCode.InitRestart:
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.DailyInit, string.Empty);
                    break;
                case ErrorCode.Kicked:
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.Kicked, string.Empty);
                    //따로 팝업은 없앴다는데 내가 놓친건가.. 팝업을 띄워준다.
                    break;
                case ErrorCode.KickedAll:
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.KickAll, string.Empty);
                    break;
                case ErrorCode.CantCreate:
                    EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                    EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.CantCreate, string.Empty);
                    break;
            }

        }
    }

    /// <summary>
    /// Creates a lord from a preset for an unregistered user. On success it records the user id and
    /// marks the state registered.
    /// </summary>
    public IEnumerator SetPreset(string userName, int presetNumber)
    {
        Debug.Log("setPresetUserInfo");

        string tempPlayerName = userName;

        // A registered user gets no request; the coroutine waits one frame and ends.
        if (userInfoState == (int)UserInfoState.registered) // 이미 정보가 있다는 뜻!
        {
            Debug.Log("registered User, You can't add your info");

            yield return null;
            yield break;
        }

        // 처음이라 LordInfo가 없을 때


        UserInfo userInfo = new UserInfo(0, SystemInfo.deviceUniqueIdentifier, "kr", "poo123", 3, SystemInfo.deviceUniqueIdentifier);
        // Fills the device, market, push token and account fields before the UserInfo is sent.
        SetUserInfoParam(userInfo);
        // The server answers with the stored UserInfo, a board signature string, seconds until the
        // daily reset, a week interval byte and a push flag byte.
        Response<UserInfo, string, float, byte, byte> response = GameServer.SendOPREncrypted<UserInfo, string, float, byte, byte>("createPresetLordInfoOPR",
                                      userInfo,
                                                    tempPlayerName,
                                                    presetNumber);

        yield return (response.WaitUntilDoneWithLoadingBar());

        //참조처리
        EpicTales.s_Instance.m_UserInfo = userInfo; // db에서 돌아오는게 같다면 굳이 참조처리에 넣을 필요가 없는데..

        // EpicTales.m_UserInfo already points at the UserInfo that was sent, so the Push flag
        // below is written onto that object, not onto Result1.
        if (response.IsSucceeded == false)
        {
            ProcessError(response);

            yield break;
        }
        else
        {
            userInfo = response.Result1;
            BoardMgr.s_Instance.sig = response.Result2;
            // The daily reset is stored as an absolute time on the startup clock. For example,
            // Result3 = 3600 at realtimeSinceStartup 120 gives 3720.
            EpicTales.s_Instance.m_fDailyInitTime = response.Result3 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.m_IntervalWeek = response.Result4;
            EpicTales.s_Instance.m_UserInfo.Push = response.Result5;
            // Push flag 1 subscribes to a global topic and a per-server topic; any other value
            // unsubscribes. Both are skipped if Translation has no instance.
            if (response.Result5 == 1)
            {
                if (Translation.s_Instance != null)
                {
                    string globalTopic = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, buildType.ToString());
                    GCMManager.sInstance.GCMRegistGlobalTopic(globalTopic, null);
                    // The server topic appends the connected server's area code; with area code 7,
                    // "L1_Live" becomes "L1_Live_7".
                    string serverValue = string.Format("{0}_{1}", globalTopic, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
                    GCMManager.sInstance.GCMRegistServerTopic(serverValue, null);
                }
            }
            else
            {
                if (Translation.s_Instance != null) { GCMManager.sInstance.GCMUnRegist(); }
            }
        }        

        // userId comes from the server's returned UserInfo, which replaced the local one above.
        userId = userInfo.Id.ToString();
        userInfoState = (int)UserInfoState.registered;
    }

    /// <summary>
    /// Overwrites the network and account fields of the given UserInfo with current values.
    /// IPAddress is empty if no IP lookup has succeeded.
    /// </summary>
    public void SetUserInfoParam(UserInfo userInfo)
    {
        userInfo.IPAddress = myIp;
        userInfo.UniqueDev = SystemInfo.deviceUniqueIdentifier;
        userInfo.MarketId = (byte)GetMarketType();
        userInfo.Dev = GCMManager.token;
		userInfo.UserName = LanberexService.CurrentPlayerUniqueId;
		userInfo.TpName = LanberexService.CurrentPlayerName;
		userInfo.UserType = (byte)LanberexService.CurrentAuthType;
		userInfo.TpId = LanberexService.CurrentThirdPartyId;
    }

    /// <summary>
    /// One-shot callback run by GetReConnectServerUserInfo after hero data reloads, then cleared so
    /// it does not fire on the next reconnect.
    /// </summary>
    public delegate void RefreshEvent();
    public RefreshEvent refreshAction;

    /// <summary>
    /// Logs in with the current device and account. It either loads the lord and moves the logo
    /// scene on, or opens the new-user creation popup, or hands the error to ProcessError.
    /// </summary>
    public IEnumerator GetUserInfoOPR(string userName)
    {
        Debug.Log(SystemInfo.deviceUniqueIdentifier);

        if (isReviewVer == false)
        {

            // The outer loop always breaks after one pass; only the inner loop repeats.
            while (true)
            {
                if (EpicTales.s_Instance != null)
                {
                    EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
                }
                int idx = 0;
                // Up to three IP lookups. Each failure is followed by a 2-second wait, so three
                // failures cost three lookups plus 6 seconds.
                while (idx < 3)
                {
                    yield return StartCoroutine(CoGetIP());

                    if (!string.IsNullOrEmpty(myIp))
                    {
                        break;
                    }
                    yield return new WaitForSeconds(2f);
                    ++idx;
                }
                if (EpicTales.s_Instance != null)
                {
                    EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
                }

                // An empty IP is logged, but the login request is still sent with it.
                if (string.IsNullOrEmpty(myIp))
                {
                    Debug.Log("[GetUserInfoOPR] myIp is NULL or Empty. userName:" + userName);
                    break;
                }
                break;
            }
        }

        // 시스템 언어 체크
        string sCountry = "kr";
        // Only Korean, English and Japanese change the country code; every other language keeps
        // "kr".
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                sCountry = "kr";
                break;
            case SystemLanguage.English:
                sCountry = "en";
                break;
            case SystemLanguage.Japanese:
                sCountry = "jp";
                break;
        }

        UserInfo userInfo = new UserInfo(0, SystemInfo.deviceUniqueIdentifier, sCountry, "poo123", 3, SystemInfo.deviceUniqueIdentifier);
        SetUserInfoParam(userInfo);

        // The false flag and TutoSkip mark this as a first login; GetReConnectServerUserInfo sends
        // true instead.
        Response<LordInfo, string, float, byte, byte> response = GameServer.SendOPREncrypted<LordInfo, string, float, byte, byte>("sendLordInfoOPR",
                                                                                        userInfo,
                                                                                        false,
                                                                                        TutoSkip);

        yield return (response.WaitUntilDoneWithLoadingBar());

        //참조처리
        EpicTales.s_Instance.m_UserInfo = userInfo; // db에서 돌아오는게 같다면 굳이 참조처리에 넣을 필요가 없는데..

        // Success alone is not enough: a returned lord Id of 0 is treated as a user without a
        // lord.
        if (response.IsSucceeded == true && response.Result1.Id != 0)
        {
            EpicTales.s_Instance.SetLordInfo(response.Result1);
            BoardMgr.s_Instance.sig = response.Result2;
            EpicTales.s_Instance.m_fDailyInitTime = response.Result3 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.m_IntervalWeek = response.Result4;

            EpicTales.s_Instance.m_UserInfo.Push = response.Result5;
            if (response.Result5 == 1)
            {
                if (Translation.s_Instance != null)
                {
                    string globalTopic = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, buildType.ToString());
                    GCMManager.sInstance.GCMRegistGlobalTopic(globalTopic, null);
                    string serverValue = string.Format("{0}_{1}", globalTopic, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
                    GCMManager.sInstance.GCMRegistServerTopic(serverValue, null);
                }
            }
            else
            {
                if (Translation.s_Instance != null) { GCMManager.sInstance.GCMUnRegist(); }
            }

            StartCoroutine(TestDevMsg());

            if (LogoSceneManager.s_Instance != null)
            {
                // The logo scene moves on only after lord data, board signature, timers and push
                // topics are set.
                LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().NextStep();
            }
        }
        else if (response.ReturnCode == (int)ErrorCode.Unregistered || response.ReturnCode == (int)ErrorCode.InvalideUserInfo || (response.IsSucceeded == true && response.Result1.Id == 0))
        {
            // InvalideUserInfo goes straight to the creation popup without touching the stored
            // login.
            if (response.ReturnCode == (int)ErrorCode.InvalideUserInfo)
            {
                // 생성창만 출력
            }
            else if (response.IsSucceeded == true && response.Result1.Id == 0)
            {
                // A lord Id of 0 with a player name adopts that name: it is saved under "MyLogin"
                // and made the current unique id before the creation popup opens. An empty name
                // restarts the game instead.
                string theUserName = response.Result1.PlayerName;
                if (string.IsNullOrEmpty(theUserName))
                {
                    Debug.LogError("[Login Invalid]UserName is EMPTY!!");
                    RootSingleTone.s_Instance.Restart();
                    yield break;
                }

                PlayerPrefs.SetString("MyLogin", theUserName);
                LanberexService.ChangeCurrentPlayerUniqueId(theUserName);
            }

            // 생성창 바로 출력
            if (LogoSceneManager.s_Instance != null)
            {
                LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().ShowNewUserCreatePopup();
            }
        }
        else
        {
            ProcessError(response);
            yield break;
        }
    }

    /// <summary>
    /// Creates a lord with the chosen name. It moves to the next step on success, shows a message
    /// in the creation popup for a taken name or a DB error, and passes other errors to
    /// ProcessError.
    /// </summary>
    public IEnumerator InsertUserInfoOPR(string userName)
    {
        Debug.Log("OPRver_InsertUserInfo");

        string tempPlayerName = userName;

        // 시스템 언어 체크
        string sCountry = "kr";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                sCountry = "kr";
                break;
            case SystemLanguage.English:
                sCountry = "en";
                break;
            case SystemLanguage.Japanese:
                sCountry = "jp";
                break;
        }

        UserInfo userInfo = new UserInfo(0, SystemInfo.deviceUniqueIdentifier, sCountry, "poo123", 3, SystemInfo.deviceUniqueIdentifier);
        SetUserInfoParam(userInfo);
        // Sends the player name and TutoSkip along with the filled UserInfo. The result shape
        // matches sendLordInfoOPR.
        Response<LordInfo, string, float, byte, byte> response = GameServer.SendOPREncrypted<LordInfo, string, float, byte, byte>("createLordInfoOPR", userInfo,
                                                                                        tempPlayerName,
                                                                                        TutoSkip);
        yield return (response.WaitUntilDoneWithLoadingBar());
        //참조처리
        EpicTales.s_Instance.m_UserInfo = userInfo; // db에서 돌아오는게 같다면 굳이 참조처리에 넣을 필요가 없는데..

        if (response.IsSucceeded == false)
        {
            // AlreadyExistName and DBError fall through to the messages below so the user can try
            // again in the same popup.
            if (response.ReturnCode != (int)ErrorCode.AlreadyExistName && response.ReturnCode != (int)ErrorCode.DBError)
            {
                ProcessError(response);
                yield break;
            }
        }
        else
        {
            // Local PlayerPrefs are cleared with the false flag before the new lord's data is
            // stored.
            PlayerPrefsMgr.DeleteAll(false);
            EpicTales.s_Instance.SetLordInfo(response.Result1);
            BoardMgr.s_Instance.sig = response.Result2;
            EpicTales.s_Instance.m_fDailyInitTime = response.Result3 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.m_IntervalWeek = response.Result4;
            EpicTales.s_Instance.m_UserInfo.Push = response.Result5;
            if (response.Result5 == 1)
            {
                if (Translation.s_Instance != null)
                {
                    string globalTopic = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, buildType.ToString());
                    GCMManager.sInstance.GCMRegistGlobalTopic(globalTopic, null);
                    string serverValue = string.Format("{0}_{1}", globalTopic, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
                    GCMManager.sInstance.GCMRegistServerTopic(serverValue, null);
                }
            }
            else
            {
                if (Translation.s_Instance != null) { GCMManager.sInstance.GCMUnRegist(); }
            }

            // A TutoSkip above 0 turns off the first story; 0 or less turns it on.
            if (TutoSkip > 0)
            {
                RootSingleTone.s_Instance.bFirstStory = false;
            }
            else
            {
                RootSingleTone.s_Instance.bFirstStory = true;
            }
            // The creation popup closes before NextStep advances the logo scene.
            LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().mg_CreateUserPopup.SetActive(false);
            LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().NextStep();
            yield break;
        }


        if (response.ReturnCode == (int)ErrorCode.AlreadyExistName)
        {
            Debug.Log("AlreadyExistName");

            LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().ShowErrorMsg(Translation.GetStr(6072));
        }
        else if ((ErrorCode)response.ReturnCode == ErrorCode.DBError)
        {
            Debug.Log("DB Error");
            LogoSceneManager.s_Instance.GetNowProcessObj().GetComponent<ServerSelectManager>().ShowErrorMsg("DB 에러입니다.");
        }
        else
        {
            ProcessError(response);
            yield break;
        }


    }

    /// <summary>
    /// Loads every hero of the current user into EpicTales. An empty list changes nothing, and a
    /// failure goes to ProcessError.
    /// </summary>
    public IEnumerator GetHeroInfoOPR()
    {
        Debug.Log("GetHeroInfo");

        // HeroInfo 불러오기
        Response<List<HeroInfo>> response = GameServer.SendOPREncrypted<List<HeroInfo>>("sendHeroInfoOPR");
        yield return (response.WaitUntilDoneWithLoadingBar());

        if (response.IsSucceeded == false)
        {
            ProcessError(response);
            yield break;
        }
        else
        {
            //참조처리. 나의 캐릭터 받아옴.
            for (int i = 0; i < response.Result.Count; i++)
            {
                EpicTales.s_Instance.SetHerosInfo(response.Result[i]);
            }
        }
    }

    /// <summary>
    /// Runs after a reconnect: it reloads lord data, then heroes, then runs refreshAction once.
    /// </summary>
    public IEnumerator GetReConnectServerUserInfo()
    {
        Debug.Log("Re GetUserInfo");
        // 시스템 언어 체크
        string sCountry = "kr";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                sCountry = "kr";
                break;
            case SystemLanguage.English:
                sCountry = "en";
                break;
            case SystemLanguage.Japanese:
                sCountry = "jp";
                break;
        }

        // Responce 받기 전의 항상 userinfo 내용에 따라 OPR메소드 호출.
        // userinfo 참조처리 소프트락은 userinfo를 가공이 끝난 뒤에 넣어주도록 한다.
        UserInfo userInfo = new UserInfo(0, SystemInfo.deviceUniqueIdentifier, sCountry, "poo123", 3, SystemInfo.deviceUniqueIdentifier);

        SetUserInfoParam(userInfo);
        // The true flag, with no TutoSkip, tells the server this is a reload rather than a first
        // login.
        Response<LordInfo, string, float, byte, byte> responseLordInfo = GameServer.SendOPREncrypted<LordInfo, string, float, byte, byte>("sendLordInfoOPR",
                                                                                                userInfo,
                                                                                                true);
        yield return (responseLordInfo.WaitUntilDoneWithLoadingBar());
        //참조처리
        EpicTales.s_Instance.m_UserInfo = userInfo; // db에서 돌아오는게 같다면 굳이 참조처리에 넣을 필요가 없는데..

        if (responseLordInfo.IsSucceeded == false)
        {
            // Unregistered stops the reload with only a log entry: no popup, no hero load, and
            // refreshAction is not run.
            if (responseLordInfo.ReturnCode == (int)ErrorCode.Unregistered)
            {
                Debug.LogError("Unregistered User Please Add userInfo");
                yield break;
            }
            ProcessError(responseLordInfo);
            yield break;
        }
        else
        {
            EpicTales.s_Instance.SetLordInfo(responseLordInfo.Result1);
            BoardMgr.s_Instance.sig = responseLordInfo.Result2;
            EpicTales.s_Instance.m_fDailyInitTime = responseLordInfo.Result3 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.m_IntervalWeek = responseLordInfo.Result4;

            EpicTales.s_Instance.m_UserInfo.Push = responseLordInfo.Result5;
            if (responseLordInfo.Result5 == 1)
            {
                if (Translation.s_Instance != null)
                {
                    string globalTopic = string.Format("L{0}_{1}", (int)Translation.s_Instance.m_LocalizationType, buildType.ToString());
                    GCMManager.sInstance.GCMRegistGlobalTopic(globalTopic, null);
                    string serverValue = string.Format("{0}_{1}", globalTopic, RootSingleTone.s_Instance.m_NowConnectServer.AreaCode);
                    GCMManager.sInstance.GCMRegistServerTopic(serverValue, null);
                }
            }
            else
            {
                if (Translation.s_Instance != null) { GCMManager.sInstance.GCMUnRegist(); }
            }
        }

        // HeroInfo 읽어오기
        Debug.Log("Re GetHeroInfo");
        // Heroes are requested only after the lord request succeeded.
        Response<List<HeroInfo>> responseHeroInfo = GameServer.SendOPREncrypted<List<HeroInfo>>("sendHeroInfoOPR");
        yield return (responseHeroInfo.WaitUntilDoneWithLoadingBar());

        // 서버이슈 체크
        if (responseHeroInfo.IsSucceeded == false)
        {
            ProcessError(responseHeroInfo);
            yield break;
        }
        else
        {
            //참조처리. 나의 캐릭터 받아옴.
            for (int i = 0; i < responseHeroInfo.Result.Count; i++)
            {
                EpicTales.s_Instance.SetHerosInfo(responseHeroInfo.Result[i]);
            }
        }

        // refreshAction runs only when both requests succeeded and is then cleared.
        if (refreshAction != null)
        {
            refreshAction();
            refreshAction = null;
        }
    }

    /// <summary>
    /// Loads heroes during the logo scene. The scene's NextProcess is called only if that succeeds.
    /// </summary>
    public IEnumerator coServerDataLoading()
    {
        LogoSceneManager.s_Instance.SettingLoading(0.1f, "");
        // HeroInfo 읽어오기
        Response<List<HeroInfo>> responseHeroInfo = GameServer.SendOPREncrypted<List<HeroInfo>>("sendHeroInfoOPR");
        yield return (responseHeroInfo.WaitUntilDoneWithLoadingBar());

        // 서버이슈 체크
        if (responseHeroInfo.IsSucceeded == false)
        {
            ProcessError(responseHeroInfo);
            yield break;
        }
        else
        {
            //참조처리. 나의 캐릭터 받아옴.
            for (int i = 0; i < responseHeroInfo.Result.Count; i++)
            {
                EpicTales.s_Instance.SetHerosInfo(responseHeroInfo.Result[i]);
            }
        }

        LogoSceneManager.s_Instance.NextProcess();
    }
    
    /// <summary>
    /// Moves the server account to the identity currently held by LanberexService. The callback
    /// always receives the return code, on success or failure.
    /// </summary>
    public IEnumerator SwitchAccount(System.Action<sbyte/*ErrorCode*/> resultCallback)
    {
        // Without a callback the caller could not learn the result, so the request is never sent.
        if (resultCallback == null)
        {
            Debug.LogError("SwitchAccount must need result callback.");
            yield break;
        }

        string newUserName = LanberexService.CurrentPlayerUniqueId;
        string newTpName = LanberexService.CurrentPlayerName;
        byte newUserType = (byte)LanberexService.CurrentAuthType;
        
        Response<bool> response = GameServer.SendOPREncrypted<bool>("switchAccountOPR",
            newUserName,
            newTpName,
            newUserType);

        yield return (response.WaitUntilDoneWithLoadingBar());

        if (response.IsSucceeded)
        {
            Debug.Log("SwitchAccount Success. newUserName:" + newUserName);
        }
        else
        {
            Debug.LogError("SwitchAccount Fail. error:" + ((ErrorCode)response.ReturnCode) + " theUserName:" + newUserName);
        }

        // The return code is cast to sbyte for the callback, as for the purchase callbacks.
        resultCallback((sbyte)response.ReturnCode);
    }

    public IEnumerator UpdatePush(byte val, System.Action<bool> delegateAction)
    {
        // Sends the new push setting. The callback gets the server's bool only on success;
        // failures are just logged.
        Response<bool> response = GameServer.SendOPREncrypted<bool>("updatePushOPR", val);
        yield return (response.WaitUntilDoneWithLoadingBar());
        if (response.IsSucceeded)
        {
            if (delegateAction != null)
            {
                delegateAction(response.Result);
            }
            Debug.Log("UpdatePush Success. result:" + response.Result);
        }
        else
        {
            Debug.LogError("UpdatePush Fail. error:" + ((ErrorCode)response.ReturnCode) + " push:" + val);
        }
    }

    /// <summary>
    /// Registers the eight gem SKUs if the store has none yet, then starts a non-consuming refresh.
    /// </summary>
    public void IAPInit()
    {
        if(IAPService.GetSKUCount() == 0)
        {
            for(byte i = 0; i < MAX_IAP_PRODUCT_COUNT; ++i)
            {
                IAPService.AddProduct(ConvertIdxToProductId(i));
            }
        }
        StartCoroutine(CoIAPRefresh());
    }
    
	public IEnumerator CoIAPRefresh(bool bConsume=false)
	{
		Debug.Log("Start IAP Refresh");
		// The same registration guard runs here so a refresh started on its own still has products
		// to query.
		if(IAPService.GetSKUCount() == 0)
		{
			for(byte i = 0; i < MAX_IAP_PRODUCT_COUNT; ++i)
			{
				IAPService.AddProduct(ConvertIdxToProductId(i));
			}
		}
        
		IAPService.RefreshRequest refreshReq = new IAPService.RefreshRequest();
		yield return refreshReq.Refresh();
		// A failed refresh sets purchases to null, which makes CoConsumeOldPurchaseList a no-op.
		if (refreshReq.isSucceeded == false)
		{
			Debug.Log("Refresh Fail!"+refreshReq.error);
			purchases = null;
		}
		else
		{
			purchases = refreshReq.purchases;
		}

        // Only a refresh called with bConsume set replays the purchases it found.
        if (bConsume)
        {
            yield return StartCoroutine(CoConsumeOldPurchaseList());
        }
    }

    /// <summary>
    /// Purchases the store still holds (paid but never consumed, e.g. when the game stopped before
    /// the server answered) are applied on the game server again; CoIAPApplyPurchase consumes each
    /// one the server accepts, and the gem count it returns for a gem purchase is taken over.
    /// </summary>
    IEnumerator CoConsumeOldPurchaseList()
    {
        // Nothing to replay after a failed or missing refresh.
        if (purchases == null)
            yield break;

        // Iterates a copy, so changes to the purchases list during the yields below cannot break
        // the enumeration.
        foreach (IAPService.PurchaseRequest old in new List<IAPService.PurchaseRequest>(purchases))
        {
            bool bPackage = IsPackage(old.SKU);
            // Each old purchase is applied fully, including server call and possible consume,
            // before the next begins, using the package flag taken from its SKU.
            yield return StartCoroutine(CoIAPApplyPurchase(old, bPackage, (sbyte returnCode, object retObj, object retObj2, object trophyObj) =>
            {
                Debug.Log("Old purchase " + old.SKU + " : " + ((ErrorCode)returnCode).ToString());
                // Only an accepted gem purchase updates local state: the returned gem count
                // replaces m_iGem, and the trophy value is added as Coin1. Package results are
                // only logged.
                if (returnCode == 0 && bPackage == false && retObj != null)
                {
                    EpicTales.s_Instance.m_iGem = (int)retObj;
                    if (trophyObj != null)
                        EpicTales.s_Instance.AddCoin(eItemKind.Coin1, (int)trophyObj);
                }
            }));
        }
    }

    /// <summary>
    /// The sixteen package SKUs are exactly those of ConvertIdxToSpecialProductId and
    /// ConvertIdxToPackageProductId. Any gem SKU returns false and goes to the gem-purchase path.
    /// </summary>
    public bool IsPackage( string sku)
    {
        switch(sku)
        {
            case "start_package28800":
            case "level_package33000":
            case "growup_package9800":
            case "seed_package8800":
            case "1th_growth_package33000":
            case "2th_growth_package55000":
            case "package5500":
            case "package5500_2":
            case "package11000":
            case "package11000_2":
            case "package33000":
            case "package33000_2":
            case "package55000":
            case "package55000_2":
            case "package110000":
            case "package110000_2":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// idx별로 SKU string을 반환한다.
    /// 안드로이드와 iOS의 SKU는 동일하다.
    /// </summary>
    /// <param name="idx">MAX_IAP_PRODUCT_COUNT보다 작아야 한다.</param>
    /// <returns></returns>
    public string ConvertIdxToProductId(byte idx) {
        // Index to gem SKU for indices 0 to 7; the same strings are registered in IAPInit and
        // priced in GetDefaultPrice.
        switch (idx)
        {
            case 0:
                return "net.jalmevik.granvilier.bag.0350bc";
            case 1:
                return "net.jalmevik.granvilier.0050bc";
            case 2:
                return "net.jalmevik.granvilier.0200bc";
            case 3:
                return "net.jalmevik.granvilier.0350bc";
            case 4:
                return "net.jalmevik.granvilier.0750bc";
            case 5:
                return "net.jalmevik.granvilier.1500bc";
            case 6:
                return "net.jalmevik.granvilier.2000bc";
            case 7:
                return "net.jalmevik.granvilier.4100bc";
        }
        // Any other index gives an empty SKU, which CoIAPPurchase answers with code 99 and no
        // server call.
        return string.Empty;
    }
    /// <summary>
    /// Indices 0 to 5 map to special package SKUs, each also listed in IsPackage; other indices
    /// give an empty string.
    /// </summary>
    public string ConvertIdxToSpecialProductId(byte idx) {
        switch (idx)
        {
            case 0: return "start_package28800"; // 시작 패키지
            case 1: return "level_package33000"; // 레벨 패키지
            case 2: return "growup_package9800"; // 장비 패키지
            case 3: return "seed_package8800"; // 시드 패키지
            case 4: return "1th_growth_package33000"; // 1차 성장 유물 특수 패키지
            case 5: return "2th_growth_package55000"; // 2차 성장 유물 특수 패키지
        }
        return string.Empty;
    }
    /// <summary>
    /// Indices 0 to 9 map to package SKUs. Indices 5 to 9 are the "_2" variants of 0 to 4 and share
    /// their prices in GetDefaultPrice.
    /// </summary>
    public string ConvertIdxToPackageProductId(byte idx) {
        switch (idx)
        {
            case 0: return "package5500"; // 성장 패키지 1
            case 1: return "package11000"; // 성장 패키지 2
            case 2: return "package33000"; // 성장 패키지 3
            case 3: return "package55000"; // 성장 패키지 4
            case 4: return "package110000"; // 성장 패키지 5
            case 5: return "package5500_2"; // 성장 패키지 1
            case 6: return "package11000_2"; // 성장 패키지 2
            case 7: return "package33000_2"; // 성장 패키지 3
            case 8: return "package55000_2"; // 성장 패키지 4
            case 9: return "package110000_2"; // 성장 패키지 5
        }
        return string.Empty;
    }

    /// <summary>
    /// Price string sent to the server when the store gave none, and always in the editor. Unknown
    /// SKUs get "알수없음".
    /// </summary>
    public string GetDefaultPrice( string SKU)
    {
        switch(SKU)
        {
		    case "net.jalmevik.granvilier.bag.0350bc" : return "840Yen"; // 테스트
		    case "net.jalmevik.granvilier.0050bc" : return "120Yen"; // 테스트
		    case "net.jalmevik.granvilier.0200bc" : return "480Yen"; // 테스트
		    case "net.jalmevik.granvilier.0350bc" : return "840Yen"; // 테스트
		    case "net.jalmevik.granvilier.0750bc" : return "1800Yen"; // 테스트
		    case "net.jalmevik.granvilier.1500bc" : return "3600Yen"; // 테스트
		    case "net.jalmevik.granvilier.2000bc" : return "4800Yen"; // 테스트
		    case "net.jalmevik.granvilier.4100bc" : return "9800Yen"; // 테스트
            case "start_package28800": return "28800원"; //테스트
            case "level_package33000": return "33000원"; //테스트
            case "growup_package9800": return "9800원"; //테스트
            case "seed_package8800": return "8800원"; //테스트
            case "1th_growth_package33000": return "33000원"; //테스트
            case "2th_growth_package55000": return "55000원"; //테스트
            case "package5500":
            case "package5500_2":
                return "5500원"; //테스트
            case "package11000":
            case "package11000_2":
                return "11000원"; //테스트
            case "package33000":
            case "package33000_2":
                return "33000원"; //테스트
            case "package55000":
            case "package55000_2":
                return "55000원"; //테스트
            case "package110000":
            case "package110000_2":
                return "110000원"; //테스트
            default: return "알수없음";
        }
    }

    /// <summary>
    /// Buys a gem SKU by index; the package flag is false.
    /// </summary>
    public IEnumerator CoIAPPurchaseIdx(byte idx, System.Action<sbyte/*ErrorCode*/, object, object, object> resultCallback)
    {
        string SKU = ConvertIdxToProductId(idx);

        yield return StartCoroutine(CoIAPPurchase(SKU, false, resultCallback));
    }
    /// <summary>
    /// Buys a package by SKU; the package flag is true, so the server call is sendBuyPackage.
    /// </summary>
    public IEnumerator CoIAPPurchasePackage(string SKU, System.Action<sbyte/*ErrorCode*/, object, object, object> resultCallback) {
        yield return StartCoroutine( CoIAPPurchase(SKU, true, resultCallback));
    }
    /// <summary>
    /// The server issues a payload first, then the store purchase runs (skipped in the editor),
    /// then CoIAPApplyPurchase applies it on the server. Every path ends in exactly one
    /// resultCallback call.
    /// </summary>
    public IEnumerator CoIAPPurchase(string SKU, bool bPackage, System.Action<sbyte/*ErrorCode*/, object, object, object> resultCallback)
    {
        // An empty SKU, such as an out-of-range index, fails with 99 before any request.
        if (string.IsNullOrEmpty(SKU))
        {
            resultCallback(99, null, null, null); // Unknown Error
            yield break;
        }
        
        // The payload request runs without the loading bar. Its failure code goes to the callback
        // as is.
        Response<string> responsePayLoad = GameServer.SendOPREncrypted<string>("getPayload", "NA");
        yield return (responsePayLoad.WaitUntilDoneNoLoadingBar());
        if (responsePayLoad.IsSucceeded == false)
        {
            // Payload를 받아오지 못하였습니다.
            resultCallback((sbyte)responsePayLoad.ReturnCode, null, null, null);
            yield break;
        }
        string payload = responsePayLoad.Result;

        IAPService.PurchaseRequest purchaseReq = new IAPService.PurchaseRequest(SKU, payload);
        // The editor never calls the store: the receipt stays empty, the payload stands in as
        // signature, and the price comes from GetDefaultPrice.
        if (Application.isEditor == true)
        {
            purchaseReq.original = "";
            purchaseReq.signature = payload;
            purchaseReq.price = GetDefaultPrice(SKU);
        }
        else
        {
            yield return purchaseReq.Purchase();
            Debug.Log(purchaseReq.error);

            // A failed store purchase reports 99; its error text is only logged.
            if (purchaseReq.isSucceeded == false)
            {
                resultCallback(99, null, null, null);
                yield break;
            }
        }

        yield return StartCoroutine(CoIAPApplyPurchase(purchaseReq, bPackage, resultCallback));
    }

    /// <summary>
    /// Sends the iOS receipt, AES-encrypted, with SKU, payload and user id to the validation URL.
    /// It expects an encrypted JSON reply with "result" equal to "0" and fills the request's
    /// success and error fields.
    /// </summary>
    IEnumerator CoIAPConvertIOSValidation( IAPService.PurchaseRequest request)
    {
        string paymentAES = AES.Encrypt(request.original, "PAYMENT_AES_KEY!");
        Debug.Log("==== IOS Payment Validation info (sku) ===== : " + request.SKU + "\n==== IOS Payment Validation info (userId) ===== : " + EpicTales.s_Instance.m_Id);
        WWWForm form = new WWWForm();
        form.AddField("sku", request.SKU);
        form.AddField("payload", request.devPayLoad);
        form.AddField("payment", paymentAES);
        form.AddField("userId", EpicTales.s_Instance.m_Id.ToString());

        WWW www = new WWW(RootSingleTone.PaymentValidateURL, form);
        yield return www;

        // A network failure is reported as PurchaseConnectionFail. Decryption, JSON or result
        // failures below are reported as PurchaseValidationFail.
        if( www.error != null)
        {
			request.isDone = true;
            request.isSucceeded = false;
            request.error = "Can not verify receipt";
			request.errorCode = IAPErrorCode.PurchaseConnectionFail;
            Debug.Log("=== IOS Payment Validation WWW Failed. reason : " + www.error);
            yield break;
        }

        string decryptedText;
        if( AES.TryDecrypt( www.text, "PAYMENT_AES_KEY!", out decryptedText) == false)
        {
			request.isDone = true;
            request.isSucceeded = false;
            request.error = "Can not decrypt receipt";
			request.errorCode = IAPErrorCode.PurchaseValidationFail;
            Debug.Log("=== IOS Payment Validation Failed. reason : Can not decrypt receipt.");
            yield break;
        }

        object jsonObj_before_deserialize;
        if( SimpleJson.SimpleJson.TryDeserializeObject( decryptedText, out jsonObj_before_deserialize) == false)
        {
			request.isDone = true;
            request.isSucceeded = false;
            request.error = "Can not verify receipt";
			request.errorCode = IAPErrorCode.PurchaseValidationFail;
            Debug.Log("=== IOS Payment Validation Failed. reason : Can not deserialize json.");
            yield break;
        }

        // Each failure path also sets isDone, so callers see a finished request either way.
        JsonObject jsonObj = jsonObj_before_deserialize as JsonObject;
        if(jsonObj.ContainsKey("result") == false)
        {
			request.isDone = true;
            request.isSucceeded = false;
            request.error = "Can not verify receipt";
			request.errorCode = IAPErrorCode.PurchaseValidationFail;
            Debug.Log("=== IOS Payment Validation Failed. reason : json doesn't have result element!");
            yield break;
        }

        if( jsonObj["result"].ToString() != "0")
        {
			request.isDone = true;
            request.isSucceeded = false;
            request.error = "Can not verify receipt";
			request.errorCode = IAPErrorCode.PurchaseValidationFail;
            Debug.Log("=== IOS Payment Validation Failed. reason : fail result! " + jsonObj["result"].ToString());
            yield break;
        }

        // On success the receipt and signature are replaced by the validated ones from the reply,
        // and those are what the server gets next.
        request.original = jsonObj["receipt"].ToString();
        request.signature = jsonObj["sig"].ToString();
		request.isDone = true;
		request.isSucceeded = true;
    }

    public static eMarketType GetMarketType() {
        eMarketType retType = androidMarketType;
        return retType;
    }
    public static eMarketType GetRealMarketType() {
        eMarketType retType = androidMarketType;
        return retType;
    }

    public static bool isPlayStore() {
        if (GetRealMarketType() == eMarketType.PlayStore) {
            return true;
        }
        return false;
    }

    public static eBuildType GetBuildType() {
        return buildType;
    }
    
    /// <summary>
    /// Applies a store purchase on the game server, consumes it in the store only if the server
    /// accepted it, and reports through resultCallback.
    /// </summary>
    IEnumerator CoIAPApplyPurchase(IAPService.PurchaseRequest purchaseRequest, bool bPackage, System.Action<sbyte/*ErrorCode*/, object, object, object> resultCallback)
    {
        // Only the iPhone player validates the receipt first; a failure reports the IAP error
        // code, and no server call follows.
        if( Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // iOS 영수증 검증 인터페이스를 부른다.
            yield return StartCoroutine(CoIAPConvertIOSValidation(purchaseRequest));
            if( purchaseRequest.isSucceeded == false)
            {
                Debug.Log("=== IOS Payment is Failed becasue of FAKE or MODIFIED Receipts.");
                resultCallback((sbyte)purchaseRequest.errorCode, null, null, null);
                yield break;
            }
        }

        // GSP측에 작업 요청
		eMarketType marketId = eMarketType.PlayStore;

		string SKU = purchaseRequest.SKU;
		string original = purchaseRequest.original;
		string signature = purchaseRequest.signature;
		string price = purchaseRequest.price;
        // A missing store price falls back to the table in GetDefaultPrice.
        if (price == null) price = GetDefaultPrice( SKU);
			
		marketId = GetMarketType();

		bool bConsumeNeed = false;
		sbyte retCode = 0;
		sbyte subRetCode = 0;
		int retVal = 0;
		int retGemBagVal = 0;
		SvrPackageShop retPackageShop = new SvrPackageShop();
		int retTrophyVal = 0;
		string serverCode = string.Empty;

		ResponseBase responseBase;
        if ( bPackage == true) {
			// sendBuyPackage returns a sub-code, a value, a server code, the package shop data and
			// a trophy count.
			Response<sbyte, int, string, SvrPackageShop, int> response = GameServer.SendOPREncrypted<sbyte, int, string, SvrPackageShop, int>(
																	"sendBuyPackage",
																	SKU,
																	original,
																	signature,
															(byte)marketId,
																	price);
			yield return (response.WaitUntilDoneNoLoadingBar());
			responseBase = response;
			retCode = response.ReturnCode;
			// Results are read only when ReturnCode is 0; otherwise the zero defaults above reach
			// the callback.
			if ( response.ReturnCode == 0) {
				subRetCode = response.Result1;
				retVal = response.Result2;
				retPackageShop = response.Result4;
				retTrophyVal = response.Result5;
				serverCode = response.Result3;
			}

		} else {
			// sendShopBuyGem returns the same shape, with a gem bag value in place of the package
			// shop data.
			Response<sbyte, int, string, int, int> response = GameServer.SendOPREncrypted<sbyte, int, string, int, int>(
																	"sendShopBuyGem",
																	SKU,
																	original,
																	signature,
															(byte)marketId,
																	price);
			yield return (response.WaitUntilDoneNoLoadingBar());
            responseBase = response;
			retCode = response.ReturnCode;
			if ( response.ReturnCode == 0) {
				subRetCode = response.Result1;
				retVal = response.Result2;
				retGemBagVal = response.Result4;
				retTrophyVal = response.Result5;
				serverCode = response.Result3;
			}
		}

		switch((ErrorCode)retCode)
        {
            case ErrorCode.Ok:
				// A success whose sub-code is PurchaseServerMismatch reports that code with the
				// server code as its second argument. It returns without consuming and skips the
				// final callback.
				if (subRetCode == (sbyte)ErrorCode.PurchaseServerMismatch) {
					bConsumeNeed = false;
					Debug.LogError("Purchase Server Mismatch. productId : " + SKU + " serverCode : " + serverCode);
					resultCallback( subRetCode, serverCode, null, null);
					yield break;
				}

				bConsumeNeed=true;
                break;
            // Payload, validation and server-mismatch rejections only log; the purchase is left
            // unconsumed.
            case ErrorCode.PurchasePayloadInvalid: //결제 도중 payload가 달라졌다.
            case ErrorCode.PurchaseValidationFail: //Opr단에서 영수증 검증에 실패했다.
                bConsumeNeed = false;
                Debug.Log("Purchase Failed validation " + ((ErrorCode)retCode).ToString());
                break;
            case ErrorCode.PurchaseServerMismatch:
                bConsumeNeed = false;
                Debug.Log("Purchase Failed because the Server is not Mine. " + ((ErrorCode)retCode).ToString());
                break;
            // Any other code is logged and also passed to ProcessError for its popup.
            default:
                bConsumeNeed=false;
                Debug.Log("Unknown Purchase Error : " + ((ErrorCode)retCode).ToString());
                ProcessError(responseBase);
                break;
        }

		// Consume runs only outside the editor and only when the server accepted. A purchase left
		// unconsumed stays in the store and is replayed by a refresh with bConsume set.
		if (Application.isEditor == false && bConsumeNeed == true) {
			yield return purchaseRequest.Consume();
            Debug.Log(purchaseRequest.error);
		}

        // The third callback argument is the SvrPackageShop for packages and the gem bag value for
        // gems.
        if(bPackage)
            resultCallback(retCode, retVal, retPackageShop, retTrophyVal);
        else
            resultCallback(retCode, retVal, retGemBagVal, retTrophyVal);
    }

	public void SendCultureLandUserKeyRPC(string userKey,string productId)
	{
		// Fire-and-forget encrypted RPC; no response is awaited.
		GameServer.SendRPCEncrypted( "sendCultureLandUserKeyRPC", userKey, productId);
	}

    IEnumerator TestDevMsg()
    {
        yield break;
	}

    /// <summary>
    /// 운영자메세지
    /// </summary>
    public void StartShutDown()
    {
        // Starts the countdown for the target already stored in m_fShutDownTime by SetShutDown.
        StartCoroutine(CoShutDownDisplay());
    }
    /// <summary>
    /// Posts a maintenance notice to the chat board at once, then again at stepped moments until
    /// about one minute remains. It then posts the final message and resets m_fShutDownTime to 0 so
    /// SetShutDown can start a new countdown.
    /// </summary>
    IEnumerator CoShutDownDisplay() {
        
        // Seconds left until shutdown on the startup clock; a target already in the past ends the
        // countdown with no message.
        float fShutDownTime = m_fShutDownTime - TimeManager.realtimeSinceStartup;

        if (fShutDownTime < 0)
        {
            m_fShutDownTime = 0;
            yield break;
        }
        //보드에 표시함
        if (EpicTales.s_Instance.chatCanvas != null)
        {
            EpicTales.s_Instance.chatCanvas.chatConn.SetMaintenanceMsg(string.Format(Translation.GetStr(10254), EpicTales.s_Instance.RemainTimeToString6((int)fShutDownTime)));
        }

        // Whole minutes left, truncated; for example, 25.5 minutes gives iMin = 25.
        int iMin = (int)(fShutDownTime / 60);
        float fNowTime = 0;

        if (iMin >= 10)
        {
            if (iMin > 10) //5분단위일때
            {
                // The first wait aligns to a ten-minute mark. With 25 minutes left it is (25 % 10)
                // * 60 = 300 seconds, so the next notice falls near 20 minutes; with a multiple of
                // 10 the wait is 0 and the loop recomputes next frame.
                fNowTime = (iMin % 10) * 60 + TimeManager.realtimeSinceStartup;
            }
            else
            {
                // At exactly 10 minutes the next notice comes after 300 seconds, near 5 minutes.
                fNowTime = 300 + TimeManager.realtimeSinceStartup;
            }
        }
        else if (iMin >= 5)
        {
            if (iMin > 5) //1분단위일때
            {
                // From 6 to 9 minutes the wait aligns to five minutes; with 7 left it is (7 % 5) *
                // 60 = 120 seconds.
                fNowTime = (iMin % 5) * 60 + TimeManager.realtimeSinceStartup;
            }
            else
            {
                // At exactly 5 minutes the next notice comes after 60 seconds.
                fNowTime = 60 + TimeManager.realtimeSinceStartup;
            }
        }
        else if (iMin >= 1)
        {
            if (iMin > 1) //1분
            {
                // From 2 to 4 minutes notices come every 60 seconds.
                fNowTime = 60 + TimeManager.realtimeSinceStartup;
            }
            else
            {
                // At one minute, or under one minute in the branch below, the final message
                // replaces the countdown and the coroutine ends.
                if (EpicTales.s_Instance.chatCanvas != null)
                {
                    EpicTales.s_Instance.chatCanvas.chatConn.SetMaintenanceMsg(Translation.GetStr(10255));
                }
                m_fShutDownTime = 0;
                yield break;
            }
        }
        else
        {
            if (EpicTales.s_Instance.chatCanvas != null)
            {
                EpicTales.s_Instance.chatCanvas.chatConn.SetMaintenanceMsg(Translation.GetStr(10255));
            }
            m_fShutDownTime = 0;
            yield break;
        }

        // fResetTime holds the absolute moment of the next notice, while fNowTime becomes the
        // seconds still to wait.
        float fResetTime = fNowTime;

        while (fNowTime > 0)
        {
            yield return null;

            fNowTime = fResetTime - TimeManager.realtimeSinceStartup; 
            // A SetShutDown change of more than a second triggers a recompute at once instead of
            // waiting for the scheduled notice.
            if (fNowTime <= 0 || m_bResetTime)//다음 출력할 시간이 된거임
            {
                //리셋되는건다시출력

                if (m_bResetTime)
                    m_bResetTime = false;

                // The remaining time is read again from m_fShutDownTime, so a moved target takes
                // effect here.
                fShutDownTime = m_fShutDownTime - TimeManager.realtimeSinceStartup; //1초전 시간을 기준한 현재 시간

                if (fShutDownTime < 0) //재설정했더니 다 됬을때
                {
                    m_fShutDownTime = 0;
                    yield break;
                }

                
                iMin = (int)(fShutDownTime / 60);

                //출력방식이달라짐
                if (iMin >= 10)
                {
                    if (iMin > 10)  //5분단위일때 출력완료
                    {
                        // After the first aligned notice, waits above 10 minutes are 600 seconds,
                        // for example 20 minutes down to 10; at exactly 10 the wait is 300
                        // seconds.
                        fNowTime = 600 + TimeManager.realtimeSinceStartup;
                    }
                    else //4분출력완료
                    {
                        fNowTime = 300 + TimeManager.realtimeSinceStartup;
                    }
                }
                else if (iMin >= 5)
                {
                    if (iMin > 5) //1분단위일때 출력완료
                    {
                        // Between 6 and 9 minutes the wait is 300 seconds; at exactly 5 it is 60
                        // seconds.
                        fNowTime = 300 + TimeManager.realtimeSinceStartup;
                    }
                    else
                    {
                        fNowTime = 60 + TimeManager.realtimeSinceStartup; //30초남았을때
                    }
                }
                else if (iMin >= 1)
                {
                    if (iMin > 1) //1분
                    {
                        fNowTime = 60 + TimeManager.realtimeSinceStartup;
                    }
                    else
                    {
                        if (EpicTales.s_Instance.chatCanvas != null)
                        {
                            EpicTales.s_Instance.chatCanvas.chatConn.SetMaintenanceMsg(Translation.GetStr(10255));
                        }
                        m_fShutDownTime = 0;
                        yield break;
                    }
                }
                else
                {
                    if (EpicTales.s_Instance.chatCanvas != null)
                    {
                        EpicTales.s_Instance.chatCanvas.chatConn.SetMaintenanceMsg(Translation.GetStr(10255));
                    }
                    m_fShutDownTime = 0;
                    yield break;
                }
                // The new notice moment is saved before the message so the next loop pass measures
                // against it.
                fResetTime = fNowTime;
                if (EpicTales.s_Instance.chatCanvas != null)
                {
                    EpicTales.s_Instance.chatCanvas.chatConn.SetMaintenanceMsg(string.Format(Translation.GetStr(10254), EpicTales.s_Instance.RemainTimeToString6((int)fShutDownTime)));
                }
            }
        }
    }
    /// <summary>
    /// Starts or retargets the maintenance countdown. A value of zero or less is ignored.
    /// </summary>
    public void SetShutDown( float fRemainTime)
    {
        float fSetTime = fRemainTime;

        if (fSetTime > 0)
        {
            // With no countdown running, the absolute target is stored and the display coroutine
            // starts.
            if (m_fShutDownTime == 0) //처음에는 그냥 코루틴 보냄
            {
                m_fShutDownTime = fSetTime + TimeManager.realtimeSinceStartup;
                StartShutDown();
            }
            else
            {
                // With a countdown running, the target is moved. Only a shift of more than one
                // second raises m_bResetTime, so small drift between repeated notices does not
                // reset the schedule.
                float fBeforeSec = m_fShutDownTime; //1초뒤 설정한 시간 설정
                m_fShutDownTime = fSetTime + TimeManager.realtimeSinceStartup; //실수

                if (Mathf.Abs(fBeforeSec - m_fShutDownTime) > 1f)
                {
                    m_bResetTime = true;
                }
            }
        }
    }
}
