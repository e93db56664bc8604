/*
 * Tracks one Id's mine production with three integer lists (ItemVnum, ItemCount, SlotOpen), five
 * positional accessors for each, open and use counters, and a delay timestamp with a float delay.
 * Each list has its own private get/set pair: reads on a null or short list give 0, and writes
 * create the list and zero-pad it up to the target index. The timestamp is held raw in
 * _ProductionDelayTime and passes through DateUtil.CheckDate on both read and write. Equality and
 * hashing use Id only.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;

public class SvrProductionMine : BaseDBInfo
{
    /// <summary>
    /// The lists start empty, not pre-filled; the positional accessors still read 0 until written.
    /// </summary>
    public SvrProductionMine()
    {
        ItemVnum = new List<int>();
        SlotOpen = new List<int>();
        ItemCount = new List<int>();
    }

    /// <summary>
    /// Chains to the parameterless constructor, so the three lists exist before the counters and
    /// timestamp are set.
    /// </summary>
    public SvrProductionMine(long id) : this()
    {
        this.Id = id;
        this.OpenCount = 0;
        // Assigned through the setter, so the stored value is already the CheckDate result.
        this.ProductionDelayTime = DateTime.UtcNow;
        this.DelayTime = 0.0f;
        this.UseMineCount = 0;
    }

    public virtual long Id
    {
        get;
        set;
    }

    /// <summary>
    /// Each list grows only through its own setter, so the three lists can reach different lengths.
    /// </summary>
    [LidParam]
    public virtual List<int> ItemVnum { get; set; }

    [LidParam]
    public virtual List<int> SlotOpen { get; set; }

    [LidParam]
    public virtual List<int> ItemCount { get; set; }

    [LidParam]
    public virtual int OpenCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual int UseMineCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual DateTime ProductionDelayTime
    {
        // Both accessors pass through CheckDate, so a value written straight into
        // _ProductionDelayTime is still checked when read here.
        get { return Common.Util.DateUtil.CheckDate(_ProductionDelayTime, false); }
        set { _ProductionDelayTime = Common.Util.DateUtil.CheckDate(value, false); }
    }

    public virtual DateTime _ProductionDelayTime
    {
        get;
        set;
    }

    [LidParam]
    public virtual float DelayTime
    {
        get;
        set;
    }

    /// <summary>
    /// Cover positions 0 to 4 of ItemVnum; the list can hold more entries, but only these five have
    /// named accessors.
    /// </summary>
    public virtual int ItemVnum0 { get { return GetItemVnumData(0); } set { SetItemVnumData(0, value); } }
    public virtual int ItemVnum1 { get { return GetItemVnumData(1); } set { SetItemVnumData(1, value); } }
    public virtual int ItemVnum2 { get { return GetItemVnumData(2); } set { SetItemVnumData(2, value); } }
    public virtual int ItemVnum3 { get { return GetItemVnumData(3); } set { SetItemVnumData(3, value); } }
    public virtual int ItemVnum4 { get { return GetItemVnumData(4); } set { SetItemVnumData(4, value); } }

    public virtual int ItemCount0 { get { return GetItemCountData(0); } set { SetItemCountData(0, value); } }
    public virtual int ItemCount1 { get { return GetItemCountData(1); } set { SetItemCountData(1, value); } }
    public virtual int ItemCount2 { get { return GetItemCountData(2); } set { SetItemCountData(2, value); } }
    public virtual int ItemCount3 { get { return GetItemCountData(3); } set { SetItemCountData(3, value); } }
    public virtual int ItemCount4 { get { return GetItemCountData(4); } set { SetItemCountData(4, value); } }

    public virtual int SlotOpen0 { get { return GetSlotOpenData(0); } set { SetSlotOpenData(0, value); } }
    public virtual int SlotOpen1 { get { return GetSlotOpenData(1); } set { SetSlotOpenData(1, value); } }
    public virtual int SlotOpen2 { get { return GetSlotOpenData(2); } set { SetSlotOpenData(2, value); } }
    public virtual int SlotOpen3 { get { return GetSlotOpenData(3); } set { SetSlotOpenData(3, value); } }
    public virtual int SlotOpen4 { get { return GetSlotOpenData(4); } set { SetSlotOpenData(4, value); } }

    /// <summary>
    /// Returns 0 for a null list or for an index at or past Count.
    /// </summary>
    private int GetItemVnumData(int idx)
    {
        if (ItemVnum != null && ItemVnum.Count > idx)
            return ItemVnum[idx];
        return 0;
    }

    /// <summary>
    /// Example: Count 1 and idx 3 append 0 at positions 1 and 2, then val at 3, leaving Count 4.
    /// </summary>
    private void SetItemVnumData(int idx, int val)
    {
        if (ItemVnum == null)
            ItemVnum = new List<int>();
        if (ItemVnum.Count <= idx)
        {
            for (int i = ItemVnum.Count; i <= idx - 1; ++i)
                ItemVnum.Add(0);
            ItemVnum.Add(val);
        }
        else
            ItemVnum[idx] = val;
    }

    /// <summary>
    /// Same null and length fallback as GetItemVnumData, applied to ItemCount.
    /// </summary>
    private int GetItemCountData(int idx)
    {
        if (ItemCount != null && ItemCount.Count > idx)
            return ItemCount[idx];
        return 0;
    }

    /// <summary>
    /// Same pad-then-append rule as SetItemVnumData, applied to ItemCount.
    /// </summary>
    private void SetItemCountData(int idx, int val)
    {
        if (ItemCount == null)
            ItemCount = new List<int>();
        if (ItemCount.Count <= idx)
        {
            for (int i = ItemCount.Count; i <= idx - 1; ++i)
                ItemCount.Add(0);
            ItemCount.Add(val);
        }
        else
            ItemCount[idx] = val;
    }

    /// <summary>
    /// Same fallback to 0, applied to SlotOpen.
    /// </summary>
    private int GetSlotOpenData(int idx)
    {
        if (SlotOpen != null && SlotOpen.Count > idx)
            return SlotOpen[idx];
        return 0;
    }

    /// <summary>
    /// Same pad-then-append rule, applied to SlotOpen.
    /// </summary>
    private void SetSlotOpenData(int idx, int val)
    {
        if (SlotOpen == null)
            SlotOpen = new List<int>();
        if (SlotOpen.Count <= idx)
        {
            for (int i = SlotOpen.Count; i <= idx - 1; ++i)
                SlotOpen.Add(0);
            SlotOpen.Add(val);
        }
        else
            SlotOpen[idx] = val;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrProductionMine data = (SvrProductionMine)obj;
        if (data == null) { return false; }

        // Compares Id only, consistent with GetHashCode.
        if (Id == data.Id)
            return true;
        return false;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }
}
