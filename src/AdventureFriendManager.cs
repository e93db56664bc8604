using System;
using System.Collections.Generic;
using System.Text;
using FriendSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friend tab of the pre-battle panel for adventure and event stages: the player's friends, one of
/// whom may be taken along as companion (EpicTales.m_FriendInfo). Taking a friend costs friendship
/// points, which BattleStartButton checks while selectIdx is set.
/// </summary>
public class AdventureFriendManager : MonoBehaviour
{
    public Text mt_FriendList;
    public Text mt_SelectFriend;
    public GameObject mg_NoFriend;

    /// <summary>
    /// Position of the chosen friend in the list; -1 when going without one.
    /// </summary>
    [HideInInspector]
    public int selectIdx = -1;

    List<MyFriend> mlst_Friend = new List<MyFriend>();

    /// <summary>
    /// Uses the friend list already loaded, and asks the server for it the first time.
    /// </summary>
    public void SettingList()
    {
        selectIdx = -1;
        EpicTales.s_Instance.m_FriendInfo = new CompanionHero();

        short delCount;
        TimeSpan remain;
        List<MyFriend> list = FriendMgr.s_Instance.getFriendList(out delCount, out remain);
        if (list == null && NetworkMgr.IsConnected())
        {
            StartCoroutine(FriendMgr.s_Instance.myFriendSyncOPR(eSyncReqType.AllSync, myFriendSyncOPRDelegate));
            return;
        }
        SettingFriends(list);
    }

    void myFriendSyncOPRDelegate(sbyte returnCode, List<MyFriend> friendList, short deleteCount, TimeSpan deleteInitRemain, int updateCnt)
    {
        SettingFriends(EpicTales.s_Instance.FriendErrorCheck(returnCode) ? friendList : null);
    }

    void SettingFriends(List<MyFriend> list)
    {
        mlst_Friend = list != null ? new List<MyFriend>(list) : new List<MyFriend>();

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mlst_Friend.Count; i++)
        {
            sb.AppendFormat("{0}. {1} Lv.{2}", i + 1, mlst_Friend[i].fName, mlst_Friend[i].level);
            if (i < mlst_Friend.Count - 1)
                sb.Append('\n');
        }
        mt_FriendList.text = sb.ToString();
        mg_NoFriend.SetActive(mlst_Friend.Count == 0);
        RefreshSelect();
    }

    /// <summary>
    /// Chooses the friend at this position; choosing the chosen one again goes without a friend.
    /// </summary>
    public void SettingSelectIdx(int idx)
    {
        if (idx < 0 || idx >= mlst_Friend.Count || idx == selectIdx)
        {
            selectIdx = -1;
            EpicTales.s_Instance.m_FriendInfo = new CompanionHero();
        }
        else
        {
            selectIdx = idx;
            MyFriend friend = mlst_Friend[idx];
            CompanionHero companion = new CompanionHero();
            companion.Id = friend.fId;
            companion.PlayerName = friend.fName;
            companion.LordLevel = friend.level;
            companion.bIsFriend = true;
            EpicTales.s_Instance.m_FriendInfo = companion;
        }
        RefreshSelect();
    }

    void RefreshSelect()
    {
        mt_SelectFriend.text = selectIdx >= 0 && selectIdx < mlst_Friend.Count ? mlst_Friend[selectIdx].fName : "-";
    }
}
