/*
 * Result codes for ranking event rewards. Ok is 0, the values from 1 to 4 are event cases, and the
 * shared server block follows.
 */
namespace RankEventSystem
{
    public enum RankEventErrorCode
    {
        Ok = 0,
        InvalidInput = 1,
        AlreadyRankRewardRecv = 2,
        CantRecvedRankReward = 3,
        NotExistRankRecord = 4,
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
    }
}
