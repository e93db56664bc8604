/// <summary>
/// Tab of an achievement (AchievementElement.MissionType): newbie missions, regular missions and
/// daily missions.
/// </summary>
public enum AchievementType_E
{
    Newbie = 0,
    Mission = 1,
    Daily = 2,
}
