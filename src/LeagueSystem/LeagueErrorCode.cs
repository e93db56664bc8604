/*
 * Result codes for league rankings and rewards. Ok is 0 and the values from 1 to 15 are league
 * cases; several of these names begin with a lowercase letter.
 */
namespace LeagueSystem
{
    public enum LeagueErrorCode
    {
        Ok = 0,
        InvalidLeagueType = 1,
        Invalidinput = 2,
        RecvedDailyReward = 3,
        RecvedWeekReward = 4,
        cantRecvDailyReward = 5,
        cantRecvWeekReward = 6,
        unRankedUser = 7,
        unRegistUser = 8,
        unRankedGuild = 9,
        unRegistGuild = 10,
        unRegistGuildUser = 11,
        /// <summary>
        /// Codes 12 and 13 are the guild weekly forms of 4 and 6.
        /// </summary>
        RecvedGuildWeekReward = 12,
        cantRecvGuildWeekReward = 13,
        dailyRefresh = 14,
        NotExistRank = 15,
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
    }
}
