/*
 * Starts a guild meeting that costs a fixed 20000 guild points. SettingPopup fills the point
 * label, the reward slots and a reused tooltip. The start button refuses while a meeting is still
 * running or points are short, and otherwise sends the request. The callback stores the new end
 * time and point total in the alliance menu's guild data, announces the meeting in guild chat and
 * closes.
 */
using UnityEngine;
using System;
using GuildSystem;
using UnityEngine.UI;

public class GuildDinnerPopup : UIPopup
{
    public Text guildPointText;
    public AchievementRewardItem[] rewardItemList;

    /// <summary>
    /// Created from the shared item-info prefab on first use and kept, so later SettingPopup calls
    /// only reinitialize it.
    /// </summary>
    SubInfoTooltip toolTip;

    public void SettingPopup()
    {
        SetGuildPointText();
        SetItemList();
        SetToolTip();
    }

    void SetToolTip()
    {
        if (toolTip == null)
        {
            GameObject tooltipPrefab = EpicTales.s_Instance.ItemInfo;
            GameObject tooltip = Instantiate(tooltipPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = tooltip.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(this.transform);
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }

    void SetGuildPointText()
    {
        // Shows current points against the 20000 that ClickStartDinner requires.
        guildPointText.text = string.Format("{0}/{1}", UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GPoint, 20000);
    }

    void SetItemList()
    {
        // Slot i shows reward i, so guildMeetingRewardList must hold at least as many entries as
        // there are slots.
        for (int i = 0; i < rewardItemList.Length; ++i)
        {
            rewardItemList[i].SettingItem(EpicTales.s_Instance.m_protoDataMgr.guildMeetingRewardList[i].ItemId, 0);
        }
    }

    public void ClickStartDinner()
    {
        var remainTime = GuildMgr.s_Instance.GetRemainTime(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime);
        // Remaining time in seconds. Any positive value, for example 90 seconds left, means the
        // current meeting has not ended, so a new one is refused.
        float timeCost = remainTime.Ticks / (float)TimeSpan.TicksPerSecond;

        if (timeCost > 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(341));         // 이미 식사 중 입니다.
            return;
        }

        if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GPoint < 20000)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4232));         // 기부를 통해 포인트를 모아주세요.
            return;
        }

        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(GuildMgr.s_Instance.openGuildMeetingOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, openGuildMeetingOPRDelegate));
        }
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildDinnerPopup);
    }

    public void openGuildMeetingOPRDelegate(sbyte returnCode, DateTime endMeetingTime, int resultGPoint)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[openGuildMeetingOPR] Success! endMeetingTime:" + endMeetingTime);
            // Caching the server's end time and point total lets the next ClickStartDinner check
            // see the running meeting without a reload.
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime = endMeetingTime;
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GPoint = resultGPoint;

            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Guild, eNoticeType.GuildMeeting, eSummonType.Special, true, 0, 0);

            UIManager.s_Instance.m_AllianceMenu.diningPopup.SetJoinBtnText();
            HidePopup();
        }
        else
        {
            // On failure the popup stays open.
            DBG.Log("[openGuildMeetingOPR] response FAIL. returnCode : " + (GuildSystem.GuildErrorCode)returnCode);
        }
    }
}
