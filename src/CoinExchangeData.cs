using System;

/// <summary>
/// One slot of a coin exchange: what it gives (vnum and count), its price in coins and whether
/// it was already bought (Reward).
/// </summary>
[Serializable]
public class CoinExchangeData
{
    public int Vnum;
    public int Cnt;
    public int Coin;
    public bool Reward;
}
