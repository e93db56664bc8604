/*
 * Byte-sized kinds of arena log entry: start, clear or fail.
 */
namespace ArenaSystem
{
    public enum ArenaLogType : byte
    {
        StartArena = 0,
        ClearArena = 1,
        FailArena = 2,
    }
}
