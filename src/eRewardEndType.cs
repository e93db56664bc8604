/// <summary>
/// Twelve reward exit targets numbered 0 to 11; Home is the zero default.
/// </summary>
public enum eRewardEndType
{
    Home = 0,
    WorldMap = 1,
    Replay = 2,
    NextStage = 3,
    HeroCheck = 4,
    Shop = 5,
    Package = 6,
    Summon = 7,
    Equip = 8,
    Skill = 9,
    Training = 10,
    Unity = 11,
}
