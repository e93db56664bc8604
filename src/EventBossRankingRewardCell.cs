/*
 * Renders one reward tier row. The rank label comes from the tier's rank and nextRank, and item
 * slots are filled from RewardInfo's parallel id and count lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventBossRankingRewardCell : MonoBehaviour
{
    public class RewardInfo
    {
        
        public int rank;
        /// <summary>
        /// The default of -1 marks a tier with no following tier, so the row shows a single
        /// open-ended rank instead of a range.
        /// </summary>
        public int nextRank = -1;
        public List<int> idList = new List<int>();
        public List<int> countList = new List<int>();
        public RewardInfo()
        {
            this.rank = 0;
        }
        /// <summary>
        /// Copies the itemID and itemCount pairs in order, keeping countList index-aligned with
        /// idList.
        /// </summary>
        public RewardInfo(ushort rank, List<BossRaidRewardElement> arg)
        {
            this.rank = rank;
            for (int i = 0; i < arg.Count; i++)
            {
                idList.Add(arg[i].itemID);
                countList.Add(arg[i].itemCount);
            }
        }
    }
    public AchievementRewardItem[] rewardItemList;
    public Text rankTxt;

    public void OnVisible(RewardInfo info)
    {
        // A negative rank shows the not-participated string instead of a rank.
        if (info.rank < 0)
        {
            rankTxt.text = Translation.GetStr(2435);//미참가
        }
        else if (info.rank < 11)
        {
            rankTxt.text = string.Format(Translation.GetStr(2385), info.rank);
        }
        else
        {
            if (info.nextRank < 0)//11~ 이면 나보다 높은사람이 없다는 것임.
            {
                rankTxt.text = string.Format(Translation.GetStr(2400), info.rank);//ㅇㅇ위 이상
            }
            else//범위 표시 11~20위 21~34위.
            {
                // For rank 11 and nextRank 20, this shows "11~", a line break, and then string
                // 2385 formatted with 20.
                rankTxt.text = info.rank + "~\n" + string.Format(Translation.GetStr(2385), info.nextRank);
            }
        }
        for (int i = 0; i < rewardItemList.Length; i++)
        {
            // A slot is shown only when a reward exists at that index and its id is nonzero.
            // Unused slots are hidden, and rewards beyond the slot count are not shown.
            if (info.idList.Count > i && info.idList[i] != 0)
            {
                rewardItemList[i].gameObject.SetActive(true);
                rewardItemList[i].SettingItem(info.idList[i], info.countList[i], false);
            }
            else
            {
                rewardItemList[i].gameObject.SetActive(false);
            }
        }
    }
    public void OnVisibleClearReward(RewardInfo info)
    {
        if (info.rank < 0)
        {
            rankTxt.text = Translation.GetStr(2435);//미참가
        }
        else if (info.rank < 5)
        {
            rankTxt.text = string.Format(Translation.GetStr(2385), info.rank);
        }
        else//5위 이하는 몇위 몇위 다 보상이 같으니 그냥 몇위만 뜨게.
        {
            rankTxt.text = string.Format(Translation.GetStr(2400), info.rank);//ㅇㅇ위 이상
        }
        for (int i = 0; i < rewardItemList.Length; i++)
        {
            if (info.idList.Count > i && info.idList[i] != 0)
            {
                rewardItemList[i].gameObject.SetActive(true);
                rewardItemList[i].SettingItem(info.idList[i], info.countList[i], false);
            }
            else
            {
                rewardItemList[i].gameObject.SetActive(false);
            }
        }
    }
}
