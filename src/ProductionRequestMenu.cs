using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The smithy (formerly the request office): the equipment upgrade materials and crystals the
/// player holds and the gold, with the ways to the material inventory, the hero equipment and
/// the forge.
/// </summary>
public class ProductionRequestMenu : UIMenu
{
    public Text mt_MaterialCount;
    public Text mt_CrystalCount;
    public Text mt_Gold;

    public override void Show()
    {
        base.Show();

        int material = 0;
        int crystal = 0;
        foreach (ProtoItem item in EpicTales.s_Instance.itemInven.Values)
        {
            if (item.itemElement.ItemType == eItemType.EquipUpgradeMaterial)
                material += item.Count;
            else if (item.itemElement.ItemType == eItemType.Crystal)
                crystal += item.Count;
        }

        mt_MaterialCount.text = material.ToString("n0");
        mt_CrystalCount.text = crystal.ToString("n0");
        mt_Gold.text = EpicTales.s_Instance.m_iGold.ToString("n0");
    }

    public void ClickInventory()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.InventoryMenu);
        UIManager.s_Instance.m_InventoryMenu.SettingMenu(true);
    }

    public void ClickHeroEquip()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
        UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.Have);
    }

    public void ClickForge()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ForgeMenu);
        UIManager.s_Instance.m_ForgeMenu.SettingMenu();
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.ProductionRequestMenu);
    }
}
