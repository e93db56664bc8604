using System;
using System.Collections.Generic;

/// <summary>
/// One map of stages: an adventure act, and the same shape for the tutorial, treasure,
/// point-exchange and hunting island maps.
/// </summary>
[Serializable]
public class AdventureElement
{
    public int ActNumber;
    public int ActNameID;
    /// <summary>Lord level needed to open the map.</summary>
    public int RequireLv;
    /// <summary>Soul stone box this map drops, shown on the hero-get screens.</summary>
    public int SoulStoneItemVnum;
    public List<StageElement> stageElement = new List<StageElement>();

    /// <summary>
    /// The stage whose StageNum is stageIdx (not the list position), or null.
    /// </summary>
    public StageElement GetStageElement(int stageIdx)
    {
        for (int i = 0; i < stageElement.Count; i++)
        {
            if (stageElement[i].StageNum == stageIdx)
            {
                return stageElement[i];
            }
        }
        return null;
    }
}
