/// <summary>
/// Achievements counted by the mine, by vnum (key of ProtoDataMgr.achievementElementDic).
/// </summary>
public static class AchievementConditionType
{
    public const int mine = 30;
    public const int mine_count = 31;
}
