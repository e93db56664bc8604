using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The server select step of the logo scene. It shows the chosen server from RootSingleTone's
/// list (the last one used, kept in PlayerPrefs), lets the player pick another from the list and
/// connects on Start. NetworkMgr reports the connection through CheckConnect and the login through
/// NextStep (an existing lord) or ShowNewUserCreatePopup (a new player, who names a lord with
/// CreateUser).
/// </summary>
public class ServerSelectManager : MonoBehaviour
{
    public static ServerSelectManager sInstance;

    /// <summary>The server list panel.</summary>
    public Transform m_ServerList;
    /// <summary>One line per server in the list panel; lines past the server count are hidden.</summary>
    public Text[] mt_ServerCells = new Text[0];
    /// <summary>Name (and maintenance mark) of the chosen server on the main screen.</summary>
    public Text mt_ServerName;

    public GameObject mg_CreateUserPopup;
    /// <summary>Error line of the lord creation popup.</summary>
    public Text mt_ErrorMsg;

    public ChangeModelPopup m_ChangeModelPopup;

    const string ServerIndexKey = "ServerIndex";

    int mi_SelectIdx = 0;
    bool mb_Connecting = false;

    public int SelectIndex
    {
        get { return mi_SelectIdx; }
    }

    void Awake()
    {
        sInstance = this;
    }

    void OnEnable()
    {
        sInstance = this;
        mb_Connecting = false;

        if (m_ServerList != null)
            m_ServerList.gameObject.SetActive(false);
        if (mg_CreateUserPopup != null)
            mg_CreateUserPopup.SetActive(false);

        // The last server used is chosen again; an index the current list no longer has falls
        // back to the first server.
        mi_SelectIdx = PlayerPrefs.GetInt(ServerIndexKey, 0);
        if (mi_SelectIdx < 0 || mi_SelectIdx >= GetServerList().Count)
            mi_SelectIdx = 0;

        RefreshSelectServer();
    }

    void OnDestroy()
    {
        if (sInstance == this)
            sInstance = null;
    }

    List<ProtoServerList> GetServerList()
    {
        if (RootSingleTone.s_Instance == null || RootSingleTone.s_Instance.ServerList == null)
            return new List<ProtoServerList>();
        return RootSingleTone.s_Instance.ServerList;
    }

    static string GetServerLabel(ProtoServerList server)
    {
        if (server.MaintenanceType != 0)
            return server.ServerName + " (" + Translation.GetStr(10261) + ")";
        return server.ServerName;
    }

    void RefreshSelectServer()
    {
        List<ProtoServerList> servers = GetServerList();
        if (mt_ServerName != null)
            mt_ServerName.text = (mi_SelectIdx < servers.Count) ? GetServerLabel(servers[mi_SelectIdx]) : string.Empty;
    }

    /// <summary>Opens the server list.</summary>
    public void ShowServerList()
    {
        List<ProtoServerList> servers = GetServerList();
        for (int i = 0; i < mt_ServerCells.Length; i++)
        {
            if (mt_ServerCells[i] == null)
                continue;

            bool bShow = i < servers.Count;
            mt_ServerCells[i].gameObject.SetActive(bShow);
            if (bShow)
                mt_ServerCells[i].text = GetServerLabel(servers[i]);
        }

        for (int i = 0; i < servers.Count; i++)
        {
            DBG.Log(string.Format("[ServerSelect] {0}{1} : {2}", i == mi_SelectIdx ? "*" : " ", i, GetServerLabel(servers[i])));
        }

        if (m_ServerList != null)
            m_ServerList.gameObject.SetActive(true);
    }

    public void CloseServerList()
    {
        if (m_ServerList != null)
            m_ServerList.gameObject.SetActive(false);
    }

    /// <summary>
    /// Chooses server idx of the list and closes the list. The choice is kept for the next start.
    /// </summary>
    public void ClickServer(int idx)
    {
        if (idx < 0 || idx >= GetServerList().Count)
            return;

        mi_SelectIdx = idx;
        PlayerPrefs.SetInt(ServerIndexKey, idx);
        PlayerPrefs.Save();

        RefreshSelectServer();
        CloseServerList();
    }

    /// <summary>
    /// Connects to the chosen server. RootSingleTone checks maintenance first; NetworkMgr then
    /// reports the outcome through CheckConnect.
    /// </summary>
    public void ClickStart()
    {
        if (mb_Connecting)
            return;

        List<ProtoServerList> servers = GetServerList();
        if (servers.Count == 0)
        {
            CheckConnect(false);
            return;
        }

        if (mi_SelectIdx >= servers.Count)
            mi_SelectIdx = 0;

        mb_Connecting = true;
        CloseServerList();

        RootSingleTone.s_Instance.setNowServer(mi_SelectIdx);
        // Run on the persistent root so the connection survives this step being switched off.
        RootSingleTone.s_Instance.StartCoroutine(CoConnect());
    }

    IEnumerator CoConnect()
    {
        yield return RootSingleTone.s_Instance.StartCoroutine(RootSingleTone.s_Instance.ConnectServer());

        // ConnectServer ends at once when the server is under maintenance; its warning popup is
        // then up and no connection result will come, so the button is released here.
        ProtoServerList server = RootSingleTone.s_Instance.getNowServer();
        if (server != null && server.MaintenanceType != 0)
            mb_Connecting = false;
    }

    /// <summary>
    /// Connection result from NetworkMgr: on success the lord info is requested, on failure the
    /// player is told and may pick a server again.
    /// </summary>
    public void CheckConnect(bool bSuccess)
    {
        mb_Connecting = false;

        if (bSuccess)
        {
            NetworkMgr.Instance.GetServerUserInfo();
            return;
        }

        DBG.Log("[ServerSelect] connection failed");
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.warningPopup != null)
        {
            EpicTales.s_Instance.warningPopup.gameObject.SetActive(true);
            EpicTales.s_Instance.warningPopup.Setting(ConnectWarningState_E.ServerSelectConnectFail);
        }
    }

    /// <summary>
    /// The lord is known (or was just created): leaves this step and loads the account data.
    /// </summary>
    public void NextStep()
    {
        CloseServerList();
        if (mg_CreateUserPopup != null)
            mg_CreateUserPopup.SetActive(false);

        LogoSceneManager.s_Instance.NextProcess();
        NetworkMgr.Instance.StartCoroutine(NetworkMgr.Instance.coServerDataLoading());
    }

    /// <summary>The server knows no lord for this account: asks for a lord name.</summary>
    public void ShowNewUserCreatePopup()
    {
        CloseServerList();
        ShowErrorMsg(string.Empty);
        if (mg_CreateUserPopup != null)
            mg_CreateUserPopup.SetActive(true);
    }

    public void ShowErrorMsg(string msg)
    {
        if (mt_ErrorMsg != null)
            mt_ErrorMsg.text = msg ?? string.Empty;
        if (!string.IsNullOrEmpty(msg))
            DBG.Log("[ServerSelect] " + msg);
    }

    /// <summary>
    /// Creates a lord named name once it passes the length, character and slang checks; the server
    /// answer comes back through NextStep or ShowErrorMsg.
    /// </summary>
    public void CreateUser(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            ShowErrorMsg(Translation.GetStr(6073));
            return;
        }
        if (NameChecker.IsInvalidLength(name))
        {
            ShowErrorMsg(Translation.GetStr(6074));
            return;
        }
        if (NameChecker.HasSpecialChar(name, (int)Translation.s_Instance.m_LocalizationType) ||
            EpicTales.s_Instance.slang.match(name) > 0 || EpicTales.s_Instance.slangName.match(name) > 0)
        {
            ShowErrorMsg(Translation.GetStr(6075));
            return;
        }

        ShowErrorMsg(string.Empty);
        NetworkMgr.Instance.StartCoroutine(NetworkMgr.Instance.InsertUserInfoOPR(name));
    }

    /// <summary>Leaves the lord creation popup for the server list.</summary>
    public void ClickReServerList()
    {
        if (mg_CreateUserPopup != null)
            mg_CreateUserPopup.SetActive(false);
        ShowServerList();
    }

    /// <summary>Opens the account transfer popup (import from another device).</summary>
    public void ClickChangeModel()
    {
        if (m_ChangeModelPopup != null)
        {
            m_ChangeModelPopup.gameObject.SetActive(true);
            m_ChangeModelPopup.SettingPopup();
        }
    }
}
