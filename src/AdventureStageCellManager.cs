using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the stage cells of one adventure act and a text summary of the act (one line per stage
/// with its stars, a lock mark for stages that cannot be played and an arrow at the next stage
/// to play).
/// </summary>
public class AdventureStageCellManager : MonoBehaviour
{
    public AdventureStageCell[] stageCells;
    public Text mt_StageList;

    /// <summary>
    /// actIdx is the position of the act among the sorted adventure map numbers.
    /// </summary>
    public void SettingCell(int actIdx)
    {
        List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        keys.Sort();
        if (actIdx < 0 || actIdx >= keys.Count)
            return;

        int mapIdx = keys[actIdx];
        List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].stageElement;
        int current = AdventureMenu.FindCurrentStage(mapIdx);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < stages.Count; i++)
        {
            StageElement se = stages[i];
            bool bLock = !AdventureMenu.IsPlayable(mapIdx, se.StageNum);
            bool bCurrent = se.StageNum == current;

            if (stageCells != null && i < stageCells.Length)
            {
                stageCells[i].gameObject.SetActive(true);
                stageCells[i].SettingCell(actIdx, se, bLock, bCurrent);
            }

            sb.AppendFormat("{0}{1} {2} {3}{4}", bCurrent ? "> " : "  ", se.StageNum, Translation.GetStr(se.StageNameID),
                new string('*', Mathf.Clamp(se.ClearStar, 0, 3)), bLock ? " [X]" : string.Empty);
            if (i < stages.Count - 1)
                sb.Append('\n');
        }

        if (stageCells != null)
        {
            for (int i = stages.Count; i < stageCells.Length; i++)
                stageCells[i].gameObject.SetActive(false);
        }

        mt_StageList.text = sb.ToString();
    }
}
