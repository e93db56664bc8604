/*
 * One row of the legend equipment inventory list. It is drawn from a LegendEquipInvenCellInfo and
 * reports clicks to the inventory popup by row index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegendEquipInvenCell : MonoBehaviour
{
    public Image            mi_EquipIcon;
    public Image            mi_Grade;
    public GameObject       mg_Select;

    int                     mi_Index;
    
    ItemElement             m_ItemElement;
    EquipElement            m_EquipElement;

    /// <summary>
    /// Copies the index and item from the row data, looks up the equip for its icons, and shows the
    /// selection marker from mb_Select.
    /// </summary>
    void OnVisible(LegendEquipInvenCellInfo Info)
    {
        mi_Index                        = Info.mi_Index;
        m_ItemElement                   = Info.m_ItemElement;
        m_EquipElement                  = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[m_ItemElement.EquipId];

        mi_EquipIcon.sprite             = EpicTales.s_Instance.getEquipIcon( m_EquipElement.EquipIcon );
        mi_Grade.sprite                 = EpicTales.s_Instance.getHeroGradeIcon( m_EquipElement.EquipGrade );

        mg_Select.SetActive( Info.mb_Select );
    }

    public void Click()
    {
        // Only the row index is passed; the popup resolves the item from its own scroller rows.
        UIManager.s_Instance.m_LegendEquipInvenPopup.SelectLegendEquip( mi_Index );
    }
}
