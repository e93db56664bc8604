/// <summary>
/// Achievements by vnum (key of ProtoDataMgr.achievementElementDic).
/// </summary>
public enum eAchievementList
{
    StartDungeon = 33,
}
