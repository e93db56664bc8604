using System;
using System.Collections.Generic;
using FriendSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friend list tab of the cooperative menu: every friend (CooperativeMemberCell rows), how many
/// friends the player has and how many deletions are left today. The recruitment tab reads this
/// list to leave friends out of its recommendations.
/// </summary>
public class CooperativeMemberMenu : MonoBehaviour
{
    public ReuseableScroller friendListScroller;
    public Text mt_FriendCount;
    public Text mt_DeleteCount;
    public GameObject mg_NoFriend;

    public void SettingMenu()
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(FriendMgr.s_Instance.myFriendSyncOPR(eSyncReqType.AllSync, myFriendSyncOPRDelegate));
    }

    void myFriendSyncOPRDelegate(sbyte returnCode, List<MyFriend> friendList, short deleteCount, TimeSpan deleteInitRemain, int updateCnt)
    {
        if (!EpicTales.s_Instance.FriendErrorCheck(returnCode))
            return;

        EpicTales.s_Instance.bMyFriend = false;
        SettingScroll(friendList);
        mt_DeleteCount.text = deleteCount.ToString();
    }

    void SettingScroll(List<MyFriend> friendList)
    {
        friendListScroller.Clear();
        if (friendList != null)
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                CooperativeMemberCellInfo info = new CooperativeMemberCellInfo();
                info.myFriend = friendList[i];
                friendListScroller.Add(info);
            }
        }

        mt_FriendCount.text = friendListScroller.Count.ToString();
        mg_NoFriend.SetActive(friendListScroller.Count == 0);
        if (friendListScroller.Count > 0)
            friendListScroller.FocusIndex(0);
    }

    /// <summary>
    /// Removes a friend; the server answers with the remaining list.
    /// </summary>
    public void SendDelete(long fId)
    {
        if (NetworkMgr.IsConnected())
            StartCoroutine(FriendMgr.s_Instance.deleteFriendOPR(fId, deleteFriendOPRDelegate));
    }

    void deleteFriendOPRDelegate(sbyte returnCode, MyFriend friend, short deleteCount, TimeSpan deleteInitRemain, List<MyFriend> friendList)
    {
        if (!EpicTales.s_Instance.FriendErrorCheck(returnCode))
            return;

        SettingScroll(friendList);
        mt_DeleteCount.text = deleteCount.ToString();
    }
}
