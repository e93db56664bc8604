/*
 * Lists the heroes free for a town dispatch and tracks which one is picked. CreaetHero rebuilds
 * the scroller rows from the shared hero list in power order. It skips heroes with grade 0 or less
 * and heroes already assigned to any town. HeroSelect stores the picked row index here and in
 * TownPopup.mi_SelectHeroIndex, and RefreshSelect mirrors it in the preview slot, the name and the
 * dispatch button. ClickDispatch leaves the actual send to TownPopup.StartProduce.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero selection page of the town popup: the owned heroes that are not out on another dispatch
/// (ProductionHeroCell rows). Selecting one marks it for the slot chosen in the town popup;
/// dispatching sends it (TownPopup.StartProduce).
/// </summary>
public class TownSelectHero : MonoBehaviour
{
    public ReuseableScroller m_ReuseableScroller;
    public HeroSlotInfo selectHeroSlot;
    public Text mt_HeroName;
    public ButtonSound dispatchBtn;
    public GameObject mg_NoHero;

    /// <summary>
    /// Row index into m_ReuseableScroller, or -1 for none; CreaetHero resets it because the rows it
    /// pointed at are rebuilt.
    /// </summary>
    int mi_SelectIdx = -1;

    public void CreaetHero()
    {
        mi_SelectIdx = -1;
        m_ReuseableScroller.Clear();

        // Sorts the shared list in place, so row 0 is the first hero in power order.
        EpicTales.s_Instance.SortSelectHeroBaseObjList(HeroSelectSort_E.Pow);
        List<BaseObj> list = EpicTales.s_Instance.mlst_BaseObj;
        for (int i = 0; i < list.Count; i++)
        {
            BaseObj bo = list[i];
            if (bo.m_iGrade <= 0 || IsDispatched(bo.m_iVnum))
                continue;

            ProductionHeroCellInfo info = new ProductionHeroCellInfo();
            // Taken from Count before Add, so rows are numbered 0, 1, 2… in insertion order,
            // matching the idx HeroSelect receives.
            info.mi_Index = m_ReuseableScroller.Count;
            info.m_BaseObj = bo;
            info.mb_Select = false;
            m_ReuseableScroller.Add(info);
        }

        mg_NoHero.SetActive(m_ReuseableScroller.Count == 0);
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);
        RefreshSelect();
    }

    static bool IsDispatched(int vnum)
    {
        // Any town whose HeroID equals the vnum counts, whatever its state; null entries are
        // skipped.
        foreach (ProductionTown town in EpicTales.s_Instance.townProductionDic.Values)
        {
            if (town != null && town.HeroID == vnum)
                return true;
        }
        return false;
    }

    public void HeroSelect(int idx)
    {
        if (idx < 0 || idx >= m_ReuseableScroller.Count)
            return;

        mi_SelectIdx = idx;
        // TownPopup reads this row index when StartProduce runs.
        UIManager.s_Instance.m_TownPopup.mi_SelectHeroIndex = idx;
        for (int i = 0; i < m_ReuseableScroller.Count; i++)
            ((ProductionHeroCellInfo)m_ReuseableScroller[i]).mb_Select = i == idx;
        m_ReuseableScroller.RefreshAll();
        RefreshSelect();
    }

    void RefreshSelect()
    {
        bool bSelect = mi_SelectIdx >= 0;
        selectHeroSlot.gameObject.SetActive(bSelect);
        dispatchBtn.interactable = bSelect;
        if (bSelect)
        {
            BaseObj bo = ((ProductionHeroCellInfo)m_ReuseableScroller[mi_SelectIdx]).m_BaseObj;
            selectHeroSlot.SettingHero(bo);
            mt_HeroName.text = Translation.GetStr(bo.heroElement.heroNameID);
        }
        else
        {
            mt_HeroName.text = string.Empty;
        }
    }

    public void ClickDispatch()
    {
        // Nothing picked: a notice replaces the dispatch.
        if (mi_SelectIdx < 0)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(20020));    // Choose a hero.
            return;
        }
        UIManager.s_Instance.m_TownPopup.StartProduce();
    }
}
