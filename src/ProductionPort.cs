using System;
using System.Collections.Generic;

/// <summary>
/// Client state of the port, filled from SvrProductionPort: the exchange points, the number of
/// opened slots and the goods on sale, one entry per slot in the three parallel lists.
/// </summary>
public class ProductionPort
{
    public int mi_Point;
    public int mi_OpenCount;
    public List<int> mlst_ItemVnum = new List<int>();
    public List<int> mlst_ItemCount = new List<int>();
    public List<bool> mlst_SoldOut = new List<bool>();
}
