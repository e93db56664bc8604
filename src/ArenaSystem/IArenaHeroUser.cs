/*
 * Lets arena code pass an ArenaHero to the user, which returns a bool.
 */
namespace ArenaSystem
{
    public interface IArenaHeroUser
    {
        bool SyncMyInfoToArenaHero(ArenaHero arenaHero);
    }
}
