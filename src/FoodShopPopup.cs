using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hero food (experience potions) for the level-up popup: which potions the player holds and how
/// many, and the way to the shop tab that sells them for gold.
/// </summary>
public class FoodShopPopup : UIPopup
{
    public Text mt_FoodList;
    public Text mt_Gold;
    public GameObject mg_NoFood;

    public void SettingPopup()
    {
        StringBuilder sb = new StringBuilder();
        int kinds = 0;
        foreach (ProtoItem item in EpicTales.s_Instance.itemInven.Values)
        {
            if (item.itemElement.ItemType != eItemType.ExpMaterial)
                continue;
            if (kinds > 0)
                sb.Append('\n');
            sb.AppendFormat("{0} x{1}", Translation.GetStr(item.itemElement.ItemNameID), item.Count);
            kinds++;
        }

        mt_FoodList.text = sb.ToString();
        mg_NoFood.SetActive(kinds == 0);
        mt_Gold.text = EpicTales.s_Instance.m_iGold.ToString("n0");
    }

    /// <summary>
    /// Potions are sold on the shop's gold tab.
    /// </summary>
    public void ClickGoShop()
    {
        HidePopup();
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroPlaceFoodPopup);
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Gold;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
