using System;

/// <summary>
/// Cost of raising equipment to the grade that keys equipUpgradeElementDic: the hero level it
/// needs and the gold it takes.
/// </summary>
[Serializable]
public class EquipUpgradeElement
{
    public int Level;
    public int Gold;
}
