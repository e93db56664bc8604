/*
 * A list cell that shows one exchangeable item and how many of it are selected, filled from
 * PortExchangeItemCellInfo. Clicking it opens the owning PortExchangePopup's count popup with the
 * item, the cell index and the current selection count, and the choice is made there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortExchangeItemCellInfo
{
    public int mi_Index;
    public ProtoItem m_ProtoItem;
    public bool mb_Select;
    public int mi_SelectCount;
    public PortExchangePopup m_PortExchangePopup;
}

public class PortExchangeItemCell : MonoBehaviour
{
    public Image mi_ItemIcon;
    public Text mt_ItemCount;
    public GameObject mg_SelectItem;
    public Text mt_SelectCount;

    int mi_SelectCount;
    private ProtoItem m_ProtoItem;
    private int mi_Index;
    private PortExchangePopup m_PortExchangePopup;

    public void OnVisible(PortExchangeItemCellInfo info)
    {
        SettingCell(info);
    }

    public void SettingCell(PortExchangeItemCellInfo info)
    {
        m_ProtoItem = info.m_ProtoItem;
        mi_Index = info.mi_Index;
        m_PortExchangePopup = info.m_PortExchangePopup;

        // The count text shows the item's own Count, not the selection.
        mt_ItemCount.text = string.Format("x{0}", m_ProtoItem.Count);

        mi_ItemIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ProtoItem.itemElement.ItemIcon);

        mg_SelectItem.SetActive(false);
        mi_SelectCount = info.mi_SelectCount;
        // The badge is hidden first, so a cell redrawn with a count of 0 loses any earlier badge.
        if (mi_SelectCount > 0)
        {
            mg_SelectItem.SetActive(true);
            mt_SelectCount.text = mi_SelectCount.ToString();
        }
    }

    public void Click()
    {
        m_PortExchangePopup.m_ItemCountPopup.gameObject.SetActive(true);
        m_PortExchangePopup.m_ItemCountPopup.SettingPopup(m_ProtoItem, mi_Index, mi_SelectCount);
    }

    public ProtoItem GetProtoItem()
    {
        return m_ProtoItem;
    }
}
