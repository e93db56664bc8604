using System;
using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// Event shop state of a lord: the beginner package, the bonus purchase count and the box gacha
/// contents. BoxItemId and BoxItemCount are parallel lists, one entry per box slot.
/// </summary>
public class SvrEventShop : BaseDBInfo
{
    public SvrEventShop()
    {
        BoxItemId = new List<int>();
        BoxItemCount = new List<int>();
    }

    [LidParam]
    public virtual bool BeginnerBuy { get; set; }

    /// <summary>Seconds left to buy the beginner package.</summary>
    [LidParam]
    public virtual float BeginnerRemainTime { get; set; }

    [LidParam]
    public virtual int BonusBuyCount { get; set; }

    [LidParam]
    public virtual List<int> BoxItemId { get; set; }

    /// <summary>How many of each box slot have been drawn.</summary>
    [LidParam]
    public virtual List<int> BoxItemCount { get; set; }
}
