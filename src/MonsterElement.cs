using System;

/// <summary>
/// Stats of every non-hero unit at one level (the key of monsterElementDic). Which of the rows a
/// unit uses depends on the battle and its position, see BaseObj.SetUpdateMonsterStat.
/// </summary>
[Serializable]
public class MonsterElement
{
    /// <summary>Heroes fighting on the enemy side.</summary>
    public StatData heroData = new StatData();
    /// <summary>Enemies of the hero story battles.</summary>
    public StatData heroStoryData = new StatData();
    public StatData monsterFrontFreeData = new StatData();
    public StatData monsterCenterData = new StatData();
    public StatData monsterRearData = new StatData();
}
