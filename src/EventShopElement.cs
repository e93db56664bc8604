using System;
using System.Collections.Generic;

/// <summary>
/// The player's event shop state, copied from the server's SvrEventShop
/// (EpicTales.SetEventShop): the beginner offer, the bonus gacha count and the box gacha's
/// drawn items (BoxItemCountList runs in step with ProtoDataMgr.boxGachaDataList).
/// </summary>
[Serializable]
public class EventShopElement
{
    public bool BeginnerBuy;
    /// <summary>Moment (realtimeSinceStartup) the beginner offer ends.</summary>
    public float BeginnerRemainTime;
    public int BonusBuyCount;
    public List<int> BoxItemIdList = new List<int>();
    public List<int> BoxItemCountList = new List<int>();
}
