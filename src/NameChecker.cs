/// <summary>
/// Rules for names the player types (alliance names, searched player names): the length limit
/// and the characters allowed in the current language.
/// </summary>
public static class NameChecker
{
    public const int MinLength = 2;
    public const int MaxLength = 12;

    /// <summary>True when name is empty, shorter than MinLength or longer than MaxLength characters.</summary>
    public static bool IsInvalidLength(string name)
    {
        if (string.IsNullOrEmpty(name))
            return true;
        return name.Length < MinLength || name.Length > MaxLength;
    }

    /// <summary>
    /// True when name holds a character other than ASCII letters and digits and the letters of
    /// the language localizationType (an eLocalizationType): Hangul for Korean, kana and kanji
    /// for Japanese, Han characters for Chinese. Spaces and symbols are always refused.
    /// </summary>
    public static bool HasSpecialChar(string name, int localizationType)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                continue;
            if (IsLanguageLetter(c, (eLocalizationType)localizationType))
                continue;
            return true;
        }
        return false;
    }

    private static bool IsLanguageLetter(char c, eLocalizationType type)
    {
        bool hangul = (c >= '\uAC00' && c <= '\uD7A3') || (c >= '\u3131' && c <= '\u318E');
        bool kana = (c >= '\u3041' && c <= '\u309F') || (c >= '\u30A0' && c <= '\u30FF');
        bool han = c >= '\u4E00' && c <= '\u9FFF';
        switch (type)
        {
            case eLocalizationType.KOREAN_0:
                return hangul;
            case eLocalizationType.JAPANESE_JP_2:
                return kana || han;
            case eLocalizationType.CHINESE_GAN_3:
            case eLocalizationType.CHINESE_BUN_4:
                return han;
            default:
                return false;
        }
    }
}
