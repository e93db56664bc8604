using System;

/// <summary>
/// A reward on the client side, built from the server's SvrRewardItem (or a mail attachment)
/// before it is credited. totalCnt is the amount credited; it starts as cnt and grows when equal
/// rewards are merged. For a hero, cnt carries the grade.
/// </summary>
public class RewardItem
{
    public int vnum;
    public int cnt;
    public int totalCnt;
    public eItemKind itemKind;
    /// <summary>The rolled stone of a soul stone reward; null otherwise.</summary>
    public SvrSoulStone soulStoneInfo;

    public RewardItem()
    {
    }

    public RewardItem(SvrRewardItem svrRewardItem)
    {
        vnum = svrRewardItem.Vnum;
        cnt = svrRewardItem.Cnt;
        totalCnt = svrRewardItem.Cnt;
        itemKind = TYPE_COMMON.FindType(vnum);
        soulStoneInfo = svrRewardItem.SoulStoneInfo;
    }
}
