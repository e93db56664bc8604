using System;
using System.Collections.Generic;

/// <summary>
/// A piece of equipment a hero wears: its table row, reinforcement, experience and random
/// options, and the stats it gives (worked out by SetUpdateEquipStat). An empty slot holds a
/// ProtoEquip with Vnum 0 and a blank row of grade 0.
/// </summary>
[Serializable]
public class ProtoEquip
{
    /// <summary>Random option slots an equipment piece has.</summary>
    public const int c_iOptionSlotCount = 4;

    public int Vnum;
    public EquipElement equipElement = new EquipElement();
    /// <summary>Reinforcement steps done.</summary>
    public int totalUpgrade;
    public int equipExp;
    /// <summary>The server's serial number of this piece.</summary>
    public long EquipSlotKey;
    /// <summary>Option ids (keys of equipOptionElementDic) of the random option slots; 0 for none.</summary>
    public List<int> optionEquipInfo = new List<int>(new int[c_iOptionSlotCount]);

    public ProtoAbility equipMainStatus = new ProtoAbility();
    public ProtoAbility equipSubStatus = new ProtoAbility();
    public ProtoAbility equipOptionStatus = new ProtoAbility();

    public ProtoEquip()
    {
    }

    /// <summary>
    /// A new, unreinforced piece of the given equipment vnum. A vnum missing from the table (0
    /// for an empty slot) keeps a blank row.
    /// </summary>
    public ProtoEquip(int vnum)
    {
        Vnum = vnum;
        EquipElement element;
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_protoDataMgr != null
            && EpicTales.s_Instance.m_protoDataMgr.equipElementDic.TryGetValue(vnum, out element))
        {
            equipElement = element;
        }
    }

    /// <summary>
    /// Highest reinforcement of this piece: one step per entry of its upgrade material list.
    /// </summary>
    public int maxLevel
    {
        get { return equipElement == null ? 0 : equipElement.EquipUpgradeInfoList.Count; }
    }

    /// <summary>
    /// The main stats at the current reinforcement: each main option's initial value plus its
    /// growth per step times totalUpgrade, summed by ability.
    /// </summary>
    public Dictionary<eAbilityType, float> GetMainEquipStat()
    {
        Dictionary<eAbilityType, float> stats = new Dictionary<eAbilityType, float>();
        if (equipElement == null || equipElement.equipMainOption == null)
        {
            return stats;
        }

        for (int i = 0; i < equipElement.equipMainOption.Length; i++)
        {
            EquipOptionElement option = equipElement.equipMainOption[i];
            if (option == null || option.abilityType == eAbilityType.None)
            {
                continue;
            }
            float value = option.abilityInitValue + option.abilityGrowValue * totalUpgrade;
            float sum;
            stats.TryGetValue(option.abilityType, out sum);
            stats[option.abilityType] = sum + value;
        }
        return stats;
    }

    /// <summary>
    /// Rebuilds the three stat parts: the main stats at the current reinforcement, the fixed sub
    /// stat and the random options.
    /// </summary>
    public void SetUpdateEquipStat()
    {
        equipMainStatus.Clear();
        equipSubStatus.Clear();
        equipOptionStatus.Clear();
        if (equipElement == null)
        {
            return;
        }

        foreach (KeyValuePair<eAbilityType, float> pair in GetMainEquipStat())
        {
            AddStat(equipMainStatus, pair.Key, pair.Value);
        }

        if (equipElement.equipSubOption != null)
        {
            AddStat(equipSubStatus, equipElement.equipSubOption.abilityType, equipElement.equipSubOption.abilityInitValue);
        }

        if (optionEquipInfo != null && EpicTales.s_Instance != null && EpicTales.s_Instance.m_protoDataMgr != null)
        {
            IntEquipOptionElementDic optionDic = EpicTales.s_Instance.m_protoDataMgr.equipOptionElementDic;
            for (int i = 0; i < optionEquipInfo.Count; i++)
            {
                EquipOptionElement option;
                if (optionEquipInfo[i] != 0 && optionDic.TryGetValue(optionEquipInfo[i], out option))
                {
                    AddStat(equipOptionStatus, option.abilityType, option.abilityInitValue);
                }
            }
        }
    }

    /// <summary>
    /// Adds value to the stat of ability that ability names; None adds nothing.
    /// </summary>
    private static void AddStat(ProtoAbility ability, eAbilityType type, float value)
    {
        switch (type)
        {
            case eAbilityType.HitPoint: ability.HitPoint += value; break;
            case eAbilityType.AttackDamage: ability.AttackDamage += value; break;
            case eAbilityType.AbilityPower: ability.AbilityPower += value; break;
            case eAbilityType.Armor: ability.Armor += value; break;
            case eAbilityType.Resistance: ability.Resistance += value; break;
            case eAbilityType.CriticalChance: ability.CriticalChance += value; break;
            case eAbilityType.CriticalDamage: ability.CriticalDamage += value; break;
            case eAbilityType.ArmorPenetration: ability.ArmorPenetration += value; break;
            case eAbilityType.ResistReduction: ability.ResistReduction += value; break;
            case eAbilityType.HPRecovery: ability.HPRecovery += value; break;
            case eAbilityType.MPRecovery: ability.MPRecovery += value; break;
            case eAbilityType.HPSteal: ability.HPSteal += value; break;
            case eAbilityType.HPGrow: ability.HPGrow += value; break;
            case eAbilityType.Dodge: ability.Dodge += value; break;
            case eAbilityType.Hit: ability.Hit += value; break;
        }
    }
}
