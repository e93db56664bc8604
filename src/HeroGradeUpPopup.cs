/*
 * Show takes the hero selected in the place menu, reads the next grade's costs from its rank's
 * evolution table, fills both cards and the seed, stone and gold texts, and enables each button
 * only when that material covers the cost. Both click handlers hide the popup before passing the
 * choice to the place menu.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grade up of the hero selected in the hero place menu, paid either with its own soul stones
/// (seeds) or with rank stones of its rank. Each button runs the place menu's grade up with the
/// chosen material.
/// </summary>
public class HeroGradeUpPopup : UIPopup
{
    public HeroSlotInfo nowHeroSlot;
    public HeroSlotInfo nextHeroSlot;
    public Text mt_SeedCount;
    public Text mt_StoneCount;
    public Text mt_Gold;
    public ButtonSound seedBtn;
    public ButtonSound stoneBtn;

    BaseObj m_BaseObj;

    public override void Show()
    {
        base.Show();

        // Without the place menu there is no selected hero, so the cards and texts keep whatever
        // they showed before.
        if (UIManager.s_Instance.m_HeroPlaceMenu == null)
            return;

        m_BaseObj = UIManager.s_Instance.m_HeroPlaceMenu.GetSelectBaseObj();
        HeroElement he = m_BaseObj.heroElement;
        IntRankEvolutionElementDic evoDic = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);

        // An unowned hero (grade 0 or below) goes to its start grade; otherwise one up, for
        // example grade 3 becomes 4.
        int nextGrade = m_BaseObj.m_iGrade <= 0 ? he.startGrade : m_BaseObj.m_iGrade + 1;
        // At the end grade, or with no table row for the next grade, every cost shows 0 and the
        // next card repeats the current grade.
        bool bMax = m_BaseObj.m_iGrade >= he.endGrade || !evoDic.ContainsKey(nextGrade);

        int needSeed = bMax ? 0 : evoDic[nextGrade].Seed;
        int needStone = bMax ? 0 : evoDic[nextGrade].EvolStone;
        int haveStone = EpicTales.s_Instance.getHaveRankStoneCount(he.heroRank);

        nowHeroSlot.SettingHero(m_BaseObj);
        nextHeroSlot.SettingHero(m_BaseObj, bMax ? m_BaseObj.m_iGrade : nextGrade);

        mt_SeedCount.text = string.Format("{0}/{1}", m_BaseObj.m_iSoulStone, needSeed);
        mt_StoneCount.text = string.Format("{0}/{1}", haveStone, needStone);
        mt_Gold.text = (bMax ? 0 : evoDic[nextGrade].Gold).ToString("n0");

        seedBtn.interactable = !bMax && m_BaseObj.m_iSoulStone >= needSeed;
        // A stone cost of 0 keeps the stone button off.
        stoneBtn.interactable = !bMax && needStone > 0 && haveStone >= needStone;
    }

    public void ClickUseSeed()
    {
        HidePopup();
        UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroGradeUp(true);
    }

    public void ClickUseStone()
    {
        HidePopup();
        UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroGradeUp(false);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroGradeUpPopup);
    }
}
