/*
 * Holds one account's package-shop purchase state as a BaseDBInfo record keyed by Id. Scalar
 * flags, counters and two timestamps sit beside two integer lists, PackageCountIdx and
 * PackageBuyCount, and ten numbered properties per list read and write them by position. Private
 * get/set helpers let those properties work on a list that is null or too short: reads fall back
 * to 0, and writes create or zero-pad the list first. Timestamps are stored raw in
 * underscore-prefixed properties and pass through DateUtil.CheckDate on every read and write.
 * Equality and hashing use Id only.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;


public class SvrPackageShop : BaseDBInfo
{
    /// <summary>
    /// Leaves both lists null, but the numbered properties still read 0, and the first numbered
    /// write creates the list.
    /// </summary>
    public SvrPackageShop()
    {
    }

    /// <summary>
    /// Starts a fresh record for the given Id with every counter at zero and every flag false;
    /// StartPackRemainTime is not set here and keeps its default of 0.
    /// </summary>
    public SvrPackageShop(long id)
    {
        Id = id;
        // Assigned through the SeedPackTime setter, so the stored _SeedPackTime is already the
        // CheckDate result.
        SeedPackTime = DateTime.UtcNow;
        SeedPackDay = 0;
        SeedPackBuyCount = 0;
        StartPackBuy = false;
        StartPackTime = DateTime.UtcNow;
        Growth1thPackBuy = false;
        Growth2thPackBuy = false;
        LevelPackBuyStep = (byte)0;
        GrowthPackBuyCount = (byte)0;
        // Pre-filling ten zeros makes indices 0 to 9 existing elements, so PackageCountIdx0..9 and
        // PackageBuyCount0..9 overwrite in place instead of growing the list.
        PackageCountIdx = new List<int>();
        for( int i=0; i<10; ++i )
        {
            PackageCountIdx.Add(0);
        }
        PackageBuyCount = new List<int>();
        for (int i = 0; i < 10; ++i)
        {
            PackageBuyCount.Add(0);
        }

    }
    public virtual long Id
    {
        get;
        set;
    }  

    [LidParam]
    public virtual DateTime SeedPackTime
    {
        // Both accessors pass through CheckDate, so a value written straight into _SeedPackTime is
        // still checked when read here.
        get { return Common.Util.DateUtil.CheckDate(_SeedPackTime, false); }
        set { _SeedPackTime = Common.Util.DateUtil.CheckDate(value, false); }
    }  

    /// <summary>
    /// Raw backing value for SeedPackTime; it is public and, unlike the wrapper, carries no
    /// LidParam.
    /// </summary>
    public virtual DateTime _SeedPackTime
    {
        get;
        set;
    }  

    [LidParam]
    public virtual int SeedPackDay
    {
        get;
        set;
    }  

    [LidParam]
    public virtual byte SeedPackBuyCount
    {
        get;
        set;
    }  

    [LidParam]
    public virtual bool StartPackBuy
    {
        get;
        set;
    }  

    [LidParam]
    public virtual DateTime StartPackTime
    {
        get { return Common.Util.DateUtil.CheckDate(_StartPackTime, false); }
        set { _StartPackTime = Common.Util.DateUtil.CheckDate(value, false); }
    }  

    public virtual DateTime _StartPackTime
    {
        get;
        set;
    }

    [LidParam]
    public virtual float StartPackRemainTime
    {
        get;
        set;
    }

    [LidParam]
    public virtual bool Growth1thPackBuy
    {
        get;
        set;
    }

    [LidParam]
    public virtual bool Growth2thPackBuy
    {
        get;
        set;
    }

    [LidParam]
    public virtual byte LevelPackBuyStep
    {
        get;
        set;
    }

    [LidParam]
    public virtual byte GrowthPackBuyCount
    {
        get;
        set;
    }

    /// <summary>
    /// Per-position counts; positions 0 to 9 are also reachable as PackageCountIdx0..9.
    /// </summary>
    [LidParam]
    public virtual List<int> PackageCountIdx
    {
        get;
        set;
    }

    [LidParam]
    public virtual List<int> PackageBuyCount
    {
        get;
        set;
    }

    /// <summary>
    /// The numbered properties carry no LidParam; they are positional views that share storage with
    /// the list, so changing one changes the list.
    /// </summary>
    public virtual int PackageCountIdx0
    {
        get { return GetPackageCountIdxData(0); }
        set { SetPackageCountIdxData(0, value); }
    }
    public virtual int PackageCountIdx1
    {
        get { return GetPackageCountIdxData(1); }
        set { SetPackageCountIdxData(1, value); }
    }
    public virtual int PackageCountIdx2
    {
        get { return GetPackageCountIdxData(2); }
        set { SetPackageCountIdxData(2, value); }
    }
    public virtual int PackageCountIdx3
    {
        get { return GetPackageCountIdxData(3); }
        set { SetPackageCountIdxData(3, value); }
    }
    public virtual int PackageCountIdx4
    {
        get { return GetPackageCountIdxData(4); }
        set { SetPackageCountIdxData(4, value); }
    }
    public virtual int PackageCountIdx5
    {
        get { return GetPackageCountIdxData(5); }
        set { SetPackageCountIdxData(5, value); }
    }
    public virtual int PackageCountIdx6
    {
        get { return GetPackageCountIdxData(6); }
        set { SetPackageCountIdxData(6, value); }
    }
    public virtual int PackageCountIdx7
    {
        get { return GetPackageCountIdxData(7); }
        set { SetPackageCountIdxData(7, value); }
    }
    public virtual int PackageCountIdx8
    {
        get { return GetPackageCountIdxData(8); }
        set { SetPackageCountIdxData(8, value); }
    }
    public virtual int PackageCountIdx9
    {
        get { return GetPackageCountIdxData(9); }
        set { SetPackageCountIdxData(9, value); }
    }

    public virtual int PackageBuyCount0
    {
        get { return GetPackageBuyCountData(0); }
        set { SetPackageBuyCountData(0, value); }
    }
    public virtual int PackageBuyCount1
    {
        get { return GetPackageBuyCountData(1); }
        set { SetPackageBuyCountData(1, value); }
    }
    public virtual int PackageBuyCount2
    {
        get { return GetPackageBuyCountData(2); }
        set { SetPackageBuyCountData(2, value); }
    }
    public virtual int PackageBuyCount3
    {
        get { return GetPackageBuyCountData(3); }
        set { SetPackageBuyCountData(3, value); }
    }
    public virtual int PackageBuyCount4
    {
        get { return GetPackageBuyCountData(4); }
        set { SetPackageBuyCountData(4, value); }
    }
    public virtual int PackageBuyCount5
    {
        get { return GetPackageBuyCountData(5); }
        set { SetPackageBuyCountData(5, value); }
    }
    public virtual int PackageBuyCount6
    {
        get { return GetPackageBuyCountData(6); }
        set { SetPackageBuyCountData(6, value); }
    }
    public virtual int PackageBuyCount7
    {
        get { return GetPackageBuyCountData(7); }
        set { SetPackageBuyCountData(7, value); }
    }
    public virtual int PackageBuyCount8
    {
        get { return GetPackageBuyCountData(8); }
        set { SetPackageBuyCountData(8, value); }
    }
    public virtual int PackageBuyCount9
    {
        get { return GetPackageBuyCountData(9); }
        set { SetPackageBuyCountData(9, value); }
    }

    /// <summary>
    /// Returns 0 when the list is null or has no element at idx, so a read past the end never
    /// throws.
    /// </summary>
    private int GetPackageCountIdxData(int idx)
    {
        if (PackageCountIdx != null && PackageCountIdx.Count > idx)
            return PackageCountIdx[idx];
        return 0;
    }

    /// <summary>
    /// Grows the list on demand: when idx is at or past Count, zeros fill positions Count through
    /// idx-1 and val is appended at idx; otherwise the element is overwritten. Example: Count 2 and
    /// idx 5 add zeros at 2, 3 and 4, then val, leaving Count 6.
    /// </summary>
    private void SetPackageCountIdxData(int idx, int val)
    {
        if(PackageCountIdx == null)
            PackageCountIdx = new List<int>();
        if (PackageCountIdx.Count <= idx)
        {
            for( int i = PackageCountIdx.Count; i <= idx-1; ++i )
                PackageCountIdx.Add((int)0);
            PackageCountIdx.Add(val);
        }
        else
            PackageCountIdx[idx] = val;
    }

    /// <summary>
    /// Same null and length fallback as GetPackageCountIdxData, applied to PackageBuyCount.
    /// </summary>
    private int GetPackageBuyCountData(int idx)
    {
        if (PackageBuyCount != null && PackageBuyCount.Count > idx)
            return PackageBuyCount[idx];
        return 0;
    }

    /// <summary>
    /// Same pad-then-append rule as SetPackageCountIdxData, applied to PackageBuyCount.
    /// </summary>
    private void SetPackageBuyCountData(int idx, int val)
    {
        if (PackageBuyCount == null)
            PackageBuyCount = new List<int>();
        if (PackageBuyCount.Count <= idx)
        {
            for (int i = PackageBuyCount.Count; i <= idx - 1; ++i)
                PackageBuyCount.Add((int)0);
            PackageBuyCount.Add(val);
        }
        else
            PackageBuyCount[idx] = val;
    }

    /// <summary>
    /// Two records are equal when their Ids match; no other field is compared, which keeps Equals
    /// in line with GetHashCode.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrPackageShop data = (SvrPackageShop)obj;
        if (data == null) { return false; }

        if (Id == data.Id)
            return true;
        return false;
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }
}
