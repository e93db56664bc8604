using System;
using Locus.NetMessage;

/// <summary>
/// A main menu rolling banner: its image under Texture/RollingBanner, what it opens
/// (eRollingBannerType as int), whether it is in use and the period it is shown in.
/// </summary>
public class SvrRollingBanner : BaseDBInfo
{
    [LidParam]
    public virtual string imageName { get; set; }

    [LidParam]
    public virtual int rollingType { get; set; }

    [LidParam]
    public virtual bool used { get; set; }

    [LidParam]
    public virtual DateTime startDate { get; set; }

    [LidParam]
    public virtual DateTime endDate { get; set; }
}
