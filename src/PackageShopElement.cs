using System;
using System.Collections.Generic;

/// <summary>
/// The player's package purchases, copied from the server's SvrPackageShop
/// (EpicTales.SetPackageShop): which packages were bought, how often, and the package-count
/// lists indexed by package number - 1.
/// </summary>
[Serializable]
public class PackageShopElement
{
    public byte SeedPackBuyCount;
    public int SeedPackDay;
    public bool StartPackBuy;
    /// <summary>Moment (realtimeSinceStartup) the start package offer ends.</summary>
    public float StartPackRemainTime;
    public bool Growth1thPackBuy;
    public bool Growth2thPackBuy;
    public byte LevelPackBuyStep;
    public byte GrowthPackBuyCount;
    public List<int> PackCountIdxList = new List<int>();
    public List<int> PackBuyCountList = new List<int>();
}
