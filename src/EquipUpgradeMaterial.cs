using System;
using System.Collections.Generic;

/// <summary>
/// The materials one reinforcement step of an equipment piece takes; EquipElement lists one
/// entry per step.
/// </summary>
[Serializable]
public class EquipUpgradeMaterial
{
    public List<ItemMakeInfo> EquipUpgradeMaterialList = new List<ItemMakeInfo>();
}
