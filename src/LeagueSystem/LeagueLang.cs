/*
 * Byte-sized league language codes, using eLanguage's values 0 and 1.
 */
namespace LeagueSystem
{
    public enum LeagueLang : byte
    {
        En = 0,
        Ko = 1,
    }
}
