/*
 * Adds up the clear stars of every adventure stage by chain when the popup is shown, and writes
 * each chain's total against its maximum, plus the sum over all three chains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crowns (clear stars) gathered over the whole adventure, per chain (normal, elite, hero)
/// and in total.
/// </summary>
public class AdventureCrownRewardPopup : UIPopup
{
    public Text mt_NormalCrown;
    public Text mt_EliteCrown;
    public Text mt_HeroCrown;
    public Text mt_TotalCrown;

    public override void Show()
    {
        base.Show();

        int[] crown = new int[3];
        int[] max = new int[3];
        foreach (int key in EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys)
        {
            // The chain is the hundreds digit of the map key, capped at 2: 1001 gives 0, 1105
            // gives 1, 1201 gives 2, and 1301 would also count toward the hero chain.
            int chain = Mathf.Min((key / 100) % 10, 2);
            List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[key].stageElement;
            for (int i = 0; i < stages.Count; i++)
            {
                crown[chain] += stages[i].ClearStar;
                // Each stage can give at most three stars, so the maximum grows by three per
                // stage.
                max[chain] += 3;
            }
        }

        mt_NormalCrown.text = string.Format("{0}/{1}", crown[0], max[0]);
        mt_EliteCrown.text = string.Format("{0}/{1}", crown[1], max[1]);
        mt_HeroCrown.text = string.Format("{0}/{1}", crown[2], max[2]);
        mt_TotalCrown.text = string.Format("{0}/{1}", crown[0] + crown[1] + crown[2], max[0] + max[1] + max[2]);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.AdventureCrownRewardPopup);
    }
}
