/*
 * Drives the guild dinner panel. It fills the reward icons and tooltip, asks the guild server for
 * the list of dinner joiners, and labels and handles the join button according to the remaining
 * meeting time and the player's join state. Server replies arrive in the two delegate methods,
 * which write the new meeting time and player list into the alliance menu's cached guild object
 * and then append cells to the scroller. Each remaining-time check converts
 * GuildMgr.GetRemainTime's ticks to seconds, so a zero or past end time counts as expired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GuildSystem;

public class DinnerMenu : MonoBehaviour
{
    public ButtonSound joinDiningButton;
    public LocalizedText joinBtnText;
    public ReuseableScroller joinScroller;
    public AchievementRewardItem[] rewardItemList;

    /// <summary>
    /// Created by SetToolTip on its first call and reused afterwards.
    /// </summary>
    SubInfoTooltip toolTip;

    /// <summary>
    /// The member list request is asynchronous, so the button label set last comes from the cached
    /// meeting time; the list reply updates that time but does not relabel the button.
    /// </summary>
    public void SettingMenu()
    {
        UIManager.s_Instance.m_AllianceMenu.SettingNoti(GuildNotiKind_E.None);

        // tooltip
        SetToolTip();

        // Setting Item
        SettingItemList();

        // Setting Scroll
        GetJoinDinnerMemberList();

        // Activie 버튼
        SetJoinBtnText();
    }

    /// <summary>
    /// Appends one cell per player without clearing, so callers clear the scroller before the
    /// request that leads here; then it scrolls back to the first cell.
    /// </summary>
    void SettingScroll(List<GuildUserInfoDTO> meetingPlayerList)
    {
        for (int i = 0; i < meetingPlayerList.Count; ++i)
        {
            GuildEventJoinerCellInfo info = new GuildEventJoinerCellInfo();
            info.name = meetingPlayerList[i].PlayerName;
            info.lordIcon = meetingPlayerList[i].LordIcon;
            joinScroller.Add(info);
        }

        // 정렬
        joinScroller.FocusIndex(0);
    }

    public void SetJoinBtnText()
    {
        // Dividing by 10,000,000 turns ticks into seconds, e.g. 25,000,000 ticks of remaining time
        // give 2.5.
        float sec = (GuildMgr.s_Instance.GetRemainTime(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime).Ticks / 10000000f);
        if (sec > 0)
        {
            // While time remains, join state 1 picks one label and any other state picks a second;
            // once time runs out a third label is used whatever the state.
            if(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateJoinMeeting(EpicTales.s_Instance.m_Id) == 1)
            {
                joinBtnText.text = Translation.GetStr(10133);
            }
            else
            {
                joinBtnText.text = Translation.GetStr(4093);
            }
        }
        else
        {
            joinBtnText.text = Translation.GetStr(4084);
        }
    }

    void SettingItemList()
    {
        // Slot i takes the i-th entry of guildMeetingRewardList, so that list must hold at least
        // as many entries as rewardItemList.
        for (int i = 0; i < rewardItemList.Length; ++i)
        {
            rewardItemList[i].SettingItem(EpicTales.s_Instance.m_protoDataMgr.guildMeetingRewardList[i].ItemId, 0, false);
        }
    }

    /// <summary>
    /// Instantiates the tooltip prefab once, parented under this menu at unit scale; every call,
    /// first or not, then re-initialises it through InitTooltip.
    /// </summary>
    public void SetToolTip()
    {
        //1. 처음일 경우 프리팹 생성
        if (toolTip == null)
        {
            // 프리펩 로드
            GameObject itemInfoPrefab = EpicTales.s_Instance.ItemInfo;

            //프리팹 생성
            GameObject itemInfo = Instantiate(itemInfoPrefab, Vector3.zero, Quaternion.identity) as GameObject;

            //컴포넌트
            toolTip = itemInfo.GetComponent<SubInfoTooltip>();

            //부모지정 및 스케일조정
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }
        //처음이 아니라면 정보만 변경        
        toolTip.InitTooltip();
    }

    /// <summary>
    /// Offline, nothing happens, not even clearing. Online, the list is cleared first, and if the
    /// meeting has expired the method stops there, leaving the scroller empty with no request sent.
    /// </summary>
    void GetJoinDinnerMemberList()
    {
        if (NetworkMgr.IsConnected())
        {
            // Reset Scroll
            joinScroller.Clear();
            joinScroller.ForceUpdate();

            // 만료 시간이 지났으면
            float sec = (GuildMgr.s_Instance.GetRemainTime(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime).Ticks / 10000000f);
            if (sec <= 0)
            { 
                return;
            }

            StartCoroutine(GuildMgr.s_Instance.getMeetingPlayerListOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, getMeetingPlayerListOPRDelegate));
        }
    }

    public void ClickCloseBtn()
    {
        UIManager.s_Instance.m_AllianceMenu.HideDiningPopup();
    }

    // Dinner 참여 버튼 클릭
    public void ClickJoinDiningButton()
    {
        // Positive remaining time means the dinner is running and the join state decides between a
        // notice, a notice plus closing the alliance menu for state -1, or a join request;
        // otherwise the dinner material popup path runs.
        float sec = (GuildMgr.s_Instance.GetRemainTime(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime).Ticks / 10000000f);
        if (sec > 0)
        {
            // 만약 이미 참여중이라면
            if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateJoinMeeting(EpicTales.s_Instance.m_Id) == 1)
            { 
                // 알림 팝업 Open
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4094));
            }
            // 탈퇴중
            else if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateJoinMeeting(EpicTales.s_Instance.m_Id) == -1)
            {
                // 알림 팝업 Open 및 길드창 닫기
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4075));
                UIManager.s_Instance.HideMenu(MENUNAME_E.AllianceMenu, false);
            }
            // 참여
            else
            {
                // Reset Scroll
                joinScroller.Clear();

                // 참여 버튼
                if (NetworkMgr.IsConnected())
                {
                    // The scroller was cleared before the connection check, so the reply's
                    // SettingScroll refills an empty list; offline, the list just stays empty.
                    StartCoroutine(GuildMgr.s_Instance.joinGuildMeetingOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, EpicTales.s_Instance.m_Id, joinMeetingOPRDelegate));
                } 
            }
        }
        else
        {
            // 만료 1일 지났으면
            if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingType == 0)
            {
                //마스터 일때만 enable
                if (EpicTales.s_Instance.m_Id == EpicTales.s_Instance.myGuildMasterId)
                {
                    // 기부상자 만들기(를 하기 위한 재료팝업 열기)
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildDinnerPopup, false);
                    UIManager.s_Instance.m_GuildDinnerPopup.SettingPopup();
                }
                //길드원이면 '마스터만 기부상자를 만들 수 있습니다'
                else
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4474));
                    return;
                }
            }
            else
            {
                // 기부상자 만들기(를 하기 위한 재료팝업 열기)
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildDinnerPopup, false);
                // For any MeetingType other than 0 the popup opens for every member, skipping the
                // master check used above.
                UIManager.s_Instance.m_GuildDinnerPopup.SettingPopup();
            }
        }
    }

    // 참여한 인원 리스트
    public void getMeetingPlayerListOPRDelegate(sbyte returnCode, DateTime endMeetingTime, List<GuildUserInfoDTO> meetingPlayerList)
    {
        // GuildErrorCheck decides success; on failure the whole alliance menu is rebuilt through
        // its SettingMenu instead of this panel being updated.
        if(EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[getMeetingPlayerListOPR] Success! endMeetingTime:" + endMeetingTime + " playerCount:" + meetingPlayerList.Count);
            for (int i = 0; i < meetingPlayerList.Count; ++i)
            {
                DBG.Log("[getMeetingPlayerListOPR] MeetingPlayer No." + (i + 1) + ":" + meetingPlayerList[i].PlayerName);
            }

            // 결과처리
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime = endMeetingTime;
            // The server's end time and player list replace the cached values, so later
            // remaining-time checks use the server's view.
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingPlayer = meetingPlayerList;

            // Setting Scroll
             SettingScroll(meetingPlayerList);
        }
        else
        {
            DBG.Log("[getMeetingPlayerListOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            UIManager.s_Instance.m_AllianceMenu.SettingMenu();
        }
    }

    // 만찬 참여
    public void joinMeetingOPRDelegate(sbyte returnCode, DateTime endMeetingTime, GuildReward reward, List<GuildUserInfoDTO> meetingPlayerList)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[joinMeetingOPRDelegate] Success! endMeetingTime:" + endMeetingTime + " playerCount:" + meetingPlayerList.Count);
            for (int i = 0; i < meetingPlayerList.Count; ++i)
            {
                DBG.Log("[joinMeetingOPR] MeetingPlayer No." + (i + 1) + ":" + meetingPlayerList[i].PlayerName);
            }

            // 결과처리
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingTime = endMeetingTime;
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingPlayer = meetingPlayerList;

            // Setting Scroll
            SettingScroll(meetingPlayerList);

            // reward item 여러개(5) => 1 - Reward popup(하나씩만 보여 줌) => 글로벌 리스트
            SvrRewardItem item = new SvrRewardItem();
            // The single reward in the response is added to the inventory and then wrapped in a
            // one-element list, the form SettingPopup takes.
            item.Vnum = reward.itemVnum;
            item.Cnt = reward.itemCnt;
            //RewardItemm to inven
            EpicTales.s_Instance.AddRewardItemToInven(item);
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();

            List<SvrRewardItem> allReward = new List<SvrRewardItem>();
            allReward.Add(item);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.AchievementRewardPopup, false);
            UIManager.s_Instance.m_AchievementRewardPopup.SettingPopup(allReward, false);

            // Runs after MeetingTime and MeetingPlayer were replaced, so the label reflects the
            // updated guild data.
            SetJoinBtnText();
         }
        else
        {
            DBG.Log("[getMeetingPlayerListOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            UIManager.s_Instance.m_AllianceMenu.SettingMenu();
        }
    }
}
