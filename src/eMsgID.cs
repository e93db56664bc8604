/// <summary>
/// Translation string ids of the chat system messages (Translation.GetStr). Held as int constants
/// because they are passed to GetStr as they are.
/// </summary>
public static class eMsgID
{
    public const int eMsgID_MaxChannel = 20101;
    public const int eMsgID_CantJoin = 20102;
    public const int eMsgID_CantCreateRoom = 20103;
    public const int eMsgID_Success = 20104;
    public const int eMsgID_Blocked_Notify = 20105;
    public const int eMsgID_Async_Error_Msg = 20106;
    public const int eMsgID_Discover_Free = 20107;
    public const int eMsgID_Discover_Ruby = 20108;
    public const int eMsgID_Discover_NormalInvocation = 20109;
    public const int eMsgID_DiscoverHero = 20110;
    public const int eMsgID_DiscoverSoulStone = 20111;
    public const int eMsgID_HeroLog_Type1 = 20112;
    public const int eMsgID_HeroLog_Type2 = 20113;
    public const int eMsgID_HeroLog_Type3 = 20114;
    public const int eMsgID_HeroLog_Type4 = 20115;
    public const int eMsgID_SoulStoneLog = 20116;
    public const int eMsgID_GuildMaster_Notification = 20117;
    public const int eMsgID_Guild_Aggregation = 20118;
    public const int eMsgID_Guild_Dungeon_Clear = 20119;
    public const int eMsgID_Guild_Arena_Clear = 20120;
    public const int eMsgID_Blocked_Wait_Notify = 20121;
}
