/*
 * Draws one row of a production list: a level badge, a locked or open state, and one item slot per
 * entry of a ProductionSpellElement. SettingCell copies the row data from MakeItemCellInfo and
 * locks the row when its alpha is below 1. It then calls ItemSetting, which fills each slot's
 * icon, dim level, lamp and click trigger. Each slot also has a global number, row index times 6
 * plus slot index, which is passed to the magic-society popup and to IsUseMakeItem. ClickItem
 * sends a chosen slot to that popup and redraws the selection markers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MakeItemCell : MonoBehaviour
{
	public int mi_CellIndex;
	public UnityEngine.UI.Image mi_LvBg;
	public UnityEngine.UI.Text mt_Level;
	public ItemKindSetting[] m_Items;
	public GameObject[] mg_Select;
	public GameObject[] mg_Lamp;
	/// <summary>
	/// Filled lazily by ItemSetting from each slot's own EventTrigger and reused on later redraws;
	/// its size of 6 matches the six slots per row in the global numbering.
	/// </summary>
	private EventTrigger[] m_EventTrigger = new EventTrigger[6];
	public CanvasGroup[] m_ItemCanvasGroup;
	public CanvasGroup m_CanvasGroup;
	public GameObject mg_Lock;
	public UnityEngine.UI.Text mt_NeedLevel;

	private int mi_SelectItemIndex;
	private int mi_Index;
	private int mi_Level;
	private float mf_Alpha;
	private ProductionSpellElement m_ProductionSpellElement;
	private int mi_MakeVnum;
	private bool mb_EventTriggerState;

	public void OnVisible(MakeItemCellInfo info)
	{
		SettingCell(info);
	}

	public void SettingCell(MakeItemCellInfo Info)
	{
		m_ProductionSpellElement = Info.m_ProductionSpellElement;
		mi_CellIndex = Info.mi_Index;
		mi_Index = Info.mi_Index;
		mi_Level = Info.mi_Level;
		mf_Alpha = Info.mf_Alpha;
		mi_MakeVnum = Info.mi_MakeVnum;

		mi_LvBg.sprite = EpicTales.s_Instance.getProductionSpellLvBG(mi_Index);

		mt_Level.gameObject.SetActive(true);
		mt_Level.text = string.Format("Lv.{0}", mi_Level);
		mi_SelectItemIndex = Info.mi_ItemSelectIndex;
		mb_EventTriggerState = Info.mb_EventTrigger;

        m_CanvasGroup.alpha = mf_Alpha;
        // Below full opacity the row shows as locked: it takes no taps, the level text hides, and
        // the lock shows the needed level. For example, alpha 0.5 tints mt_NeedLevel with (255,
        // 127.5, 127.5), so a lower alpha gives a redder label.
        if (mf_Alpha < 1)
        {
            m_CanvasGroup.blocksRaycasts = false;
            mt_Level.gameObject.SetActive(false);
            mg_Lock.SetActive(true);
            mt_NeedLevel.text = string.Format("Lv.{0}", mi_Level);
			mt_NeedLevel.color = UIManager.s_Instance.getRGB255ValueChange(new Vector3(255, 255 * mf_Alpha, 255 * mf_Alpha));
        }
        else
        {
            m_CanvasGroup.blocksRaycasts = true;
            mg_Lock.SetActive(false);
        }

		// ItemSetting sets the selection markers from mi_MakeVnum, but the loop below then
		// overwrites every marker, so the final marker follows the info's select index.
		ItemSetting();

		for (int i = 0; i < m_Items.Length; ++i)
		{
			if (mi_SelectItemIndex == i)
			{
				mg_Select[i].SetActive(true);
			}
			else
			{
				mg_Select[i].SetActive(false);
			}
		}
	}

	private void ItemSetting()
	{
		// The loop runs over the data list, so the list must have no more entries than m_Items,
		// mg_Lamp, m_ItemCanvasGroup and the six trigger slots.
		for (int i = 0; i < m_ProductionSpellElement.productionSpellDataList.Count; ++i)
		{
			// When this slot holds the item now being made, the popup gets its global slot number;
			// for example, row 2, slot 3 gives 15.
			if (m_ProductionSpellElement.productionSpellDataList[i] == EpicTales.s_Instance.m_ProductionMagicSociety.mi_Vnum)
			{
				UIManager.s_Instance.m_MagicsocietyPopup.SetNowMakeSlot(mi_Index * 6 + i);
			}

			m_Items[i].SetItem(m_ProductionSpellElement.productionSpellDataList[i], 1);

			if (null == m_EventTrigger[i])
			{
				m_EventTrigger[i] = m_Items[i].GetComponent<EventTrigger>();
			}

			m_EventTrigger[i].enabled = mb_EventTriggerState;
			// Slots that cannot be used are drawn at half alpha, and ClickItem reads this alpha
			// back to reject taps on them.
			if (EpicTales.s_Instance.m_ProductionMagicSociety.IsUseMakeItem(mi_Index * 6 + i))
			{
				m_ItemCanvasGroup[i].alpha = 1.0f;
			}
			else
			{
				m_ItemCanvasGroup[i].alpha = 0.5f;
			}

			// Only positive item ids are checked for a needed hero; a zero or negative id keeps
			// the lamp off.
			if ( m_ProductionSpellElement.productionSpellDataList[i] > 0)
			{
				mg_Lamp[i].SetActive(EpicTales.s_Instance.CheckItemNeedHero(m_ProductionSpellElement.productionSpellDataList[i]));
			}
			else
			{
				mg_Lamp[i].SetActive(false);
			}

			if (m_ProductionSpellElement.productionSpellDataList[i] == mi_MakeVnum)
			{
				mg_Select[i].SetActive(true);
			}
			else
			{
				mg_Select[i].SetActive(false);
			}
		}
	}


	public void PressInfo(int Index)
	{
		if ( UIManager.s_Instance.m_MagicsocietyPopup.mb_isMaking)
		{
			UIManager.s_Instance.m_MagicsocietyPopup.ShowItemInfo(m_ProductionSpellElement.productionSpellDataList[Index], m_Items[Index].transform.position);
		}
	}

	public void ClickItem(int Index)
	{
		// An alpha of 0.5 or less marks a slot dimmed by ItemSetting, so a tap on it does nothing.
		if ( m_ItemCanvasGroup[Index].alpha <= 0.5f)
		{
			return;
		}

		if ( UIManager.s_Instance.m_MagicsocietyPopup.mb_isMaking)
		{
			return;
		}

		mi_SelectItemIndex = Index;
		// The last argument is the global slot number; for example, row 1, slot 4 gives 10.
		UIManager.s_Instance.m_MagicsocietyPopup.SelectItem(mi_Index, mi_SelectItemIndex, m_ProductionSpellElement.productionSpellDataList[mi_SelectItemIndex], mi_Index * 6 + Index);
		for (int i = 0; i < m_Items.Length; ++i)
		{
			if (mi_SelectItemIndex == i)
			{
				mg_Select[i].SetActive(true);
			}
			else
			{
				mg_Select[i].SetActive(false);
			}
		}
	}
}
