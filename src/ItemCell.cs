/*
 * Shows one inventory item. OnVisible passes the info to SettingCell, which stores the item and
 * its index, shows the count, chooses an icon and sets the selection highlight. Click reports the
 * stored index to the inventory menu.
 */
using UnityEngine;
using UnityEngine.UI;


using Locus.NetMessage;

public class ItemCell : MonoBehaviour {
	public Image	mi_ItemIcon;
	public Image	mi_ItemSelectBG;
	public Image	mi_ItemFrame;

	public Text	mt_ItemCount;
	
	public GameObject mg_EquipGrade;
	public Text mt_EquipGrade;

	ProtoItem 	m_ProtoItem;
	int 		mi_Index;
	
	public void OnVisible ( ItemCellInfo info)
	{
		SettingCell(info);
	}
	
	
	public void SettingCell (ItemCellInfo ici) {
		m_ProtoItem = ici.m_ProtoItem;
		mi_Index = ici.mi_Index;
		
		// A count of 5 shows as "x5".
		mt_ItemCount.text = string.Format("x{0}", m_ProtoItem.Count);
		
		// The grade badge is hidden first, so a cell set up again for another item keeps no
		// earlier badge. Only equipment whose EquipId has an equip entry gets the equip icon and
		// the badge; every other item uses the item icon.
		mg_EquipGrade.SetActive(false);
		if(m_ProtoItem.itemElement.InvenSlot == eInvenSlot.EquipItem)
		{
			if(EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey(m_ProtoItem.itemElement.EquipId))
			{
				EquipElement	equipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[m_ProtoItem.itemElement.EquipId];
				mi_ItemIcon.sprite = EpicTales.s_Instance.getEquipIcon( equipElement.EquipIcon);
				mg_EquipGrade.SetActive(true);
				mt_EquipGrade.text = equipElement.EquipGrade.ToString();
			}
			else
			{
				mi_ItemIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ProtoItem.itemElement.ItemIcon);
			}
		}
		else
		{
			mi_ItemIcon.sprite = EpicTales.s_Instance.getItemIcon(m_ProtoItem.itemElement.ItemIcon);
		}
			
		mi_ItemSelectBG.gameObject.SetActive(ici.mb_IsSelect );
	}

	public void Click ()
	{
		UIManager.s_Instance.m_InventoryMenu.SelectCell(mi_Index);
	}
}
