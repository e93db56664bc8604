/*
 * Plain data records for scroller cells: one per hero row and one per food-item row. Each carries
 * the row's list index, a selection flag and the owning popup; the hero record adds pending
 * experience, use count and a level-up flag.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJson;

public class InventoryHeroCellInfo
{
    public int mi_Index;
    public BaseObj m_BaseObj;
    public bool mb_Select;

    public InventoryUseFoodHeroPopup m_InventoryUseFoodHeroPopup;
    public int mi_AddExp;
    public int mi_UseItemCount;
    public bool mb_LevelUp;
}

public class InvenToryFoodItemCellInfo
{
    public int mi_Index;
    public ProtoItem m_ProtoItem;
    public bool mb_Select;

    public InventoryUseFoodHeroPopup m_InventoryUseFoodHeroPopup;
  
}
