/*
 * Fills the lord's record each time the popup opens, counting heroes from baseObjDic and stages
 * from the adventure table. Nothing is cached; every Show recounts from scratch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lord's record: level, heroes gathered, adventure stages cleared with their stars, and
/// the stamina cap the level grants.
/// </summary>
public class LordMemoryPopup : UIPopup
{
    public Text mt_UserName;
    public Text mt_Level;
    public Text mt_HeroCount;
    public Text mt_StageCount;
    public Text mt_StarCount;

    public override void Show()
    {
        base.Show();

        EpicTales tales = EpicTales.s_Instance;
        mt_UserName.text = tales.m_playerName;
        mt_Level.text = string.Format("Lv.{0}", tales.m_iLordLevel);

        int haveHero = 0;
        // Every entry in baseObjDic counts toward the total, and only those with grade above 0
        // count as owned; for example, 5 owned of 40 shows "5/40".
        List<int> heroKeys = new List<int>(tales.baseObjDic.Keys);
        for (int i = 0; i < heroKeys.Count; i++)
        {
            if (tales.baseObjDic[heroKeys[i]].m_iGrade > 0)
                haveHero++;
        }
        mt_HeroCount.text = string.Format("{0}/{1}", haveHero, heroKeys.Count);

        int clearStage = 0;
        int allStage = 0;
        int star = 0;
        List<int> actKeys = new List<int>(tales.m_protoDataMgr.adventureElementDic.Keys);
        for (int i = 0; i < actKeys.Count; i++)
        {
            List<StageElement> stages = tales.m_protoDataMgr.adventureElementDic[actKeys[i]].stageElement;
            for (int j = 0; j < stages.Count; j++)
            {
                allStage++;
                // A stage counts as cleared once its ClearCount is above 0.
                if (stages[j].ClearCount > 0)
                    clearStage++;
                // Stars are summed over every stage, cleared or not.
                star += stages[j].ClearStar;
            }
        }
        mt_StageCount.text = string.Format("{0}/{1}", clearStage, allStage);
        mt_StarCount.text = star.ToString();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LordMemoryPopup);
    }
}
