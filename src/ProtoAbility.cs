using System;

/// <summary>
/// The fifteen battle stats of a unit at run time (BaseObj.heroStatus and the parts it is summed
/// from). The server sends and receives it field by field, so it keeps plain public fields and
/// a parameterless constructor.
/// </summary>
[Serializable]
public class ProtoAbility
{
    public float AttackDamage;
    public float AbilityPower;
    public float HitPoint;
    public float Armor;
    public float Resistance;
    public float CriticalChance;
    public float CriticalDamage;
    public float ArmorPenetration;
    public float ResistReduction;
    public float Dodge;
    public float HPRecovery;
    public float MPRecovery;
    public float HPSteal;
    public float HPGrow;
    public float Hit;

    public ProtoAbility()
    {
    }

    /// <summary>
    /// A copy of other, so later changes to either leave the other alone.
    /// </summary>
    public ProtoAbility(ProtoAbility other)
    {
        if (other == null)
        {
            return;
        }
        AttackDamage = other.AttackDamage;
        AbilityPower = other.AbilityPower;
        HitPoint = other.HitPoint;
        Armor = other.Armor;
        Resistance = other.Resistance;
        CriticalChance = other.CriticalChance;
        CriticalDamage = other.CriticalDamage;
        ArmorPenetration = other.ArmorPenetration;
        ResistReduction = other.ResistReduction;
        Dodge = other.Dodge;
        HPRecovery = other.HPRecovery;
        MPRecovery = other.MPRecovery;
        HPSteal = other.HPSteal;
        HPGrow = other.HPGrow;
        Hit = other.Hit;
    }

    /// <summary>
    /// Sets every stat to 0.
    /// </summary>
    public void Clear()
    {
        AttackDamage = 0f;
        AbilityPower = 0f;
        HitPoint = 0f;
        Armor = 0f;
        Resistance = 0f;
        CriticalChance = 0f;
        CriticalDamage = 0f;
        ArmorPenetration = 0f;
        ResistReduction = 0f;
        Dodge = 0f;
        HPRecovery = 0f;
        MPRecovery = 0f;
        HPSteal = 0f;
        HPGrow = 0f;
        Hit = 0f;
    }

    /// <summary>
    /// Stat-by-stat sum in a new object; a null side counts as all zero.
    /// </summary>
    public static ProtoAbility operator +(ProtoAbility a, ProtoAbility b)
    {
        return Combine(a, b, 1f);
    }

    /// <summary>
    /// Stat-by-stat difference in a new object; a null side counts as all zero.
    /// </summary>
    public static ProtoAbility operator -(ProtoAbility a, ProtoAbility b)
    {
        return Combine(a, b, -1f);
    }

    private static ProtoAbility Combine(ProtoAbility a, ProtoAbility b, float sign)
    {
        ProtoAbility result = new ProtoAbility(a);
        if (b == null)
        {
            return result;
        }
        result.AttackDamage += sign * b.AttackDamage;
        result.AbilityPower += sign * b.AbilityPower;
        result.HitPoint += sign * b.HitPoint;
        result.Armor += sign * b.Armor;
        result.Resistance += sign * b.Resistance;
        result.CriticalChance += sign * b.CriticalChance;
        result.CriticalDamage += sign * b.CriticalDamage;
        result.ArmorPenetration += sign * b.ArmorPenetration;
        result.ResistReduction += sign * b.ResistReduction;
        result.Dodge += sign * b.Dodge;
        result.HPRecovery += sign * b.HPRecovery;
        result.MPRecovery += sign * b.MPRecovery;
        result.HPSteal += sign * b.HPSteal;
        result.HPGrow += sign * b.HPGrow;
        result.Hit += sign * b.Hit;
        return result;
    }
}
