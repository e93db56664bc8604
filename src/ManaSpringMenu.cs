/*
 * Drives the guild attendance panel. Opening it hides the give button and requests the attendee
 * list; the reply fills the scroller, reward slots, count text, gauge and button label, then shows
 * the button. Pressing the button checks the player's attend state and, when allowed, sends an
 * attend request whose reply refreshes the same views and the reward slots' active images. Both
 * replies write the attend time, list and count into the alliance menu's cached guild object,
 * which every label and the gauge read. The gauge maximum is 5 in the editor and 25 in builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GuildSystem;

public class ManaSpringMenu : MonoBehaviour
{
    public GameObject giveManaButton;
    public LocalizedText giveManaText;
    public LocalizedText manaGaugeText;
    public Image topGaugeImage;
    public ReuseableScroller userScoller;
    public ManaSpringRewardItem[] rewardItemList;
    public GameObject manaSpringEff;

    public void SettingMenu()
    {
        // 그룹탭 Noti 제거
        UIManager.s_Instance.m_AllianceMenu.SettingNoti(GuildNotiKind_E.None);

        // 가입자 조회
        GetJoinUserList();
    }

    /// <summary>
    /// Offline, nothing is cleared or hidden. Online, the button stays hidden until a successful
    /// reply shows it again, so a failed reply leaves it hidden.
    /// </summary>
    void GetJoinUserList()
    {
        if (NetworkMgr.IsConnected())
        {
            // Reset Scroll
            userScoller.Clear();
            userScoller.ForceUpdate();

            // 버튼 안보이게 처리 ==> 성공 시 보이게
            giveManaButton.SetActive(false);

            StartCoroutine(GuildMgr.s_Instance.getAttendPlayerListOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, EpicTales.s_Instance.m_Id, getAttendPlayerListOPRDelegate));
        }
    }

    /// <summary>
    /// State 1 selects the first label and turns the effect on; any other state, including -1,
    /// selects the second and turns it off.
    /// </summary>
    void SetGiveManaText()
    { 
        // 이미 급여 받음
        if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateAttend(EpicTales.s_Instance.m_Id) == 1)
        { 
            giveManaText.text = Translation.GetStr(4090);
            manaSpringEff.SetActive(true);
        }
        else
        {
            giveManaText.text = Translation.GetStr(4088);
            manaSpringEff.SetActive(false);
        }
    }

    void SetManaText()
    {
        byte attendCount = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendCount;
        // Renders as label, count, slash and maximum, e.g. 7 attendees in a build give the label
        // followed by 7/25.
        manaGaugeText.text = string.Format("{0} {1}/{2}", Translation.GetStr(4089), attendCount, Application.isEditor ? "5" : "25");
    }

    void SetManaGauge()
    {
        // 출석 명 수
        byte attendCount = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendCount;

        // Fill is the count divided by the maximum, e.g. 10 attendees of 25 give 0.4.
        if (Application.isEditor)
        {
            // 바 정의
            topGaugeImage.fillAmount = attendCount * 1 / (float)5;
        }
        else
        {
            // 바 정의
            topGaugeImage.fillAmount = attendCount * 1 / (float)25;
        }
    }

    /// <summary>
    /// Appends without clearing; callers clear the scroller before the request that leads here.
    /// </summary>
    void SettingScroll(List<GuildUserInfoDTO> userList)
    {
        for (int i = 0; i < userList.Count; ++i)
        {
            GuildEventJoinerCellInfo info = new GuildEventJoinerCellInfo();
            info.name = userList[i].PlayerName;
            info.lordIcon = userList[i].LordIcon;
            userScoller.Add(info);
        }

        // 정렬
        userScoller.FocusIndex(0);
    }

    void SettingItemList()
    {
        // Slot i receives its index plus the i-th id and count from guildAttendRewardElement, so
        // both lists need at least as many entries as rewardItemList.
        for (int i=0; i<rewardItemList.Length; ++i)
        {
            rewardItemList[i].SettingCell(i, EpicTales.s_Instance.m_protoDataMgr.guildAttendRewardElement.ItemIDList[i], EpicTales.s_Instance.m_protoDataMgr.guildAttendRewardElement.ItemCntList[i]);
        }
    }

    public void ClickCloseBtn()
    {
        UIManager.s_Instance.m_AllianceMenu.HideManaSpringPopup();
    }

    /// <summary>
    /// State 1 only shows a notice; -1 shows a notice and closes the alliance menu; any other state
    /// clears the list and sends the attend request.
    /// </summary>
    public void ClickGiveManaButton()
    {
        // 만약 출석을 했다면
        if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateAttend(EpicTales.s_Instance.m_Id) == 1)
        {
            // 알림
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4091));
        }
        // 길드 탈퇴중
        else if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GetStateAttend(EpicTales.s_Instance.m_Id) == -1)
        {
            //길드창 닫기 및 알림
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4075));
            UIManager.s_Instance.HideMenu(MENUNAME_E.AllianceMenu, false);
        }
        else
        {
            // Reset Scroll
            userScoller.Clear();

            // 마나 주입 버튼
            if (NetworkMgr.IsConnected())
            {
                // Clearing happened before the connection check, so offline the list stays empty
                // and no request is made.
                StartCoroutine(GuildMgr.s_Instance.attendGuildOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, EpicTales.s_Instance.m_Id, attendGuildOPRDelegate));
            }
        }
    }

    //출석 체크 요청
    public void getAttendPlayerListOPRDelegate(sbyte returnCode, DateTime endMeetingTime, List<GuildUserInfoDTO> attendPlayerList)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[getAttendPlayerListOPR] Success! endMeetingTime:" + endMeetingTime );
            for (int i = 0; i < attendPlayerList.Count; ++i)
            {
                DBG.Log("[getAttendPlayerListOPR] AttendPlayer No." + (i + 1) + ":" + attendPlayerList[i].PlayerName);
            }

            // 결과처리
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendTime = endMeetingTime;
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendPlayer = attendPlayerList;
            // The count comes from the size of the returned list.
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendCount = (byte)attendPlayerList.Count;

            // Setting Scroll
            SettingScroll(attendPlayerList);

            // Setting Item
            SettingItemList();

            // Button Active
            SetManaText();
            giveManaButton.SetActive(true);
            SetManaGauge();    // active후 처리
            SetGiveManaText();    // Setting Reward

        }
        else
        {
            DBG.Log("[getAttendPlayerListOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            // On failure the alliance menu is rebuilt and the give button stays hidden.
            UIManager.s_Instance.m_AllianceMenu.SettingMenu();
        }
    }

    // 마나 주입
    public void attendGuildOPRDelegate(sbyte returnCode, DateTime endMeetingTime, List<GuildUserInfoDTO> attendPlayerList)
    {
        // Only on success are the guild chat message sent and AchievementUpdate called.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[attendGuildOPR] Success! endMeetingTime:" + endMeetingTime);
            for (int i = 0; i < attendPlayerList.Count; ++i)
            {
                DBG.Log("[attendGuildOPR] AttendPlayer No." + (i + 1) + ":" + attendPlayerList[i].PlayerName);
            }

            // 결과처리
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendPlayer = attendPlayerList;
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendTime = endMeetingTime;
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AttendCount = (byte)attendPlayerList.Count;

            // Setting Scroll
            SettingScroll(attendPlayerList);

            // Button
            SetManaText();
            SetManaGauge();
            SetGiveManaText();

            // Setting Item?
            for (int i = 0; i < rewardItemList.Length; ++i)
            {
                // Unlike the list reply, reward slots are not set again; only their active images
                // are refreshed.
                rewardItemList[i].CheckActiveImage();
            }
            
            //길드 출석부 도장 채팅
            EpicTales.s_Instance.chatCanvas.SendTagMsg(eChatType.Guild, eNoticeType.GuildCheck, eSummonType.Special, true, 0, 0, string.Empty);

            // 매일 출석 업적
            EpicTales.s_Instance.AchievementUpdate(62, 1);

        }
        else
        {
            DBG.Log("[attendGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            UIManager.s_Instance.m_AllianceMenu.SettingMenu();
        }
    }
}
