/*
 * Drives the guild administration panel. Each time it is enabled, it clears the applicant list and
 * asks the guild manager for the player's guild. The response callback stores that guild on the
 * alliance menu, copies its id, name and master id into the global state, and refreshes the chat
 * channel. When a guild comes back, the panel fills its labels from the alliance menu's
 * myGuildRecv and then requests the member list, whose callback builds the scroller rows. The
 * label setters read myGuildRecv, so a guild response must have filled it first.
 */
using GuildSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AllianceAdministrationMenu : MonoBehaviour
{
    #pragma warning disable 649
    /// <summary>
    /// Cleared in GetMyGuildInfo before the member callback adds one row per returned user.
    /// </summary>
    public ReuseableScroller requestPeopleScroll;

    public LocalizedText allianceLevelText;
    public LocalizedText alliancePointText;
    public LocalizedText joinInfoText;
    public LocalizedText changeJoinInfoBtnText;
    public LocalizedText limitLevelText;

    public Image markImage;

    public InputField guildExamInput;
    public Text guildExamText;

    public Text dinnerTypeText;
    #pragma warning restore 649

    /// <summary>
    /// Replaced, not merged, by each successful member response; after a response with no list it
    /// holds an empty list rather than null.
    /// </summary>
    [HideInInspector]
    public List<GuildUserInfo> guildMemberList = new List<GuildUserInfo>();

    private void OnEnable()
    {
        // Sets the alliance menu's notice mode to ModifiShow each time this panel opens, before
        // the guild data is requested.
        UIManager.s_Instance.m_AllianceMenu.SettingNoti(GuildNotiKind_E.ModifiShow);
        GetMyGuildInfo();
    }

    private void GetMyGuildInfo()
    {
        // Without a connection nothing is cleared or requested, so the panel keeps whatever it
        // showed last.
        if (NetworkMgr.IsConnected())
        {
            // Rows are cleared and the scroller refreshed before the request starts, so the member
            // callback adds to an empty list.
            requestPeopleScroll.Clear();
            requestPeopleScroll.ForceUpdate();
            StartCoroutine(GuildMgr.s_Instance.getMyGuildOPR(getMyGuildOPRDelegate));
        }
    }

    /// <summary>
    /// Reached only after a successful guild response with a non-null guild. The member request is
    /// started last, after the labels are set.
    /// </summary>
    private void SetGuildMemberList()
    {
        // Example: a GLevel of 7 is shown as Lv.7.
        allianceLevelText.text = string.Format("Lv.{0}", UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GLevel);
        limitLevelText.text = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.JoinLevel.ToString();
        markImage.sprite = EpicTales.s_Instance.getGuildMarkIcon(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GMark);
        guildExamText.text = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.Introduction;

        SetGuildPointText();
        SetJoinInfoText();
        SetMeetingTypeText();
        GetMyGuildUserInfoList();
        UIManager.s_Instance.m_AllianceMenu.SetNotiText(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.Notice);
    }

    /// <summary>
    /// 가입정보안내 텍스트 설정
    /// </summary>
    private void SetJoinInfoText()
    {
        // Each branch sets the status label and the button caption together, so the two always
        // describe the same join mode.
        if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AutoJoin == false )
        {
            joinInfoText.text = Translation.GetStr(4082); //버튼으로 가입
            this.changeJoinInfoBtnText.text = Translation.GetStr(4069); //버튼가입변경
        }
        else
        {
            joinInfoText.text = Translation.GetStr(4081); //자동으로 가입
            this.changeJoinInfoBtnText.text = Translation.GetStr(4070); //자동가입변경
        }
    }

    /// <summary>
    /// 회식방식 설정
    /// </summary>
    private void SetMeetingTypeText()
    {
        // Any MeetingType other than EachAlone, including unexpected byte values, falls through to
        // the guild-wide text.
        if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingType == (byte) MeetingType_E.EachAlone)
        {
            dinnerTypeText.text = Translation.GetStr(4472); //각자회식
        }
        else
        {
            dinnerTypeText.text = Translation.GetStr(4473); //길드회식
        }
    }

    /// <summary>
    /// 연맹포인트 갱신
    /// </summary>
    public void SetGuildPointText()
    {
        // The n0 format adds group separators and no decimals, so 1234567 shows as 1,234,567 in a
        // culture that uses commas.
        alliancePointText.text = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GPoint.ToString("n0");
    }

    /// <summary>
    /// 나의 연맹의 유저정보리스트 불러오기
    /// </summary>
    public void GetMyGuildUserInfoList()
    {
        if (NetworkMgr.IsConnected())
        {
            // Uses the GId of the stored guild, so this needs a prior guild response; results go
            // to getReqGuildMemberOPRDelegate.
            StartCoroutine(GuildMgr.s_Instance.getReqGuildMemberOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, getReqGuildMemberOPRDelegate));
        }
    }

    /// <summary>
    /// 가입조건 변경 버튼 클릭(자동/버튼)
    /// </summary>
    public void ClickChangeJoinInfoBtn(bool bChangeInfo)
    {
        // bChangeInfo is passed unchanged to the join-state popup's SettingPopup.
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildJoinStateChangePopup, false);
        UIManager.s_Instance.m_GuildJoinStateChangePopup.SettingPopup(bChangeInfo);
    }

    /// <summary>
    /// 가입조건 변경 팝업
    /// </summary>
    public void ClickChangeLevelBtn()
    {
        // Same pattern as the other popup buttons: show the popup by name, then configure the
        // instance held on UIManager.
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildChangeLevelPopup, false);
        UIManager.s_Instance.m_GuildChangeLevelPopup.SettingPopup();
    }

    /// <summary>
    /// 연맹해산 팝업
    /// </summary>
    public void ShowAllianceBreakPopup()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GuildBreakPopup, false);
        UIManager.s_Instance.m_GuildBreakPopup.SettingPopup();
    }

    /// <summary>
    /// 연맹장 물려주기 팝업
    /// </summary>
    public void ShowGiveAllianceReaderPopup()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GiveGuildReaderPopup, false);
        UIManager.s_Instance.m_GiveGuildReaderPopup.SettingPopup();
    }

    /// <summary>
    /// 연맹정보 요청 응답
    /// </summary>
    public void getMyGuildOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        // On success the returned guild replaces the stored one even when it is null; a null guild
        // leaves the labels untouched.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[getMyGuildOPR] Success! ");
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = myGuild;
            if (myGuild != null)
            {
                // A GId of zero or less is still stored on the menu and the labels are still
                // filled, but the global id, name and master id are not overwritten.
                if (myGuild.GId > 0)
                {
                    EpicTales.s_Instance.myGuildId = myGuild.GId;
                    EpicTales.s_Instance.myGuildName = myGuild.GName;
                    EpicTales.s_Instance.myGuildMasterId = myGuild.MasterId;

                    // 접속 채팅 서버에 연맹피아 입장
                    RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();
                }


                DBG.Log("Guild Id = " + myGuild.GId);
                SetGuildMemberList();
            }
        }
        else
        {
            // Any failure clears the stored guild and the global id, name and master id, then
            // calls TryChangeGuildChannel as the success path does.
            DBG.Log("[getMyGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = null;
            EpicTales.s_Instance.myGuildId = 0;
            EpicTales.s_Instance.myGuildName = string.Empty;
            EpicTales.s_Instance.myGuildMasterId = 0;

            // 접속 채팅 서버에 연맹피아 입장
            RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();


            // Only the not-found code reloads the alliance menu through SettingMenu; other failure
            // codes leave it as it is.
            if (returnCode == (sbyte)GuildErrorCode.ReqGuildIdNotFound)
            {
                // 연맹 탈퇴나 만기 될 경우 연맹 메뉴 닫도록
                UIManager.s_Instance.m_AllianceMenu.SettingMenu();
            }
        }

        // 연맹 가입 신청자가 남아있을 경우
        if (EpicTales.s_Instance.myGuildReqMember > 0)
        {
            // Both notify icons follow myGuildReqMember, which this response does not set, whether
            // the request succeeded or failed. Each icon holder is null-checked before use.
            if (MainMenuLowBtnManager.sInstance != null)
            {
                MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(true);
            }

            if (UIManager.s_Instance.m_AllianceMenu != null)
            {
                UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(true);
            }
        }
        else
        {
            if (MainMenuLowBtnManager.sInstance != null)
            {
                MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(false);
            }

            if (UIManager.s_Instance.m_AllianceMenu != null)
            {
                UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 연맹정보 갱신
    /// </summary>
    public void updateGuildInfoOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        // Handles the response to guild settings changes. On success, only the join level, join
        // mode and meeting type labels are redrawn.
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[updateGuildInfoOPR] Success! update Guild Id : " + myGuild.GId);
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = myGuild;
            if (myGuild != null && myGuild.GId > 0)
            {
                EpicTales.s_Instance.myGuildId = myGuild.GId;
                EpicTales.s_Instance.myGuildName = myGuild.GName;
                EpicTales.s_Instance.myGuildMasterId = myGuild.MasterId;
            }

            limitLevelText.text = myGuild.JoinLevel.ToString();
            SetJoinInfoText();
            SetMeetingTypeText();

            // At most one popup is closed: the join-state popup if it is open, otherwise the level
            // popup.
            if (UIManager.s_Instance.m_GuildJoinStateChangePopup != null && UIManager.s_Instance.m_GuildJoinStateChangePopup.gameObject.activeSelf)
            {
                UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildJoinStateChangePopup);
            }
            else if (UIManager.s_Instance.m_GuildChangeLevelPopup != null && UIManager.s_Instance.m_GuildChangeLevelPopup.gameObject.activeSelf)
            {
                UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildChangeLevelPopup);
            }
        }
        else
        {
            DBG.Log("[updateGuildInfoOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }

    /// <summary>
    /// 연맹멤버 유저정보 리스트
    /// </summary>
    public void getReqGuildMemberOPRDelegate(sbyte returnCode, List<GuildUserInfo> guildUserInfoList)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            if (guildUserInfoList == null || guildUserInfoList.Count == 0)
            {
                DBG.Log("[getReqGuildMemberOPR] Success! But No one found.");
            }
            else
            {
                DBG.Log("[getReqGuildMemberOPR] Success! Count : " + guildUserInfoList.Count);
            }

            // A null list becomes an empty one, so the loop, the count check and guildMemberList
            // all work on a real list.
            if (guildUserInfoList == null)
            {
                guildUserInfoList = new List<GuildUserInfo>();
            }

            this.guildMemberList = guildUserInfoList;

            // Each row keeps its user and that user's position in the list; for example, the third
            // user gets idx 2.
            for (int i = 0; i < guildUserInfoList.Count; ++i)
            {
                AllianceInfoPeopleCellInfo tmepRowCell = new AllianceInfoPeopleCellInfo();
                tmepRowCell.userInfo = guildUserInfoList[i];
                tmepRowCell.idx = i;
                requestPeopleScroll.Add(tmepRowCell);
            }
            // Scrolls back to the first row even when no rows were added.
            requestPeopleScroll.FocusIndex(0);

            // Here the icons follow whether the member list has any entries, unlike the guild
            // response, which uses myGuildReqMember.
            if (guildUserInfoList.Count > 0)
            {
                if (MainMenuLowBtnManager.sInstance != null)
                {
                    MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(true);
                }

                if (UIManager.s_Instance.m_AllianceMenu != null)
                {
                    UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(true);
                }
            }
            else
            {
                if (MainMenuLowBtnManager.sInstance != null)
                {
                    MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(false);
                }

                if (UIManager.s_Instance.m_AllianceMenu != null)
                {
                    UIManager.s_Instance.m_AllianceMenu.mg_GuildNotifyIcon.SetActive(false);
                }
            }
        }
        else
        {
            DBG.Log("[getReqGuildMemberOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }
    public void EndEditExam()
    {
        // The field is emptied right after reading, so the typed text is dropped on every exit
        // path, including rejections.
        string str = guildExamInput.text.Trim();
        guildExamInput.text = string.Empty;

        // Outside the editor, an unchanged introduction sends nothing. In the editor the same text
        // is still sent, which fits ClickInputBtn starting the editor input empty.
        if (Application.isEditor == false &&
            str == guildExamText.text)
        {
            return;
        }

        // Text longer than 30 characters after trimming shows a notice popup and is not sent;
        // exactly 30 characters is accepted.
        if (str.Length > 30)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4197));
            return;
        }

        if (NetworkMgr.IsConnected())
        {
            // The slang filter runs after the length check, so the server receives the filtered
            // text and its length is not checked again.
            str = EpicTales.s_Instance.slang.filter( str );
            StartCoroutine(GuildMgr.s_Instance.updateGuildIntroduceOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, str, updateGuildIntroduceOPRDelegate));
        }
    }
    /// <summary>
    /// On success the returned guild replaces the stored one, and the label shows its Introduction
    /// rather than the text that was typed.
    /// </summary>
    public void updateGuildIntroduceOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[updateGuildInfoOPR] Success! update Guild Id : " + myGuild.GId);
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = myGuild;
            if (myGuild != null && myGuild.GId > 0)
            {
                EpicTales.s_Instance.myGuildId = myGuild.GId;
                EpicTales.s_Instance.myGuildName = myGuild.GName;
                EpicTales.s_Instance.myGuildMasterId = myGuild.MasterId;
            }

            guildExamText.text = myGuild.Introduction;
        }
        else
        {
            DBG.Log("[updateGuildInfoOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
        }
    }


    public void ClickInputBtn()
    {
        // In the editor, the visible introduction label is blanked, while on devices the input is
        // seeded with the current introduction for editing.
        if (Application.isEditor)
        {
            // 가입 인사말 입력칸을 맨처음에는 비우고 열기
            this.guildExamText.text = string.Empty;
        }
        else
        {
            this.guildExamInput.text = this.guildExamText.text;
        }

        // Focuses the input so typing starts right away; EndEditExam handles the result.
        guildExamInput.Select();
    }
}
