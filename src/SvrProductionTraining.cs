using System;
using Locus.NetMessage;

/// <summary>
/// One training school slot: the hero training in it, the training grade and points, its status
/// and the seconds left (0 or less when no timer runs).
/// </summary>
public class SvrProductionTraining : BaseDBInfo
{
    [LidParam]
    public virtual int Slot { get; set; }

    [LidParam]
    public virtual int Grade { get; set; }

    [LidParam]
    public virtual int HeroId { get; set; }

    [LidParam]
    public virtual int Point { get; set; }

    [LidParam]
    public virtual int UsePoint { get; set; }

    [LidParam]
    public virtual int Status { get; set; }

    [LidParam]
    public virtual bool LockOpen { get; set; }

    [LidParam]
    public virtual float RemainTime { get; set; }

    /// <summary>Length of the training in seconds.</summary>
    [LidParam]
    public virtual float ProductionTime { get; set; }
}
