/*
 * Three stage slots numbered 0 to 2; Stage_End is 3, the slot count, so it works as a loop bound.
 */
namespace LeagueSystem
{
    public enum IslandStageType
    {
        Stage_1 = 0,
        Stage_2 = 1,
        Stage_3 = 2,
        Stage_End = 3,
    }
}
