using System;
using Locus.NetMessage;

/// <summary>
/// The three town dispatch slots. HeroIdN is the dispatched hero (0 when empty), DispatchN is
/// true when its reward can be collected, RemainTimeN the seconds left.
/// </summary>
public class SvrProductionTown : BaseDBInfo
{
    [LidParam]
    public virtual int HeroId1 { get; set; }

    [LidParam]
    public virtual bool Dispatch1 { get; set; }

    [LidParam]
    public virtual float RemainTime1 { get; set; }

    [LidParam]
    public virtual int HeroId2 { get; set; }

    [LidParam]
    public virtual bool Dispatch2 { get; set; }

    [LidParam]
    public virtual float RemainTime2 { get; set; }

    [LidParam]
    public virtual int HeroId3 { get; set; }

    [LidParam]
    public virtual bool Dispatch3 { get; set; }

    [LidParam]
    public virtual float RemainTime3 { get; set; }
}
