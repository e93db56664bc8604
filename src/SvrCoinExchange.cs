using System;
using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// The goods offered by one coin exchange (ExchangeType). Vnum, Cnt, Coin and Reward are
/// parallel lists, one entry per offered item; Reward marks an item already bought.
/// </summary>
public class SvrCoinExchange : BaseDBInfo
{
    public SvrCoinExchange()
    {
        Vnum = new List<int>();
        Cnt = new List<int>();
        Coin = new List<int>();
        Reward = new List<bool>();
    }

    [LidParam]
    public virtual int ExchangeType { get; set; }

    [LidParam]
    public virtual int ExchangeCoin { get; set; }

    [LidParam]
    public virtual int ChargeCount { get; set; }

    [LidParam]
    public virtual List<int> Vnum { get; set; }

    [LidParam]
    public virtual List<int> Cnt { get; set; }

    [LidParam]
    public virtual List<int> Coin { get; set; }

    [LidParam]
    public virtual List<bool> Reward { get; set; }
}
