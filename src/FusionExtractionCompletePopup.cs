/*
 * Shows the items a fusion extraction returned. SettingPopup plays a sound and creates a single
 * tooltip child under the popup on first use. It then fills the fixed slot array from the reward
 * list and hides any spare slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionExtractionCompletePopup : UIPopup
{	
	public ItemKindSetting[]		m_ItemKindSetting;
	private SubInfoTooltip   		toolTip;

	private List<SvrRewardItem> 	mlst_Item = new List<SvrRewardItem>();

	public FusionExtractionCompletePopup()
	{		
		
	}

	public void HidePopup()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.FusionExtractionCompletePopup);
	}
	
	public void SettingPopup(List<SvrRewardItem> Item)
	{
		EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(35, -1, false);

		mlst_Item = Item;

		// The tooltip is created once per popup instance and reused. Later calls only reinitialize
		// it.
		if(toolTip == null)
		{
			GameObject g = EpicTales.s_Instance.ItemInfo;
			GameObject tooltipObj = Instantiate (g, Vector3.zero, Quaternion.identity) as GameObject;
			toolTip = tooltipObj.GetComponent<SubInfoTooltip>();
			toolTip.transform.SetParent(transform);
			toolTip.transform.localScale = Vector3.one;
		}
		
		toolTip.InitTooltip();

		// Slot i shows reward i. With 3 rewards and 5 slots, slots 3 and 4 are hidden, and rewards
		// beyond the slot count are not shown.
		for(int i = 0; i < m_ItemKindSetting.Length; i++)
		{
			if(i < Item.Count)
			{
				m_ItemKindSetting[i].gameObject.SetActive(true);
				m_ItemKindSetting[i].SetItem(Item[i].Vnum, Item[i].Cnt);
			}
			else
			{
				m_ItemKindSetting[i].gameObject.SetActive(false);
			}
		}
	}

	public void ClickHide()
	{
		HidePopup();
	}
}
