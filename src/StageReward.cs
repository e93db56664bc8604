using System;
using System.Collections.Generic;

/// <summary>
/// What a stage costs and gives: the stamina it takes, the lord and hero experience and gold of
/// a clear, and the items that may drop (parallel lists of vnum, chance and count).
/// </summary>
[Serializable]
public class StageReward
{
    public int ReqStone;
    public int RewardLordExp;
    public int RewardHeroExp;
    public int RewardGold;
    public List<int> ItemIDList = new List<int>();
    public List<float> ItemChanceList = new List<float>();
    public List<int> ItemCntList = new List<int>();
}
