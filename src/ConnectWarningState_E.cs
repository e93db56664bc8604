/// <summary>
/// Why the connection warning popup (ConnectWarningPopup) is shown; each state picks its text and
/// buttons there. Client-side only.
/// </summary>
public enum ConnectWarningState_E
{
    ConnectTry,
    ConnectFail,
    ApiServerConnectFail,
    ServerSelectConnectFail,
    ServerCheckTime,
    Disconnected,
    DisconnectedBySameID,
    Kicked,
    KickAll,
    Blocked,
    CantCreate,
    DailyInit,
    Restart,
    GameQuit,
    DataLoadFail,
    UnknownError,
    VersionFileError,
    VersionIsLow,
    VersionIsNotReady,
    VersionMismatch,
    PatchError,
    PatchWarning,
    PatchNotEnoughSpace,
    WifiConnectionFaild,
    MovieError,
}
