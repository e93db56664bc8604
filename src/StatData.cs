using System;

/// <summary>
/// The fifteen battle stats as one table value: a hero's base stats, its growth per level, its
/// upgrade and training gains, or a monster's stats at one level. BaseObj adds these into the
/// ProtoAbility of a unit.
/// </summary>
[Serializable]
public class StatData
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
}
