/*
 * Confirmation popup for a hero upgrade. SettingPopup fills the left side with the hero's current
 * upgrade frame and the right side with the next one, and shows the gold cost. ClickOk asks the
 * hero place menu to run the upgrade when that menu exists and is active, then closes the popup in
 * every case.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroUpGradeAskPopup : UIPopup {
    public Image mi_BeforeHero;
    public Image mi_BeforeFrame;
    public Image mi_BeforeRace;
    public Image mi_BeforeRank;
    public Image mi_BeforeClass;
    public Text mt_BeforeGrade;

    public Image mi_NextHero;
    public Image mi_NextFrame;
    public Image mi_NextRace;
    public Image mi_NextRank;
    public Image mi_NextClass;
    public Text mt_NextGrade;
    public Text mt_GoldText;

    BaseObj m_BaseObj;
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroUpGradeAskPopup);
    }

    public void SettingPopup(BaseObj bo, int Gold)
    {
        m_BaseObj = bo;

        mi_BeforeHero.sprite = EpicTales.s_Instance.getHeroIcon(bo.heroElement.heroIcon);
        mi_BeforeFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);

        mi_NextHero.sprite = EpicTales.s_Instance.getHeroIcon(bo.heroElement.heroIcon);
        // The next frame uses m_iUpgrade + 1, the only value that differs between the two sides;
        // class, race, rank and grade are shown the same on both.
        mi_NextFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade + 1);

        // The "n0" format groups thousands and shows no decimals, so 12500 appears as 12,500 under
        // an English culture.
        mt_GoldText.text = Gold.ToString("n0");

        mi_BeforeClass.sprite = mi_NextClass.sprite = EpicTales.s_Instance.getHeroClassIcon(m_BaseObj.m_eHeroClass);
        mi_BeforeRace.sprite = mi_NextRace.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(m_BaseObj.m_eHeroRace);
        mi_BeforeRank.sprite = mi_NextRank.sprite = EpicTales.s_Instance.getHeroRankIcon(m_BaseObj.m_eHeroRank);

        mt_BeforeGrade.text = mt_NextGrade.text = m_BaseObj.m_iGrade.ToString();
    }

    public void ClickOk()
    {
        if (UIManager.s_Instance.m_HeroPlaceMenu != null)
        {
            if (UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
            {
                UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroUpGrade();       
            }
        }

        HidePopup();
    }
    
}
