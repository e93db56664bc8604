/*
 * Byte-sized user language, where English is 0 and Korean is 1.
 */
namespace Common.Database.Vo
{
    public enum eLanguage : byte
    {
        English = 0,
        Korean = 1,
    }
}
