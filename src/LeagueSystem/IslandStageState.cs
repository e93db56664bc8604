/*
 * A byte-sized island stage state with two values, 0 and 1.
 */
namespace LeagueSystem
{
    public enum IslandStageState : byte
    {
        PLAYABLE = 0,
        PLAING = 1,
    }
}
