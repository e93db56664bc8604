using System;
using System.Collections.Generic;

/// <summary>
/// One mission (newbie, mission or daily). Every GiveValue points of progress make one reward
/// step; rewardList holds the rewards of each step. iValue, iRewardStep and bReward are the
/// player's progress from the server (EpicTales.SetAchievementInfo).
/// </summary>
[Serializable]
public class AchievementElement
{
    public int Vnum;
    /// <summary>Order in the list.</summary>
    public int Index;
    public AchievementType_E MissionType;
    public int MissionNameID;
    public int MissionDescID;
    public int IconType;
    /// <summary>Progress one reward step needs.</summary>
    public int GiveValue = 1;
    /// <summary>Progress is capped here.</summary>
    public int MaxValue;
    /// <summary>Number of reward steps.</summary>
    public int Step;
    public int LordExp;
    public List<AchievementReward> rewardList = new List<AchievementReward>();

    // Player progress.
    public int iValue;
    public int iRewardStep;
    public bool bReward;
}
