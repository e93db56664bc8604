/// <summary>
/// UI fade action: None, FadeIn, FadeOut or Twinkling; None is zero.
/// </summary>
public enum eUIFadeFXActType
{
    None = 0,
    FadeIn = 1,
    FadeOut = 2,
    Twinkling = 3,
}
