using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The alchemist's anvil: the legendary equipment pieces and materials the player holds, and the
/// way to making new legendary pieces and to the heroes' kept legendary pieces.
/// </summary>
public class ForgeMenu : UIMenu
{
    public Text mt_LegendEquipCount;
    public Text mt_LegendMaterialCount;
    public Text mt_MakeGem;

    public void SettingMenu()
    {
        int equipCount = 0;
        int materialCount = 0;
        foreach (ProtoItem item in EpicTales.s_Instance.itemInven.Values)
        {
            if (item.itemElement.ItemType == eItemType.LegendEquipItem)
                equipCount += item.Count;
            else if (item.itemElement.ItemType == eItemType.LegendEquipMaterial)
                materialCount += item.Count;
        }

        mt_LegendEquipCount.text = equipCount.ToString();
        mt_LegendMaterialCount.text = materialCount.ToString();
        mt_MakeGem.text = EpicTales.s_Instance.m_protoDataMgr.legendEquipProductGoodsElement.Gem.ToString("n0");
    }

    public void ClickMake()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.LegendEquipMakeMenu);
    }

    public void ClickKeep()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.LegendEquipKeepMenu);
        UIManager.s_Instance.m_LegendEquipKeepMenu.SettingMenu();
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.ForgeMenu);
    }
}
