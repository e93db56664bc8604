/*
 * Byte-sized arena language codes, using eLanguage's values 0 and 1.
 */
namespace ArenaSystem
{
    public enum ArenaLang : byte
    {
        En = 0,
        Ko = 1,
    }
}
