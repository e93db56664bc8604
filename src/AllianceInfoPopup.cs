/*
 * Shows one guild from SettingPopup, then ClickJoin checks the player's lord level and sends a
 * join request for m_Guild. The answer has two paths: an automatic join loads the player's guild
 * and hands it to the alliance menu, and a pending request closes the popup and reloads the
 * request list.
 */
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Details of a recommended guild with a join button. A guild that admits automatically makes
/// the player a member at once; otherwise the request shows up in the request list.
/// </summary>
public class AllianceInfoPopup : UIPopup
{
    public Image markImage;
    public Text mt_GuildName;
    public Text mt_MasterName;
    public Text mt_Level;
    public Text mt_MemberCount;
    public Text mt_JoinLevel;
    public Text mt_JoinType;
    public Text mt_Introduction;

    /// <summary>
    /// Set by SettingPopup and read by ClickJoin; while it is null, ClickJoin does nothing.
    /// </summary>
    Guild m_Guild;

    public void SettingPopup(Guild guild)
    {
        m_Guild = guild;
        // A null guild leaves the texts showing whatever they showed before.
        if (guild == null)
            return;

        markImage.sprite = EpicTales.s_Instance.getGuildMarkIcon(guild.GMark);
        mt_GuildName.text = guild.GName;
        mt_MasterName.text = guild.MasterName;
        mt_Level.text = string.Format("Lv.{0}", guild.GLevel);
        mt_MemberCount.text = guild.MemberCnt.ToString();
        mt_JoinLevel.text = string.Format("Lv.{0}", guild.JoinLevel);
        mt_JoinType.text = guild.AutoJoin ? Translation.GetStr(4081) : Translation.GetStr(4082);     // 자동으로 가입 / 버튼으로 가입
        mt_Introduction.text = guild.Introduction;
    }

    public void ClickJoin()
    {
        if (m_Guild == null || !NetworkMgr.IsConnected())
            return;

        // Lord level below JoinLevel stops the request: for example, lord level 9 against
        // JoinLevel 10 shows notice 396 with 10 filled in, and nothing is sent.
        if (EpicTales.s_Instance.m_iLordLevel < m_Guild.JoinLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(396), m_Guild.JoinLevel));
            return;
        }

        StartCoroutine(GuildMgr.s_Instance.requestJoinGuildOPR(m_Guild.GId, requestJoinGuildOPRDelegate));
    }

    void requestJoinGuildOPRDelegate(sbyte returnCode, bool bAutoJoined)
    {
        if (!EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[requestJoinGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            return;
        }

        if (bAutoJoined)
        {
            // Joined at once: load the guild and switch the alliance menu to member mode.
            StartCoroutine(GuildMgr.s_Instance.getMyGuildOPR(getMyGuildOPRDelegate));
        }
        else
        {
            // The request is only pending, so the popup closes and the request list reloads to
            // show it.
            HidePopup();
            UIManager.s_Instance.m_AllianceMenu.allianceListMenu.GetMyRequestGuildList();
        }
    }

    void getMyGuildOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        // On an error code the popup stays open and the alliance menu is left as it was.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            UIManager.s_Instance.m_AllianceMenu.AllHidePopup();
            UIManager.s_Instance.m_AllianceMenu.JoinAllianceSetting(myGuild);
        }
    }

    public void HidePopup()
    {
        UIManager.s_Instance.m_AllianceMenu.HideAllianceInfoPopup();
    }
}
