using System;
using System.Collections.Generic;

/// <summary>
/// One row of the item table (materials, food, crystals, tickets, legend equipment items...),
/// keyed by ItemId in itemElementDic.
/// </summary>
[Serializable]
public class ItemElement
{
    public int ItemId;
    public int ItemNameID;
    public int ItemDescID;
    public int ItemIcon;
    public eItemType ItemType;
    /// <summary>Inventory tab the item is listed under.</summary>
    public eInvenSlot InvenSlot;
    /// <summary>Grade of the item; indexes itemComposeGold and reads as an eRankType.</summary>
    public int ItemGrade;
    /// <summary>Hero rank the item is meant for (evolution stones).</summary>
    public eRankType ItemUseRank;
    /// <summary>Two digits, lowest and highest grade a random box gives (for example 13).</summary>
    public int Grade;
    /// <summary>Two digits, lowest and highest quality a random box gives.</summary>
    public int Quality;
    public int Sell;
    /// <summary>Experience a hero gains from eating one.</summary>
    public int Exp;
    /// <summary>Port points one piece is worth.</summary>
    public int GetPoint;
    /// <summary>Equipment the item turns into, for legend equipment items.</summary>
    public int EquipId;
    /// <summary>Soul stone affiliation shown on soul stone boxes.</summary>
    public int Affiliation;
    public List<ItemGetInfo> itemGetInfoList = new List<ItemGetInfo>();
    /// <summary>Recipe of a composed material.</summary>
    public List<ItemMakeInfo> itemMakeInfoList = new List<ItemMakeInfo>();
}
