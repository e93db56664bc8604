using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Compares the soul stone a hero wears in a slot with the one picked from the inventory to take
/// its place. Confirming equips the new stone through the hero's soul stone page, which closes
/// this popup when the server accepted it.
/// </summary>
public class SoulStoneChangePopup : UIPopup
{
    public SoulStoneInfoPopup m_NowSoulStoneInfo;
    public SoulStoneInfoPopup m_NextSoulStoneInfo;
    public GameObject mg_NoNow;

    public override void Show()
    {
        base.Show();

        HeroPlaceSolidarity solidarity = GetSolidarity();
        if (solidarity == null)
            return;

        bool bNow = solidarity.m_SelectEquipSoulStone != null;
        mg_NoNow.SetActive(!bNow);
        m_NowSoulStoneInfo.gameObject.SetActive(bNow);
        if (bNow)
            m_NowSoulStoneInfo.Setting(solidarity.m_SelectEquipSoulStone);

        bool bNext = solidarity.m_SelectInvenSoulStone != null;
        m_NextSoulStoneInfo.gameObject.SetActive(bNext);
        if (bNext)
            m_NextSoulStoneInfo.Setting(solidarity.m_SelectInvenSoulStone);
    }

    HeroPlaceSolidarity GetSolidarity()
    {
        if (UIManager.s_Instance.m_HeroPlaceMenu == null)
            return null;
        return UIManager.s_Instance.m_HeroPlaceMenu.getHeroPlaceSolidarity();
    }

    public void ClickChange()
    {
        HeroPlaceSolidarity solidarity = GetSolidarity();
        if (solidarity != null)
            solidarity.EquipSoulStone();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.SoulStoneChangePopup);
    }
}
