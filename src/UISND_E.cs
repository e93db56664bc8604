/// <summary>
/// UI sounds by index in the first UI sound list (AudioBoxMgr.PlayUISound).
/// </summary>
public enum UISND_E
{
    ADD_ITEM = 20,
}
