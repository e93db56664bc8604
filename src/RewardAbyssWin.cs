/*
 * Fills the Abyss win screen's reward slots in order from EpicTales.m_rewardItemInfo and hides any
 * slot beyond the list's length.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardAbyssWin : MonoBehaviour {

    public RewardItemInfo[] rewardItems;
    List<RewardItem> rewardItemList = new List<RewardItem>();

	public void SettingReward()
    {
        SettingRewardItems();
    }


    private void SettingRewardItems()
    {
        for (int i = 0; i < rewardItems.Length; i++)
        {
            if (EpicTales.s_Instance.m_rewardItemInfo.Count <= i)
            {
                rewardItems[i].gameObject.SetActive(false);
            }
            else
            {
                // totalCnt is set from cnt first because setRewardItem displays totalCnt.
                EpicTales.s_Instance.m_rewardItemInfo[i].totalCnt = EpicTales.s_Instance.m_rewardItemInfo[i].cnt;
                rewardItems[i].setRewardItem(EpicTales.s_Instance.m_rewardItemInfo[i]);
                
            }

        }
    }
}
