using System;
using System.Collections.Generic;

/// <summary>
/// Gold of each reinforcement step for the equipment grade that keys the table.
/// </summary>
[Serializable]
public class EquipReinforcementGoldElement
{
    public List<int> reinforcementGold = new List<int>();
}
