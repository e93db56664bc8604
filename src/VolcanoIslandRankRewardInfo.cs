/*
 * Turns the rank reward table into scroller cells, one per key, each key being the first rank of a
 * bracket.
 */
using RankEventSystem;
using System.Collections.Generic;
using UnityEngine;

public class VolcanoIslandRankRewardInfo : MonoBehaviour
{
	public ReuseableScroller rewardScroller;

	/// <summary>개인 랭킹 보상</summary>
	public void SettingInfo()
	{
		SetScroller();
	}
	void SetScroller()
	{
		rewardScroller.Clear();

		IntRankEventRankRewardElementDic dic = EpicTales.s_Instance.m_protoDataMgr.rankEventRankRewardElementDic;
		var keyList = new List<int>(dic.Keys);
		for (int i = 0; i < dic.Count; ++i)
		{
			VolcanoIslandRewardCellInfo info = new VolcanoIslandRewardCellInfo();
			info.bRankReward = true;
			info.firstRank = keyList[i];
			info.rewardDataList = dic[keyList[i]].rankRewardDataList;

			// lastRank comes from the next key, assuming ascending keys: the last bracket gets -1
			// (open-ended), a gap gets the rank just before the next key, and adjacent keys leave
			// it 0 (single rank). Keys 1, 2, 4, 11 yield 1, 2~3, 4~10 and 11~.
			if (i == dic.Count - 1)
				info.lastRank = -1;
			else if(keyList[i] != keyList[i + 1] - 1)
				info.lastRank = keyList[i + 1] - 1;

			rewardScroller.Add(info);
		}
		
		rewardScroller.FocusIndex(0);
	}
}

public class VolcanoIslandRewardCellInfo
{
	public bool bRankReward = true;
	public int firstRank;
	public int lastRank;    // -1 : 마지막 순위 없이 무제한, 0 : 단일 순위
	public int point;
	public List<AttendRewardData> rewardDataList = new List<AttendRewardData>();
}
