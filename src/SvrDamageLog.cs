using System;
using Locus.NetMessage;

/// <summary>
/// What one hero did in a battle, sent with the battle end: total damage dealt and healing done.
/// A default entry (HeroId 0) stands for an empty party slot.
/// </summary>
public class SvrDamageLog
{
    [LidParam]
    public virtual short HeroId { get; set; }

    [LidParam]
    public virtual float Damage { get; set; }

    [LidParam]
    public virtual float Heal { get; set; }
}
