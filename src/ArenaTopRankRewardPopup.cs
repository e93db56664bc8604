using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arena result after a won fight: the rank before and after, how far the player climbed, and
/// the gems, gold and victory coins the new rank paid.
/// </summary>
public class ArenaTopRankRewardPopup : UIPopup
{
    public Text mt_BeforeRank;
    public Text mt_CurrentRank;
    public Text mt_RankUp;
    public Text mt_RewardGem;
    public Text mt_RewardGold;
    public Text mt_ArenaCoin;
    public GameObject mg_RankUp;

    public void SetRewardValue(int beforeRank, int currentRank, int rewardGem, int rewardGold, int arenaCoin)
    {
        mt_BeforeRank.text = beforeRank > 0 ? string.Format(Translation.GetStr(4186), beforeRank) : Translation.GetStr(4185);
        mt_CurrentRank.text = currentRank > 0 ? string.Format(Translation.GetStr(4186), currentRank) : Translation.GetStr(4185);

        // Rank 0 means unranked, so any rank reached from it counts as a climb.
        bool bUp = currentRank > 0 && (beforeRank <= 0 || currentRank < beforeRank);
        mg_RankUp.SetActive(bUp);
        mt_RankUp.text = bUp && beforeRank > 0 ? (beforeRank - currentRank).ToString() : string.Empty;

        mt_RewardGem.text = rewardGem.ToString("n0");
        mt_RewardGold.text = rewardGold.ToString("n0");
        mt_ArenaCoin.text = arenaCoin.ToString("n0");
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
