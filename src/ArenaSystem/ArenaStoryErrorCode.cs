/*
 * A subset of ArenaErrorCode that keeps the same names and the same numbers.
 */
namespace ArenaSystem
{
    public enum ArenaStoryErrorCode
    {
        Ok = 0,
        InvalidHeroCount = 8,
        DuplicateLocNo = 9,
        DBError = 102,
        InitRestart = 104,
        None = 125,
    }
}
