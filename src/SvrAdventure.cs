using System;
using Locus.NetMessage;

/// <summary>
/// Adventure state of one stage: total and today's tries, best stars, clears and how often the
/// daily tries were recharged.
/// </summary>
public class SvrAdventure : BaseDBInfo
{
    [LidParam]
    public virtual long Id { get; set; }

    [LidParam]
    public virtual int Map { get; set; }

    [LidParam]
    public virtual int Stage { get; set; }

    [LidParam]
    public virtual int TotalCount { get; set; }

    [LidParam]
    public virtual byte Count { get; set; }

    [LidParam]
    public virtual byte Star { get; set; }

    [LidParam]
    public virtual int ClearCount { get; set; }

    [LidParam]
    public virtual byte ChargeCount { get; set; }
}
