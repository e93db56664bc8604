/*
 * Builds one text line per abyss stage, in list order, joined by newlines with none after the
 * last. Each line begins with a mark when its floor is at or below ClearStep. The floor, gold,
 * lord experience and each reward item with its count follow.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What each abyss floor pays: gold, lord experience and its items, one line per floor; floors
/// already cleared are marked.
/// </summary>
public class AbyssRewardListPopup : UIPopup
{
    public Text mt_RewardList;
    public Text mt_ClearStep;

    public override void Show()
    {
        base.Show();

        AbyssElement abyss = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[AbyssMenu.c_iAbyssMap];
        mt_ClearStep.text = string.Format(Translation.GetStr(4179), abyss.ClearStep);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < abyss.stageElement.Count; i++)
        {
            StageElement se = abyss.stageElement[i];
            // Removing the map part leaves the floor: 60010012 % 60010000 gives 12.
            int floor = se.StageNum % (AbyssMenu.c_iAbyssMap * 10000);
            sb.AppendFormat("{0}{1}  G {2:n0}  EXP {3}", floor <= abyss.ClearStep ? "* " : "  ", string.Format(Translation.GetStr(4179), floor), se.Reward.RewardGold, se.Reward.RewardLordExp);
            for (int j = 0; j < se.Reward.ItemIDList.Count; j++)
            {
                int id = se.Reward.ItemIDList[j];
                // An item with no entry in itemElementDic is shown by its raw id instead of a
                // name.
                string name = EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(id)
                    ? Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[id].ItemNameID)
                    : id.ToString();
                sb.AppendFormat(", {0} x{1}", name, se.Reward.ItemCntList[j]);
            }
            if (i < abyss.stageElement.Count - 1)
                sb.Append('\n');
        }
        mt_RewardList.text = sb.ToString();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.AbyssRewardListPopup);
    }
}
