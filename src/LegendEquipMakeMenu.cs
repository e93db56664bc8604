using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Making legendary equipment with gems: the price of one piece and of ten, and the gems held.
/// Each make button asks through LegendEquipCashMakeAskPopup, which sends sendLegendEquipCashBuy.
/// </summary>
public class LegendEquipMakeMenu : UIMenu
{
    public Text mt_OneGem;
    public Text mt_TenGem;
    public Text mt_HaveGem;

    public override void Show()
    {
        base.Show();
        int gem = EpicTales.s_Instance.m_protoDataMgr.legendEquipProductGoodsElement.Gem;
        mt_OneGem.text = gem.ToString("n0");
        mt_TenGem.text = (gem * 10).ToString("n0");
        mt_HaveGem.text = EpicTales.s_Instance.m_iGem.ToString("n0");
    }

    /// <summary>The gems held follow a purchase made through the ask popup.</summary>
    void Update()
    {
        string gem = EpicTales.s_Instance.m_iGem.ToString("n0");
        if (mt_HaveGem.text != gem)
            mt_HaveGem.text = gem;
    }

    public void ClickMake(int count)
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.LegendEquipCashMakeAskPopup, false);
        UIManager.s_Instance.m_LegendEquipCashMakeAskPopup.SettingPopup(Mathf.Max(1, count));
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.LegendEquipMakeMenu);
    }
}
