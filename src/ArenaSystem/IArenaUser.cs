/*
 * Extends IUser with one method that takes an Arena and returns a bool.
 */
using Common.Database.Vo;

namespace ArenaSystem
{
    public interface IArenaUser : IUser
    {
        bool SyncMyInfoToArena(Arena arena);
    }
}
