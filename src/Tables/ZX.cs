namespace Tables
{
    /// <summary>
    /// Packet result codes of the arena, training school, island and event boss operations.
    /// </summary>
    public static class ZX
    {
        /// <summary>
        /// Result codes (Response.ReturnCode as sbyte). Each content area numbers its own codes, so
        /// codes of different areas share numbers; each error check compares only its own area's codes
        /// with the shared ones.
        /// </summary>
        public enum ePacketRetCode : sbyte
        {
            // Codes shared by every check.
            PRC_OK = 0,
            /// <summary>Invalid request parameters (event boss and island checks).</summary>
            PRC_BAD_INPUT = 40,
            PRC_DB_ERR = 102,
            /// <summary>Server error.</summary>
            PRC_ERROR = 103,
            /// <summary>The day changed: the client must reload.</summary>
            PRC_BY_DAILY_INIT = 104,
            /// <summary>The client must restart.</summary>
            PRC_BY_RESTART = 100,
            /// <summary>A newer client build is required.</summary>
            PRC_NEED_NEXT_PATCH = 106,
            /// <summary>The game server dropped the session.</summary>
            PRC_DISCONNECT_GAMEMSTR = 108,
            /// <summary>The account signed in elsewhere.</summary>
            PRC_BY_SOMEONE_LOGIN = 110,
            // Arena (numbers as ArenaSystem.ArenaErrorCode).
            PRC_NOT_USING = 1,
            PRC_ARENA_ALREADY_RIVAL_PLAYING = 2,
            PRC_ARENA_TIMEOUT_CANCEL = 3,
            PRC_RETIME_NOT_ENOUGH = 4,
            /// <summary>No challenges left today.</summary>
            PRC_NOT_ENOUGH_ARENA_NAME_CHANGE1 = 5,
            PRC_RIVAL_RANK_LOWER = 7,
            PRC_ARENA_RANK_REG_ERROR = 8,
            PRC_NO_INFO_FOR_REWARD = 20,
            PRC_IS_REWARDED = 21,
            PRC_JAVA_LOGIC_FAIL = 22,
            /// <summary>Busy: try again shortly.</summary>
            PRC_REMATCH_TIME_LEFT = 125,
            // Training school (gold, gems and heroes numbered as ErrorCode).
            PRC_NOT_ENOUGH_GOLD = 8,
            PRC_NOT_ENOUGH_GEM = 9,
            PRC_NO_HERO_INFO = 14,
            PRC_PLAYER_SLOT_NUM_FULL = 30,
            PRC_DOJO_NOT_OPEN = 31,
            PRC_DOJO_TRAINNING_NOWTRAINING = 32,
            PRC_DOJO_GRADE_OVER = 33,
            PRC_DOJO_POINT_MAX = 34,
            PRC_DOJO_TRAINNING_TIMEOUT = 35,
            PRC_DOJO_HERO_LEVEL = 36,
            PRC_DOJO_NOT_TRAINNING = 37,
            PRC_DOJO_GRADE_MAX = 38,
            // Golden island league (numbers as LeagueSystem.LeagueErrorCode).
            PRC_BGGI_BAD_LEAGUE_TYPE = 1,
            PRC_BGGI_BAD_INPUT = 2,
            PRC_BGGI_ALREADY_DAILY_REWARD = 3,
            PRC_BGGI_ALREADY_WEEKLY_REWARD = 4,
            PRC_BGGI_CAN_NOT_DAILY_REWARD = 5,
            PRC_BGGI_CAN_NOT_WEEKLY_REWARD = 6,
            PRC_BGGI_NOT_RANKER = 7,
            PRC_BGGI_NO_RANK_INFO = 8,
            PRC_BGGI_NO_GUILD_RANK_INFO = 9,
            PRC_BGGI_NO_GUILD_INFO = 10,
            PRC_BGGI_NOT_MY_GUILD = 11,
            PRC_BGGI_ALREADY_GUILD_WEEKLY_REWARD = 12,
            PRC_BGGI_CAN_NOT_GUILD_WEEKLY_REWARD = 13,
            PRC_BGGI_BAD_ARENA_TYPE = 103,
            // Hunting island and island boss raid (numbers as LeagueSystem.IslandErrorCode).
            PRC_BGHI_BAD_INPUT = 1,
            PRC_BGHI_BOSS_INVALID_IDX_FOR_BOSSRAID = 2,
            PRC_BGHI_BOSS_ALREADY_FOR_BOSSRAID = 3,
            PRC_BGHI_BOSS_ALREADY_FINISH_FOR_BOSSRAID = 4,
            PRC_BGHI_BOSS_INVALID_TIME_FOR_BOSSRAID = 5,
            PRC_BGHI_BOSS_CALCULATING_BOSSRAID = 6,
            PRC_BGHI_BOSS_CASH_ERR_FOR_BOSSRAID = 7,
            PRC_BGHI_HISTROY_NOT_FOUND_FOR_BOSSRAID = 8,
            PRC_BGHI_ALREADY_DAILY_REWARD = 9,
            PRC_BGHI_ALREADY_OVER_BATTLE_CODE = 12,
            PRC_BGHI_SESSION_EXPIRY = 13,
            PRC_BGHI_NOT_FOUND_GUILD_INFO = 14,
            PRC_BGHI_ALREADY_ACTIVE_GUILD_BUFF = 15,
            PRC_BGHI_NOT_ENOUGH_TICKET = 16,
            PRC_BGHI_NOT_FOUND_PERSONAL_SCORE_INFO = 17,
            PRC_BGHI_NOT_ENOUGH_HERO_CNT = 18,
            PRC_BGHI_NOT_FOUND_ONAIR_PERSONAL_SCORE_INFO = 19,
            PRC_BGHI_BOSS_DB_ERR_FOR_BOSSRAID = 102,
            // Event boss raid (kept at 100 or below; EventBossRankingPopup hands codes above 100 to ProcessError).
            PRC_EVENT_BOSS_ALREADY_INVITE = 61,
            PRC_EVENT_BOSS_CALCULATING_BOSSRAID = 62,
            PRC_EVENT_BOSS_ALREADY_FINISH_FOR_BOSSRAID = 63,
            PRC_EVENT_BOSS_ALREADY_ATTACK = 64,
            PRC_EVENT_BOSS_CANT_ATTACK = 65,
            PRC_EVENT_BOSS_NOT_FOUND_FOR_BOSSRAID = 66,
            PRC_EVENT_BOSS_HISTROY_NOT_FOUND_FOR_BOSSRAID = 67,
            PRC_EVENT_BOSS_NOT_FOUND_USER_FOR_BOSSRAID = 68,
            PRC_EVENT_BOSS_HISTORY_CACHE_ERR_FOR_BOSSRAID = 69,
            PRC_EVENT_BOSS_ALREADY_END_FOR_BOSSRAID = 70,
            PRC_EVENT_BOSS_ALREADY_REWARD_FOR_BOSSRAID = 71,
            PRC_EVENT_BOSS_CANT_REWARD_FOR_BOSSRAID = 72,
            PRC_EVENT_BOSS_NOT_FOUND_PLAYER_FOR_BOSSRAID = 73,
        }
    }
}
