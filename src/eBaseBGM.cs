/// <summary>
/// Background music of the base scenes by index in the music list (AudioBoxMgr.PlayBgm).
/// </summary>
public enum eBaseBGM
{
    LogoScene = 0,
}
