using System;
using System.Collections.Generic;

/// <summary>
/// Client state of the mine, filled from SvrProductionMine. The three lists are parallel: one
/// entry per dug result, mlst_SlotOpen giving the rock index that produced it. mf_DelayTime is
/// the absolute TimeManager.realtimeSinceStartup time at which digging is possible again.
/// </summary>
public class ProductionMine
{
    public List<int> mlst_ItemVnum = new List<int>();
    public List<int> mlst_ItemCount = new List<int>();
    public List<int> mlst_SlotOpen = new List<int>();
    public int mi_OpenCount;
    public int mi_UseMineCount;
    public float mf_DelayTime;
}
