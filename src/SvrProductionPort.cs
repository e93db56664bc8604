/*
 * Holds one Id's port stock: three lists for item values, item counts and sold-out flags, each
 * with ten positional accessors, plus a point value and an open count. Private get/set pairs let
 * the accessors work on null or short lists, where reads return a default and writes create the
 * list and pad it up to the target index. The default depends on the list: 0 for ItemVnum, 1 for
 * ItemCount and false for SoldOut, and padding uses the same value as the read fallback. Equality
 * and hashing use Id only.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;

public class SvrProductionPort : BaseDBInfo
{
    /// <summary>
    /// OpenCount starts at 3 rather than 0, and the three lists start empty.
    /// </summary>
    public SvrProductionPort()
    {
        OpenCount = 3;
        Point = 0;
        ItemVnum = new List<int>();
        ItemCount = new List<int>();
        SoldOut = new List<bool>();
    }

    /// <summary>
    /// Chains to the parameterless constructor, so OpenCount 3 and the empty lists are in place
    /// before Id is set.
    /// </summary>
    public SvrProductionPort(long id) : this()
    {
        this.Id = id;
    }

    public virtual long Id
    {
        get;
        set;
    }

    [LidParam]
    public virtual int Point
    {
        get;
        set;
    }

    [LidParam]
    public virtual int OpenCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual List<int> ItemVnum
    {
        get;
        set;
    }

    [LidParam]
    public virtual List<int> ItemCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual List<bool> SoldOut
    {
        get;
        set;
    }

    /// <summary>
    /// Cover positions 0 to 9 of each list; these accessors carry no LidParam and share storage
    /// with the lists.
    /// </summary>
    public virtual int ItemVnum0 { get { return GetItemVnumData(0); } set { SetItemVnumData(0, value); } }
    public virtual int ItemVnum1 { get { return GetItemVnumData(1); } set { SetItemVnumData(1, value); } }
    public virtual int ItemVnum2 { get { return GetItemVnumData(2); } set { SetItemVnumData(2, value); } }
    public virtual int ItemVnum3 { get { return GetItemVnumData(3); } set { SetItemVnumData(3, value); } }
    public virtual int ItemVnum4 { get { return GetItemVnumData(4); } set { SetItemVnumData(4, value); } }
    public virtual int ItemVnum5 { get { return GetItemVnumData(5); } set { SetItemVnumData(5, value); } }
    public virtual int ItemVnum6 { get { return GetItemVnumData(6); } set { SetItemVnumData(6, value); } }
    public virtual int ItemVnum7 { get { return GetItemVnumData(7); } set { SetItemVnumData(7, value); } }
    public virtual int ItemVnum8 { get { return GetItemVnumData(8); } set { SetItemVnumData(8, value); } }
    public virtual int ItemVnum9 { get { return GetItemVnumData(9); } set { SetItemVnumData(9, value); } }

    public virtual int ItemCount0 { get { return GetItemCountData(0); } set { SetItemCountData(0, value); } }
    public virtual int ItemCount1 { get { return GetItemCountData(1); } set { SetItemCountData(1, value); } }
    public virtual int ItemCount2 { get { return GetItemCountData(2); } set { SetItemCountData(2, value); } }
    public virtual int ItemCount3 { get { return GetItemCountData(3); } set { SetItemCountData(3, value); } }
    public virtual int ItemCount4 { get { return GetItemCountData(4); } set { SetItemCountData(4, value); } }
    public virtual int ItemCount5 { get { return GetItemCountData(5); } set { SetItemCountData(5, value); } }
    public virtual int ItemCount6 { get { return GetItemCountData(6); } set { SetItemCountData(6, value); } }
    public virtual int ItemCount7 { get { return GetItemCountData(7); } set { SetItemCountData(7, value); } }
    public virtual int ItemCount8 { get { return GetItemCountData(8); } set { SetItemCountData(8, value); } }
    public virtual int ItemCount9 { get { return GetItemCountData(9); } set { SetItemCountData(9, value); } }

    public virtual bool SoldOut0 { get { return GetSoldOutData(0); } set { SetSoldOutData(0, value); } }
    public virtual bool SoldOut1 { get { return GetSoldOutData(1); } set { SetSoldOutData(1, value); } }
    public virtual bool SoldOut2 { get { return GetSoldOutData(2); } set { SetSoldOutData(2, value); } }
    public virtual bool SoldOut3 { get { return GetSoldOutData(3); } set { SetSoldOutData(3, value); } }
    public virtual bool SoldOut4 { get { return GetSoldOutData(4); } set { SetSoldOutData(4, value); } }
    public virtual bool SoldOut5 { get { return GetSoldOutData(5); } set { SetSoldOutData(5, value); } }
    public virtual bool SoldOut6 { get { return GetSoldOutData(6); } set { SetSoldOutData(6, value); } }
    public virtual bool SoldOut7 { get { return GetSoldOutData(7); } set { SetSoldOutData(7, value); } }
    public virtual bool SoldOut8 { get { return GetSoldOutData(8); } set { SetSoldOutData(8, value); } }
    public virtual bool SoldOut9 { get { return GetSoldOutData(9); } set { SetSoldOutData(9, value); } }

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
    /// Pads missing positions with 0 before appending val at idx, and overwrites when idx already
    /// exists.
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
    /// Unlike the other getters, a missing entry reads as 1, not 0.
    /// </summary>
    private int GetItemCountData(int idx)
    {
        if (ItemCount != null && ItemCount.Count > idx)
            return ItemCount[idx];
        return 1;
    }

    /// <summary>
    /// Pads with 1 to match the getter's fallback, so a gap reads the same before and after a later
    /// write. Example: Count 0 and idx 2 add 1, 1, then val.
    /// </summary>
    private void SetItemCountData(int idx, int val)
    {
        if (ItemCount == null)
            ItemCount = new List<int>();
        if (ItemCount.Count <= idx)
        {
            for (int i = ItemCount.Count; i <= idx - 1; ++i)
                ItemCount.Add(1);
            ItemCount.Add(val);
        }
        else
            ItemCount[idx] = val;
    }

    /// <summary>
    /// A missing entry reads as false.
    /// </summary>
    private bool GetSoldOutData(int idx)
    {
        if (SoldOut != null && SoldOut.Count > idx)
            return SoldOut[idx];
        return false;
    }

    /// <summary>
    /// Pads with false before appending val, and overwrites when idx already exists.
    /// </summary>
    private void SetSoldOutData(int idx, bool val)
    {
        if (SoldOut == null)
            SoldOut = new List<bool>();
        if (SoldOut.Count <= idx)
        {
            for (int i = SoldOut.Count; i <= idx - 1; ++i)
                SoldOut.Add((bool)false);
            SoldOut.Add(val);
        }
        else
            SoldOut[idx] = val;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrProductionPort data = (SvrProductionPort)obj;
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
