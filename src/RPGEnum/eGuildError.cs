namespace RPGEnum
{
    /// <summary>
    /// Result codes of the guild operations (Response.ReturnCode as sbyte); success is eWeb.SUCCESS. The
    /// guild dinner and attendance codes 41 to 47 have no names.
    /// </summary>
    public enum eGuildError
    {
        ALREADY_GUILD_MEMBER = 1,
        ALREADY_JOINED = 2,
        ALREADY_REQUEST = 3,
        NOT_GUILD_MEMBER = 4,
        NO_REQUEST = 5,
        NO_INFO = 6,
        DENIED = 7,
        FULL = 8,
        REQUEST_FULL = 9,
        REQUEST_FULL_2 = 12,
        REJOIN_WAITING = 13,
        CENTURION_LEVEL = 14,
        NOT_EXIST = 21,
        ALREADY_NAME = 22,
        NAME_CHAR_COUNT = 23,
        NOTICE_CHAR_COUNT = 24,
        ADMIT_ALREADY_GUILD_MEMBER = 31,
        ADMIT_ALREADY_GUILD_JOINED = 32,
        ADMIT_NO_REQUEST = 35,
        JOIN_COST_NOT_ENOUGH_CASH = 36,
        JOIN_COST_NOT_ENOUGH_GOLD = 37,
        NEED_POINT_TO_HEAL = 48,
        RECV_FAILED = 125,
    }
}
