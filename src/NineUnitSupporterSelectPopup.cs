/*
 * Lists the owned heroes that NineUnitGoldIslandInfo.IsFree accepts, keeping mlst_Hero and the
 * scroller rows in the same order so that a row index is also a list index. Taps on rows set
 * currentClickHeroIdx, which marks the selected row and fills the preview slot and name. OK or
 * Remove writes a hero number, or 0, into EpicTales.m_mercernaryHeroVnum at the gold island's
 * selected supporter slot, then refreshes the gold island tabs and hides the popup. SettingPopup
 * must run before any tap, because it resets the index and rebuilds both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the golden island supporter for the slot chosen in NineUnitGoldIslandInfo: the owned
/// heroes that are neither in the party nor supporting already (ProductionHeroCell rows, which
/// report taps through SetCurrentClickTabIdx). OK stores the pick; Remove empties the slot.
/// </summary>
public class NineUnitSupporterSelectPopup : UIPopup
{
    public ReuseableScroller m_ReuseableScroller;
    public HeroSlotInfo selectHeroSlot;
    public Text mt_HeroName;
    public GameObject mg_NoHero;

    /// <summary>
    /// Position of the picked hero in the list; -1 when none is picked.
    /// </summary>
    [HideInInspector]
    public int currentClickHeroIdx = -1;

    List<BaseObj> mlst_Hero = new List<BaseObj>();

    public void SettingPopup()
    {
        currentClickHeroIdx = -1;
        mlst_Hero.Clear();
        m_ReuseableScroller.Clear();

        foreach (BaseObj bo in EpicTales.s_Instance.adventureBaseObjList)
        {
            if (bo.m_iGrade <= 0 || !NineUnitGoldIslandInfo.IsFree(bo.m_iVnum))
                continue;

            ProductionHeroCellInfo info = new ProductionHeroCellInfo();
            // mi_Index equals the hero's position in mlst_Hero, and it is the index that rows
            // report back through SetCurrentClickTabIdx.
            info.mi_Index = mlst_Hero.Count;
            info.m_BaseObj = bo;
            info.mb_Select = false;
            mlst_Hero.Add(bo);
            m_ReuseableScroller.Add(info);
        }

        mg_NoHero.SetActive(mlst_Hero.Count == 0);
        if (m_ReuseableScroller.Count > 0)
            m_ReuseableScroller.FocusIndex(0);
        RefreshSelect();
    }

    public void SetCurrentClickTabIdx(int idx)
    {
        // An index past the end of the list clears the pick to -1, so it never points outside
        // mlst_Hero.
        currentClickHeroIdx = idx < mlst_Hero.Count ? idx : -1;
        for (int i = 0; i < m_ReuseableScroller.Count; i++)
            ((ProductionHeroCellInfo)m_ReuseableScroller[i]).mb_Select = i == currentClickHeroIdx;
        m_ReuseableScroller.RefreshAll();
        RefreshSelect();
    }

    void RefreshSelect()
    {
        bool bSelect = currentClickHeroIdx >= 0;
        selectHeroSlot.gameObject.SetActive(bSelect);
        if (bSelect)
        {
            selectHeroSlot.SettingHero(mlst_Hero[currentClickHeroIdx]);
            mt_HeroName.text = Translation.GetStr(mlst_Hero[currentClickHeroIdx].heroElement.heroNameID);
        }
        else
        {
            mt_HeroName.text = string.Empty;
        }
    }

    public void ClickOk()
    {
        if (currentClickHeroIdx < 0)
            return;
        SetSupporter(mlst_Hero[currentClickHeroIdx].m_iVnum);
    }

    public void ClickRemove()
    {
        SetSupporter(0);
    }

    void SetSupporter(int vnum)
    {
        NineUnitGoldIslandInfo goldIsland = UIManager.s_Instance.m_NineUnitSelectPopup.goldIslandInfo;
        int[] mercenary = EpicTales.s_Instance.m_mercernaryHeroVnum;
        // A supporter slot index outside the mercenary array changes nothing, but the tabs still
        // refresh and the popup still closes.
        if (goldIsland.selectSupporterIdx >= 0 && goldIsland.selectSupporterIdx < mercenary.Length)
            mercenary[goldIsland.selectSupporterIdx] = vnum;

        goldIsland.SettingSuppoterTabs();
        gameObject.SetActive(false);
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
