/*
 * Each Request method starts the matching FriendMgr coroutine on this component and hands it the
 * sample callback of the same name, so the reply comes back here; the coroutine stops if this
 * object is destroyed or deactivated. Every callback reads returnCode 0 as success and otherwise
 * logs the code cast to FriendErrorCode. The friend list cache is written by the my-friend sync,
 * accept and delete replies. The request cache is written by request sync, accept and reject, the
 * recommendation cache only by the recommend list, and the gift cache by gift sync and take gift.
 * Each cache is replaced with the list the reply carries, whether the call succeeded or not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FriendSystem;

/// <summary>
/// Debug receiver for friend server replies (TestFriendSystemScene): the Request* methods start
/// FriendMgr operations, and each sample_*Delegate logs the outcome and caches the latest payload in
/// the fields below, so the current state can be inspected at any time.
/// </summary>
public class FriendGUI : MonoBehaviour
{
    void Awake()
    {
        // Keeps this component alive across scene loads, so cached data and pending callbacks
        // outlive the scene that started them.
        DontDestroyOnLoad(this);
    }

    #region Requests

    /// <summary>
    /// The reply's three sync flags are only logged, and no cache changes.
    /// </summary>
    public void RequestSyncInfo()
    {
        StartCoroutine(FriendMgr.s_Instance.getSyncInfoOPR(sample_getSyncInfoOPRDelegate));
    }

    public void RequestRecommandList()
    {
        StartCoroutine(FriendMgr.s_Instance.getRecommandListOPR(sample_getRecommandListOPRDelegate));
    }

    /// <summary>
    /// Asks for a full sync with eSyncReqType.AllSync; the request and gift syncs below use the
    /// same flag.
    /// </summary>
    public void RequestMyFriendSync()
    {
        StartCoroutine(FriendMgr.s_Instance.myFriendSyncOPR(eSyncReqType.AllSync, sample_myFriendSyncOPRDelegate));
    }

    /// <summary>
    /// Refreshes the incoming requests held in reqFriendListRecv, not the friend list.
    /// </summary>
    public void RequestReqFriendSync()
    {
        StartCoroutine(FriendMgr.s_Instance.reqFriendSyncOPR(eSyncReqType.AllSync, sample_reqFriendSyncOPRDelegate));
    }

    public void RequestFriendGiftSync()
    {
        StartCoroutine(FriendMgr.s_Instance.friendGiftSyncOPR(eSyncReqType.AllSync, sample_friendGiftSyncOPRDelegate));
    }

    /// <summary>
    /// targetId is passed unchanged to FriendMgr, as it is by accept, reject, delete, send and take
    /// below.
    /// </summary>
    public void RequestFriend(long targetId)
    {
        StartCoroutine(FriendMgr.s_Instance.requestFriendOPR(targetId, sample_requestFriendOPRDelegate));
    }

    public void AcceptFriend(long targetId)
    {
        StartCoroutine(FriendMgr.s_Instance.acceptFriendOPR(targetId, sample_acceptFriendOPRDelegate));
    }

    public void RejectFriend(long targetId)
    {
        StartCoroutine(FriendMgr.s_Instance.rejectFriendOPR(targetId, sample_rejectFriendOPRDelegate));
    }

    public void DeleteFriend(long targetId)
    {
        StartCoroutine(FriendMgr.s_Instance.deleteFriendOPR(targetId, sample_deleteFriendOPRDelegate));
    }

    public void SendGift(long targetId)
    {
        // giftVnum is read when the call starts, so a value changed in the inspector applies only
        // from the next send.
        StartCoroutine(FriendMgr.s_Instance.sendGiftOPR(targetId, giftVnum, sample_sendGiftOPRDelegate));
    }

    public void TakeGift(long targetId)
    {
        StartCoroutine(FriendMgr.s_Instance.takeGiftOPR(targetId, sample_takeGiftOPRDelegate));
    }

    #endregion

    public void sample_getSyncInfoOPRDelegate(sbyte returnCode, eSyncFlagGlobal myFriendSync, eSyncFlagGlobal reqFriendSync, eSyncFlagGlobal friendGiftSync)
    {
        // returnCode is an sbyte, and a non-zero value is cast to FriendErrorCode for the log; a
        // code outside that enum prints as a plain number.
        if (returnCode == 0)
            DBG.Log("[getSyncInfoOPR] Success! myFriend:" + myFriendSync + " reqFriend:" + reqFriendSync + " friendGift:" + friendGiftSync);
        else
            DBG.Log("[getSyncInfoOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);
    }

    public void sample_getRecommandListOPRDelegate(sbyte returnCode, List<ReqFriend> friendList)
    {
        if (returnCode == 0)
            DBG.Log("[getRecommandListOPR] Success! Count : " + (friendList == null ? 0 : friendList.Count));
        else
            DBG.Log("[getRecommandListOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        recommandFriendListRecv = friendList;
    }

    /// <summary>
    /// deleteCount and deleteInitRemain, logged as the deletes left and the time to their reset,
    /// are not kept.
    /// </summary>
    public void sample_myFriendSyncOPRDelegate(sbyte returnCode, List<MyFriend> friendList, short deleteCount, TimeSpan deleteInitRemain, int updateCnt)
    {
        if (returnCode == 0)
            DBG.Log("[myFriendSyncOPR] Success! Count : " + (friendList == null ? 0 : friendList.Count) + " updated : " + updateCnt + " deleteCount : " + deleteCount + " reset in : " + deleteInitRemain);
        else
            DBG.Log("[myFriendSyncOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        myFriendListRecv = friendList;
    }

    public void sample_reqFriendSyncOPRDelegate(sbyte returnCode, List<ReqFriend> friendList, int updateCnt)
    {
        if (returnCode == 0)
            DBG.Log("[reqFriendSyncOPR] Success! Count : " + (friendList == null ? 0 : friendList.Count) + " updated : " + updateCnt);
        else
            DBG.Log("[reqFriendSyncOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        reqFriendListRecv = friendList;
    }

    public void sample_friendGiftSyncOPRDelegate(sbyte returnCode, List<FriendGift> giftList, int updateCnt)
    {
        if (returnCode == 0)
            DBG.Log("[friendGiftSyncOPR] Success! Count : " + (giftList == null ? 0 : giftList.Count) + " updated : " + updateCnt);
        else
            DBG.Log("[friendGiftSyncOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        friendGiftListRecv = giftList;
    }

    /// <summary>
    /// Only the code comes back, so a friend request leaves every cache as it was.
    /// </summary>
    public void sample_requestFriendOPRDelegate(sbyte returnCode)
    {
        if (returnCode == 0)
            DBG.Log("[requestFriendOPR] Success! ");
        else
            DBG.Log("[requestFriendOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);
    }

    /// <summary>
    /// One accept reply replaces both the request cache and the friend cache; friend itself appears
    /// only in the log.
    /// </summary>
    public void sample_acceptFriendOPRDelegate(sbyte returnCode, MyFriend friend, List<ReqFriend> reqList, List<MyFriend> friendList)
    {
        if (returnCode == 0)
            DBG.Log("[acceptFriendOPR] Success! new friend : " + (friend == null ? "-" : friend.fName));
        else
            DBG.Log("[acceptFriendOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        reqFriendListRecv = reqList;
        myFriendListRecv = friendList;
    }

    /// <summary>
    /// The rejected ReqFriend in friend is not used; only reqList is kept.
    /// </summary>
    public void sample_rejectFriendOPRDelegate(sbyte returnCode, ReqFriend friend, List<ReqFriend> reqList)
    {
        if (returnCode == 0)
            DBG.Log("[rejectFriendOPR] Success! ");
        else
            DBG.Log("[rejectFriendOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        reqFriendListRecv = reqList;
    }

    /// <summary>
    /// friend is not used; the log shows the remaining delete count and reset time, and friendList
    /// replaces the friend cache.
    /// </summary>
    public void sample_deleteFriendOPRDelegate(sbyte returnCode, MyFriend friend, short deleteCount, TimeSpan deleteInitRemain, List<MyFriend> friendList)
    {
        if (returnCode == 0)
            DBG.Log("[deleteFriendOPR] Success! deletes left : " + deleteCount + " reset in : " + deleteInitRemain);
        else
            DBG.Log("[deleteFriendOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        myFriendListRecv = friendList;
    }

    public void sample_sendGiftOPRDelegate(sbyte returnCode, MyFriend friend)
    {
        if (returnCode == 0)
            DBG.Log("[sendGiftOPR] Success! to : " + (friend == null ? "-" : friend.fName));
        else
            DBG.Log("[sendGiftOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);
    }

    /// <summary>
    /// gift only names its sender in the log; giftList replaces the gift cache.
    /// </summary>
    public void sample_takeGiftOPRDelegate(sbyte returnCode, FriendGift gift, List<FriendGift> giftList)
    {
        if (returnCode == 0)
            DBG.Log("[takeGiftOPR] Success! from : " + (gift == null ? "-" : gift.fName));
        else
            DBG.Log("[takeGiftOPR] response FAIL. returnCode : " + (FriendErrorCode)returnCode);

        friendGiftListRecv = giftList;
    }

    #region Local Variables

    /// <summary>
    /// Latest server data for each request kind; null until its first reply arrives.
    /// </summary>
    List<MyFriend> myFriendListRecv = null;
    /// <summary>
    /// This is kept apart from recommandFriendListRecv even though both hold ReqFriend, so a
    /// recommendation reply never overwrites pending requests.
    /// </summary>
    List<ReqFriend> reqFriendListRecv = null;
    List<ReqFriend> recommandFriendListRecv = null;
    List<FriendGift> friendGiftListRecv = null;

    #endregion

    /// <summary>Item sent by SendGift.</summary>
    public int giftVnum = 1;
}
