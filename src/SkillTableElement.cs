using System;
using System.Collections.Generic;

/// <summary>
/// The skills of one character (or abyss boss), indexed by skill slot.
/// </summary>
[Serializable]
public class SkillTableElement
{
    public List<SkillElement> skillElement = new List<SkillElement>();
}
