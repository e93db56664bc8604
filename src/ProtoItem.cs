using System;

/// <summary>
/// A stack of one item in the inventory (EpicTales.itemInven): its vnum, its table row and how
/// many the player holds.
/// </summary>
[Serializable]
public class ProtoItem
{
    public int Vnum;
    public ItemElement itemElement;
    public int Count;

    /// <summary>
    /// An empty stack (Count 0) of the given item. A vnum missing from the item table keeps a
    /// blank row.
    /// </summary>
    public ProtoItem(int vnum)
    {
        Vnum = vnum;
        ItemElement element = null;
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_protoDataMgr != null)
        {
            EpicTales.s_Instance.m_protoDataMgr.itemElementDic.TryGetValue(vnum, out element);
        }
        itemElement = element ?? new ItemElement { ItemId = vnum };
    }
}
