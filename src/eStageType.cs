/// <summary>
/// Max is one past the last stage type and serves as a bound.
/// </summary>
public enum eStageType
{
    None = 0,
    Adventure = 1,
    Dungeon = 2,
    Arena = 3,
    HeroStory = 4,
    tutorial = 5,
    Abyss = 6,
    GoldenIslands = 7,
    HuntingIsland = 8,
    BossRaid = 9,
	VolcanoIsland = 10,
	TreasureHunting = 11,
	PointExchange = 12,
	EventBossRaid = 13,
	Max = 14,
    /// <summary>
    /// Party keys of stage types that are no longer played; they lie past Max.
    /// </summary>
    PvP,
    MULTI,
    MULTIDEFENDPVP,
    MULTIATTACKPVP,
    MULTIDEFENDREVENGE,
    MULTIATTACKREVENGE,
    RaidDelta,
    WeeklyDungeon,
    InfinityK,
    WeeklyWind,
    WeeklyFire,
    WeeklyWater,
    /// <summary>No stage chosen yet: the battle scenes fall back to their own stage (same as None).</summary>
    INVALID = None,
    invalid = None,
}
