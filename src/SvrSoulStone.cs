using System;
using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// A soul stone as the server stores it. SubOptionID and SubValue are parallel lists, one entry
/// per sub option slot. HeroId is 0 while the stone lies in the inventory.
/// </summary>
public class SvrSoulStone : BaseDBInfo
{
    public SvrSoulStone()
    {
        SubOptionID = new List<int>();
        SubValue = new List<int>();
    }

    /// <summary>Serial number; the key of the stone in the inventory.</summary>
    [LidParam]
    public virtual long SerNum { get; set; }

    [LidParam]
    public virtual int Vnum { get; set; }

    /// <summary>The hero that wears the stone, or 0.</summary>
    [LidParam]
    public virtual short HeroId { get; set; }

    [LidParam]
    public virtual byte Grade { get; set; }

    [LidParam]
    public virtual byte Reinforce { get; set; }

    [LidParam]
    public virtual short MainOptionID { get; set; }

    [LidParam]
    public virtual List<int> SubOptionID { get; set; }

    [LidParam]
    public virtual List<int> SubValue { get; set; }
}
