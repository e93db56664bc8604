/// <summary>
/// Banner kinds numbered 0 to 13, with None as the zero default. Several names also appear in
/// eStageType but with different numbers, for example Adventure is 2 here and 1 there.
/// </summary>
public enum eRollingBannerType
{
    None = 0,
    Notice = 1,
    Adventure = 2,
    Dungeon = 3,
    Abyss = 4,
    HeroStory = 5,
    ShopEvent = 6,
    ShopPackage = 7,
    Arena = 8,
    VolcanoIsland = 9,
    TreasureHunting = 10,
    PointExchange = 11,
    RaidBossIndividual = 12,
    RaidBossRanking = 13,
}
