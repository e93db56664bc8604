/*
 * Four island tiers numbered 0 to 3; Island_END is 4, the tier count.
 */
namespace LeagueSystem
{
    public enum IslandType
    {
        Challenger = 0,
        Expert = 1,
        Winner = 2,
        Master = 3,
        Island_END = 4,
    }
}
