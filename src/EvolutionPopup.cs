using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The next grade of a hero: grade now and after, the soul stones (seeds) held against those
/// needed and the gold price. Evolving runs the hero place menu's grade up; without enough seeds
/// the popup offers the stages where they drop.
/// </summary>
public class EvolutionPopup : UIPopup
{
    public HeroSlotInfo nowHeroSlot;
    public HeroSlotInfo nextHeroSlot;
    public Text mt_SeedCount;
    public Text mt_Gold;
    public ButtonSound evolutionBtn;
    public GameObject mg_MaxGrade;

    BaseObj m_BaseObj;
    int mi_NeedSeed;
    int mi_NeedGold;

    public void SettingPopup(BaseObj bo)
    {
        m_BaseObj = bo;
        HeroElement he = bo.heroElement;
        IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);

        // Awakening from grade 0 is priced by the start grade entry, later steps by grade + 1.
        int nextGrade = bo.m_iGrade <= 0 ? he.startGrade : bo.m_iGrade + 1;
        bool bMax = bo.m_iGrade >= he.endGrade || !evoDic.ContainsKey(nextGrade);

        mi_NeedSeed = bMax ? 0 : evoDic[nextGrade].Seed;
        mi_NeedGold = bMax ? 0 : evoDic[nextGrade].Gold;

        nowHeroSlot.SettingHero(bo);
        nextHeroSlot.SettingHero(bo, bMax ? bo.m_iGrade : nextGrade);

        mt_SeedCount.text = string.Format("{0}/{1}", bo.m_iSoulStone, mi_NeedSeed);
        mt_Gold.text = mi_NeedGold.ToString("n0");

        if (mg_MaxGrade != null)
            mg_MaxGrade.SetActive(bMax);
        evolutionBtn.interactable = !bMax;
    }

    /// <summary>
    /// Short of seeds, the stages that drop this hero's seeds are listed instead.
    /// </summary>
    public void ClickEvolution()
    {
        if (m_BaseObj == null)
            return;

        if (m_BaseObj.m_iSoulStone < mi_NeedSeed)
        {
            HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup);
            UIManager.s_Instance.m_CharacterGetStagePopup.SettingPopup(m_BaseObj);
            return;
        }
        if (EpicTales.s_Instance.m_iGold < mi_NeedGold)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gold);
            return;
        }

        HidePopup();
        if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
            UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroGradeUp(true);
    }

    public void ClickGetStage()
    {
        if (m_BaseObj == null)
            return;
        HidePopup();
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup);
        UIManager.s_Instance.m_CharacterGetStagePopup.SettingPopup(m_BaseObj);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EvolutionPopup);
    }
}
