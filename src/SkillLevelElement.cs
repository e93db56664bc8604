using System;
using System.Collections.Generic;

/// <summary>
/// Level-up table of one skill slot: the hero level each skill level needs and its gold.
/// </summary>
[Serializable]
public class SkillLevelElement
{
    public List<int> skillReqLevel = new List<int>();
    public List<int> skillGold = new List<int>();
}
