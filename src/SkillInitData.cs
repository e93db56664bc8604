using System;

/// <summary>
/// One value of a skill: its size at skill level 1 and what each further level adds.
/// </summary>
[Serializable]
public class SkillInitData
{
    public float initData;
    public float growData;
}
