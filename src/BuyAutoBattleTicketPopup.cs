using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown over the party selection when sweeping needs gold keys: the keys held and the way to
/// the shop that sells them.
/// </summary>
public class BuyAutoBattleTicketPopup : UIPopup
{
    public Text mt_HaveCount;

    void OnEnable()
    {
        if (EpicTales.s_Instance != null)
            mt_HaveCount.text = EpicTales.s_Instance.GetInvenItemCount((int)eITEM_ID.GOLD_KEY).ToString("n0");
    }

    public void ClickGoShop()
    {
        gameObject.SetActive(false);
        UIManager.s_Instance.HidePopup(POPUPNAME_E.NineUnitSelectPopup);
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Summon;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
