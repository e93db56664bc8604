/*
 * Fills the dialogue scroller with one cell per dialogue-table key, in ascending key order, after
 * clearing it and focusing index 0; HidePopup only deactivates the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueTestPopup : MonoBehaviour {
    public ReuseableScroller dialogueScroller;

    public DialogueTestPopup()
    {
    }

    public void SettingPopup()
    {
        SettingCell();
    }

    private void SettingCell()
    {
        dialogueScroller.Clear();

        dialogueScroller.FocusIndex(0);

        List<int> keyList = new List<int>(EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.Keys);
        keyList.Sort();

        for (int i = 0; i < keyList.Count; ++i)
        {
            DialogueTestCellInfo cell = new DialogueTestCellInfo();
            // idx is the cell's position in the sorted key list, not the key itself.
            cell.idx = i;
            cell.keyNum = keyList[i];

            dialogueScroller.Add(cell);
        }
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
