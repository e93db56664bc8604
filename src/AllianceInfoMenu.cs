using System.Collections.Generic;
using GuildSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guild info tab of the alliance menu for a member: the player's guild (mark, name, master,
/// level, points, notice, introduction) and its member list, and the button to leave the guild. It
/// reloads whenever it is shown and after a member was kicked.
/// </summary>
public class AllianceInfoMenu : UIMenu
{
    public Image markImage;
    public Text mt_GuildName;
    public Text mt_MasterName;
    public Text mt_Level;
    public Text mt_Point;
    public Text mt_MemberCount;
    public Text mt_Notice;
    public Text mt_Introduction;
    public ReuseableScroller memberScroll;

    void OnEnable()
    {
        if (EpicTales.s_Instance != null && GuildMgr.s_Instance != null)
            SetGuildInfo();
    }

    public void SetGuildInfo()
    {
        if (!NetworkMgr.IsConnected())
            return;
        StartCoroutine(GuildMgr.s_Instance.getMyGuildOPR(getMyGuildOPRDelegate));
    }

    /// <summary>
    /// Asks the member to confirm leaving the guild (GuildWithdrawalPopup).
    /// </summary>
    public void ShowWithdrawalPopup()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildWithdrawalPopup, false);
        UIManager.s_Instance.m_GuildWithdrawalPopup.SettingPopup();
    }

    void getMyGuildOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        if (!EpicTales.s_Instance.GuildErrorCheck(returnCode) || myGuild == null)
            return;

        UIManager.s_Instance.m_AllianceMenu.myGuildRecv = myGuild;

        markImage.sprite = EpicTales.s_Instance.getGuildMarkIcon(myGuild.GMark);
        mt_GuildName.text = myGuild.GName;
        mt_MasterName.text = myGuild.MasterName;
        mt_Level.text = string.Format("Lv.{0}", myGuild.GLevel);
        mt_Point.text = myGuild.GPoint.ToString("n0");
        mt_Notice.text = myGuild.Notice;
        mt_Introduction.text = myGuild.Introduction;

        StartCoroutine(GuildMgr.s_Instance.getGuildMemberOPR(myGuild.GId, getGuildMemberOPRDelegate));
    }

    void getGuildMemberOPRDelegate(sbyte returnCode, List<GuildUserInfo> memberList)
    {
        memberScroll.Clear();
        if (!EpicTales.s_Instance.GuildErrorCheck(returnCode) || memberList == null)
        {
            mt_MemberCount.text = "0";
            return;
        }

        for (int i = 0; i < memberList.Count; i++)
        {
            AllianceInfoPeopleCellInfo info = new AllianceInfoPeopleCellInfo();
            info.userInfo = memberList[i];
            info.idx = i;
            memberScroll.Add(info);
        }
        mt_MemberCount.text = memberList.Count.ToString();
        if (memberScroll.Count > 0)
            memberScroll.FocusIndex(0);
    }
}
