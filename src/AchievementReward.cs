using System;
using System.Collections.Generic;

/// <summary>
/// The rewards of one step of a mission or of a quest.
/// </summary>
[Serializable]
public class AchievementReward
{
    public List<AchievementRewardData> rewardDataList = new List<AchievementRewardData>();
}
