/*
 * Inventory screen with one tab per eInvenSlot. Each tab lists owned items of that slot in a
 * reusable scroller, keeps one selected item and shows the left panel that matches the slot. The
 * current tab and each tab's selected Vnum are stored in PlayerPrefs under "SelectInvenSlot" and
 * "SelectVnum" plus the slot name, so reopening restores them. SettingMenu and ClickKindBtn load
 * that state; CreateCell then rebuilds the list and picks the selection, LeftMenuSetting fills the
 * panel, and SetSelectBtn highlights the tab. SelectCell and DeleteNoweSelectItem change the
 * selection or the inventory and redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJson;
using System.Collections.Generic;

public class ItemCellInfo
{
    public ProtoItem m_ProtoItem;
    public bool mb_IsSelect;
    public int mi_Index;
}

public class InventoryMenu : UIMenu
{
	public GameObject mg_BeforeTabBtns;
	public GameObject mg_UpdateTabBtns;
	
    public ReuseableScroller m_ReuseableScroller;

    public MaterialInfo m_MaterialInfo;

    public GameObject mg_NotHaveBG;

    public GameObject[] mg_LeftMenu;
    public Image[] mi_Btns;
    public LocalizedText[] mt_BtnTexts;

    ProtoItem m_SelectProtoItem;

    /// <summary>
    /// The current tab, the selected item's Vnum (0 means none chosen yet) and that item's position
    /// in the scroller.
    /// </summary>
    eInvenSlot m_NowSlot;
    int mi_SelectItemVnum;
    int mi_SelectCellIndex;

    List<ProtoItem> mlst_NowSlotItemList = new List<ProtoItem>();

    void Start()
    {
		// The menu opens with the first tab-button group shown and the second hidden.
		mg_BeforeTabBtns.SetActive (true);
		mg_UpdateTabBtns.SetActive (false);
	}

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.InventoryMenu, false);

    }

    public void SettingMenu(bool bHaveBuyItem = true)
    {
        // A stored slot value of 0 falls back to EquipMaterials.
        m_NowSlot = (eInvenSlot)PlayerPrefsMgr.LoadValueInt("SelectInvenSlot", 0);

        if ((int)m_NowSlot == 0)
            m_NowSlot = eInvenSlot.EquipMaterials;

        mi_SelectItemVnum = PlayerPrefsMgr.LoadValueInt("SelectVnum" + m_NowSlot.ToString(), 0);

        // A stored Vnum that is no longer in the inventory is reset to 0, and the reset is saved
        // at once.
        if (!EpicTales.s_Instance.itemInven.ContainsKey(mi_SelectItemVnum))
        {
            mi_SelectItemVnum = 0;
            PlayerPrefsMgr.SaveValue("SelectVnum"+m_NowSlot.ToString(),mi_SelectItemVnum);
        }

        // A pending bought item forces the FunctionItem tab with no selection, saves both keys and
        // opens the auto-sell popup. Callers pass false to skip this, as SendHeroExpUp does.
        if (bHaveBuyItem && EpicTales.s_Instance.m_InfoNotifyData.getHaveBuyItem())
        {
            m_NowSlot = eInvenSlot.FunctionItem;
            mi_SelectItemVnum = 0;
            PlayerPrefsMgr.SaveValue("SelectVnum" + m_NowSlot.ToString(), mi_SelectItemVnum);
            PlayerPrefsMgr.SaveValue("SelectInvenSlot", (int)m_NowSlot);

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.InventoryAutoSellPopup);
            UIManager.s_Instance.m_InventoryAutoSellPopup.SettingPopup();
        }

        CreateCell();
        LeftMenuSetting();
        SetSelectBtn();


    }

    /// <summary>
    /// Rebuilds the list and the tab highlight but leaves the left panel as it is.
    /// </summary>
    public void ComposeRefreshInven()
    {
        CreateCell();
        SetSelectBtn();
    }
        

    void SetSelectBtn()
    {
        // Button i belongs to slot value i + 1. For example, slot value 3 highlights mi_Btns[2]
        // and dims every other button.
        for(int i = 0; i < mi_Btns.Length; i++)
        {
            if (i == (int)m_NowSlot - 1)
            {
                mi_Btns[i].enabled = true;
				mt_BtnTexts[i].color = new Color(1f, 0.77f, 0f);
            }
            else
            {
                mi_Btns[i].enabled = false;
				mt_BtnTexts[i].color = new Color(0.97f, 0.88f, 0.69f);
            }
        }
    }

    void CreateCell()
    {
        m_ReuseableScroller.Clear();

        mlst_NowSlotItemList.Clear();

        // Only items of the current tab with a positive count are listed.
        foreach(var item in EpicTales.s_Instance.itemInven)
        {
            if (item.Value.itemElement.InvenSlot != m_NowSlot)
                continue;

            if (item.Value.Count <= 0)
                continue;

            mlst_NowSlotItemList.Add(item.Value);
        }

        mlst_NowSlotItemList.Sort(new SortGradeProtoItem());
        int cur = 0;

       

        // A selection whose item is gone or has run out drops back to 0 before the rows are built.
        if (!EpicTales.s_Instance.itemInven.ContainsKey(mi_SelectItemVnum))
            mi_SelectItemVnum = 0;
        else if (EpicTales.s_Instance.itemInven[mi_SelectItemVnum].Count <= 0)
            mi_SelectItemVnum = 0;

		// cur keeps the Vnum that came in, so the closing check can tell whether a fresh selection
		// was made here.
		cur = mi_SelectItemVnum;

		int index = 0;
        bool bSetIndex = false;

        for (int i = 0; i < mlst_NowSlotItemList.Count; i++)
        {
            ItemCellInfo info = new ItemCellInfo();

            info.m_ProtoItem = mlst_NowSlotItemList[i];
            info.mi_Index = index;
            info.mb_IsSelect = false;
            // With Vnum 0 the first row matches and takes over the Vnum, so later rows match only
            // that same Vnum. For example, rows [A, B] with Vnum 0 select A.
            if (mi_SelectItemVnum == 0 || mi_SelectItemVnum == mlst_NowSlotItemList[i].Vnum)
            {
                mi_SelectItemVnum = mlst_NowSlotItemList[i].Vnum;
                bSetIndex = info.mb_IsSelect = true;

                mi_SelectCellIndex = index;
                m_SelectProtoItem = mlst_NowSlotItemList[i];
            }

            m_ReuseableScroller.Add(info);

            index++;
        }
        // When no row matched, for example because the saved Vnum belongs to another tab, the
        // first row becomes the selected item and its Vnum is saved.
        if (m_ReuseableScroller.Count > 0)
        {
            if (bSetIndex)
            {
                m_ReuseableScroller.FocusIndex(mi_SelectCellIndex);
            }
            else
            {
                m_SelectProtoItem = ((ItemCellInfo)m_ReuseableScroller[0]).m_ProtoItem;
                PlayerPrefsMgr.SaveValue("SelectVnum" + m_NowSlot.ToString(), m_SelectProtoItem.Vnum);
                m_ReuseableScroller.FocusIndex(0);

            }
        }

        // When the incoming selection was 0, SelectCell runs so that the row flag, the saved Vnum
        // and the left panel all follow the chosen row.
        if(cur == 0)
			SelectCell(mi_SelectCellIndex);
		
    }

    public void ClickKindBtn(int SlotIndex)
    {
        // Clicking the tab that is already active does nothing, which avoids a rebuild.
        if (m_NowSlot == (eInvenSlot)SlotIndex) return;    
        
        m_NowSlot = (eInvenSlot)SlotIndex;
        PlayerPrefsMgr.SaveValue("SelectInvenSlot", (int)m_NowSlot);

        mi_SelectItemVnum = PlayerPrefsMgr.LoadValueInt("SelectVnum" + m_NowSlot.ToString(), 0);

        if (!EpicTales.s_Instance.itemInven.ContainsKey(mi_SelectItemVnum))
            mi_SelectItemVnum = 0;

        CreateCell();
        LeftMenuSetting();
        SetSelectBtn();
    }

    /// <summary>
    /// Hides every panel and shows the empty background when the list is empty. Otherwise it opens
    /// panel 0 for both material slots, panel 1 for function items and panel 2 for equipment, each
    /// filled with m_SelectProtoItem.
    /// </summary>
    public void LeftMenuSetting()
    {
        for(int i = 0; i < mg_LeftMenu.Length; i++)
        {
            mg_LeftMenu[i].SetActive(false);
        }

        if(m_ReuseableScroller.Count <= 0)
        {
            mg_NotHaveBG.SetActive(true);
            return;
        }
        mg_NotHaveBG.SetActive(false);

        switch (m_NowSlot)
        {
            case eInvenSlot.None:
                break;
            case eInvenSlot.EquipMaterials:
            case eInvenSlot.SpellMaterials:
                mg_LeftMenu[0].SetActive(true);
                mg_LeftMenu[0].GetComponent<InventoryMaterialItem>().Setting(m_SelectProtoItem);
                break;
            case eInvenSlot.FunctionItem:
                mg_LeftMenu[1].SetActive(true);
                mg_LeftMenu[1].GetComponent<InventorySubMenuUseItem>().Setting(m_SelectProtoItem);
                break;
            case eInvenSlot.EquipItem:
                mg_LeftMenu[2].SetActive(true);
                mg_LeftMenu[2].GetComponent<InventoryEquipItem>().Setting(m_SelectProtoItem);
                break;
        }
    }

    /// <summary>
    /// Replays the saved material indices into the material panel, which is always panel 0.
    /// </summary>
    public void SaveMaterialSet()
    {
        if(EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Count > 0)
        {
            InventoryMaterialItem mi_temp = mg_LeftMenu[0].GetComponent<InventoryMaterialItem>();
            mi_temp.SaveMaterialInfo(EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex);
        }
    }

    /// <summary>
    /// Unmarks the old row and marks the new one, refreshing each so both redraw. It also saves the
    /// new Vnum for this tab and rebuilds the left panel. Index must be a valid scroller position.
    /// </summary>
    public void SelectCell(int Index)
    {
        if (m_ReuseableScroller.Count <= 0) return;

        ((ItemCellInfo)m_ReuseableScroller[mi_SelectCellIndex]).mb_IsSelect = false;
        m_ReuseableScroller.RefreshIndex(mi_SelectCellIndex);

        mi_SelectCellIndex = Index;
        ItemCellInfo info = ((ItemCellInfo)m_ReuseableScroller[Index]);

        m_SelectProtoItem = info.m_ProtoItem;

        mi_SelectItemVnum = m_SelectProtoItem.Vnum;
        PlayerPrefsMgr.SaveValue("SelectVnum" + m_NowSlot.ToString(), mi_SelectItemVnum);

        info.mb_IsSelect = true;

        m_ReuseableScroller.RefreshIndex(mi_SelectCellIndex);

        LeftMenuSetting();
    }
    /// <summary>
    /// Items still in the inventory lose Count through DelInvenItem; otherwise the cell index
    /// restarts at 0. The material panel then gets only MaterialInfoRefresh, which skips the
    /// saved-selection clearing that its Setting does.
    /// </summary>
    public void DeleteNoweSelectItem(int TargetVnum, int Count)
    {
        if (EpicTales.s_Instance.itemInven.ContainsKey(TargetVnum))
            EpicTales.s_Instance.DelInvenItem(TargetVnum, Count);
        else ///선택한 아이템이 0개가 될경우
            mi_SelectCellIndex = 0;


        ComposeRefreshInven();

        for (int i = 0; i < mg_LeftMenu.Length; i++)
        {
            mg_LeftMenu[i].SetActive(false);
        }

        if (m_ReuseableScroller.Count <= 0)
        {
            mg_NotHaveBG.SetActive(true);
            return;
        }
        mg_NotHaveBG.SetActive(false);

        switch (m_NowSlot)
        {
            case eInvenSlot.None:
                break;
            case eInvenSlot.EquipMaterials:
            case eInvenSlot.SpellMaterials:
                mg_LeftMenu[0].SetActive(true);
                mg_LeftMenu[0].GetComponent<InventoryMaterialItem>().MaterialInfoRefresh();
                break;
            case eInvenSlot.FunctionItem:
                mg_LeftMenu[1].SetActive(true);
                mg_LeftMenu[1].GetComponent<InventorySubMenuUseItem>().Setting(m_SelectProtoItem);
                break;
            case eInvenSlot.EquipItem:
                mg_LeftMenu[2].SetActive(true);
                mg_LeftMenu[2].GetComponent<InventoryEquipItem>().Setting(m_SelectProtoItem);
                break;
        }
    }

   

}
