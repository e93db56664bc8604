using System;
using System.Collections.Generic;

/// <summary>
/// The player's state of one coin exchange (arena, friendship, event...), built from the
/// server's SvrCoinExchange: coins held, refreshes made and the current slots.
/// </summary>
[Serializable]
public class CoinExchangeElement
{
    public int ExchangeCoin;
    public int ChargeCount;
    public List<CoinExchangeData> exchangeDataList = new List<CoinExchangeData>();
}
