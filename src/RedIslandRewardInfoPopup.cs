/*
 * Lists weekly steel island rewards in a reusable scroller and switches between the solo and guild
 * reward tables with two tab buttons. ClickSolo and ClickGuild set isSoloRank and rebuild the list
 * through SettingPopup. SettingPopup also turns on the off overlay of the tab that is not
 * selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class RedIslandRewardInfoPopup : UIPopup 
{
	public ReuseableScroller scoller;

	/// <summary>
	/// Starts as false, so a SettingPopup call before any tab click shows the guild table.
	/// </summary>
	bool isSoloRank;

	public GameObject guildBtnOff;
	public GameObject soloBtnOff;

	public void SettingPopup()
	{
		if (isSoloRank)
		{
			guildBtnOff.SetActive(true);
			soloBtnOff.SetActive(false);
		}
		else
		{
			guildBtnOff.SetActive(false);
			soloBtnOff.SetActive(true);
		}

		List<int> keyElement;
		UnityDictionary<int, SteelIslandWeekRewardElement> rewardsDic;

		if (isSoloRank)
		{
			// Keys are copied into a list so they can be walked by index; rows follow the
			// dictionary's key order, which this code does not sort.
			keyElement = new List<int>(EpicTales.s_Instance.m_protoDataMgr.steelIslandWeekAloneRewardElementDic.Keys);
			rewardsDic = EpicTales.s_Instance.m_protoDataMgr.steelIslandWeekAloneRewardElementDic;
		}
		else 
		{
			keyElement = new List<int>(EpicTales.s_Instance.m_protoDataMgr.steelIslandWeekGuildRewardElementDic.Keys);
			rewardsDic = EpicTales.s_Instance.m_protoDataMgr.steelIslandWeekGuildRewardElementDic;
		}

		scoller.Clear();
		for (int i = 0; i < keyElement.Count; i++)
		{
			SteelIslandWeekRewardElement element = rewardsDic[keyElement[i]];

			scoller.Add(element);
		}

		scoller.FocusIndex(0);
	}

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.RedIslandRewardInfoPopup);
	}

	public void ClickGuild()
	{
		isSoloRank = false;
		SettingPopup();
	}

	public void ClickSolo()
	{
		isSoloRank = true;
		SettingPopup();
	}
}
