/*
 * Result codes for arena battles and rewards. Ok is 0, and the numbering skips 6 and 11 to 19.
 */
namespace ArenaSystem
{
    public enum ArenaErrorCode
    {
        Ok = 0,
        LockAttackToMe = 1,
        LockAttackToYou = 2,
        NotLockedForMe = 3,
        CoolTime = 4,
        MaxPlayCount = 5,
        Expired = 7,
        InvalidHeroCount = 8,
        DuplicateLocNo = 9,
        RankChanged = 10,
        NotRanked = 20,
        AlreadyRewarded = 21,
        InvalidArenaType = 22,
        /// <summary>
        /// DBError, InitRestart and None keep the same numbers in ArenaStoryErrorCode and the other
        /// system error enums.
        /// </summary>
        DBError = 102,
        InitRestart = 104,
        None = 125,
    }
}
