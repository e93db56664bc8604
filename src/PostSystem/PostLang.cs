/*
 * Byte-sized post language codes, using eLanguage's values 0 and 1.
 */
namespace PostSystem
{
    public enum PostLang : byte
    {
        En = 0,
        Ko = 1,
    }
}
