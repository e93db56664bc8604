namespace RPGEnum
{
    /// <summary>
    /// Result codes of the friend and mail operations (Response.ReturnCode as sbyte). The friend codes
    /// and the mail codes each number from 1, so the two groups share numbers; the shared codes from 99
    /// on mean the same in both. The mail numbers match PostSystem.PostErrorCode.
    /// </summary>
    public enum eWeb
    {
        SUCCESS = 0,
        FRIEND_ALREADY_FRIEND = 1,
        FRIEND_ALREADY_DELETE = 2,
        FRIEND_NO_REQUEST = 3,
        FRIEND_CAN_DELETE_OVER = 4,
        FRIEND_DENIED = 5,
        FRIEND_NO_INFO = 6,
        FRIEND_NOT_EXIST = 7,
        FRIEND_MY_FRIEND_FULL = 8,
        FRIEND_OTHERS_FRIEND_FULL = 9,
        FRIEND_MAIL_SYSTEM_MAIL = 10,
        FRIEND_PRESENT_FAILED = 11,
        FRIEND_OTHERS_REQUEST_LIST_FULL = 12,
        FRIEND_ALREADY_SEND_PRESENT = 13,
        FRIEND_NO_PRESENT = 14,
        FRIEND_RELATION_POINT_MAX = 15,
        FRIEND_RECV_FAILED = 125,
        POST_NO_ATTACHED_ITEM = 4,
        POST_NO_INFO = 5,
        POST_NOT_EXIST = 6,
        POST_RECV_DATE_EXPIRED = 7,
        POST_ATTACHED_ITEM_OVER = 8,
        POST_ALREADY_RECV_ITEM = 9,
        POST_NOT_SYSTEM_MAIL = 10,
        POST_RECV_FAILED = 11,
        POST_DEL_FAILED = 12,
        POST_MAX_FRPOINT_LIMIT = 13,
        POST_NO_REWARD = 14,
        POST_NO_SELECT = 15,
        POST_RECV_ERROR = 16,
        POST_NO_RECV_NO_SELECT = 17,
        POST_SELECT_ITEM_COUNT_IS_OVER = 18,
        POST_WRONG_INFO = 99,
        DB_ERROR = 102,
        SERVER_ERROR = 103,
        /// <summary>The day changed: the client must reload (daily init).</summary>
        NEED_RE_CONNECT = 104,
        /// <summary>The session is stale: the client must restart.</summary>
        NEED_LAST_CONNECT = 105,
        /// <summary>The account was signed out by the operators.</summary>
        KICK_USER = 106,
    }
}
