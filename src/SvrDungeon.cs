using System;
using Locus.NetMessage;

/// <summary>
/// Dungeon state of one map: seconds until its entry count refills.
/// </summary>
public class SvrDungeon : BaseDBInfo
{
    [LidParam]
    public virtual int Map { get; set; }

    [LidParam]
    public virtual float DungeonRemainTime { get; set; }
}
