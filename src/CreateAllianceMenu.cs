/*
 * Runs the guild-creation form, which covers name, mark, auto or manual joining and a minimum join
 * level. SettingMenu resets the form and also asks the server for the player's current guild; if
 * one comes back, the callback rebuilds AllianceMenu, which moves away from this form.
 * CreateAlliance checks lord level 10 and 20000 gold locally, validates the name and join level,
 * then sends createGuildOPR. Its callback hands the new guild to AllianceMenu.JoinAllianceSetting
 * and stores the remaining gold.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using GuildSystem;

public class CreateAllianceMenu : MonoBehaviour
{
    public InputField allianceInputField;
    public InputField joinLevelInputField;
    public LocalizedText joinInfoText;
    public Text joinStateText;
    public LocalizedText createInfoText;
    public Image guildMarkImage;
    public AutoMakeSpriteNumber createBtnSpriteNum;
    public LocalizedText changeJoinInfoBtnText;

    /// <summary>
    /// Mark chosen in the mark popup; unlike the other form fields it is not reset by SettingMenu,
    /// so a previous choice persists.
    /// </summary>
    int guildMarkNum = 1;
    bool bAutoJoin = true; // true Auto, false Manual

    /// <summary>
    /// Hides the notice strip, clears the name and level fields, and resets joining to auto each
    /// time the panel is shown.
    /// </summary>
    public void SettingMenu()
    {
        UIManager.s_Instance.m_AllianceMenu.SettingNoti(GuildNotiKind_E.None);
        GetMyGuildInfo();

        allianceInputField.text = string.Empty;
        joinLevelInputField.text = string.Empty;
        bAutoJoin = true;

        SetGuildMark();
        SetCreateInfo();
        SetJoinInfo();
        SetSpriteNum();
    }

    void GetMyGuildInfo()
    {
        if (NetworkMgr.IsConnected() == true)
        {
            StartCoroutine(GuildMgr.s_Instance.getMyGuildOPR(getMyGuildOPRDelegate));
        }
    }

    void SetGuildMark()
    {
        guildMarkImage.sprite = EpicTales.s_Instance.getGuildMarkIcon(guildMarkNum);
    }

    /// <summary>
    /// Each mode sets three texts from the translation table: the description, the toggle button
    /// label and the current state.
    /// </summary>
    void SetJoinInfo()
    {
        if (bAutoJoin == false) // Manual
        {
            joinInfoText.text = Translation.GetStr(4067);
            changeJoinInfoBtnText.text = Translation.GetStr(4069);
            joinStateText.text = Translation.GetStr(4082);
        }
        else // Auto
        {
            joinInfoText.text = Translation.GetStr(4068);
            changeJoinInfoBtnText.text = Translation.GetStr(4070);
            joinStateText.text = Translation.GetStr(4098);
        }
    }

    void SetCreateInfo()
    {
        // Shows the required level 10 and the cost 20000, formatted with "n0" group separators
        // (20,000 in an English culture); these match the checks in CreateAlliance.
        createInfoText.text = string.Format(Translation.GetStr(4071), 10, 20000.ToString("n0"));
    }

    public void SelectGuildMark(int markNum)
    {
        guildMarkNum = markNum;
        SetGuildMark();
    }

    void SetSpriteNum()
    {
        createBtnSpriteNum.SetSpriteNumber(20000);
    }

    /// <summary>
    /// Flips between auto and manual joining and refreshes the texts.
    /// </summary>
    public void ClickChangeJoinInfoBtn()
    {
        if (bAutoJoin == false) // Auto
        {
            bAutoJoin = true;
        }
        else // Manual
        {
            bAutoJoin = false;
        }

        SetJoinInfo();
    }


    /// <summary>
    /// Checks run in order, and the first failure shows a popup and returns: level below 10, gold
    /// below 20000, an invalid name, then a join level that is empty or outside 1 to
    /// c_iMaxLordLevel. Example: level 12, 25000 gold, a valid name and join level 0 stops at the
    /// level-range popup. A non-numeric join level makes Convert.ToInt32 throw a FormatException.
    /// When offline, nothing is sent.
    /// </summary>
    public void CreateAlliance()
    {
        if (EpicTales.s_Instance.m_iLordLevel < 10)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(4176), 10));
            return;
        }

        if (EpicTales.s_Instance.m_iGold < 20000)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }

        string guildName = allianceInputField.text.Trim();
        
		ErrorCode checkRetCode = IsValidName(guildName);
        if (checkRetCode != ErrorCode.Ok)
        {
            if (checkRetCode == ErrorCode.PlayerNameLength)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6074));
                return;
            }
            else if (checkRetCode == ErrorCode.PlayerNameInvalid)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6075));
                return;
            }
            else if (checkRetCode == ErrorCode.PlayerNameSlang)
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6075));
                return;
            }

        }

        string joinLvStr = joinLevelInputField.text.Trim();
        if (string.IsNullOrEmpty(joinLvStr) || Convert.ToInt32(joinLvStr) < 1 || Convert.ToInt32(joinLvStr) > Const.c_iMaxLordLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format("{0} (Lv.1 ~ Lv.{1})", Translation.GetStr(10129), Const.c_iMaxLordLevel));
            return;
        }
        

        if (NetworkMgr.IsConnected() == true)
        {
            StartCoroutine(GuildMgr.s_Instance.createGuildOPR(allianceInputField.text, (short)guildMarkNum, bAutoJoin, Convert.ToInt32(joinLevelInputField.text), createGuildOPRDelegate));

        }
    }

    /// <summary>
    /// Returns the first failing check in this order: length, special characters for the current
    /// language, the general slang list, then the name slang list. Both slang lists give
    /// PlayerNameSlang, which CreateAlliance reports with the same text as PlayerNameInvalid.
    /// </summary>
    public ErrorCode IsValidName(string name)
    {
        if (NameChecker.IsInvalidLength(name) == true)
        {
            DBG.Log("name has Over Length character. Input Name : " + name);
            return ErrorCode.PlayerNameLength;
        }

        if (NameChecker.HasSpecialChar(name, (int)Translation.s_Instance.m_LocalizationType) == true)
        {
            DBG.Log("name has special character. Input Name : " + name);
            return ErrorCode.PlayerNameInvalid;
        }
        if (EpicTales.s_Instance.slang.match(name) > 0)
        {
            DBG.Log("name has Slang character. Input Name : " + name);
            return ErrorCode.PlayerNameSlang;
        }
        if (EpicTales.s_Instance.slangName.match(name) > 0)
        {
            //조건 2:동맹 명일 경우
            DBG.Log("name has Slang character. Input Name : " + name);
            return ErrorCode.PlayerNameSlang;
        }

        return ErrorCode.Ok;
    }
    
    public void ClickSelectMark()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.SelectGuildMarkPopup);
        UIManager.s_Instance.m_SelectGuildMarkPopup.SettingPopup(guildMarkNum);
    }

    /// <summary>
    /// Stores the fetched guild in AllianceMenu. A non-null result refreshes the global guild
    /// fields when its id is positive and then re-runs AllianceMenu.SettingMenu. The request icons
    /// are updated from myGuildReqMember whether or not the call succeeded.
    /// </summary>
    public void getMyGuildOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) == true)
        {
            DBG.Log("[getMyGuildOPR] Success! ");
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = myGuild;
            if (myGuild != null)
            {
                if (myGuild.GId > 0)
                {
                    EpicTales.s_Instance.myGuildId = myGuild.GId;
                    EpicTales.s_Instance.myGuildName = myGuild.GName;
                    EpicTales.s_Instance.myGuildMasterId = myGuild.MasterId;
                    RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();
                }
                DBG.Log("Guild Id = " + myGuild.GId);
                UIManager.s_Instance.m_AllianceMenu.SettingMenu();
            }
        }
        else
        {
            DBG.Log("[getMyGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }

        if(EpicTales.s_Instance.myGuildReqMember > 0 )
        {
            if (MainMenuLowBtnManager.sInstance != null)
                MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(true);

            if (UIManager.s_Instance.m_AllianceMenu != null)
                UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(true);
        }
        else
        {
            if (MainMenuLowBtnManager.sInstance != null)
                MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(false);

            if (UIManager.s_Instance.m_AllianceMenu != null)
                UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(false);
        }
    }

    public void createGuildOPRDelegate(sbyte returnCode, Guild myGuild, int iGold)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) == true)
        {
            DBG.Log("[createGuildOPR] Success! new Guild Id : " + myGuild.GId);
            UIManager.s_Instance.m_AllianceMenu.JoinAllianceSetting(myGuild);
            // Gold is replaced with the amount returned by the server rather than reduced locally.
            EpicTales.s_Instance.m_iGold = iGold;
        }
        else
        {
            DBG.Log("[createGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }
}
