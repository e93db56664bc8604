/*
 * Result codes for island boss and stage actions. Ok is 0, the values from 1 to 17 are island
 * cases, and the shared block from 102 to 125 follows.
 */
namespace LeagueSystem
{
    public enum IslandErrorCode
    {
        Ok = 0,
        Invalidinput = 1,
        NotExistIslandBoss = 2,
        AlreadyExistBoss = 3,
        AlreadyFinishedBoss = 4,
        AlreadyTimeoutBoss = 5,
        CalculatedBoss = 6,
        BossCacheError = 7,
        NotExistUserRecord = 8,
        AlreadyRecvUser = 9,
        AlreadyClearedStage = 10,
        AlreadyPlayingStage = 11,
        AlreadyTimeoutStage = 12,
        IslandBossBattleTimeout = 13,
        NotExistGuild = 14,
        AlreadyGuildSkillExist = 15,
        NotEnoughTicket = 16,
        NotIslandInfo = 17,
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
        /// <summary>
        /// NoStageInfo, at 126, lies above None, as ReqGuildIdNotFound does in the guild codes.
        /// </summary>
        NoStageInfo = 126,
    }
}
