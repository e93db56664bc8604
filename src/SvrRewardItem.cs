using System;
using Locus.NetMessage;

/// <summary>
/// One reward granted by the server: an item, hero, currency or soul stone by vnum and count.
/// For a soul stone reward the server also fills SoulStoneInfo with the rolled stone.
/// </summary>
public class SvrRewardItem : BaseDBInfo
{
    public SvrRewardItem()
    {
        Vnum = 0;
        Cnt = 0;
    }

    public SvrRewardItem(int vnum, int cnt) : this()
    {
        Vnum = vnum;
        Cnt = cnt;
    }

    [LidParam]
    public virtual int Vnum { get; set; }

    [LidParam]
    public virtual int Cnt { get; set; }

    /// <summary>
    /// The rolled soul stone when the reward is one; null for every other kind.
    /// </summary>
    [LidParam]
    public virtual SvrSoulStone SoulStoneInfo { get; set; }
}
