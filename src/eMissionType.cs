/// <summary>
/// Guided quests by vnum (key of ProtoDataMgr.questElementDic).
/// </summary>
public static class eMissionType
{
    public const int Summon = 2;
}
