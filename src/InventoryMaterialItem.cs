/*
 * Fills the material detail panel for a chosen ProtoItem: icon, localized name, owned count and
 * sell price. It then passes the item to the material list and to MaterialInfo. Setting is the
 * full path and also clears the saved material selections unless saved data is flagged.
 * InfoSetting refreshes only the panel fields, and MaterialInfoRefresh re-runs only MaterialInfo.
 * SaveMaterialInfo replays saved indices into MaterialInfo, and both sell handlers open the sell
 * popup for the current item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SimpleJson;

public class InventoryMaterialItem : MonoBehaviour {

    public HeroEquipMenuMaterialList m_HeroEquipMenuMaterialList;
	ProtoItem m_ProtoItem;

    public MaterialInfo m_MaterialInfo;

    public ButtonSound m_SellBtn;
    public Image mi_ItemIcon;
    public Text mt_ItemName;
    public Text mt_ItemCount;
    public Text mt_ItemSellCount;

    ItemElement m_ItemElement;

    public void Setting(ProtoItem pi)
    {
        m_ProtoItem = pi;
        m_ItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[m_ProtoItem.Vnum];

        // Saved material selections are wiped unless mb_setSaveData is set, so a restored
        // selection survives only while that flag is on.
        if (!EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData)
            EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Clear();

        mi_ItemIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ItemElement.ItemIcon);
		mt_ItemName.text = Translation.GetStr(m_ItemElement.ItemNameID);
        mt_ItemCount.text = string.Format("x{0}", m_ProtoItem.Count);
        // A count of zero or less disables selling and turns the count red; otherwise the count
        // uses the 0/255/255 color converted by UIManager.
        if (m_ProtoItem.Count <= 0)
        {
            m_SellBtn.interactable = false;
			mt_ItemCount.color = global::UnityEngine.Color.red;
        }
        else
        {
            m_SellBtn.interactable = true;
			mt_ItemCount.color = UIManager.s_Instance.getRGB255ValueChange(new Vector3(0,255,255));
		}
        // The "n0" format adds group separators and drops decimals. For example, 12345 becomes
        // "12,345" under an English culture.
        mt_ItemSellCount.text = m_ItemElement.Sell.ToString("n0");      
      
        m_HeroEquipMenuMaterialList.ItemSetting(m_ProtoItem);
        m_MaterialInfo.Setting(m_ItemElement, -1);
    }

    /// <summary>
    /// Indices are replayed in list order, with one ClickMaterial call each.
    /// </summary>
    public void SaveMaterialInfo(List<int> SaveList)
    {
        for(int i = 0; i < SaveList.Count; i++)
            m_MaterialInfo.ClickMaterial(SaveList[i]);
    }

    public void InfoSetting(ProtoItem pi)
    {
        m_ProtoItem = pi;
        m_ItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[m_ProtoItem.Vnum];

        mi_ItemIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ItemElement.ItemIcon);
        mt_ItemName.text = Translation.GetStr(m_ItemElement.ItemNameID);
        mt_ItemCount.text = string.Format("x{0}", m_ProtoItem.Count);
        if (m_ProtoItem.Count <= 0)
        {
            m_SellBtn.interactable = false;
			mt_ItemCount.color = Color.red;
        }
        else
        {
            m_SellBtn.interactable = true;
			mt_ItemCount.color = new Color(0,255,252);
        }
        mt_ItemSellCount.text = m_ItemElement.Sell.ToString("n0");
    }

    public void MaterialInfoRefresh()
    {
        m_MaterialInfo.Setting(m_ItemElement, -1);
    }

    public void ClickSell()
    {
        OkSell();
    }

    /// <summary>
    /// Opens the sell popup first, then fills it with the item shown in this panel.
    /// </summary>
    public void OkSell()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ItemSellPopup);
        UIManager.s_Instance.m_ItemSellPopup.SettingPopup(m_ProtoItem);
    }

}
