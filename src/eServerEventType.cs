/// <summary>
/// Server event kinds numbered from 1, so 0 is not a member. End is 17, one past the last kind, so
/// it works as a loop bound.
/// </summary>
public enum eServerEventType
{
    NormalAdventureHeroExp = 1,
    EliteAdventureHeroExp = 2,
    NormalAdventureGold = 3,
    EliteAdventureGold = 4,
    NormalAdventureMaterial = 5,
    EliteAdventureMaterial = 6,
    EliteAdventureSeed = 7,
    HeroStoryAddCoin = 8,
    AbyssAddCoin = 9,
    GoldDungeonItem = 10,
    GiantDungeonItem = 11,
    WeekDungeonItem = 12,
    RankingEvent = 13,
    ArenaAddCoin = 14,
    TreasureEventDrop = 15,
    RaidBossEvent = 16,
    End = 17,
}
