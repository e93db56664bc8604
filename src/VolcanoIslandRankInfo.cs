/*
 * Fills the rank tab of the volcano island ranking popup. SettingInfo clears the scroller and,
 * only when the network is connected, starts a coroutine that fetches the top-100 list and builds
 * the cells once the reply succeeds. The player's own rank, score and points-to-next-reward are
 * set at once from the rank info held on the volcano island menu, so they appear before the list
 * arrives.
 */
using Locus.NetMessage;
using RankEventSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class VolcanoIslandRankInfo : MonoBehaviour
{
	public Text myRankText;
	public Text myPointText;
	public Text nextPointText;
	public ReuseableScroller scroller;
	List<RankEventRecord> rankerList = new List<RankEventRecord>();

	public void SettingInfo()
	{
		GetRankEventList();
		SettingMyRank();
		SettingMyPoint();
		SettingNextPoint();
	}

	void GetRankEventList()
    {
        scroller.Clear();
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoGetRankEventList());
        }
	}

	void SettingScroll()
	{
		for (int i = 0; i < rankerList.Count; ++i)
		{
			RankingCellInfo info = new RankingCellInfo();
			info.rank = rankerList[i].rankVal;
			info.iconId = rankerList[i].shareData.LordIcon;
			info.name = rankerList[i].shareData.LordName;
			info.level = rankerList[i].shareData.LordLevel;
			info.point = rankerList[i].rankScore;
			info.guildName = rankerList[i].gName;
			scroller.Add(info);
		}
		scroller.FocusIndex(0);
	}
	void SettingMyRank()
	{
		// A rank of zero or below is treated as unranked and shows a fixed translated string
		// instead of the formatted rank.
		if(0 >= UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.rankVal)
			myRankText.text = Translation.GetStr(2022);
		else
			myRankText.text = string.Format(Translation.GetStr(4186), UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.rankVal);
	}
	void SettingMyPoint()
	{
		myPointText.text = UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.rankScore.ToString();
	}
	void SettingNextPoint()
	{
		int nextPoint = 0;
		// The next threshold is the first key, in dictionary enumeration order, above the current
		// score, so this depends on keys coming out ascending; keys 100, 300, 500 with score 250
		// give 300, and 50 is shown.
		var list = new List<int>(EpicTales.s_Instance.m_protoDataMgr.rankEventPointRewardElementDic.Keys);
		for (int i = 0; i < list.Count; ++i)
		{
			if (UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.rankScore < list[i])
			{
				nextPoint = list[i];
				break;
			}
		}

		// Zero means no key exceeds the score or the table is empty, shown as a dash.
		if (nextPoint > 0)
			nextPointText.text = (nextPoint - UIManager.s_Instance.m_VolcanoIslandMenu.rankInfo.rankScore).ToString();
		else
			nextPointText.text = "-";
	}

	#region IEnumerator
	IEnumerator CoGetRankEventList()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<RankEventRecord>>("sendRankEventTop100List");
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            // The reply replaces the previous list before cells are rebuilt; on failure the
            // scroller stays cleared.
            rankerList = response.Result;
            SettingScroll();
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }
	#endregion
}
