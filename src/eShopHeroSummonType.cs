/// <summary>
/// Three hero summon offers numbered 0 to 2.
/// </summary>
public enum eShopHeroSummonType
{
    HeroSummonGold1 = 0,
    HeroSummonSilver1 = 1,
    HeroSummon11 = 2,
}
