/*
 * Drives the guild screen, which has a row of tab buttons, up to five panels, several popups and a
 * notice strip, all created from bundle prefabs under this object on first use. SettingMenu and
 * SetMenuInfo pick a tab based on whether EpicTales records a guild id. SwitchButton then shows or
 * hides tabs, ChangeMenu activates one panel and hides the rest, and ChangeButton highlights the
 * chosen tab. Server results for join, withdrawal and notice edits come back through
 * JoinAllianceSetting, WithdrawalAlliance and updateNoticeDelegate, which copy guild id, name and
 * master id into EpicTales and rebuild the tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using GuildSystem;

public class AllianceMenu : UIMenu
{
    /// <summary>
    /// Panel and popup references are null unless assigned in the inspector; ChangeMenu and the
    /// Show methods instantiate each one on first use and reuse that instance afterwards.
    /// </summary>
    public AllianceListMenu allianceListMenu;
    public CreateAllianceMenu createAlliaceMenu;
    public AllianceInfoMenu allianceInfoMenu;
    public AllianceAdministrationMenu adminMenu;
    public GuildBoardMenu boardMenu;
    public ManaSpringMenu manaSpringPopup;
    public DinnerMenu diningPopup;
    public AllianceInfoPopup allianceInfoPopup;
    public GameObject notiObj;
    public InputField notiInputField;
    public InputField liveNotiInputField;
    public GameObject notiBtn;
    public Text notiText;
    /// <summary>
    /// Tab images, matched by GameObject name in SwitchButton; their array order must follow
    /// AllianceMenuKind_E, because the same integer indexes this array and is cast to that enum in
    /// ChangeMenu.
    /// </summary>
    public Image[] menuButtonList;
    /// <summary>
    /// Selected tab, used both as an index into menuButtonList and as an AllianceMenuKind_E value.
    /// </summary>
    int currentBtnIdx = 0;
    public Sprite enableButtonImg;
    public Sprite disableButtonImg;
    //  Guild  
    public GameObject mg_GuildNotifyIcon;
    /// <summary>
    /// Last Guild received from the server, or null when the player has none; SwitchButton reads
    /// its MasterId, the notice editor reads Notice and GId, and CreateAllianceMenu's guild
    /// callback also assigns it through UIManager's menu reference.
    /// </summary>
    [HideInInspector]
    public Guild myGuildRecv = null;
    /// <summary>
    /// Set once, so index 2 is forced as the default tab only on the first layout after the player
    /// is known to have a guild.
    /// </summary>
    bool bFirstInit = false;

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.AllianceMenu);
    }

    /// <summary>
    /// Rebuilds the screen each time it opens: closes popups, re-picks the tab, shows the request
    /// icon when join requests are pending, and closes the tutorial step tied to this button if
    /// that step is active.
    /// </summary>
    public void SettingMenu()
    {
        AllHidePopup();

        SetMenuInfo();

        // Example: with 3 pending join requests the icon is shown; with 0 it is hidden.
        if (EpicTales.s_Instance.myGuildReqMember > 0)
        {
            if(UIManager.s_Instance.m_AllianceMenu != null)
                UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(true);
        }
        else
        {
            if (UIManager.s_Instance.m_AllianceMenu != null)
                UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(false);
        }

        // 튜토리얼 체크
        if (EpicTales.IsTutorial((int)eTutorialMessageIndex.clickNobilityBtn))
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial((int)eTutorialMessageIndex.clickNobilityBtn));
    }

    /// <summary>
    /// Tooltip requests are forwarded only to the dining popup, and only once it has been created.
    /// </summary>
    public override void ShowTooltip()
    {
        if (diningPopup != null)
        {
            diningPopup.SetToolTip();
        }
    }

    /// <summary>
    /// Members get the member tabs and, on the first call, index 2; an index of 1 is redirected to
    /// AllianceInfo. Non-members fall back to index 0 whenever the index is at or beyond
    /// AllianceInfo. The chosen index is then shown and highlighted.
    /// </summary>
    void SetMenuInfo()
    {
        if (EpicTales.s_Instance.myGuildId > 0)
        {
            SwitchButton(true);
            if(!bFirstInit)
            {
                bFirstInit = true;
                currentBtnIdx = 2;
            }

            if (currentBtnIdx == 1)
                currentBtnIdx = (int)AllianceMenuKind_E.AllianceInfo;
        }
        else
        {
            SwitchButton(false);
            if (currentBtnIdx >= (int)AllianceMenuKind_E.AllianceInfo)
                currentBtnIdx = 0;
        }

        // ChangeMenu reads the index as an enum while ChangeButton reads it as an array index, so
        // both depend on the shared ordering.
        ChangeMenu((AllianceMenuKind_E)currentBtnIdx);
        ChangeButton(currentBtnIdx);
    }

    /// <summary>
    /// Tab click handler. Clicking the current tab does nothing; otherwise any open popup is closed
    /// first so it does not stay over the new panel.
    /// </summary>
    public void ChangeAllianceMenuButton(int btnNum)
    {
        if (currentBtnIdx == btnNum)
            return;

        currentBtnIdx = btnNum;

        if (allianceInfoPopup != null && allianceInfoPopup.gameObject.activeSelf)
        {
            // Passing false keeps the alliance list hidden, since the panel about to be shown
            // replaces it anyway.
            HideAllianceInfoPopup(false);
        }
        if (manaSpringPopup != null && manaSpringPopup.gameObject.activeSelf)
        {
            HideManaSpringPopup();
        }
        if (diningPopup != null && diningPopup.gameObject.activeSelf)
        {
            HideDiningPopup();
        }
		   
        ChangeButton(btnNum);
        ChangeMenu((AllianceMenuKind_E)btnNum);
    }


    //길드 생성 성공 시
    public void JoinAllianceSetting(Guild guild)
    {
        // Assigned before SetJoinAlliance because SwitchButton reads MasterId from it to decide
        // whether the administration tab appears.
        myGuildRecv = guild;
        if (guild != null && guild.GId > 0)
        {
            EpicTales.s_Instance.myGuildId = guild.GId;
            EpicTales.s_Instance.myGuildName = guild.GName;
            EpicTales.s_Instance.myGuildMasterId = guild.MasterId;
            // The global guild fields are updated first so the chat connection can switch to the
            // new guild's channel.
            RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();
        }
        SetJoinAlliance();
    }

    //길드 탈퇴 성공 시
    public void WithdrawalAlliance()
    {
        // Clears every cached guild field and the pending-request count, hides both request icons
        // and returns to the list tab. Chat then leaves the guild channel, now that myGuildId is
        // 0.
        myGuildRecv = null;
        EpicTales.s_Instance.myGuildId = 0;
        EpicTales.s_Instance.myGuildName = string.Empty;
        EpicTales.s_Instance.myGuildMasterId = 0;
        EpicTales.s_Instance.myGuildReqMember = 0;

        if (MainMenuLowBtnManager.sInstance != null)
            MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(false);

        if(UIManager.s_Instance.m_AllianceMenu != null)
            UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(false);

        SetWithdrawalAlliance();
        RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();
    }
    
    //길드 탈퇴 성공 시
    void SetWithdrawalAlliance()
    {
        ChangeMenu(AllianceMenuKind_E.AllianceList);
        SwitchButton(false);
        // ChangeButton must run after SwitchButton because it only highlights active buttons; if
        // it ran earlier, a newly shown tab would keep the disabled sprite.
        ChangeButton((int)AllianceMenuKind_E.AllianceList);
    }

    void SetJoinAlliance()
    {
        ChangeMenu(AllianceMenuKind_E.AllianceInfo);
        SwitchButton(true);
        // Same order as SetWithdrawalAlliance, but with the member tabs enabled.
        ChangeButton((int)AllianceMenuKind_E.AllianceInfo);
    }

    /// <summary>
    /// Shows or hides tabs by GameObject name; names not listed in either switch are left
    /// unchanged. Members lose the create tab and gain the board and info tabs, and administration
    /// appears only when myGuildRecv's MasterId equals the player's m_Id. Non-members see only the
    /// create tab among these four.
    /// </summary>
    public void SwitchButton(bool bJoin)
    {
        if (bJoin)
        {

            for (int idx = 0; idx < menuButtonList.Length; ++idx)
            {

                switch (menuButtonList[idx].name)
                {

                    case "CreateAllianceButton":
                        menuButtonList[idx].gameObject.SetActive(false);
                        break;
                    case "BoardButton":
                        menuButtonList[idx].gameObject.SetActive(true);
                        break;
                    case "AdministrationButton":

                        // A null myGuildRecv hides administration even for a member, for example
                        // before getMyGuildOPR has answered.
                        if (myGuildRecv!=null && myGuildRecv.MasterId == EpicTales.s_Instance.m_Id)
                            menuButtonList[idx].gameObject.SetActive(true);
                        else
                            menuButtonList[idx].gameObject.SetActive(false);

                        break;

                    case "AllianceInfoButton":
                        menuButtonList[idx].gameObject.SetActive(true);
                        break;
                }
            }
        }
        else
        {

            for (int idx = 0; idx < menuButtonList.Length; ++idx)
            {

                switch (menuButtonList[idx].name)
                {

                    case "CreateAllianceButton":
                        menuButtonList[idx].gameObject.SetActive(true);
                        break;
                    case "BoardButton":
                        menuButtonList[idx].gameObject.SetActive(false);
                        break;
                    case "AdministrationButton":
                        menuButtonList[idx].gameObject.SetActive(false);
                        break;
                    case "AllianceInfoButton":
                        menuButtonList[idx].gameObject.SetActive(
                            false);
                        break;

                }
            }
        }
    }

    /// <summary>
    /// Gives the enabled sprite to the tab at btnNum and the disabled sprite to every other active
    /// tab; hidden tabs keep whatever sprite they had. currentBtnIdx changes only if the target tab
    /// is active, so selecting a hidden tab keeps the old index but removes every highlight.
    /// </summary>
    void ChangeButton(int btnNum)
    {
        for (int idx = 0; idx < menuButtonList.Length; ++idx)
        {
            if (idx == btnNum)
            {
                if (menuButtonList[idx].gameObject.activeSelf)
                {
                    menuButtonList[idx].sprite = enableButtonImg;
                    currentBtnIdx = idx;
                }
            }
            else
            {
                if (menuButtonList[idx].gameObject.activeSelf)
                {
                    menuButtonList[idx].sprite = disableButtonImg;
                }
            }
        }
    }

    /// <summary>
    /// Activates one panel and hides the other four, creating the panel on first use. The list,
    /// create and board panels are refreshed with SettingMenu each time; the info and
    /// administration panels are only activated here.
    /// </summary>
    void ChangeMenu(AllianceMenuKind_E kind)
    {
        switch (kind)
        {

            case AllianceMenuKind_E.AllianceList:
                if (allianceListMenu == null)
                {
                    // Loads, instantiates and parents the panel under this menu. Scale and local
                    // position are then reset because SetParent keeps the world transform by
                    // default, which would otherwise leave the panel offset or scaled relative to
                    // the menu.
                    GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/AllianceListMenu") as GameObject);
                    GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
                    allianceListMenu = obj.GetComponent<AllianceListMenu>();
                    allianceListMenu.transform.SetParent(transform);
                    allianceListMenu.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    allianceListMenu.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                }
                else
                {
                    allianceListMenu.gameObject.SetActive(true);
                }

                allianceListMenu.SettingMenu();
                if (createAlliaceMenu != null)
                {
                    createAlliaceMenu.gameObject.SetActive(false);
                }
                if (allianceInfoMenu != null)
                {
                    allianceInfoMenu.gameObject.SetActive(false);
                }
                if (boardMenu != null)
                {
                    boardMenu.gameObject.SetActive(false);
                }
                if (adminMenu != null)
                {
                    adminMenu.gameObject.SetActive(false);
                }
                // 추천길드 리스트
                break;
            case AllianceMenuKind_E.AllianceInfo:
                if (allianceInfoMenu == null)
                {
                    GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/AllianceInfoMenu") as GameObject);
                    GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
                    allianceInfoMenu = obj.GetComponent<AllianceInfoMenu>();
                    allianceInfoMenu.transform.SetParent(transform);
                    allianceInfoMenu.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    allianceInfoMenu.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

                    // A new panel becomes the last child; moving the notice object back to last
                    // keeps it drawn above the panel, since Unity UI draws later siblings on top.
                    notiObj.transform.SetAsLastSibling();
                }
                else
                {
                    allianceInfoMenu.gameObject.SetActive(true);
                }

                if (allianceListMenu != null)
                {
                    allianceListMenu.gameObject.SetActive(false);
                }
                if (createAlliaceMenu != null)
                {
                    createAlliaceMenu.gameObject.SetActive(false);
                }
                if (boardMenu != null)
                {
                    boardMenu.gameObject.SetActive(false);
                }
                if (adminMenu != null)
                {
                    adminMenu.gameObject.SetActive(false);
                }
                break;
            
            // The create panel's SettingMenu resets its form and asks the server for the player's
            // current guild.
            case AllianceMenuKind_E.CreateAlliance:
                if (createAlliaceMenu == null)
                {
                    GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/CreateAllianceMenu") as GameObject);
                    GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
                    createAlliaceMenu = obj.GetComponent<CreateAllianceMenu>();
                    createAlliaceMenu.transform.SetParent(transform);
                    createAlliaceMenu.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    createAlliaceMenu.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                }
                else
                {
                    createAlliaceMenu.gameObject.SetActive(true);
                }

                createAlliaceMenu.SettingMenu();
                if (allianceListMenu != null)
                {
                    allianceListMenu.gameObject.SetActive(false);
                }
                if (allianceInfoMenu != null)
                {
                    allianceInfoMenu.gameObject.SetActive(false);
                }
                if (boardMenu != null)
                {
                    boardMenu.gameObject.SetActive(false);
                }
                if (adminMenu != null)
                {
                    adminMenu.gameObject.SetActive(false);
                }
                break;
            // The board and administration panels are reached only through tabs that SwitchButton
            // shows to members.
            case AllianceMenuKind_E.Board:
                if (boardMenu == null)
                {
                    GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/GuildBoardMenu") as GameObject);
                    GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
                    boardMenu = obj.GetComponent<GuildBoardMenu>();
                    boardMenu.transform.SetParent(transform);
                    boardMenu.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    boardMenu.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

                    notiObj.transform.SetAsLastSibling();
                }
                else
                {
                    boardMenu.gameObject.SetActive(true);
                }

                boardMenu.SettingMenu();
                if (allianceListMenu != null)
                {
                    allianceListMenu.gameObject.SetActive(false);
                }
                if (createAlliaceMenu != null)
                {
                    createAlliaceMenu.gameObject.SetActive(false);
                }
                if (allianceInfoMenu != null)
                {
                    allianceInfoMenu.gameObject.SetActive(false);
                }
                if (adminMenu != null)
                {
                    adminMenu.gameObject.SetActive(false);
                }
                break;
            case AllianceMenuKind_E.Admin:
                if (adminMenu == null)
                {
                    GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/AllianceAdministrationMenu") as GameObject);
                    GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
                    adminMenu = obj.GetComponent<AllianceAdministrationMenu>();
                    adminMenu.transform.SetParent(transform);
                    adminMenu.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    adminMenu.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

                      notiObj.transform.SetAsLastSibling();
                }

                else
                {
                    adminMenu.gameObject.SetActive(true);
                }

                if (allianceListMenu != null)
                {
                    allianceListMenu.gameObject.SetActive(false);
                }
                if (createAlliaceMenu != null)
                {
                    createAlliaceMenu.gameObject.SetActive(false);
                }
                if (allianceInfoMenu != null)
                {
                    allianceInfoMenu.gameObject.SetActive(false);
                }
                if (boardMenu != null)
                {
                    boardMenu.gameObject.SetActive(false);
                }                              
                break;
        }
    }

    /// <summary>
    /// Opens the dining popup in place of the info panel, creating it on first use;
    /// allianceInfoMenu must already exist, which holds once the info tab has been shown.
    /// HideDiningPopup reverses this.
    /// </summary>
    public void ShowDiningPopup()
    {
        if (diningPopup == null)
        {
            GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/DinnerMenu") as GameObject);
            GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
            diningPopup = obj.GetComponent<DinnerMenu>();
            diningPopup.transform.SetParent(transform);
            diningPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            diningPopup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else
        {
            diningPopup.gameObject.SetActive(true);
        }
        diningPopup.SettingMenu();
        allianceInfoMenu.gameObject.SetActive(false);
    }

    public void HideDiningPopup()
    {
        allianceInfoMenu.gameObject.SetActive(true);
        diningPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same pattern as ShowDiningPopup, for the mana spring popup.
    /// </summary>
    public void ShowManaSpringPopup()
    {
        if (manaSpringPopup == null)
        {
            GameObject loadObj = (BundleResources.Load("Prefabs/UI/Menu/ManaSpringMenu") as GameObject);
            GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
            manaSpringPopup = obj.GetComponent<ManaSpringMenu>();
            manaSpringPopup.transform.SetParent(transform);
            manaSpringPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            manaSpringPopup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else
        {
            manaSpringPopup.gameObject.SetActive(true);
        }
        manaSpringPopup.SettingMenu();
        allianceInfoMenu.gameObject.SetActive(false);
    }

    public void HideManaSpringPopup()
    {
        allianceInfoMenu.gameObject.SetActive(true);
        manaSpringPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens details for the recommended guild at cellIdx in the list panel, which must already
    /// exist. The list is hidden while the popup shows the Guild returned by GetRecomAllianceInfo.
    /// </summary>
    public void ClickMarkShowAllianceInfoPopup(int cellIdx)
    {
        allianceListMenu.gameObject.SetActive(false);

        if (allianceInfoPopup == null)
        {
            GameObject loadObj = (BundleResources.Load("Prefabs/UI/Popup/AllianceInfoPopup") as GameObject);
            GameObject obj = GameObject.Instantiate(loadObj) as GameObject;
            allianceInfoPopup = obj.GetComponent<AllianceInfoPopup>();
            allianceInfoPopup.transform.SetParent(transform);
            allianceInfoPopup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            allianceInfoPopup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            notiObj.transform.SetAsLastSibling();
        }

        else
        {
            allianceInfoPopup.gameObject.SetActive(true);
        }
        Guild data = allianceListMenu.GetRecomAllianceInfo(cellIdx);

        allianceInfoPopup.SettingPopup(data);
    }

    /// <summary>
    /// The default of true returns to the list; tab changes pass false instead.
    /// </summary>
    public void HideAllianceInfoPopup(bool bShowList = true)
    {
        allianceInfoPopup.gameObject.SetActive(false);
        allianceListMenu.gameObject.SetActive(bShowList);
    }

    /// <summary>
    /// Hides the three popups without restoring the info or list panel; SettingMenu calls this
    /// first and then re-shows a panel through SetMenuInfo.
    /// </summary>
    public void AllHidePopup()
    {
        if (manaSpringPopup != null)
        {
            manaSpringPopup.gameObject.SetActive(false);
        }
        if (diningPopup != null)
        {
            diningPopup.gameObject.SetActive(false);
        }
        if (allianceInfoPopup != null)
        {
            allianceInfoPopup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// None hides the notice strip, Show displays it read-only, and ModifiShow displays it with the
    /// edit button.
    /// </summary>
    public void SettingNoti(GuildNotiKind_E kind)
    {
        switch (kind)
        {
            case GuildNotiKind_E.None:
                notiObj.SetActive(false);
                break;
            case GuildNotiKind_E.Show:
                notiObj.SetActive(true);
                notiBtn.SetActive(false);
                break;
            case GuildNotiKind_E.ModifiShow:
                notiObj.SetActive(true);
                notiBtn.SetActive(true);
                break;

        }
    }

    /// <summary>
    /// Opens notice editing prefilled with myGuildRecv.Notice, so myGuildRecv must be non-null.
    /// Outside the editor the live field is filled and focused; in the editor a separate field is
    /// shown instead.
    /// </summary>
    public void ClickNotiBtn()
    {
        if (!UnityEngine.Application.isEditor)
        {
            liveNotiInputField.text = myGuildRecv.Notice;
            liveNotiInputField.Select();
        }
        else
        {
            notiInputField.gameObject.SetActive(true);
            notiInputField.text = myGuildRecv.Notice;
        }
    }

    /// <summary>
    /// Commits an edited notice. If the trimmed text equals the current notice, the editor closes
    /// and no request is sent. More than 30 characters shows a popup and keeps the editor open;
    /// length is checked before slang filtering. Otherwise, when connected, the filtered text is
    /// sent. Example: "  Raid at nine  " trims to 12 characters and is sent. When offline, nothing
    /// happens and the editor stays open.
    /// </summary>
    public void EndNotiText(bool bLive)
    {
        string newNotice = bLive ? liveNotiInputField.text.Trim() : notiInputField.text.Trim();
        if (newNotice == notiText.text)
        {
            // Only the editor-only field is hidden; the live field is left as it is.
            if (bLive == false)
                notiInputField.gameObject.SetActive(false);
            return;
        }

        if (newNotice.Length > 30)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4197));
            return;
        }
        
        if (NetworkMgr.IsConnected() == true)
        {
            newNotice = EpicTales.s_Instance.slang.filter(newNotice);
            StartCoroutine(GuildMgr.s_Instance.updateGuildNoticeOPR(myGuildRecv.GId, newNotice, updateNoticeDelegate));

            if (bLive == false)
                notiInputField.gameObject.SetActive(false);
        }

    }

    public void SetNotiText(string noti)
    {
        notiText.text = noti;
    }
    /// <summary>
    /// Server reply to the notice update. On success it stores the returned guild, refreshes the
    /// global guild fields, shows the new notice and posts it to guild chat as a guild notice
    /// message; on failure it only logs the code.
    /// </summary>
    private void updateNoticeDelegate(sbyte returnCode, Guild myGuild)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) == true)
        {
            DBG.Log("[updateNotice] Success! ");
            myGuildRecv = myGuild;
            if (myGuild != null && myGuild.GId > 0)
            {
                EpicTales.s_Instance.myGuildId = myGuild.GId;
                EpicTales.s_Instance.myGuildName = myGuild.GName;
                EpicTales.s_Instance.myGuildMasterId = myGuild.MasterId;
            }
            SetNotiText(myGuild.Notice);

            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Guild, eNoticeType.GuildNotice, eSummonType.Special, true, 0, 0, myGuild.Notice);

        }
        else
        {
            DBG.Log("[updateNotice] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

}
