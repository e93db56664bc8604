using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab page of the volcano island ranking popup with the rewards for reaching each score; the
/// cells mark the thresholds the player's score has passed.
/// </summary>
public class VolcanoIslandPointRewardInfo : MonoBehaviour
{
    public ReuseableScroller rewardScroller;

    public void SettingInfo()
    {
        rewardScroller.Clear();

        IntRankEventPointRewardElementDic dic = EpicTales.s_Instance.m_protoDataMgr.rankEventPointRewardElementDic;
        List<int> keys = new List<int>(dic.Keys);
        keys.Sort();
        for (int i = 0; i < keys.Count; ++i)
        {
            VolcanoIslandRewardCellInfo info = new VolcanoIslandRewardCellInfo();
            info.bRankReward = false;
            info.point = keys[i];
            info.rewardDataList = dic[keys[i]].rankRewardDataList;
            rewardScroller.Add(info);
        }

        if (rewardScroller.Count > 0)
            rewardScroller.FocusIndex(0);
    }
}
