using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// The server's treasure event progress of one map: one SvrTreasure per stage, keyed by stage
/// number.
/// </summary>
public class DicTreasure
{
    public DicTreasure() { stageInfo = new Dictionary<int, SvrTreasure>(); }
    [LidParam]
    public virtual Dictionary<int, SvrTreasure> stageInfo { get; set; }
}
