using System;
using Locus.NetMessage;

/// <summary>
/// Abyss state of one map. The times are seconds relative to the moment the server answers.
/// </summary>
public class SvrAbyss : BaseDBInfo
{
    [LidParam]
    public virtual int Map { get; set; }

    [LidParam]
    public virtual float AbyssEnterTime { get; set; }

    [LidParam]
    public virtual float AbyssRemainTime { get; set; }

    [LidParam]
    public virtual int ClearStep { get; set; }
}
