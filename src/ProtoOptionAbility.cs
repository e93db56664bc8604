using System;

/// <summary>
/// The main-option bonus of soul stones: a flat amount and a percent of the hero's own stat for
/// each of the five main stats (see BaseObj.SetUpdateCharStat).
/// </summary>
[Serializable]
public class ProtoOptionAbility
{
    public float AttackDamage;
    public float AttackDamagePer;
    public float AbilityPower;
    public float AbilityPowerPer;
    public float HitPoint;
    public float HitPointPer;
    public float Armor;
    public float ArmorPer;
    public float Resistance;
    public float ResistancePer;

    /// <summary>
    /// Sets every value to 0.
    /// </summary>
    public void Clear()
    {
        AttackDamage = 0f;
        AttackDamagePer = 0f;
        AbilityPower = 0f;
        AbilityPowerPer = 0f;
        HitPoint = 0f;
        HitPointPer = 0f;
        Armor = 0f;
        ArmorPer = 0f;
        Resistance = 0f;
        ResistancePer = 0f;
    }

    /// <summary>
    /// Value-by-value sum in a new object; a null side counts as all zero.
    /// </summary>
    public static ProtoOptionAbility operator +(ProtoOptionAbility a, ProtoOptionAbility b)
    {
        ProtoOptionAbility result = new ProtoOptionAbility();
        ProtoOptionAbility[] parts = { a, b };
        for (int i = 0; i < parts.Length; i++)
        {
            ProtoOptionAbility p = parts[i];
            if (p == null)
            {
                continue;
            }
            result.AttackDamage += p.AttackDamage;
            result.AttackDamagePer += p.AttackDamagePer;
            result.AbilityPower += p.AbilityPower;
            result.AbilityPowerPer += p.AbilityPowerPer;
            result.HitPoint += p.HitPoint;
            result.HitPointPer += p.HitPointPer;
            result.Armor += p.Armor;
            result.ArmorPer += p.ArmorPer;
            result.Resistance += p.Resistance;
            result.ResistancePer += p.ResistancePer;
        }
        return result;
    }
}
