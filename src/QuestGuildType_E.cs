/// <summary>
/// Achievements counted by shop purchases, by vnum (key of ProtoDataMgr.achievementElementDic).
/// </summary>
public static class QuestGuildType_E
{
    public const int SummonCnt = 20;
    public const int ResourceCnt = 27;
    public const int ShoesCnt = 28;
}
