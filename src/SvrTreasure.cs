using System;
using Locus.NetMessage;

/// <summary>
/// Treasure event state of one stage, keyed like SvrPointExchange by map and stage.
/// </summary>
public class SvrTreasure : BaseDBInfo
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
    public virtual byte Star { get; set; }

    [LidParam]
    public virtual int ClearCount { get; set; }

    [LidParam]
    public virtual bool Reward { get; set; }
}
