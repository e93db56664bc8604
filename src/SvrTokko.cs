using System;
using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// A time-limited hero bonus ("tokko"): the period it runs, the stage types it applies to and its
/// values by bonus type (index 0 is the first type; 0 or less means that bonus is off).
/// </summary>
public class SvrTokko : BaseDBInfo
{
    public SvrTokko()
    {
        tokkoVal = new List<float>();
        tokkoRangeDic = new Dictionary<eStageType, bool>();
    }

    [LidParam]
    public virtual DateTime startDate { get; set; }

    [LidParam]
    public virtual DateTime endDate { get; set; }

    [LidParam]
    public virtual List<float> tokkoVal { get; set; }

    [LidParam]
    public virtual Dictionary<eStageType, bool> tokkoRangeDic { get; set; }
}
