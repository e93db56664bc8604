/*
 * Per-row data held by the scroller: list position, item, and whether the row is selected.
 */
using UnityEngine;

public class LegendEquipInvenCellInfo
{
    public int              mi_Index;
    public ItemElement      m_ItemElement;
    public bool             mb_Select;
}
