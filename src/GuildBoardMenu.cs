/*
 * Runs the guild message board. Opening the menu first re-fetches the player's guild, and only
 * when the server returns a guild does it reset the board and request the first page of posts.
 * Each page reply replaces boardListRecv and appends its posts as cells, turning author, recommend
 * flag and time into display form. Posting trims and length-checks the input, filters it, sends
 * it, then clears the field and reloads the board from the top. The guild reply also updates the
 * cached guild id, name and master id, the guild chat channel and the join-request notification
 * icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GuildSystem;

public class GuildBoardMenu : MonoBehaviour
{
    public ReuseableScroller boardScroller;
    public GridLayoutGroup boardGrid;
    public RectTransform boardGridTrans;
    public InputField inputField;
    public ButtonSound moreReadBtn;
    public LocalizedText moreReadBtnText;

    List<Board> boardListRecv = new List<Board>();

    string token = "notimplement";
    /// <summary>
    /// Page size passed to every boardSyncOPR request.
    /// </summary>
    public int getBoardListCount = 10;

    /// <summary>
    /// Set by ShowBoardList so that only the first page after a reset scrolls to the top; later
    /// pages append without moving the view.
    /// </summary>
    bool bFirstRefresh;

    public void SettingMenu()
    {
        // 그룹탭 Notification
        UIManager.s_Instance.m_AllianceMenu.SettingNoti(GuildNotiKind_E.Show);

        // 입력창 초기화
        inputField.text = string.Empty;

        // 길드 정보
        GetMyGuildInfo();
    }

    void GetMyGuildInfo()
    {
        // Offline, nothing is cleared or requested and the board keeps its old contents.
        if (NetworkMgr.IsConnected())
        {
            // Reset Scroll
            boardScroller.Clear();
            boardScroller.ForceUpdate();

            // 나의 길드가 변했을수도 있으므로 체크
            StartCoroutine(GuildMgr.s_Instance.getMyGuildOPR(getMyGuildOPRDelegate));
        }
    }

    public void ShowBoardList()
    {
        // Reset Scroll
        boardScroller.Clear();
        boardScroller.ForceUpdate();

        bFirstRefresh = true;
        // 길드 게시판 가져오기
        GetBoardList();
    }

    // '더 읽기' 버튼 활성화 조건
    public void CheckMoreReadCall()
    {
        // Enables the button only once the grid has scrolled past its height minus two cells, e.g.
        // height 1000 with cell height 100 needs a y above 800; otherwise it is disabled and its
        // text drawn at half alpha.
        if (boardGridTrans.localPosition.y > boardGridTrans.sizeDelta.y - boardGrid.cellSize.y*2)
        {
            moreReadBtn.interactable = true;
            moreReadBtnText.color = new Color(moreReadBtnText.color.r, moreReadBtnText.color.g, moreReadBtnText.color.b, 1.0f);
        }
        else
        {
            moreReadBtn.interactable = false;
            moreReadBtnText.color = new Color(moreReadBtnText.color.r, moreReadBtnText.color.g, moreReadBtnText.color.b, 0.5f);
        }
    }

    public void GetBoardList(bool bRelay = false)
    {
        if (NetworkMgr.IsConnected())
        {
            // bRelay and getBoardListCount go to boardSyncOPR unchanged; the reply arrives in
            // getBoardListOPRDelegate.
            StartCoroutine(BoardMgr.s_Instance.boardSyncOPR(1, token, RootSingleTone.BoardURL, 0, UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, bRelay, getBoardListCount, getBoardListOPRDelegate));
        }
    }

    void RefreshBoardList()
    {
        for(int i=0; i<boardListRecv.Count; ++i)
        {
            BoardWrittenCellInfo info = new BoardWrittenCellInfo();
            info.serNo = (int)boardListRecv[i].serNo;
            info.userNameStr = boardListRecv[i].userName;
            info.recomNum = boardListRecv[i].recom;
            
            {
                // A post is flagged when its author id equals the cached guild master id; with no
                // cached guild no post is flagged.
                if (UIManager.s_Instance.m_AllianceMenu.myGuildRecv != null && UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MasterId == boardListRecv[i].id)
                {
                    info.bRecommand = true;
                }
                else
                {
                    info.bRecommand = false;
                }
            }

            // The scroller's count before Add is the index this cell will take, so idx and
            // normalIdx match its position.
            info.idx = info.normalIdx = boardScroller.Count;
            info.userId = (int)boardListRecv[i].id;

            info.bodyStr = boardListRecv[i].body;
            DateTime localTime = boardListRecv[i].regTime;
            // Adds the device's current local-minus-UTC offset, e.g. at UTC+9 a time of 14:00:00
            // becomes 23:00:00.
            localTime = localTime.AddSeconds((DateTime.Now - DateTime.UtcNow).TotalSeconds);
            info.regTime = localTime.ToString("yyyy-MM-dd HH:mm:ss");

            boardScroller.Add(info);
        }

        if(bFirstRefresh)
        {
            boardScroller.FocusIndex(0);
            bFirstRefresh = false;
        }
     }

    /// <summary>
    /// Accepts trimmed text of 1 to 140 characters; outside that range a notice pops up and nothing
    /// is sent, so input of only spaces counts as empty. The slang filter runs after the length
    /// check, on text already within the limit.
    /// </summary>
    public void InsertBoard()
    {
        // 액션 유니크문자 아웃
        string inputString = inputField.text.Trim();

        // 입력제한
        if (inputString.Length == 0)
        {
            // NoticePopup
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4209));
            return;
        }

        // 입력제한
        if (inputString.Length > 140)
        {
            // NoticePopup
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4197));
            return;
        }
        // Offline, the text stays in the field and nothing is sent.
        if (NetworkMgr.IsConnected())
        {
            inputString = EpicTales.s_Instance.slang.filter(inputString);
            StartCoroutine(BoardMgr.s_Instance.insertBoardOPR(1, token, RootSingleTone.BoardURL, UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId, EpicTales.s_Instance.m_Id, EpicTales.s_Instance.m_playerName, inputString, insertBoardOPRDelegate));
        }
    }

    public void getBoardListOPRDelegate(BoardErrorCode returnCode, List<Board> recomList, List<Board> boardList)
    {
        if (returnCode == BoardErrorCode.NONE)
        {
            DBG.Log("[getBoardListOPR] Success ");
        }
        else
        {
            DBG.Log("[getBoardListOPR] response FAIL. returnCode : " + returnCode);
        }

        if (boardList == null)
        {
            DBG.Log("[getBoardListOPR] BoardResult is NULL");
        }
        else
        {
            DBG.Log("[getBoardListOPR] BoardResult Total Count : " + boardList.Count);
        }

        // boardList is assigned even when the request fails; a null list is replaced by an empty
        // one so RefreshBoardList adds nothing.
        boardListRecv = boardList ?? new List<Board>();
        RefreshBoardList();
    }

    public void insertBoardOPRDelegate(BoardErrorCode returnCode, Board boardRemain)
    {
        if (returnCode == BoardErrorCode.NONE)
        {
            DBG.Log("[insertBoardOPR] Success! ");
        }
        else
        {
            DBG.Log("[insertBoardOPR] response FAIL. returnCode : " + returnCode);
        }

        // The field is cleared and the board reloaded from the top whether or not the insert
        // succeeded.
        inputField.text = string.Empty;

        ShowBoardList();
     }

    // 나의 길드에 따라 Hide New 처리
    public void getMyGuildOPRDelegate(sbyte returnCode, Guild myGuild)
    {
        if (EpicTales.s_Instance.GuildErrorCheck(returnCode))
        {
            DBG.Log("[getMyGuildOPR] Success! ");
            // The cached guild is replaced even when myGuild is null; the board reloads only for a
            // non-null guild, and the global guild fields and chat channel change only when GId is
            // positive.
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = myGuild;
            if (myGuild != null)
            {
                ShowBoardList();
                if (myGuild.GId > 0)
                {
                    EpicTales.s_Instance.myGuildId = myGuild.GId;
                    EpicTales.s_Instance.myGuildName = myGuild.GName;
                    EpicTales.s_Instance.myGuildMasterId = myGuild.MasterId;
                    RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();
                }
                DBG.Log("Guild Id = " + myGuild.GId);
            }
            // Runs on every successful reply, with or without a guild.
            UIManager.s_Instance.m_AllianceMenu.SwitchButton(true);
        }
        else
        {
            DBG.Log("[getMyGuildOPR] response FAIL. returnCode : " + (GuildErrorCode)returnCode);
            // On failure the cached guild identity is reset to empty values and the chat channel
            // re-evaluated; only return code 10 also rebuilds the alliance menu.
            UIManager.s_Instance.m_AllianceMenu.myGuildRecv = null;
            EpicTales.s_Instance.myGuildId = 0;
            EpicTales.s_Instance.myGuildName = string.Empty;
            EpicTales.s_Instance.myGuildMasterId = 0;
            RootSingleTone.s_Instance.GetChatConnObj().TryChangeGuildChannel();

            // 길드 가입 실패 상태면
            if(returnCode == 10)
            {
                UIManager.s_Instance.m_AllianceMenu.SettingMenu();
            }
        }

        // Runs after either branch: both notification icons follow myGuildReqMember, each set only
        // if its owner exists.
        if (EpicTales.s_Instance.myGuildReqMember > 0)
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

}
