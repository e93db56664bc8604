/// <summary>
/// Guided quests by vnum (key of ProtoDataMgr.questElementDic), which is also their step number.
/// </summary>
public static class QuestType
{
    public const int LordLevel = 25;
}
