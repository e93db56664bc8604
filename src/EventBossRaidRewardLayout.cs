using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One boss's block on the clear reward tab of the event boss ranking popup: the boss name, the
/// first tier's items as reward icons and every tier, plus the finder's reward, as text.
/// </summary>
public class EventBossRaidRewardLayout : MonoBehaviour
{
    public Text mt_Title;
    public Text mt_RewardList;
    public AchievementRewardItem[] rewardItemList;

    /// <summary>
    /// idx is the block's position, which follows the order of the clear reward table.
    /// </summary>
    public void Setting(EventBossRaidElement.ClearReward dat, int idx)
    {
        EventBossRaidElement raid = EventBossMenu.GetRaid();
        if (raid != null && raid.stageElement != null && idx < raid.stageElement.Count)
            mt_Title.text = Translation.GetStr(raid.stageElement[idx].StageNameID);
        else
            mt_Title.text = (idx + 1).ToString();

        List<List<EventBossRaidRewardData>> tiers = dat.rewardList;
        List<EventBossRaidRewardData> first = tiers.Count > 0 && tiers[0] != null ? tiers[0] : new List<EventBossRaidRewardData>();
        if (rewardItemList != null)
        {
            for (int i = 0; i < rewardItemList.Length; i++)
            {
                bool bShow = i < first.Count;
                rewardItemList[i].gameObject.SetActive(bShow);
                if (bShow)
                    rewardItemList[i].SettingItem(first[i].itemID, first[i].itemCount, false);
            }
        }

        StringBuilder sb = new StringBuilder();
        for (int t = 0; t < tiers.Count; t++)
        {
            if (tiers[t] == null || tiers[t].Count == 0)
                continue;
            sb.AppendFormat("{0}:", t + 1);
            for (int i = 0; i < tiers[t].Count; i++)
                sb.AppendFormat(" {0} x{1}", tiers[t][i].itemID, tiers[t][i].itemCount);
            sb.Append('\n');
        }
        if (dat.foundersReward != null && dat.foundersReward.Count > 0)
        {
            sb.Append("+");
            for (int i = 0; i < dat.foundersReward.Count; i++)
                sb.AppendFormat(" {0} x{1}", dat.foundersReward[i].itemID, dat.foundersReward[i].itemCount);
        }
        mt_RewardList.text = sb.ToString().TrimEnd('\n');
    }
}
