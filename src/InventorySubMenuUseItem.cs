/*
 * Detail panel for a function item: icon, name, count, sell price, description and grade, all
 * taken from the item's element data. The use button works only for ExpMaterial items. It opens
 * the experience-food popup once the adventure check passes, and the sell button opens the sell
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySubMenuUseItem : MonoBehaviour {

    public Image mi_Icon;

    public ButtonSound m_UseBtn;

    public Text mt_ItemName;
    public Text mt_ItemCount;
    public Text mt_ItemSellCount;
    public Text mt_ItemInfoText;

    public Text mt_ItemUseType;
    public Text mt_ItemGrade;

    ProtoItem m_ProtoItem;

    public void Setting(ProtoItem pi)
    {
        m_ProtoItem = pi;
        mi_Icon.sprite = EpicTales.s_Instance.getItemIcon(m_ProtoItem.itemElement.ItemIcon);
        mt_ItemName.text = Translation.GetStr(m_ProtoItem.itemElement.ItemNameID);
        mt_ItemCount.text = string.Format("x{0}", m_ProtoItem.Count);
        mt_ItemSellCount.text = m_ProtoItem.itemElement.Sell.ToString("n0");
        mt_ItemInfoText.text = Translation.GetStr(m_ProtoItem.itemElement.ItemDescID);

        // The use-type label is optional on this panel and is cleared only when assigned.
        if (mt_ItemUseType != null)
            mt_ItemUseType.text = string.Empty;

        mt_ItemGrade.text = EpicTales.s_Instance.getGradeText(m_ProtoItem.itemElement.ItemGrade);

        // Only experience materials can be used from this panel.
        if (m_ProtoItem.itemElement.ItemType == eItemType.ExpMaterial)
            m_UseBtn.interactable = true;
        else
            m_UseBtn.interactable = false;

    }

    public void ClickUse(){

		// When GetNormalAdventureClear(1001, 100108) is false, a notice shows string 6082
		// formatted with 1 and 8, and the food popup is not opened.
		if ( !EpicTales.s_Instance.GetNormalAdventureClear(1001, 100108) ) {
			UIManager.s_Instance.ShowPopup (POPUPNAME_E.NoticePopup);
			UIManager.s_Instance.m_NoticePopup.Setting (string.Format(Translation.GetStr (6082), 1, 8));
			return;
		}

		UIManager.s_Instance.ShowPopup (POPUPNAME_E.UseFoodHeroPopup);
		UIManager.s_Instance.m_UseFoodHeroPopup.SettingPopup();
    }

    public void ClickSell()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ItemSellPopup);
        UIManager.s_Instance.m_ItemSellPopup.SettingPopup(m_ProtoItem);
    }
}
