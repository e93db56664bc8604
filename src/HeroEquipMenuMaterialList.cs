/*
 * Shows a horizontal chain of crafting material slots, where slot 0 holds the root equip or item
 * and ClickMaterial treats each later slot as a material of the slot before it. EquipSetting or
 * ItemSetting must run first: they reset the chain and leave mi_SelectMaterialIndex at 1. Each
 * Setting call then fills the slot at that index and moves the index on. SelectCheck redraws which
 * slots are visible and marked, and ClickMaterial shows a slot's details with the quantity needed
 * per root.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroEquipMenuMaterialList : MonoBehaviour {
    
    public ScrollRect m_ScrollRect;
    public MaterialInfo m_MaterialInfo;
    /// <summary>
    /// Slot objects, icons and selection markers are parallel arrays indexed by the same slot
    /// number.
    /// </summary>
    public GameObject[] mg_MaterialObj;
    public Image[] mi_MaterialIcon;
    public GameObject[] mg_MaterialSelect;

    BaseObj m_BaseObj;
    HeroElement m_HeroElement;

    [HideInInspector]
    public int mi_SelectMaterialIndex;

    ProtoEquip m_ProtoEquip;
    EquipElement m_EquipElement;

    ProtoItem m_ProtoItem;
    ItemElement m_NowItemElement;
    /// <summary>
    /// Item elements of the chain by slot. EquipSetting writes no entry for slot 0, so in equip
    /// mode slot 0 is handled only through the equip menu.
    /// </summary>
    ItemElement[] m_ItemElement = new ItemElement[5];

    public void EquipSetting(ProtoEquip pe)
    {
        mi_SelectMaterialIndex = 0;

        m_ProtoEquip = pe;
        m_EquipElement = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[m_ProtoEquip.Vnum];

        for (int i = 0; i < mg_MaterialObj.Length; i++)
        {
            mg_MaterialObj[i].SetActive(false);
        }

        // Slot 0 shows the equip icon and its marker, and the index is then left at 1 so the first
        // Setting call fills slot 1.
        mg_MaterialObj[mi_SelectMaterialIndex].SetActive(true);
        mg_MaterialSelect[mi_SelectMaterialIndex].SetActive(true);
        mi_MaterialIcon[mi_SelectMaterialIndex].sprite = EpicTales.s_Instance.getEquipIcon(m_EquipElement.EquipIcon);
        mi_SelectMaterialIndex = 1;

        if (m_ScrollRect != null)
        {
            m_ScrollRect.horizontal = false;
        }
        // Scrolling is turned off and the list goes back to its fixed start position, the same
        // state SelectCheck sets for four or fewer slots.
        transform.localPosition = new Vector3(79.3f, 0, 0);
    }

    public void ItemSetting(ProtoItem pe)
    {
        mi_SelectMaterialIndex = 0;

        m_ProtoItem = pe;
        // Unlike EquipSetting, this stores the root item in slot 0 so ClickMaterial can multiply
        // from it when the equip menu is not active. The scroll state is left as it was.
        m_NowItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[m_ProtoItem.Vnum];
        m_ItemElement[mi_SelectMaterialIndex] = m_NowItemElement;

        for (int i = 0; i < mg_MaterialObj.Length; i++)
        {
            mg_MaterialObj[i].SetActive(false);
        }

        mg_MaterialObj[mi_SelectMaterialIndex].SetActive(true);
        mg_MaterialSelect[mi_SelectMaterialIndex].SetActive(true);
        mi_MaterialIcon[mi_SelectMaterialIndex].sprite = EpicTales.s_Instance.getItemIcon(m_NowItemElement.ItemIcon);
        mi_SelectMaterialIndex = 1;
    }

    public void Setting(ItemElement ie)
    {
        // The first SelectCheck shows slots up to the current index, then ListSetting sets the
        // icon and advances.
        m_ItemElement[mi_SelectMaterialIndex] = ie;
        SelectCheck();
        ListSetting();
    }

    void ListSetting()
    {
        mi_MaterialIcon[mi_SelectMaterialIndex].sprite = EpicTales.s_Instance.getItemIcon(m_ItemElement[mi_SelectMaterialIndex].ItemIcon);
        SelectCheck();
        mi_SelectMaterialIndex++;
        // With five slots, filling slot 4 leaves the index at 4, so a further Setting overwrites
        // slot 4.
        if (mi_SelectMaterialIndex >= mg_MaterialSelect.Length) mi_SelectMaterialIndex = mg_MaterialSelect.Length - 1;
    }

    /// <summary>
    /// Shows slots 0 through mi_SelectMaterialIndex, hides the rest, and puts the marker on that
    /// index alone.
    /// </summary>
    void SelectCheck()
    {
        int iActiveCount = 0;
        for (int i = 0; i < mg_MaterialSelect.Length; i++)
        {
            if (i <= mi_SelectMaterialIndex)
            {
                mg_MaterialObj[i].SetActive(true);
                iActiveCount++;
                if (i == mi_SelectMaterialIndex)
                {
                    mg_MaterialSelect[i].SetActive(true);
                }else{
                    mg_MaterialSelect[i].SetActive(false);
                }
            }else{
                mg_MaterialObj[i].SetActive(false);
            }
        }

        // More than four visible slots turn horizontal scrolling on. Four or fewer turn it off and
        // move the list back to its start. Both changes are skipped without a ScrollRect.
        if (iActiveCount > 4)
        {
            if (m_ScrollRect != null)
            {
                m_ScrollRect.horizontal = true;   
            }
        }else{
            if (m_ScrollRect != null)
            {
                m_ScrollRect.horizontal = false;
                transform.localPosition = new Vector3(79.3f, 0, 0);
            }
        }
    }

    /// <summary>
    /// Works out how many of the clicked material are needed for one root by multiplying quantities
    /// down the chain. Example without the equip menu: root needs 3 of slot 1, which needs 4 of
    /// slot 2, so clicking slot 2 gives 3 * 4 = 12.
    /// </summary>
    public void ClickMaterial(int Index)
    {
        // SelectCheck runs with the clicked index, so deeper slots are hidden, though their
        // elements stay in m_ItemElement.
        mi_SelectMaterialIndex = Index;
        int MaterialNum = 0;

        SelectCheck();
        
        // For the root slot there are three cases. With the equip menu open, the equip info is
        // shown and the index stays 0. With the menu present but closed, the item info gets -1 as
        // its count. With no menu, the count is 1 and the saved selection list is cleared.
        if (mi_SelectMaterialIndex == 0)
        {
            if (UIManager.s_Instance.m_HeroEquipMenu != null)
            {
                if (UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf)
                {
                    UIManager.s_Instance.m_HeroEquipMenu.EquipInfoSetting();
                }else{
                    m_MaterialInfo.Setting(m_ItemElement[mi_SelectMaterialIndex], -1);
                    mi_SelectMaterialIndex++;
                }
            }else{
                MaterialNum = 1;                
                EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex.Clear();
                m_MaterialInfo.Setting(m_ItemElement[mi_SelectMaterialIndex], MaterialNum);
                mi_SelectMaterialIndex++;
            }
        }
        else
        {
            if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf)
            {
                // Starts from the menu's quantity for slot 1, then multiplies for each deeper
                // slot. Example: if the menu gives 2 and slot 1 needs 5 of slot 2, clicking slot 2
                // gives 2 * 5 = 10.
                MaterialNum = UIManager.s_Instance.m_HeroEquipMenu.GetMaterialNumIdx(m_ItemElement[1].ItemId);

                if (mi_SelectMaterialIndex > 1)
                {
                    for (int i = 2; i <= mi_SelectMaterialIndex; i++)
                    {
                        // A parent entry whose materialID does not match leaves the product
                        // unchanged, and each matching entry multiplies it. The quantity is cast
                        // to int, which drops any fraction.
                        for (int j = 0; j < m_ItemElement[i - 1].itemMakeInfoList.Count; j++)
                        {
                            if (m_ItemElement[i - 1].itemMakeInfoList[j].materialID == m_ItemElement[i].ItemId)
                            {
                                MaterialNum *= (int)m_ItemElement[i - 1].itemMakeInfoList[j].quantity;
                            }
                        }

                    }
                }
            }else{
                MaterialNum = 1;
                if (mi_SelectMaterialIndex > 0)
                {
                    for (int i = 1; i <= mi_SelectMaterialIndex; i++)
                    {
                        for (int j = 0; j < m_ItemElement[i - 1].itemMakeInfoList.Count; j++)
                        {
                            if (m_ItemElement[i - 1].itemMakeInfoList[j].materialID == m_ItemElement[i].ItemId)
                            {
                                MaterialNum *= (int)m_ItemElement[i - 1].itemMakeInfoList[j].quantity;
                            }
                        }

                    }
                }
            }

            m_MaterialInfo.Setting(m_ItemElement[mi_SelectMaterialIndex], MaterialNum);
            // Leaves the index one past the clicked slot, so the next Setting fills the slot after
            // it.
            mi_SelectMaterialIndex++;
        }
    }

    /// <summary>
    /// Clicks the slot one below the current index. Example: index 3 clicks slot 2 and returns
    /// true, while index 1 or 0 clicks slot 0 and returns false.
    /// </summary>
    public bool MoveUpList()
    {
        if (mi_SelectMaterialIndex - 1 <= 0)
        {
            ClickMaterial(0);
        }else{
            ClickMaterial(mi_SelectMaterialIndex - 1);
            return true;
        }

        return false;
    }
}
