/// <summary>
/// Sounds of the second UI sound list (AudioBoxMgr.PlayUI2Sound) by index.
/// </summary>
public enum AUDSND_UI2
{
    Challenge_E = 1,
}
