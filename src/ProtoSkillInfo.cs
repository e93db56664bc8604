using System;

/// <summary>
/// The values of a skill at its current level, worked out by ProtoSkill.SetSkillInfo: its
/// damage, up to five level-scaled values, its duration and how its buff behaves.
/// </summary>
[Serializable]
public class ProtoSkillInfo
{
    public float damage;
    /// <summary>Damage that replaces damage for one hit when above 0.</summary>
    public float tempDamage;
    /// <summary>One value per skillData entry of the skill.</summary>
    public float[] val = new float[5];
    /// <summary>Duration in seconds; 0 for an instant skill.</summary>
    public float time;
    public eBuffType buffType = eBuffType.None;
    /// <summary>Whether the effect can be cleared.</summary>
    public bool clear;
}
