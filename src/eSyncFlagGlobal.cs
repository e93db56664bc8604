/// <summary>
/// A byte sync flag that keeps eSyncFlagData's values 0 to 2 and adds Deleted and AllSync.
/// </summary>
public enum eSyncFlagGlobal
    : byte
{
    None = 0,
    InfoChanged = 1,
    Added = 2,
    Deleted = 3,
    AllSync = 4,
}
