/*
 * Island boss states numbered 0 to 4; NONE is the zero default.
 */
namespace LeagueSystem
{
    public enum IslandBossState
    {
        NONE = 0,
        BATTLE = 1,
        FINISH = 2,
        CALCULATE = 3,
        TIME_OUT = 4,
    }
}
