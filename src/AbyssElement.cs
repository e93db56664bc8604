using System;
using System.Collections.Generic;

/// <summary>
/// One abyss map: its steps and the boss of each step (abyssAttrElement, keyed by stage
/// number), plus the player's progress and entry timers from the server.
/// </summary>
[Serializable]
public class AbyssElement
{
    public List<StageElement> stageElement = new List<StageElement>();
    public IntAbyssAttrElementDic abyssAttrElement = new IntAbyssAttrElementDic();
    /// <summary>Highest step cleared.</summary>
    public int ClearStep;
    /// <summary>Moments (realtimeSinceStartup) the entry opens and closes.</summary>
    public float enterTime;
    public float remainTime;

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
