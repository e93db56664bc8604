/*
 * Lists the stages where a hero, a soul stone slot or an item can be obtained. Each SettingPopup
 * overload stores its source, sets a translated title and calls a fill method. Each fill method
 * clears the scroller and adds one HeroGetStageCellInfo per acquisition entry, numbered by list
 * index. It then shows the empty notice or focuses the first cell. HidePopup undoes the shared
 * saved-menu value that the hero and soul stone overloads set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterGetStagePopup : UIPopup 
{
	public Text mt_Title;
	public ReuseableScroller m_ReuseableScroller;
	public GameObject mg_NotGetStage;

	BaseObj m_BaseObj;
	HeroElement m_HeroElement;
	ItemElement m_ItemElement;
	/// <summary>
	/// Key into the proto data's soul stone stage dictionary, also copied onto every cell built
	/// from it.
	/// </summary>
	int mi_SoulStoneSlot;

	public void HidePopup()
	{
		// Resets the previous-menu marker that the hero and soul stone SettingPopup overloads set
		// to HeroPlaceMenu.
		EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.NONE;

		m_ReuseableScroller.Clear();
		m_ReuseableScroller.ForceUpdate();

		UIManager.s_Instance.HidePopup(POPUPNAME_E.CharacterGetStagePopup);
	}

	public void SettingPopup(BaseObj bo)
	{
		m_BaseObj = bo;

		mt_Title.text = Translation.GetStr(575);

		m_HeroElement = m_BaseObj.heroElement;

		GetHeroStageSetting();

		EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.HeroPlaceMenu;
	}

	public void SettingPopup(int SoulStoneSlot)
	{
		mi_SoulStoneSlot = SoulStoneSlot;

		mt_Title.text = Translation.GetStr(246);

		GetSoulStoneStageSetting();

		EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.HeroPlaceMenu;
	}

	public void SettingPopup(ItemElement ie)
	{
		m_ItemElement = ie;

		// Only BookPiece and LegendEquipMaterial set a title, so any other type keeps the title
		// text from the previous showing; this overload also leaves m_BeforeMenu untouched.
		if (m_ItemElement.ItemType == eItemType.BookPiece)
		{
			mt_Title.text = Translation.GetStr(486);
		}
		else if (m_ItemElement.ItemType == eItemType.LegendEquipMaterial)
		{
			mt_Title.text = Translation.GetStr(487);
		}

		GetItemStageSetting();
	}


	void GetHeroStageSetting()
	{
		m_ReuseableScroller.Clear();

		for(int i = 0; i < m_HeroElement.heroGetInfoList.Count; i++)
		{
			HeroGetStageCellInfo newCellInfo = new HeroGetStageCellInfo();
			newCellInfo.mi_Index = i;
			newCellInfo.m_ItemGetInfo = m_HeroElement.heroGetInfoList[i];
			newCellInfo.mb_isSoulStoneStage = false;
			m_ReuseableScroller.Add(newCellInfo);
		}

		// With zero entries the empty-state object is shown and no focus is attempted; otherwise
		// the list scrolls to index 0.
		if(m_ReuseableScroller.Count == 0)
		{
			mg_NotGetStage.SetActive(true);
		}
		else
		{
			m_ReuseableScroller.FocusIndex(0);
			mg_NotGetStage.SetActive(false);
		}
	}

	void GetItemStageSetting()
	{
		m_ReuseableScroller.Clear();

		for(int i = 0; i < m_ItemElement.itemGetInfoList.Count; i++)
		{
			HeroGetStageCellInfo newCellInfo = new HeroGetStageCellInfo();
			newCellInfo.mi_Index = i;
			newCellInfo.m_ItemGetInfo = m_ItemElement.itemGetInfoList[i];
			newCellInfo.mb_isSoulStoneStage = false;
			m_ReuseableScroller.Add(newCellInfo);
		}

		if(m_ReuseableScroller.Count == 0)
		{
			mg_NotGetStage.SetActive(true);
		}
		else
		{
			m_ReuseableScroller.FocusIndex(0);
			mg_NotGetStage.SetActive(false);
		}
	}

	void GetSoulStoneStageSetting()
	{
		m_ReuseableScroller.Clear();

	
		SoulStoneGetStageElement ssGetStageElement = EpicTales.s_Instance.m_protoDataMgr.soulStoneGetStageElementDic[mi_SoulStoneSlot];
		for(int i = 0; i < ssGetStageElement.ItemGetInfo.Count; i++)
		{
			HeroGetStageCellInfo newCellInfo = new HeroGetStageCellInfo();
			newCellInfo.mi_Index = i;
			newCellInfo.m_ItemGetInfo = ssGetStageElement.ItemGetInfo[i];
			// Only soul stone cells are flagged and carry the slot; hero and item cells leave
			// mi_SoulStoneSlot unset.
			newCellInfo.mb_isSoulStoneStage = true;
			newCellInfo.mi_SoulStoneSlot = mi_SoulStoneSlot;
			m_ReuseableScroller.Add(newCellInfo);
		}
	
		if(m_ReuseableScroller.Count == 0)
		{
			mg_NotGetStage.SetActive(true);
		}
		else
		{
			m_ReuseableScroller.FocusIndex(0);
			mg_NotGetStage.SetActive(false);
		}
	}

	public void ClickClose()
	{
		HidePopup();
	}
}
