/*
 * Fills the hero info panel for a HeroElement. The player's BaseObj, looked up by heroID, supplies
 * the grade and the level. The grade sprite changes only for a nonzero grade, so a grade of 0
 * keeps the sprite from before. The level shows as "Lv 12" for level 12.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulTowerHeroInfo : MonoBehaviour 
{
	public Image mi_HeroRace;
	public Image mi_HeroGrade;
	public Text mt_HeroName;
    public Text mt_HeroLevel;
    public Text mt_HeroScore;

	private HeroElement m_HeroElement;

	public void Setting(HeroElement he)
	{
        m_HeroElement = he;
        BaseObj protObj = EpicTales.s_Instance.baseObjDic[m_HeroElement.heroID];
        mi_HeroRace.sprite = EpicTales.s_Instance.getHeroRaceIcon(m_HeroElement.heroRace);
        if (protObj.m_iGrade != 0)
        {
            mi_HeroGrade.sprite = EpicTales.s_Instance.getHeroGradeIcon(protObj.m_iGrade);
        }
        mt_HeroName.text = m_HeroElement.heroName;
        mt_HeroLevel.text = string.Format("Lv {0}", protObj.m_iHeroLevel);
        mt_HeroScore.text = "5.0";
	}
}
