/*
 * Result codes for guild actions. Ok is 0, and the failures sit in blocks that start at 1, 21, 31
 * and 41, with gaps between the blocks.
 */
namespace GuildSystem
{
    public enum GuildErrorCode
    {
        Ok = 0,
        AlreadyJoinTheGuild = 1,
        AlreadyJoinOtherGuild = 2,
        AlreadyReqJoin = 3,
        NotGuildMember = 4,
        NotReqJoin = 5,
        NotExist = 6,
        CantDoIt = 7,
        MaxGuildMember = 8,
        MaxReqGuildMember = 9,
        NoMyGuild = 10,
        MaxRequestGuild = 12,
        TooShortTermForRejoin = 13,
        TooLowLevelForJoinGuild = 14,
        InvalidGuildData = 21,
        DuplicateGuildName = 22,
        WrongLengthGuildName = 23,
        TooShortGuildName = 24,
        /// <summary>
        /// Each ForMe code is its plain counterpart plus 30: 31, 32 and 35 pair with 1, 2 and 5.
        /// </summary>
        AlreadyJoinTheGuildForMe = 31,
        AlreadyJoinOtherGuildForMe = 32,
        NotReqJoinForMe = 35,
        IsLowLevel = 36,
        NotEnoughGold = 37,
        /// <summary>
        /// Codes 41 to 48 cover guild meeting, attendance, reward and guild point cases.
        /// </summary>
        AlreadyInGuildMeeting = 41,
        NotInGuildMeeting = 42,
        AlreadyJoinGuildMeeting = 43,
        AlreadyGuildAttend = 44,
        NotDoingGuildAttend = 45,
        NotEnoughAttendReward = 46,
        FailGetGuildReward = 47,
        NotEnoughGuildPoint = 48,
        NoChanged = 89,
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
        /// <summary>
        /// ReqGuildIdNotFound, at 126, is the only value above None.
        /// </summary>
        ReqGuildIdNotFound = 126,
    }
}
