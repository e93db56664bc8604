using System;
using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// One equipped piece of a hero: its vnum, serial, experience, reinforcement and the random
/// options it rolled (one option id per option slot).
/// </summary>
public class SvrEquipInven : BaseDBInfo
{
    public SvrEquipInven()
    {
        optionEquipInfo = new List<int>();
    }

    [LidParam]
    public virtual long EqSer { get; set; }

    [LidParam]
    public virtual int Vnum { get; set; }

    [LidParam]
    public virtual int Exp { get; set; }

    [LidParam]
    public virtual byte TotalGrade { get; set; }

    [LidParam]
    public virtual List<int> optionEquipInfo { get; set; }
}
