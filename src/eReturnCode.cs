/// <summary>
/// Game server result codes of the mine (SendGetRockinItem, SendResetMine); numbers as in ErrorCode.
/// </summary>
public enum eReturnCode
{
    NOT_APPOSITE_SLOT = 44,
    NOT_APPOSITE_ROCKIN = 47,
}
