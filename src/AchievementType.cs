/// <summary>
/// Achievements by vnum (key of ProtoDataMgr.achievementElementDic). Achievement 1 counts lord levels
/// and therefore starts at 1.
/// </summary>
public static class AchievementType
{
    public const int LordLevel = 1;
    public const int MyGemCollect = 16;
}
