using System;

/// <summary>
/// One reward of a mission or quest step: the vnum given (an item, hero or currency, see
/// TYPE_COMMON.FindType) and how many.
/// </summary>
[Serializable]
public class AchievementRewardData
{
    public int RewardType;
    public int RewardValue;
}
