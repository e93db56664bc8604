/*
 * Reads the current stage from EpicTales.stageInfo, finds its boss raid entry by iMapIdx, and
 * writes one line per reward to the text. Rewards are in ascending key order, and the key equal to
 * iStageNum gets a "> " mark. With no raid entry the list text is cleared.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rewards of the island boss being prepared for: per boss level its item, count and drop
/// chance, with the level being entered marked.
/// </summary>
public class BossRaidShowItemPopup : UIPopup
{
    public Text mt_BossName;
    public Text mt_RewardList;

    public void SettingPopup()
    {
        StageInfo stage = EpicTales.s_Instance.stageInfo;
        mt_BossName.text = Translation.GetStr(stage.stageNameID);

        if (!EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic.ContainsKey(stage.iMapIdx))
        {
            mt_RewardList.text = string.Empty;
            return;
        }

        IntBossRaidRewardDic rewardDic = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[stage.iMapIdx].rewardDic;
        List<int> keys = new List<int>(rewardDic.Keys);
        // The Lv shown is the position after sorting (i + 1), not the key itself: keys 3, 1, 2
        // print as Lv.1, Lv.2, Lv.3.
        keys.Sort();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < keys.Count; i++)
        {
            BossRaidRewardElement reward = rewardDic[keys[i]];
            // An item missing from itemElementDic shows its numeric id instead of a name.
            string name = EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(reward.itemID)
                ? Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[reward.itemID].ItemNameID)
                : reward.itemID.ToString();
            sb.AppendFormat("{0}Lv.{1} {2} x{3} ({4}%)", keys[i] == stage.iStageNum ? "> " : "  ", i + 1, name, reward.itemCount, reward.itemRatio);
            if (i < keys.Count - 1)
                sb.Append('\n');
        }
        mt_RewardList.text = sb.ToString();
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
