using System;
using System.Collections.Generic;

/// <summary>
/// A hero story opponent group: the enemies a stage gets when the server picks this group, and
/// the name, text and icon the stage then shows.
/// </summary>
[Serializable]
public class HeroStoryRoundMonsterElement
{
    public List<int> EnemyIDList = new List<int>();
    public string StageName = string.Empty;
    public int StageNameID;
    public int StageDescID;
    public int HeroIcon;
}
