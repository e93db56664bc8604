using System;
using Locus.NetMessage;

/// <summary>
/// Progress of one guided quest: the counted value.
/// </summary>
public class SvrQuest : BaseDBInfo
{
    [LidParam]
    public virtual int Vnum { get; set; }

    [LidParam]
    public virtual int Count { get; set; }
}
