using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// The server's adventure progress of one map: one SvrAdventure per stage, keyed by stage
/// number (sendAdventureInfoOPR).
/// </summary>
public class DicAdventure
{
    public DicAdventure() { stageInfo = new Dictionary<int, SvrAdventure>(); }
    [LidParam]
    public virtual Dictionary<int, SvrAdventure> stageInfo { get; set; }
}
