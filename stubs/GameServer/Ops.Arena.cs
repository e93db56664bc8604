// Game-server stand-in (stubs/GameServer): the arena's challenge refill bought with gems
// (ArenaResetPopup). The other arena operations are in Ops.Social.cs (records) and Ops.Battle.cs (battles).
using ArenaSystem;

namespace GameServer
{
    static partial class Ops
    {
        /// <summary>
        /// sendArenaChallCntResetOPR() → gems left, refills bought today. The day's challenges are
        /// given back (plays to 0) for 50 gems times the refills bought today plus one.
        /// </summary>
        [Op("sendArenaChallCntResetOPR")]
        static void ArenaChallengeReset(Call c)
        {
            Arena mine = MyArena(c);
            if (!c.Account.PayGem(50 * (c.Lord.ArenaResetCnt + 1)))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            c.Lord.ArenaResetCnt++;
            mine.PlayCount = 0;
            c.Ok(c.Lord.Gem, (int)c.Lord.ArenaResetCnt);
        }
    }
}
