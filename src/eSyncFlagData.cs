/// <summary>
/// A byte flag that marks data as None, InfoChanged or Added.
/// </summary>
public enum eSyncFlagData
    : byte
{
    None = 0,
    InfoChanged = 1,
    Added = 2,
}
