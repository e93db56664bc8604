using System;
using Locus.NetMessage;

/// <summary>
/// The public face of a lord shown in other players' rankings: name, level and portrait.
/// </summary>
public class ShareData
{
    public ShareData()
    {
        LordName = string.Empty;
    }

    public ShareData(string lordName, int lordLevel, int lordIcon)
    {
        LordName = lordName;
        LordLevel = lordLevel;
        LordIcon = lordIcon;
    }

    [LidParam]
    public virtual string LordName { get; set; }

    [LidParam]
    public virtual int LordLevel { get; set; }

    [LidParam]
    public virtual int LordIcon { get; set; }
}
