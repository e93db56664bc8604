using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sells a chosen number of one stacked inventory item for gold. The count starts at one and
/// runs up to what the player holds.
/// </summary>
public class ItemSellPopup : UIPopup
{
    public ItemKindSetting m_ItemKindSetting;
    public Text mt_ItemName;
    public Text mt_HaveCount;
    public Text mt_SellCount;
    public Text mt_SellGold;

    ProtoItem m_ProtoItem;
    int mi_SellCount;

    public void SettingPopup(ProtoItem item)
    {
        m_ProtoItem = item;
        mi_SellCount = 1;

        m_ItemKindSetting.SetItem(item.Vnum, 1);
        mt_ItemName.text = Translation.GetStr(item.itemElement.ItemNameID);
        mt_HaveCount.text = item.Count.ToString();

        RefreshCount();
    }

    void RefreshCount()
    {
        mt_SellCount.text = mi_SellCount.ToString();
        mt_SellGold.text = (m_ProtoItem.itemElement.Sell * mi_SellCount).ToString("n0");
    }

    public void ClickPlus()
    {
        if (mi_SellCount < m_ProtoItem.Count)
        {
            mi_SellCount++;
            RefreshCount();
        }
    }

    public void ClickMinus()
    {
        if (mi_SellCount > 1)
        {
            mi_SellCount--;
            RefreshCount();
        }
    }

    public void ClickMax()
    {
        mi_SellCount = Mathf.Max(1, m_ProtoItem.Count);
        RefreshCount();
    }

    /// <summary>
    /// Stacked items are kept in the inventory by item number, which is also their slot key.
    /// OnSold runs when the server accepted the sale.
    /// </summary>
    public void ClickSell()
    {
        if (m_ProtoItem == null)
            return;

        UIManager.s_Instance.SellItem(m_ProtoItem.Vnum, mi_SellCount, m_ProtoItem.Vnum, gameObject, "OnSold");
    }

    void OnSold()
    {
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11, -1, false);

        if (UIManager.s_Instance.m_InventoryMenu != null && UIManager.s_Instance.m_InventoryMenu.gameObject.activeSelf)
            UIManager.s_Instance.m_InventoryMenu.DeleteNoweSelectItem(m_ProtoItem.Vnum, mi_SellCount);
        else
            EpicTales.s_Instance.DelInvenItem(m_ProtoItem.Vnum, mi_SellCount);

        HidePopup();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ItemSellPopup);
    }
}
