/*
 * Lets the player pick another member of their guild and hand them the guild master role.
 * SettingPopup clears the list and asks the server for the members. The callback fills mlst_Member
 * with everyone except the player's own id. RefreshSelect draws the member at mi_SelectIdx, and
 * Next and Prev wrap around the list. ClickOk sends the chosen member's id. A confirmed change
 * updates the stored master id and redraws the alliance menu before the popup closes.
 */
using System.Collections.Generic;
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hands the guild master role to another member. The members of the player's guild are paged
/// through one at a time; confirming sends handOverGuildMasterOPR.
/// </summary>
public class GiveGuildReaderPopup : UIPopup
{
    public Image charImage;
    public Text mt_MemberName;
    public Text mt_MemberLevel;
    public Text mt_Page;
    public ButtonSound okBtn;

    /// <summary>
    /// Holds the members other than the player, in the order the server sent them; while the list
    /// is non-empty, mi_SelectIdx stays inside it.
    /// </summary>
    List<GuildUserInfo> mlst_Member = new List<GuildUserInfo>();
    int mi_SelectIdx;

    /// <summary>
    /// Asks for the member list of the player's guild (the guild loaded by the administration tab
    /// carries none) and pages through the members other than the player.
    /// </summary>
    public void SettingPopup()
    {
        // The list is emptied and drawn before the request goes out, so the member and page from
        // an earlier opening never show while the answer is pending, and OK stays disabled.
        mlst_Member.Clear();
        mi_SelectIdx = 0;
        RefreshSelect();

        Guild guild = UIManager.s_Instance.m_AllianceMenu.myGuildRecv;
        // Without a guild or a connection no request is sent, so the popup stays on the empty
        // "0/0" page with OK disabled.
        if (guild != null && NetworkMgr.IsConnected())
            StartCoroutine(GuildMgr.s_Instance.getGuildMemberOPR(guild.GId, getGuildMemberOPRDelegate));
    }

    void getGuildMemberOPRDelegate(sbyte returnCode, List<GuildUserInfo> memberList)
    {
        mlst_Member.Clear();
        mi_SelectIdx = 0;
        // On an error code or a null list the page stays empty instead of keeping stale entries.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) && memberList != null)
        {
            foreach (GuildUserInfo member in memberList)
            {
                if (member.Id != EpicTales.s_Instance.m_Id)
                    mlst_Member.Add(member);
            }
        }

        RefreshSelect();
    }

    void RefreshSelect()
    {
        okBtn.interactable = mlst_Member.Count > 0;
        if (mlst_Member.Count == 0)
        {
            mt_MemberName.text = string.Empty;
            mt_MemberLevel.text = string.Empty;
            mt_Page.text = "0/0";
            return;
        }

        GuildUserInfo member = mlst_Member[mi_SelectIdx];
        // A LordIcon of 10000 or below falls back to heroElementDic row 11001 for the portrait.
        int icon = member.LordIcon > 10000 ? member.LordIcon : 11001;
        charImage.sprite = EpicTales.s_Instance.getHeroIcon(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[icon].heroIcon);
        mt_MemberName.text = member.PlayerName;
        mt_MemberLevel.text = string.Format("Lv.{0}", member.LordLevel);
        mt_Page.text = string.Format("{0}/{1}", mi_SelectIdx + 1, mlst_Member.Count);
    }

    public void ClickNext()
    {
        if (mlst_Member.Count == 0)
            return;
        // With 3 members, index 2 moves to (2+1)%3 = 0.
        mi_SelectIdx = (mi_SelectIdx + 1) % mlst_Member.Count;
        RefreshSelect();
    }

    public void ClickPrev()
    {
        if (mlst_Member.Count == 0)
            return;
        // Count is added before subtracting so the left operand never goes negative; with 3
        // members, index 0 becomes (0+3-1)%3 = 2.
        mi_SelectIdx = (mi_SelectIdx + mlst_Member.Count - 1) % mlst_Member.Count;
        RefreshSelect();
    }

    public void ClickOk()
    {
        Guild guild = UIManager.s_Instance.m_AllianceMenu.myGuildRecv;
        // Nothing is sent without a guild, a member to pick or a connection.
        if (guild == null || mlst_Member.Count == 0 || !NetworkMgr.IsConnected())
            return;

        StartCoroutine(GuildMgr.s_Instance.handOverGuildMasterOPR(guild.GId, mlst_Member[mi_SelectIdx].Id, handOverGuildMasterOPRDelegate));
    }

    void handOverGuildMasterOPRDelegate(sbyte returnCode, long targetId, bool bChanged)
    {
        // State changes only when the code is a success and bChanged is set; the master id comes
        // from the reply's targetId, not from the picked entry.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode) && bChanged)
        {
            EpicTales.s_Instance.myGuildMasterId = targetId;
            Guild guild = UIManager.s_Instance.m_AllianceMenu.myGuildRecv;
            if (guild != null)
                guild.MasterId = targetId;
            HidePopup();
            // The alliance menu is redrawn after the stored guild has taken the new MasterId.
            UIManager.s_Instance.m_AllianceMenu.SettingMenu();
        }
        else
        {
            DBG.Log("[handOverGuildMasterOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GiveGuildReaderPopup);
    }
}
