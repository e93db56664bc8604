/// <summary>
/// Tells what kind of thing a vnum (reward, production or shop id) names. Seeds are the negated
/// vnums of their heroes, heroes sit between 10000 and 16000, the currencies use the fixed vnums
/// of their icons (9999 gold down to 9986 shoe tickets), and everything else is looked up in the
/// item, soul stone, equipment and monster tables.
/// </summary>
public static class TYPE_COMMON
{
    public static eItemKind FindType(int vnum)
    {
        if (vnum < 0)
            return (vnum < -10000 && vnum > -16000) ? eItemKind.Seed : eItemKind.None;

        switch (vnum)
        {
            case 9999: return eItemKind.Gold;
            case 9998: return eItemKind.Gem;
            case 9997: return eItemKind.Shoes;
            case 9996: return eItemKind.LordExp;
            case 9995: return eItemKind.Coin1;
            case 9994: return eItemKind.Coin2;
            case 9993: return eItemKind.Coin3;
            case 9992: return eItemKind.Coin4;
            case 9991: return eItemKind.Coin5;
            case 9990: return eItemKind.SkillGem;
            case 9989: return eItemKind.FriendShip;
            case 9988: return eItemKind.EventCoin;
            case 9987: return eItemKind.BoostItem;
            case 9986: return eItemKind.ShoesTicket;
        }

        if (vnum > 10000 && vnum < 16000)
            return eItemKind.Hero;

        if (EpicTales.s_Instance == null || EpicTales.s_Instance.m_protoDataMgr == null)
            return eItemKind.None;
        ProtoDataMgr data = EpicTales.s_Instance.m_protoDataMgr;
        if (data.itemElementDic.ContainsKey(vnum))
            return eItemKind.Item;
        if (data.soulStoneElementDic.ContainsKey(vnum))
            return eItemKind.SoulStone;
        if (data.equipElementDic.ContainsKey(vnum))
            return eItemKind.Equip;
        if (data.heroElementDic.ContainsKey(vnum))
            return eItemKind.Monster;
        return eItemKind.None;
    }
}
