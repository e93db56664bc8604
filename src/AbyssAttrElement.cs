using System;
using System.Collections.Generic;

/// <summary>
/// The boss of one abyss or raid step: its stats, its skill set and the dragon behaviour
/// codes that DragonObj reads.
/// </summary>
[Serializable]
public class AbyssAttrElement
{
    public StatData abyssData = new StatData();
    /// <summary>Key of skillTableElementDic the boss takes its skills from.</summary>
    public int abyssSkillID;
    /// <summary>Seconds until the boss enrages.</summary>
    public float furyTime;
    /// <summary>Rune the boss breaks (1 to 3).</summary>
    public int runeType = 1;
    /// <summary>Targeting mode.</summary>
    public int propensity;
    /// <summary>Crowd control of the basic attack, 0 none to 7.</summary>
    public int attackEff;
    /// <summary>Weakness code, 0 none to 9.</summary>
    public int weakness;
    public List<int> breathEff = new List<int>();
    public List<int> mastery = new List<int>();
}
