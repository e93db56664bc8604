/*
 * Personal boss states numbered 0 to 4; NONE is the zero default.
 */
namespace PersonalBossSystem
{
    public enum PersonalBossState
    {
        NONE = 0,
        PLAYABLE = 1,
        CALCULATING = 2,
        FINISHED = 3,
        TIMEOUT = 4,
    }
}
