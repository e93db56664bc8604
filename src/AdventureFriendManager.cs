using System;
using System.Collections.Generic;
using System.Text;
using FriendSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friend tab of the pre-battle panel for adventure and event stages: the player's friends, then
/// the recommended players, one of whom may be taken along as companion (EpicTales.m_FriendInfo).
/// A companion who is not a friend is offered a friend request after the battle. While selectIdx is
/// set, BattleStartButton checks the lord's friendship points.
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

    /// <summary>
    /// The friends first (mi_FriendCount of them), then the recommended players.
    /// </summary>
    List<FriendBase> mlst_Friend = new List<FriendBase>();
    int mi_FriendCount;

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
        mlst_Friend = list != null ? new List<FriendBase>(list) : new List<FriendBase>();
        mi_FriendCount = mlst_Friend.Count;
        RefreshList();
        if (NetworkMgr.IsConnected())
            StartCoroutine(FriendMgr.s_Instance.getRecommandListOPR(getRecommandListOPRDelegate));
    }

    void getRecommandListOPRDelegate(sbyte returnCode, List<ReqFriend> recommendList)
    {
        if (!EpicTales.s_Instance.FriendErrorCheck(returnCode) || recommendList == null)
            return;

        mlst_Friend.RemoveRange(mi_FriendCount, mlst_Friend.Count - mi_FriendCount);
        for (int i = 0; i < recommendList.Count; i++)
        {
            if (!mlst_Friend.Exists(f => f.fId == recommendList[i].fId))
                mlst_Friend.Add(recommendList[i]);
        }
        RefreshList();
    }

    void RefreshList()
    {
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
    /// Chooses the player at this position; choosing the chosen one again goes without a companion.
    /// The companion brings the player's portrait hero at the player's level.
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
            FriendBase friend = mlst_Friend[idx];
            CompanionHero companion = new CompanionHero();
            companion.Id = friend.fId;
            companion.PlayerName = friend.fName;
            companion.LordLevel = friend.level;
            companion.bIsFriend = idx < mi_FriendCount;
            companion.HeroId = (short)friend.LordIcon;
            companion.HeroLevel = (short)friend.level;
            SetCompanionStat(companion);
            EpicTales.s_Instance.m_FriendInfo = companion;
        }
        RefreshSelect();
    }

    /// <summary>
    /// The battle stats of the companion's hero at its level, as the hero table gives them.
    /// </summary>
    void SetCompanionStat(CompanionHero companion)
    {
        BaseObj hero = new BaseObj(companion.HeroId);
        hero.m_iHeroLevel = companion.HeroLevel;
        ProtoAbility stat = hero.heroStatus;
        companion.HitPoint = stat.HitPoint;
        companion.AttackDamage = stat.AttackDamage;
        companion.AbilityPower = stat.AbilityPower;
        companion.Armor = stat.Armor;
        companion.Resistance = stat.Resistance;
        companion.CriticalChance = stat.CriticalChance;
        companion.CriticalDamage = stat.CriticalDamage;
        companion.ArmorPenetration = stat.ArmorPenetration;
        companion.ResistReduction = stat.ResistReduction;
        companion.HPRecovery = stat.HPRecovery;
        companion.MPRecovery = stat.MPRecovery;
        companion.HPSteal = stat.HPSteal;
        companion.HPGrow = stat.HPGrow;
        companion.Dodge = stat.Dodge;
        companion.Hit = stat.Hit;
    }

    void RefreshSelect()
    {
        mt_SelectFriend.text = selectIdx >= 0 && selectIdx < mlst_Friend.Count ? mlst_Friend[selectIdx].fName : "-";
    }
}
