/// <summary>
/// A byte request kind, all or partial sync, numbered from 1, so 0 is not a member.
/// </summary>
public enum eSyncReqType : byte
{
    AllSync = 1,
    PartialSync = 2,
}
