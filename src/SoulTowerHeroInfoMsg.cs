/*
 * Shows the given hero's name, and a line that joins its race text and battle type text with a
 * space; mt_HeroMsg is not set here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulTowerHeroInfoMsg : MonoBehaviour 
{
	public Text mt_HeroName;
    public Text mt_Type;
    public Text mt_HeroMsg;

	private HeroElement m_HeroElement;

	public void Setting(HeroElement he)
	{
        m_HeroElement = he;
		mt_HeroName.text = m_HeroElement.heroName;
        string race = EpicTales.s_Instance.getRaceText(m_HeroElement.heroRace);
        string type = EpicTales.s_Instance.getBattleType(m_HeroElement.battleType);
        mt_Type.text = string.Format("{0} {1}", race, type);
	}
}
