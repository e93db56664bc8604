using System;
using Locus.NetMessage;

/// <summary>
/// One inventory stack; the lord's itemInven dictionary is keyed by the item vnum.
/// </summary>
public class SvrItemInven : BaseDBInfo
{
    public SvrItemInven() { }

    public SvrItemInven(int cnt)
    {
        Cnt = cnt;
    }

    [LidParam]
    public virtual int Cnt { get; set; }
}
