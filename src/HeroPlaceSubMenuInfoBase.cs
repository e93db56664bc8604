/*
 * Fills the hero base info panel for one HeroElement: an exp bar and text from the level table for
 * heroRank + 2, race and battle type icons and labels, the level, and a flight label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HeroPlaceSubMenuInfoBase : MonoBehaviour
{
    public UIProgressBar m_UIProgressBar;
    public Text mt_Exp;
    public Image mi_RaceIcon;
    public Text mt_Race;

    public Image mi_TypeIcon;
    public Text mt_Type;

    public Text mt_BattleRangeType;

    public Text mt_Fly;
    public Text mt_Level;

    private HeroElement m_HeroElement;
    private BaseObj m_BaseObj;

	public void Setting(HeroElement he)
	{
        // The table is chosen by heroRank + 2, so rank 0 reads levelElementDic[2], and its level
        // list is indexed by hero level.
        List<int> ls = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)(he.heroRank) + 2].level);
        m_HeroElement = he;
        // Level and exp come from the hero's live BaseObj, not from the HeroElement.
        m_BaseObj = EpicTales.s_Instance.baseObjDic[m_HeroElement.heroID];
        // The bar shows exp against the threshold at index level + 1, for example level 4 with 500
        // exp and ls[5] = 1000 gives 0.5. When level + 1 is past the table's end, the last entry is used.
        int next = Mathf.Min(m_BaseObj.m_iHeroLevel + 1, ls.Count - 1);
        m_UIProgressBar.Value = (float)m_BaseObj.m_iHeroExp / (float)ls[next];
        mt_Exp.text = string.Format("{0} / {1}", m_BaseObj.m_iHeroExp, ls[next]);

        mi_RaceIcon.sprite = EpicTales.s_Instance.getHeroRaceSingleIcon(m_HeroElement.heroRace);
        mt_Race.text = EpicTales.s_Instance.getRaceText(m_HeroElement.heroRace);

        mi_TypeIcon.sprite = EpicTales.s_Instance.getHeroBattleTypeIcon(m_HeroElement.battleType);
        mt_Type.text = EpicTales.s_Instance.getBattleType(m_HeroElement.battleType);

        mt_Level.text = string.Format("Lv {0}", m_BaseObj.m_iHeroLevel);

        mt_BattleRangeType.text = EpicTales.s_Instance.getBattleType(m_HeroElement.battleType);
        // Flying heroes get translated string 10158; other heroes get an empty label.
        if(m_HeroElement.flight)
            mt_Fly.text = Translation.GetStr(10158);
        else
            mt_Fly.text = string.Empty;
	}
}
