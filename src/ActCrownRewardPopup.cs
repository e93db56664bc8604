/*
 * Adds up the clear stars of every stage in one act and shows the total against three per stage,
 * along with a per-stage list and a fill bar. The act is picked by position: the act keys are
 * sorted, and AdventureMenu.currentActNum indexes that sorted list, clamped to its ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crowns (clear stars) gathered in the act shown in the adventure menu, per stage and in
/// total against the act's maximum.
/// </summary>
public class ActCrownRewardPopup : UIPopup
{
    public Text mt_ActName;
    public Text mt_CrownCount;
    public Text mt_StageList;
    public UIProgressBar m_CrownBar;

    public override void Show()
    {
        base.Show();

        List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        keys.Sort();
        // With no acts, the labels keep what they showed before.
        if (keys.Count == 0)
            return;

        // Without the adventure menu, the first act is shown. An act number out of range shows the
        // first or last act.
        int actIdx = UIManager.s_Instance.m_AdventureMenu != null ? Mathf.Clamp(UIManager.s_Instance.m_AdventureMenu.currentActNum, 0, keys.Count - 1) : 0;
        AdventureElement act = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[actIdx]];

        int crown = 0;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < act.stageElement.Count; i++)
        {
            crown += act.stageElement[i].ClearStar;
            sb.AppendFormat("{0}. {1}/3", i + 1, act.stageElement[i].ClearStar);
            if (i < act.stageElement.Count - 1)
                sb.Append('\n');
        }

        // Each stage can give at most three stars. For example, 8 stages with 17 stars shows 17/24
        // and a bar of about 0.71.
        int max = act.stageElement.Count * 3;
        mt_ActName.text = Translation.GetStr(act.ActNameID);
        mt_CrownCount.text = string.Format("{0}/{1}", crown, max);
        mt_StageList.text = sb.ToString();
        // An act with no stages gives a max of 0, so the bar is set to 0 instead of dividing.
        if (m_CrownBar != null)
            m_CrownBar.Value = max > 0 ? (float)crown / max : 0f;
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ActCrownRewardPopup);
    }
}
