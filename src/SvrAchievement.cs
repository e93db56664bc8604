using System;
using Locus.NetMessage;

/// <summary>
/// Progress of one achievement: the counted value, the reward step reached and whether the
/// current reward was taken.
/// </summary>
public class SvrAchievement : BaseDBInfo
{
    [LidParam]
    public virtual int Vnum { get; set; }

    [LidParam]
    public virtual int Count { get; set; }

    [LidParam]
    public virtual int Step { get; set; }

    [LidParam]
    public virtual bool Reward { get; set; }
}
