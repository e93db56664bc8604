using System;
using Locus.NetMessage;

/// <summary>
/// One event summon offered by the shop: its gem price and the period it can be bought in.
/// </summary>
public class SvrEventGacha : BaseDBInfo
{
    [LidParam]
    public virtual int gem { get; set; }

    [LidParam]
    public virtual DateTime startDate { get; set; }

    [LidParam]
    public virtual DateTime endDate { get; set; }
}
