using System;
using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// Hero story state of one stage: which monster group it draws, the lord level its enemies scale
/// to, the remaining monster hit points (percent per slot) and the clear and reward flags.
/// </summary>
public class SvrHeroStory : BaseDBInfo
{
    public SvrHeroStory()
    {
        MonHp = new List<short>();
    }

    [LidParam]
    public virtual int Stage { get; set; }

    [LidParam]
    public virtual int GroupNo { get; set; }

    [LidParam]
    public virtual int LordLevel { get; set; }

    [LidParam]
    public virtual int ClearCount { get; set; }

    [LidParam]
    public virtual bool Reward { get; set; }

    [LidParam]
    public virtual List<short> MonHp { get; set; }
}
