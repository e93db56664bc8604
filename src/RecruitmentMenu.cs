/*
 * Drives the friend recruitment screen with two scrollers, one for received requests and one for
 * recommended players. SettingMenu clears the notification flags and both lists, then starts
 * FriendMgr coroutines whose delegate callbacks refill them. Accept, reject and request calls from
 * the row cells start more coroutines, and their callbacks rebuild or trim the lists. A name
 * search goes straight to the game server and replaces the recommendations with the single result.
 * Each network action is skipped while NetworkMgr reports no connection.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using FriendSystem;

public class RecruitmentMenu : MonoBehaviour
{
    #region Properties

    public ButtonSound researchBtn;
    public ReuseableScroller receiveScroll;
    public ReuseableScroller recommendScroll;
    public InputField inputField;

    /// <summary>
    /// Id of the last SendRequest target, which requestFriendOPRDelegate uses to find the row to
    /// remove. A second request sent before the first reply overwrites it.
    /// </summary>
    private long selectId;

    #endregion

   
    void OnEnable()
    {
        // Clears the search box each time the menu is enabled.
        inputField.text = string.Empty;
    }

    /// <summary>
    /// Clears the friend-request flag on EpicTales and hides both notification icons. SettingMenu
    /// calls it before the connection check, so opening the screen turns the indicators off even
    /// while disconnected.
    /// </summary>
    private void OffNoti()
    {
        EpicTales.s_Instance.bReqFriend = false;
        MainMenuLowBtnManager.sInstance.mg_CooperativeNotifyIcon.SetActive(false);
        UIManager.s_Instance.m_CooperativeMenu.recruitmentNoti.SetActive(false);
    }

	#region Setting Menu
	public void SettingMenu ()
    {
        OffNoti();

        if (NetworkMgr.IsConnected())
        {
            // Each list is cleared before its coroutine starts because the matching callbacks only
            // add rows; without the clear, rows from an earlier visit would remain.
            receiveScroll.Clear();
            StartCoroutine(FriendMgr.s_Instance.reqFriendSyncOPR(eSyncReqType.AllSync, getReqFriendListOPRDelegate));

            recommendScroll.Clear();
            StartCoroutine(FriendMgr.s_Instance.getRecommandListOPR(getRecommandListOPRDelegate));
        }
    }
	#endregion

    #region ReSearch
    public void ReSearch()
    {
        if(NetworkMgr.IsConnected())
        {
            // The button stays disabled until getRecommandListOPRDelegate takes its success path
            // and enables it again.
            researchBtn.interactable = false;
            recommendScroll.Clear();
            StartCoroutine(FriendMgr.s_Instance.getRecommandListOPR(getRecommandListOPRDelegate));
        }
    }
    #endregion

    #region SendReject
    public void SendReject(long id)
    {
        if(NetworkMgr.IsConnected())
        {
            long selectedId = id;
            StartCoroutine(FriendMgr.s_Instance.rejectFriendOPR(selectedId, rejectFriendOPRDelegate));
        }
    }
    #endregion

    #region SendAccept
    public void SendAccept(long id)
    {
        if(NetworkMgr.IsConnected())
        {
            long selectedId = id;
            StartCoroutine(FriendMgr.s_Instance.acceptFriendOPR(selectedId, acceptFriendOPRDelegate));
        }
    }
    #endregion

    #region SendRequest
    public void SendRequest(long id)
    {
        if(NetworkMgr.IsConnected())
        {
            long selectedId = id;
            // Kept in the field so the callback can find the recommended row with this id.
            selectId = id;
            StartCoroutine(FriendMgr.s_Instance.requestFriendOPR(selectedId, requestFriendOPRDelegate));
        }
    }
    #endregion

    #region SendTestRequest
    public void SendTestRequest(long id)
    {
        if(NetworkMgr.IsConnected())
        {
            // Sends a test request with the target id and the player's own m_Id, then resyncs the
            // received list. The two coroutines run independently of each other.
            StartCoroutine(FriendMgr.s_Instance.requestFriendOPRTEST(id, EpicTales.s_Instance.m_Id));

            receiveScroll.Clear();
            StartCoroutine(FriendMgr.s_Instance.reqFriendSyncOPR(eSyncReqType.AllSync, getReqFriendListOPRDelegate));
        }
    }
    #endregion

    #region OPR_Delegate

    // requestFriendOPR Delegate
    public void requestFriendOPRDelegate(sbyte returnCode)
    {
        if(EpicTales.s_Instance.FriendErrorCheck(returnCode) == true)
        {
            // On success, removes the first recommended row whose fId matches selectId. If no row
            // matches, the list is only redrawn.
            for(int i = 0; i < recommendScroll.Count; i++)
            {
                if(((CooperativeRecruitmentCellInfo)recommendScroll[i]).reqFriend.fId == selectId)
                {
                    recommendScroll.RemoveAt(i);
                    break;
                }
            }

            recommendScroll.RefreshAll();

            DBG.Log("[requestFriendOPR] Success! ");
        }
        else
        {
            DBG.Log("[requestFriendOPR] response FAIL. returnCode : " + returnCode);

            // These two failure codes remove the row just as success does. Any other failure
            // leaves the list unchanged.
            if(returnCode == (int)ErrorCode.FRIEND_ALREADY_REQUEST
                || returnCode == (int)ErrorCode.FRIEND_ALREADY_FRIEND)
            {
                for(int i = 0; i < recommendScroll.Count; i++)
                {
                    if(((CooperativeRecruitmentCellInfo)recommendScroll[i]).reqFriend.fId == selectId)
                    {
                        recommendScroll.RemoveAt(i);
                        break;
                    }
                }

                recommendScroll.RefreshAll();
            }
        }

        // Runs whatever the result: while m_iQuestStep is below 12, each callback calls
        // QuestUpdate(8, 1).
        if (EpicTales.s_Instance.m_iQuestStep < 12)
        {
            EpicTales.s_Instance.QuestUpdate(8, 1);
        }

    }

    // acceptFriendOPR Delegate
    public void acceptFriendOPRDelegate(sbyte returnCode, MyFriend friend, List<ReqFriend> reqFriendList, List<MyFriend> myFriendList)
    {
        if(EpicTales.s_Instance.FriendErrorCheck(returnCode) == true)
        {
            DBG.Log("[acceptFriendOPR] Success! ");
            // The reply carries the full remaining request list, so the received scroller is
            // rebuilt from it instead of having one row removed.
            receiveScroll.Clear();
            for(int i = 0; i < reqFriendList.Count; i++)
            {
                var reqInfo = new CooperativeRecruitmentCellInfo();
                reqInfo.reqFriend = reqFriendList[i];

                receiveScroll.Add(reqInfo);
            }
        }
        else
        {
            DBG.Log("[acceptFriendOPR] response FAIL. returnCode : " + returnCode);
        }


        // This null check only changes what is logged.
        if(friend == null)
        {
            DBG.Log("[acceptFriendOPR] Result is NULL");
        }
        else
        {
            DBG.Log("[acceptFriendOPR] Success. accept Id : " + friend.fId);
        }
    }

    // rejectFriendOPR Delegate
    public void rejectFriendOPRDelegate(sbyte returnCode, ReqFriend friend, List<ReqFriend> reqFriendList)
    {
        if(EpicTales.s_Instance.FriendErrorCheck(returnCode) == true)
        {
            DBG.Log("[rejectFriendOPR] Success! ");
            // Rebuilt from the server's remaining request list, the same way the accept callback
            // does it.
            receiveScroll.Clear();
            for(int i = 0; i < reqFriendList.Count; i++)
            {
                var reqInfo = new CooperativeRecruitmentCellInfo();
                reqInfo.reqFriend = reqFriendList[i];
                reqInfo.bRecomCell = false;

                receiveScroll.Add(reqInfo);
            }
        }
        else
        {
            DBG.Log("[rejectFriendOPR] response FAIL. returnCode : " + returnCode);
        }

        if(friend == null)
        {
            DBG.Log("[rejectFriendOPR] Result is NULL");
        }
        else
        {
            DBG.Log("[rejectFriendOPR] Success. reject Id : " + friend.fId);
        }
    }

    // getReqFriendListOPR Delegate
    public void getReqFriendListOPRDelegate(sbyte returnCode, List<ReqFriend> friendList, int updateCnt)
    {
        if(EpicTales.s_Instance.FriendErrorCheck(returnCode) == true)
        {
            DBG.Log("[getReqFriendListOPR] Success! ");

            // Appends to receiveScroll without clearing it; SettingMenu and SendTestRequest clear
            // the scroller before starting this sync.
            for(int i = 0; i < friendList.Count; i++)
            {
                var reqInfo = new CooperativeRecruitmentCellInfo();
                reqInfo.reqFriend = friendList[i];
                reqInfo.bRecomCell = false;

                receiveScroll.Add(reqInfo);
            }
            receiveScroll.FocusIndex(0);
        }
        else
        {
            DBG.Log("[getReqFriendListOPR] response FAIL. returnCode : " + returnCode);
        }


        // A negative updateCnt is logged as a sync failure; it does not change the list.
        if(updateCnt < 0)
        {
            DBG.Log(string.Format("(SyncFail:{0})", returnCode));
        }
        else
        {
            DBG.Log(string.Format("(UpdateCnt:{0} / {1})", updateCnt, friendList.Count));
        }

        if(friendList == null)
        {
            DBG.Log("[getReqFriendListOPR] ReqFriendResult is NULL");
        }
        else
        {
            DBG.Log("[getReqFriendListOPR] ReqFriendResult Total Count : " + friendList.Count);
        }
    }

    // getRecommandListOPR Delegate
    public void getRecommandListOPRDelegate(sbyte returnCode, List<ReqFriend> friendList)
    {
        if(EpicTales.s_Instance.FriendErrorCheck(returnCode) == true)
        {
            DBG.Log("[getRecommandListOPR] Success! ");

            // Skips any recommended player whose fId is already in the cooperative member menu's
            // friend list. Each pair is compared, so 10 recommendations against 30 friends take up
            // to 300 checks.
            for(int i = 0; i < friendList.Count; i++)
            {
                bool bSameFriend = false;

                for(int k = 0; k < UIManager.s_Instance.m_CooperativeMenu.cooperativeMemberMenu.friendListScroller.Count; k++)
                {
                    if(((CooperativeMemberCellInfo)UIManager.s_Instance.m_CooperativeMenu.cooperativeMemberMenu.friendListScroller[k]).myFriend.fId == friendList[i].fId)
                    {
                        bSameFriend = true;
                        break;
                    }
                }

                if(bSameFriend == true)
                    continue;


                var reqInfo = new CooperativeRecruitmentCellInfo();
                reqInfo.reqFriend = friendList[i];
                reqInfo.bRecomCell = true;

                recommendScroll.Add(reqInfo);
            }
            recommendScroll.FocusIndex(0);

            // Re-enables the button that ReSearch disabled.
            researchBtn.interactable = true;
        }
        else
        {
            DBG.Log("[getRecommandListOPR] response FAIL. returnCode : " + returnCode);
        }


        if(friendList == null)
        {
            DBG.Log("[getRecommandListOPR] RecommandResult is NULL");
        }
        else
        {
            DBG.Log("[getRecommandListOPR] RecommandResult Total Count : " + friendList.Count);
        }
    }

    #endregion

    #region InsertFriendName
    public void InsertFriendName()
    {
        // Surrounding whitespace is trimmed, so " name " is checked and sent as "name".
        string playerName = inputField.text.Trim();

        // Searching for the player's own name shows notice 4211 and stops before the length check
        // runs.
        if(playerName == EpicTales.s_Instance.m_playerName)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4211));
            return;
        }
        
        // A name that NameChecker rejects for its length shows notice 6074 and is not sent.
        if (NameChecker.IsInvalidLength(playerName))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6074));
            return;
        }

        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoSearchFriend(playerName));
        }
    }

    public IEnumerator CoSearchFriend(string playerName)
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<FriendSystem.ReqFriend>("sendSearchFriendInfoOPR", new object[] {playerName});
        yield return response.WaitUntilDoneWithLoadingBar();
        
        if(EpicTales.s_Instance.FriendErrorCheck(response.ReturnCode) == true)
        {
            var friend = response.Result;

            // A successful search replaces every recommendation with the one player found, shown
            // with the add-friend button because bRecomCell is true.
            recommendScroll.Clear();

            var reqInfo = new CooperativeRecruitmentCellInfo();
            reqInfo.reqFriend = friend;
            reqInfo.bRecomCell = true;
            recommendScroll.Add(reqInfo);

            recommendScroll.FocusIndex(0);
        }
        else
        {
            
            // A failed search only logs the return code and leaves the list as it was.
            DBG.Log(response.ReturnCode);
        }
    }
    #endregion


}
