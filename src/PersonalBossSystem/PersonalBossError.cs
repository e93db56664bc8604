/*
 * Result codes for personal boss actions, with the shared block from 102 to 125 at the end.
 */
namespace PersonalBossSystem
{
    public enum PersonalBossError
    {
        /// <summary>
        /// Here Invalidinput is 0 and Ok is 1, unlike every other error enum, so an unset value
        /// reads as Invalidinput.
        /// </summary>
        Invalidinput = 0,
        Ok = 1,
        SharedBoss = 2,
        CalcuratingBoss = 3,
        FinishedBoss = 4,
        TimeoutBoss = 5,
        PlayableBoss = 6,
        NotExistBoss = 7,
        NotExistBossReq = 8,
        NotExistBossRecord = 9,
        CacheErr_Record = 10,
        AlreadyTimeoutBattle = 11,
        AlreadyRecvReward = 12,
        CantRecvReward = 13,
        NotExistShareData = 14,
        DBError = 102,
        ServerError = 103,
        InitRestart = 104,
        None = 125,
    }
}
