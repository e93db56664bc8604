/// <summary>
/// Sounds of the second UI sound list (AudioBoxMgr.PlayUI2Sound) by index.
/// </summary>
public enum eRpgSoundKind_UI2
{
    nmAE010 = 10,
    nmAE012 = 12,
}
