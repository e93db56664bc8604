/*
 * Keeps one persistent root object that sets up translation and language, downloads and sorts the
 * server list, checks maintenance before connecting, and tears the game down for a restart. Awake
 * installs the singleton and the translation table, and Start then picks the language and
 * registers push and service hooks. GetServerList fills m_serverList, setNowServer picks an entry
 * into m_NowConnectServer, and ConnectServer or ReConnectServer read that entry, so setNowServer
 * must run first. Restart resets tutorial statics, destroys the other singletons and this one, and
 * loads LogoScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.UI;
using System.Net.Sockets;
using SimpleJson;

public class RootSingleTone : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first instance to arrive; CoRestart nulls it so the next scene load can
    /// install a fresh one.
    /// </summary>
    public static RootSingleTone s_Instance;
    public List<ProtoServerList> m_serverList = new List<ProtoServerList>();
    /// <summary>
    /// Null until setNowServer runs; coGetMaintenance, ConnectServer and ReConnectServer all
    /// dereference it.
    /// </summary>
    public ProtoServerList m_NowConnectServer;

    /// <summary>
    /// Cleared at the start of each coGetServerList run and set again only after a non-empty list
    /// has been stored.
    /// </summary>
    public bool mb_GetServerListSuccess;

    public List<ProtoADSList> adsList = new List<ProtoADSList>();
    public List<ProtoPackageList> packageList = new List<ProtoPackageList>();
    public static string ReceiveServerList { get; set; }
    public static string ReceiveMaintenance { get; set; }
    public static string ReceiveADSList { get; set; }
    public static string URLWebViewLink { get; set; }
    public static string URLJsonPackageList { get; set; }
    public static string PatchPath { get; set; }
    public static string MoviePath { get; set; }
    public static string PaymentValidateURL { get; set; }

    public static string BoardURL { get; set; }
    public static string EventURL { get; set; }
    public static string HelpURL { get; set; }

    /// <summary>
    /// coGetServerList sets this and then polls it every frame, so the retry waits until other code
    /// clears it.
    /// </summary>
    public bool bConnectTry = false;
    public bool bPatchTry = false;
    public bool bWifiMode = false;

    public bool bFirstStory = false;

    public float fVersionCheckTime;

    public string persistantPath;

    public Translation translationTable;

    private ChatConnObj chatConnObj;

    public List<ProtoServerList> ServerList
    {
        get { return m_serverList; }
    }

    public ChatConnObj GetChatConnObj()
    {
        return chatConnObj;
    }
    public void SetChatConnObj(ChatConnObj val)
    {
        chatConnObj = val;
    }

    public void Awake()
    {
        // A second copy loaded later destroys itself, and the return keeps it from overwriting
        // Translation.s_Instance.
        if( s_Instance != null && s_Instance != this )
        {
            Destroy(gameObject);
            return;
        }

        s_Instance = this;
        DontDestroyOnLoad(this);

        // A table assigned in the inspector wins; otherwise the prefab is loaded from bundle
        // resources, and either way its list is turned into a dictionary.
        if (translationTable)
        {
            Translation.s_Instance = translationTable;
            Translation.s_Instance.translationData.ConvertListToDictionary();
        }
        else
        {
            // 번역 테이블 프리팹 로드
            GameObject obj = BundleResources.Load("PlanData/TranslationPrefab") as GameObject;
            Translation.s_Instance = obj.GetComponent<Translation>();
            Translation.s_Instance.translationData.ConvertListToDictionary();
        }

		persistantPath = Application.persistentDataPath;
    }

	/// <summary>
	/// Awake runs before Start, so Translation.s_Instance is already set when InitLanguage reads
	/// it.
	/// </summary>
	void Start () {
        StartCoroutine(CoeActiveLanberexService());

		// 언어세팅
		InitLanguage();

        GCMManager.sInstance.RegistLanguage();
        GCMManager.sInstance.GCMRegist();
    }

    private IEnumerator CoeActiveLanberexService()
    {
        yield return LanberexService.Activate();
    }

	/// <summary>
	/// Test builds (below Publish) pick the language from the device once and then keep the saved
	/// choice. Publish and Live builds always force Japanese or Korean from isJpMode, ignoring any
	/// saved value.
	/// </summary>
	public void InitLanguage()
	{
		if ( !PlayerPrefs.HasKey( "LanguageType" ) )
		{
			DBG.Log("Don't Have LanguageKey");

			// Builds below Publish map the device language, with any unlisted language falling
			// back to English, and save the result.
			if( NetworkMgr.GetBuildType() < eBuildType.Publish )
			{
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Korean: Translation.s_Instance.m_LocalizationType = eLocalizationType.KOREAN_0;    break;
                    case SystemLanguage.English: Translation.s_Instance.m_LocalizationType = eLocalizationType.ENGLISH_1;    break;
                    case SystemLanguage.Japanese: Translation.s_Instance.m_LocalizationType = eLocalizationType.JAPANESE_JP_2;    break;
                    case SystemLanguage.Chinese: Translation.s_Instance.m_LocalizationType = eLocalizationType.CHINESE_GAN_3; break;
                    default: Translation.s_Instance.m_LocalizationType = eLocalizationType.ENGLISH_1; break;
                }

                SetLanguageKey();
            }
            else
            {
                if (NetworkMgr.isJpMode == true)
                {
                    Translation.s_Instance.m_LocalizationType = eLocalizationType.JAPANESE_JP_2;
                }
                else
                {
                    Translation.s_Instance.m_LocalizationType = eLocalizationType.KOREAN_0;
                }
                SetLanguageKey();
            }
		}
		else
		{
            if (NetworkMgr.GetBuildType() < eBuildType.Publish)
            {
                // Casts back the int that SetLanguageKey stored.
                Translation.s_Instance.m_LocalizationType = (eLocalizationType)PlayerPrefs.GetInt("LanguageType");
            }
            else
            {
                if (NetworkMgr.isJpMode == true)
                {
                    Translation.s_Instance.m_LocalizationType = eLocalizationType.JAPANESE_JP_2;
                }
                else
                {
                    Translation.s_Instance.m_LocalizationType = eLocalizationType.KOREAN_0;
                }
            }
			
		}
	}

	public void SetLanguageKey()
	{
		// Stores the enum as an int under "LanguageType", which later makes InitLanguage take the
		// saved-key branch.
		PlayerPrefs.SetInt("LanguageType", (int)Translation.s_Instance.m_LocalizationType );
	}
    
    public void GetServerList()
    {
        // Started by name, so StopCoroutine("coGetServerList") can stop this first run.
        StartCoroutine("coGetServerList");
    }

    /// <summary>
    /// Downloads the server list from ReceiveServerList (the URL the version file gives): a JSON
    /// array of objects with the ProtoServerList field names as keys (MaintenanceType and
    /// MaintenanceText may be left out). It fills m_serverList in ServerOrder and then sets
    /// mb_GetServerListSuccess, which LoginManager waits for. A failed download or an empty or
    /// unreadable list shows the connect warning and tries again once the player picks retry.
    /// </summary>
    IEnumerator coGetServerList()
    {
        mb_GetServerListSuccess = false;

        // The random query suffix makes each request URL different, so a cached copy of an older
        // list is not returned.
        WWW www = new WWW(ReceiveServerList + "?t=" + UnityEngine.Random.value);
        yield return www;

        List<ProtoServerList> servers = new List<ProtoServerList>();
        try
        {
            // On a download error the list is null, the loop is skipped, and the empty result goes
            // to the retry path.
            SimpleJSON.JSONNode list = string.IsNullOrEmpty(www.error) ? SimpleJSON.JSON.Parse(www.text) : null;
            for (int i = 0; list != null && i < list.Count; ++i)
            {
                SimpleJSON.JSONNode node = list[i];
                ProtoServerList server = new ProtoServerList();
                server.ServerName = node["ServerName"];
                // int.Parse throws on a missing or non-numeric field; the catch then clears the
                // list, so one bad entry discards every server.
                server.ServerOrder = int.Parse(node["ServerOrder"]);
                server.ServerAddr = node["ServerAddr"];
                server.GamePort = int.Parse(node["GamePort"]);
                server.ChatPort = int.Parse(node["ChatPort"]);
                server.AreaCode = node["AreaCode"];
                // Optional fields default to 0 and an empty string when absent.
                server.MaintenanceType = node["MaintenanceType"] == null ? 0 : int.Parse(node["MaintenanceType"]);
                server.MaintenanceText = node["MaintenanceText"] == null ? string.Empty : (string)node["MaintenanceText"];
                servers.Add(server);
            }
        }
        catch (Exception e)
        {
            DBG.LogError("SERVERLIST parse error : " + e.Message);
            servers.Clear();
        }

        if (servers.Count == 0)
        {
            DBG.LogError("SERVERLIST Error : " + www.error + " URL : " + ReceiveServerList);
            EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
            EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ConnectFail);
            // ReTry clears bConnectTry; the other button restarts the game, which ends this loop.
            bConnectTry = true;
            while (bConnectTry)
            {
                yield return null;
            }
            EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);
            StartCoroutine(coGetServerList());
            yield break;
        }

        // Sorts ascending by ServerOrder, for example orders 3, 1, 2 become 1, 2, 3, so
        // setNowServer indexes into this sorted order; the old list is replaced, not merged.
        servers.Sort(new SortServerOrder());
        m_serverList = servers;
        mb_GetServerListSuccess = true;
    }

    IEnumerator coGetMaintenance()
    {
        // Languages not in the switch, such as CHINESE_GAN_3, keep the KO default.
        string lang = "KO";

        switch (Translation.s_Instance.m_LocalizationType)
        {
            case eLocalizationType.KOREAN_0: lang = "KO"; break;
            case eLocalizationType.JAPANESE_JP_2: lang = "JP"; break;
            case eLocalizationType.ENGLISH_1: lang = "EN"; break;
        }

        WWWForm form = new WWWForm();
        form.AddField("lang", lang);
        form.AddField("areaCode", m_NowConnectServer.AreaCode);

        WWW www = new WWW(ReceiveMaintenance, form);

        // Counts elapsed seconds by adding deltaTime each frame and gives up after 5.
        float fFrame = 0.0f;

        while(www.isDone == false)
        {
            fFrame += Time.deltaTime;
            if (fFrame >= 5f)
            {
                // On timeout, error or unreadable reply only the text changes; MaintenanceType
                // keeps its nonzero value, so ConnectServer still shows the maintenance popup with
                // this text.
                m_NowConnectServer.MaintenanceText = Translation.GetStr(10261);
                yield break;
            }
            yield return null;
        }

        if (www.error != null)
        {
            DBG.Log("GetMaintenance_NO_RESPONSE" + " url:" + ReceiveMaintenance
                + " paramLang:" + lang
                + "paramAreaCode:" + m_NowConnectServer.AreaCode
                + " error:" + www.error
                );

            m_NowConnectServer.MaintenanceText = Translation.GetStr(10261);
            yield break;
        }


        object jsonObj_before_deserialize;
        if (!SimpleJson.SimpleJson.TryDeserializeObject(www.text, out jsonObj_before_deserialize))
        {
            DBG.Log("GetMaintenance_NO_RESPONSE");

            m_NowConnectServer.MaintenanceText = Translation.GetStr(10261);
            yield break;
        }

        JsonObject jsonObj = jsonObj_before_deserialize as JsonObject;

        int maintenanceType = 0;
        string body = string.Empty;
        
        // A missing or non-integer key leaves type 0 and an empty body, so the server counts as
        // open. For example {"maintenanceType":2,"body":"x"} gives type 2 and body "x", while type
        // 0 ignores any body.
        if(jsonObj.ContainsKey("maintenanceType"))
        {
            if(Int32.TryParse(jsonObj["maintenanceType"].ToString(), out maintenanceType))
            {
                if (maintenanceType != 0 && jsonObj.ContainsKey("body"))
                {
                    body = jsonObj["body"].ToString();
                }
            }
        }

        DBG.Log("[coGetMaintenance] maintenanceType : " + maintenanceType + " notice : " + body);
        m_NowConnectServer.MaintenanceType = maintenanceType;
        m_NowConnectServer.MaintenanceText = body;
    }

    public void setNowServer( int index )
    {
        // Indexes the sorted list; an out-of-range index throws.
        m_NowConnectServer = m_serverList[index];
    }

    public ProtoServerList getNowServer()
    {
        return m_NowConnectServer;
    }

    public IEnumerator ConnectServer()
    {
        // Only servers flagged nonzero in the list get a fresh check; a zero entry connects
        // straight away without a request.
        if(m_NowConnectServer.MaintenanceType != 0)
        {
            EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(true);

            yield return StartCoroutine(coGetMaintenance());

            if (m_NowConnectServer.MaintenanceType != 0)
            {
                DBG.Log("ConnectServer FAIL(in management) MaintenanceType:" + m_NowConnectServer.MaintenanceType);
                EpicTales.s_Instance.mg_NetWorkCircleLoading.SetActive(false);
                EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
                EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ServerCheckTime, m_NowConnectServer.MaintenanceText);
                yield break;
            }
        }

        NetworkMgr.Instance.ConnectToGameServer(m_NowConnectServer.ServerAddr, m_NowConnectServer.GamePort);

        // AreaCode is parsed after the connect call is made, so a non-numeric code throws only
        // after connecting has started.
        BoardMgr.s_Instance.areaCode = int.Parse(m_NowConnectServer.AreaCode);
    }

    public void ReConnectServer()
    {
        // Reconnects to the same server without the maintenance check.
        NetworkMgr.Instance.ReConnectToGameServer(m_NowConnectServer.ServerAddr, m_NowConnectServer.GamePort);
        BoardMgr.s_Instance.areaCode = int.Parse(m_NowConnectServer.AreaCode);
    }

    public void Restart()
    {
        // Tutorial progress is reset before teardown.
        EpicTales.m_tutoClear = 0;
        EpicTales.m_tutoStep = 0;

		EpicTales.s_Instance.m_tutoIng = false;

        EpicTales.m_abyssTutoClear = 0;
		EpicTales.m_heroStoryTutoClear = 0;

        StartCoroutine(CoRestart());
    }

    public IEnumerator CoRestart()
    {
        yield return null;

        // Chat is disconnected a frame before its object is destroyed further down.
        if (chatConnObj != null)
        {
            chatConnObj.DisconnectServer();
        }

        yield return null;

        if (EpicTales.s_Instance != null)
        {
            Destroy(EpicTales.s_Instance.gameObject);
        }

        if(TopSingleTone.s_Instance != null)
        {
            Destroy(TopSingleTone.s_Instance.gameObject);
        }

        // Destroy takes effect at the end of the frame, so the rest of this step still runs after
        // this object is marked for destruction.
        if (s_Instance != null)
        {
            Destroy(s_Instance.gameObject);
        }

        if(chatConnObj != null)
        {
            Destroy(chatConnObj.gameObject);
        }

        IAPService.ResetIAPService();

        // Nulling the statics lets the Awake guards in the next scene accept new instances instead
        // of destroying them.
        EpicTales.s_Instance = null;
        TopSingleTone.s_Instance = null;
        s_Instance = null;

        SceneManager.s_Instance.ChangeScene("LogoScene");

        yield return null;
    }
}
