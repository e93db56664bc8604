/*
 * Records per-stage progress for one Id, and DicPointExchange holds those records in a dictionary
 * keyed by an int. Each SvrPointExchange is identified by Id, Map and Stage together, which Equals
 * and GetHashCode both use; the other fields hold counters, a star value and a reward flag.
 */
using System.Collections.Generic;
using Locus.NetMessage;

public class DicPointExchange
{
    public DicPointExchange() { stageInfo = new Dictionary<int, SvrPointExchange>(); }
    [LidParam]
    public virtual Dictionary<int, SvrPointExchange> stageInfo { get; set; }
}

public class SvrPointExchange : BaseDBInfo
{
    /// <summary>
    /// Map is not assigned here and keeps its default of 0.
    /// </summary>
    public SvrPointExchange()
    {
        Stage = 0;
        TotalCount = 0;
        Star = 0;
        ClearCount = 0;
        Reward = false;
    }

    /// <summary>
    /// Runs the parameterless constructor first, then sets the three identifying fields.
    /// </summary>
    public SvrPointExchange(long id, int map, int stage) : this()
    {
        this.Id = id;
        this.Map = map;
        this.Stage = stage;
    }

    [LidParam]
    public virtual long Id
    {
        get;
        set;
    }

    [LidParam]
    public virtual int Map
    {
        get;
        set;
    }

    [LidParam]
    public virtual int Stage
    {
        get;
        set;
    }

    [LidParam]
    public virtual int TotalCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual byte Star
    {
        get;
        set;
    }

    [LidParam]
    public virtual int ClearCount
    {
        get;
        set;
    }

    [LidParam]
    public virtual bool Reward
    {
        get;
        set;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) { return false; }

        SvrPointExchange data = (SvrPointExchange)obj;
        if (data == null) { return false; }

        // Equal only when Id, Map and Stage all match; the same fields build the hash.
        if (((Id == data.Id) && (Id == data.Id)) && (Map == data.Map) && (Stage == data.Stage))
            return true;
        return false;
    }

    public override int GetHashCode()
    {
        // Hashes a string such as "5|2|3" for Id 5, Map 2 and Stage 3.
        return (Id + "|" + Map + "|" + Stage).GetHashCode();
    }
}
