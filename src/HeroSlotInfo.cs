using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero card: portrait, upgrade frame, class, race, rank, level and grade. It shows an owned
/// hero, an owned hero at another grade (a compose result), or a hero by number with a card count
/// when the player has no card of it.
/// </summary>
public class HeroSlotInfo : MonoBehaviour
{
    public Image mi_HeroIcon;
    public Image mi_Frame;
    public Image mi_Class;
    public Image mi_Race;
    public Image mi_Rank;
    public Image mi_Star;
    public Text mt_Grade;
    public UIImageFont mt_Level;
    public Text mt_Count;

    public void SettingHero(BaseObj bo)
    {
        SettingHero(bo, bo.m_iGrade);
    }

    public void SettingHero(BaseObj bo, int grade)
    {
        SetCommon(bo.heroElement, bo.m_iUpgrade);

        mt_Level.gameObject.SetActive(true);
        mt_Level.SetText(bo.m_iHeroLevel.ToString());
        SetGrade(grade);

        if (mt_Count != null)
            mt_Count.gameObject.SetActive(false);
    }

    /// <summary>
    /// A hero the player holds no card of: table data only, with the number of soul stones.
    /// </summary>
    public void SettingHero(int vnum, int count)
    {
        HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[vnum];
        SetCommon(he, 0);

        mt_Level.gameObject.SetActive(false);
        SetGrade(he.startGrade);

        if (mt_Count != null)
        {
            mt_Count.gameObject.SetActive(true);
            mt_Count.text = string.Format("x{0}", count);
        }
    }

    void SetCommon(HeroElement he, int upgrade)
    {
        mi_HeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(he.heroIcon);
        mi_Frame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(upgrade);
        mi_Class.sprite = EpicTales.s_Instance.getHeroClassIcon(he.heroClass);
        mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(he.heroRace);
        mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(he.heroRank);
    }

    void SetGrade(int grade)
    {
        bool bGrade = grade > 0;
        mi_Star.gameObject.SetActive(bGrade);
        mt_Grade.gameObject.SetActive(bGrade);
        if (bGrade)
        {
            mi_Star.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(grade);
            mt_Grade.text = grade.ToString();
        }
    }
}
