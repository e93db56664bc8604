/// <summary>
/// Two item summon offers, numbered 0 and 1.
/// </summary>
public enum eShopItemSummonType
{
    ItemSummon1 = 0,
    ItemSummon11 = 1,
}
