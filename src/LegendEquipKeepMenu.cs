/*
 * Gathers the owned heroes that have a fifth equipment slot, in the order the power sort leaves
 * them, and pages through them one hero at a time. SettingMenu fills the list and the index, so it
 * has to run before Refresh or paging; every button reads the same list and index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The legendary piece each owned hero keeps in reserve (equipment slot 4). The heroes are paged
/// through one at a time; the keep button opens the legendary inventory in keep mode for the
/// shown hero, which refreshes this menu after the server agreed.
/// </summary>
public class LegendEquipKeepMenu : UIMenu
{
    public HeroSlotInfo heroSlot;
    public Text mt_HeroName;
    public Text mt_KeepEquip;
    public Text mt_Page;
    public Image mi_EquipIcon;

    List<BaseObj> mlst_Hero = new List<BaseObj>();
    int mi_SelectIdx;

    public void SettingMenu()
    {
        // Remembers the shown hero's vnum before the list is rebuilt, so the same hero stays on
        // screen after a refresh; with an empty list it is 0.
        int keepVnum = mlst_Hero.Count > mi_SelectIdx ? mlst_Hero[mi_SelectIdx].m_iVnum : 0;

        mlst_Hero.Clear();
        EpicTales.s_Instance.SortSelectHeroBaseObjList(HeroSelectSort_E.Pow);
        List<BaseObj> list = EpicTales.s_Instance.mlst_BaseObj;
        for (int i = 0; i < list.Count; i++)
        {
            // Only owned heroes (grade above 0) whose equipSlot array reaches index 4 are listed,
            // so bo.equipSlot[4] in Refresh stays in range.
            if (list[i].m_iGrade > 0 && list[i].equipSlot.Length > 4)
                mlst_Hero.Add(list[i]);
        }

        // Falls back to the first hero when the remembered hero is no longer listed.
        mi_SelectIdx = 0;
        for (int i = 0; i < mlst_Hero.Count; i++)
        {
            if (mlst_Hero[i].m_iVnum == keepVnum)
                mi_SelectIdx = i;
        }

        Refresh();
    }

    void Refresh()
    {
        if (mlst_Hero.Count == 0)
        {
            mt_HeroName.text = string.Empty;
            mt_KeepEquip.text = string.Empty;
            mt_Page.text = "0/0";
            return;
        }

        // The index is in range here, because SettingMenu resets it and both paging methods wrap
        // it modulo the count.
        BaseObj bo = mlst_Hero[mi_SelectIdx];
        heroSlot.SettingHero(bo);
        mt_HeroName.text = Translation.GetStr(bo.heroElement.heroNameID);
        mt_Page.text = string.Format("{0}/{1}", mi_SelectIdx + 1, mlst_Hero.Count);

        ProtoEquip keep = bo.equipSlot[4];
        // An empty reserve slot (null, no element, or Vnum 0) hides the icon and shows "-".
        bool bKeep = keep != null && keep.equipElement != null && keep.Vnum > 0;
        mi_EquipIcon.gameObject.SetActive(bKeep);
        if (bKeep)
        {
            mi_EquipIcon.sprite = EpicTales.s_Instance.getEquipIcon(keep.equipElement.EquipIcon);
            mt_KeepEquip.text = keep.equipElement.EquipName;
        }
        else
        {
            mt_KeepEquip.text = "-";
        }
    }

    public void ClickNext()
    {
        if (mlst_Hero.Count == 0)
            return;
        // Wraps forward: with 3 heroes, index 2 goes to (2+1)%3 = 0.
        mi_SelectIdx = (mi_SelectIdx + 1) % mlst_Hero.Count;
        Refresh();
    }

    public void ClickPrev()
    {
        if (mlst_Hero.Count == 0)
            return;
        // Adding Count keeps the sum from going negative before the modulo: with 3 heroes, index 0
        // goes to (0+3-1)%3 = 2.
        mi_SelectIdx = (mi_SelectIdx + mlst_Hero.Count - 1) % mlst_Hero.Count;
        Refresh();
    }

    public void ClickKeep()
    {
        if (mlst_Hero.Count == 0)
            return;
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.LegendEquipInvenPopup, false);
        // The shown hero's vnum and true are handed to the popup opened on the line above.
        UIManager.s_Instance.m_LegendEquipInvenPopup.SettingPopup(mlst_Hero[mi_SelectIdx].m_iVnum, true);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.LegendEquipKeepMenu);
    }
}
