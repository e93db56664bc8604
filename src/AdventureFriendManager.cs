using System;
using System.Collections.Generic;
using System.Text;
using FriendSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Friend tab of the pre-battle panel for adventure and event stages: the player's friends, then the
/// recommended players, one of whom may be taken along as companion with the hero of their lord
/// icon (EpicTales.m_FriendInfo; a player who is not a friend yet is offered a friend request after
/// the battle). Taking a friend costs friendship points, which BattleStartButton checks while
/// selectIdx is set.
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

    List<FriendBase> mlst_Friend = new List<FriendBase>();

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
        if (NetworkMgr.IsConnected())
            StartCoroutine(FriendMgr.s_Instance.getRecommandListOPR(getRecommandListOPRDelegate));
        ShowList();
    }

    void getRecommandListOPRDelegate(sbyte returnCode, List<ReqFriend> list)
    {
        if (list != null)
            mlst_Friend.AddRange(list);
        ShowList();
    }

    void ShowList()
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
            FriendBase friend = mlst_Friend[idx];
            CompanionHero companion = new CompanionHero();
            companion.Id = friend.fId;
            companion.PlayerName = friend.fName;
            companion.LordLevel = friend.level;
            companion.bIsFriend = friend is MyFriend;
            if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(friend.LordIcon))
            {
                // The companion's hero: the lord icon's hero at the lord's level, at its start grade.
                BaseObj hero = new BaseObj(friend.LordIcon);
                hero.m_iGrade = hero.heroElement.startGrade;
                hero.m_iUpgrade = 1;
                hero.m_iHeroLevel = Math.Max(1, friend.level);
                hero.SetUpdateCharStat();
                companion.HeroId = (short)friend.LordIcon;
                companion.HeroGrade = (byte)hero.m_iGrade;
                companion.HeroUpGrade = (byte)hero.m_iUpgrade;
                companion.HeroLevel = (short)hero.m_iHeroLevel;
                companion.HitPoint = hero.heroStatus.HitPoint;
                companion.AttackDamage = hero.heroStatus.AttackDamage;
                companion.AbilityPower = hero.heroStatus.AbilityPower;
                companion.Armor = hero.heroStatus.Armor;
                companion.Resistance = hero.heroStatus.Resistance;
                companion.CriticalChance = hero.heroStatus.CriticalChance;
                companion.CriticalDamage = hero.heroStatus.CriticalDamage;
                companion.ArmorPenetration = hero.heroStatus.ArmorPenetration;
                companion.ResistReduction = hero.heroStatus.ResistReduction;
                companion.HPRecovery = hero.heroStatus.HPRecovery;
                companion.MPRecovery = hero.heroStatus.MPRecovery;
                companion.HPSteal = hero.heroStatus.HPSteal;
                companion.HPGrow = hero.heroStatus.HPGrow;
                companion.Dodge = hero.heroStatus.Dodge;
                companion.Hit = hero.heroStatus.Hit;
            }
            EpicTales.s_Instance.m_FriendInfo = companion;
        }
        RefreshSelect();
    }

    void RefreshSelect()
    {
        mt_SelectFriend.text = selectIdx >= 0 && selectIdx < mlst_Friend.Count ? mlst_Friend[selectIdx].fName : "-";
    }
}
