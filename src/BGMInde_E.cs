/// <summary>
/// Background music by index in the music list (AudioBoxMgr.PlayBgm).
/// </summary>
public enum BGMInde_E
{
    TITLE = 0,
    MAIN = 1,
}
