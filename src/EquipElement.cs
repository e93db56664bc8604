using System;
using System.Collections.Generic;

/// <summary>
/// One row of the equipment table, keyed by EquipId in equipElementDic.
/// </summary>
[Serializable]
public class EquipElement
{
    public int EquipId;
    public string EquipName = string.Empty;
    public int EquipNameID;
    public int EquipIcon;
    /// <summary>Grade 0 marks an empty default slot that adds no stats.</summary>
    public int EquipGrade;
    /// <summary>Hero vnum that may wear it; 999 for any hero.</summary>
    public int EquipUseHero = 999;
    /// <summary>Class that may wear it; All for any class.</summary>
    public eHeroClass EquipUseClass = eHeroClass.All;
    /// <summary>Equipment this piece becomes at its next grade.</summary>
    public int EquipParentID;
    public int EquipSellMoney;
    public EquipOptionElement[] equipMainOption = new EquipOptionElement[0];
    public EquipOptionElement equipSubOption = new EquipOptionElement();
    /// <summary>Materials per reinforcement step; its count is the highest reinforcement.</summary>
    public List<EquipUpgradeMaterial> EquipUpgradeInfoList = new List<EquipUpgradeMaterial>();
}
