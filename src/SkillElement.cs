using System;
using System.Collections.Generic;

/// <summary>
/// One skill of a character: kind, targeting, ranges, cool-down, texts and its values
/// (skillData, five per skill: damage, durations, ratios... by skill).
/// </summary>
[Serializable]
public class SkillElement
{
    public string skillName = string.Empty;
    public bool bUsed = true;
    /// <summary>An eSkillType value.</summary>
    public int skillType;
    /// <summary>An eTargetKind value.</summary>
    public int targetKind;
    public int skillNameID;
    public int skillDescriptID;
    public int skillValueDescID;
    public float skillCoolTime;
    public string skillIcon = string.Empty;
    public int targetType;
    public float targetRange;
    public float splashRange;
    public float bulletRange;
    public float lineRange;
    public float lineWidth;
    public float lineAngle;
    public float damageDiv = 1f;
    public List<SkillInitData> skillData = new List<SkillInitData>();
}
