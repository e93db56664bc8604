using System;

/// <summary>
/// One stat of an equipment piece: which ability it raises, by how much at reinforcement 0 and
/// how much more per reinforcement step. Used for the main and sub stats of EquipElement and, in
/// equipOptionElementDic, for the random options an item can roll (keyed by option id).
/// </summary>
[Serializable]
public class EquipOptionElement
{
    public eAbilityType abilityType;
    public float abilityInitValue;
    public float abilityGrowValue;
}
