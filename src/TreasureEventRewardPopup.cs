/*
 * Rebuilds its list on every Show from the treasure hunting table, picking the level the way the
 * event menu does: the sorted map keys, indexed by EpicTales' treasure level index clamped into
 * range. Nothing is kept between showings.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rewards of the treasure event level shown in the treasure event menu: per stage its gold
/// and items, with stages whose reward is still to be collected marked.
/// </summary>
public class TreasureEventRewardPopup : UIPopup
{
    public Text mt_RewardList;

    public override void Show()
    {
        base.Show();

        EpicTales tales = EpicTales.s_Instance;
        System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(tales.m_protoDataMgr.treasureElementDic.Keys);
        keys.Sort();
        if (keys.Count == 0)
        {
            mt_RewardList.text = string.Empty;
            return;
        }

        AdventureElement map = tales.m_protoDataMgr.treasureElementDic[keys[Mathf.Clamp(tales.m_iCurrentTreasureLevelIdx, 0, keys.Count - 1)]];
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < map.stageElement.Count; i++)
        {
            StageElement se = map.stageElement[i];
            // A stage still waiting for its reward starts with "! ", the others with two spaces so
            // the numbers line up; n0 groups the gold, so 12500 shows as 12,500 in an English
            // culture.
            sb.AppendFormat("{0}{1}. G {2:n0}", se.NeedGetReward ? "! " : "  ", i + 1, se.Reward.RewardGold);
            for (int j = 0; j < se.Reward.ItemIDList.Count; j++)
            {
                int id = se.Reward.ItemIDList[j];
                // The count sits at the same position in ItemCntList; an ID without an item entry
                // is shown as its number.
                string name = tales.m_protoDataMgr.itemElementDic.ContainsKey(id) ? Translation.GetStr(tales.m_protoDataMgr.itemElementDic[id].ItemNameID) : id.ToString();
                sb.AppendFormat(", {0} x{1}", name, se.Reward.ItemCntList[j]);
            }
            if (i < map.stageElement.Count - 1)
                sb.Append('\n');
        }
        mt_RewardList.text = sb.ToString();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TreasureEventRewardPopup);
    }
}
