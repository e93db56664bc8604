/*
 * Keeps one Id's production state: an item value, a production timestamp, a float duration, a use
 * count and a 64-bit mask of used slots. The timestamp is stored raw in _ProductionTime and passes
 * through DateUtil.CheckDate on every read and write. Equality and hashing use Id only.
 */
using System;
using Locus.NetMessage;

public class SvrProductionMagicSociety : BaseDBInfo
{
    /// <summary>
    /// Leaves UseMakeCount and the timestamp at their defaults.
    /// </summary>
    public SvrProductionMagicSociety()
    {
        ItemVnum = 0;
        ProductTime = 0.0f;
        UseMakeItemSlot = 0L;
    }

    /// <summary>
    /// Does not chain to the parameterless constructor; it sets UseMakeCount to 5 itself and
    /// repeats the same zeroed fields.
    /// </summary>
    public SvrProductionMagicSociety(long id)
    {
        this.Id = id;
        this.UseMakeCount = 5;
        ItemVnum = 0;
        ProductTime = 0.0f;
        UseMakeItemSlot = 0L;
    }

    public virtual long Id
    {
        get;
        set;
    }

    [LidParam]
    public virtual int ItemVnum
    {
        get;
        set;
    }

    [LidParam]
    public virtual DateTime ProductionTime
    {
        // Reads and writes both go through CheckDate, so the raw _ProductionTime is checked again
        // on the way out.
        get { return Common.Util.DateUtil.CheckDate(_ProductionTime, false); }
        set { _ProductionTime = Common.Util.DateUtil.CheckDate(value, false); }
    }

    public virtual DateTime _ProductionTime
    {
        get;
        set;
    }

    [LidParam]
    public virtual float ProductTime
    {
        get;
        set;
    }

    [LidParam]
    public virtual int UseMakeCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual long UseMakeItemSlot
    {
        get;
        set;
    }

    /// <summary>
    /// Only sets a bit and never clears one. Masking with 0x3f keeps the shift between 0 and 63,
    /// the bit width of a long: flag 3 sets bit 3 (value 8), and flag 65 wraps to bit 1.
    /// </summary>
    public virtual void SetUseMakeItemSlot(int flag)
    {
        UseMakeItemSlot |= 1L << (flag & 0x3f);
    }

    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrProductionMagicSociety data = (SvrProductionMagicSociety)obj;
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
