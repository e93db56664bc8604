using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that a purchase or claim cannot go ahead because a resource is short (gem,
/// gold, stamina shoes) or the soul stone inventory is full, and offers to go where the shortage
/// can be made up.
/// </summary>
public class TermsNotSatisfyPopup : UIPopup
{
    public Text mt_Msg;
    public Text mt_HaveCount;
    public Image mi_Icon;
    public GameObject mg_ShopBtn;

    TermsNotSatisfyKind_E m_Kind = TermsNotSatisfyKind_E.None;

    /// <summary>
    /// Fills the message and the amount the player holds for the short resource. The shop button
    /// shows for the three kinds the shop sells.
    /// </summary>
    public void SettingPopup(TermsNotSatisfyKind_E kind)
    {
        m_Kind = kind;
        EpicTales tales = EpicTales.s_Instance;

        switch (kind)
        {
            case TermsNotSatisfyKind_E.Gem:
                mt_Msg.text = Translation.GetStr(20000);        // Not enough gems.
                mt_HaveCount.text = tales.m_iGem.ToString("n0");
                break;
            case TermsNotSatisfyKind_E.Gold:
                mt_Msg.text = Translation.GetStr(20001);        // Not enough gold.
                mt_HaveCount.text = tales.m_iGold.ToString("n0");
                break;
            case TermsNotSatisfyKind_E.Shoes:
                mt_Msg.text = Translation.GetStr(20002);        // Not enough stamina.
                mt_HaveCount.text = tales.m_iBlackStone.ToString("n0");
                break;
            case TermsNotSatisfyKind_E.SoulStoneInven:
                mt_Msg.text = Translation.GetStr(20003);        // The soul stone inventory is full.
                mt_HaveCount.text = tales.soulStoneInven.Count.ToString();
                break;
            default:
                mt_Msg.text = string.Empty;
                mt_HaveCount.text = string.Empty;
                break;
        }

        if (mg_ShopBtn != null)
            mg_ShopBtn.SetActive(kind == TermsNotSatisfyKind_E.Gem || kind == TermsNotSatisfyKind_E.Gold || kind == TermsNotSatisfyKind_E.Shoes);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TermsNotSatisfyPopup);
    }

    /// <summary>
    /// Closes every popup and opens the shop on the tab that sells the missing resource.
    /// </summary>
    public void ClickGoShop()
    {
        ShopType shopType;
        switch (m_Kind)
        {
            case TermsNotSatisfyKind_E.Gem:
                shopType = ShopType.Gem;
                break;
            case TermsNotSatisfyKind_E.Gold:
                shopType = ShopType.Gold;
                break;
            case TermsNotSatisfyKind_E.Shoes:
                shopType = ShopType.Shoes;
                break;
            default:
                HidePopup();
                return;
        }

        HidePopup();
        UIManager.s_Instance.AllPopupHide();
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        UIManager.s_Instance.m_ShopMenu.shopType = shopType;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }
}
