/*
 * Data for one reward row; bAdd selects the extra-reward list over exp, gold and items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoBattleRewardCellInfo
{
    public bool bAdd;
    public int myIdx;
    public int lordExp;
    public int gold;
    public List<RewardItem> rewardItemList;
    public List<RewardItem> addRewardItemList;
}
