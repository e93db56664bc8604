/// <summary>
/// Achievements by vnum (key of ProtoDataMgr.achievementElementDic).
/// </summary>
public enum AchievementKind
{
    SellItem = 32,
}
