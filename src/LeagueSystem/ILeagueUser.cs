/*
 * Extends IUser with bool methods that take the current and the weekly league rank records.
 */
using Common.Database.Vo;

namespace LeagueSystem
{
    public interface ILeagueUser : IUser
    {
        bool SyncMyInfoToLeagueRankNow(LeagueRankNow leagueNow);
        bool SyncMyInfoToLeagueRankWeek(LeagueRankWeek leagueWeek);
    }
}
