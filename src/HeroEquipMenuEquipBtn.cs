/*
 * On Click, passes this button's mi_SlotNum to the hero equip menu's SelectEquip.
 */
using UnityEngine;

public class HeroEquipMenuEquipBtn : MonoBehaviour
{
    public int mi_SlotNum;

    public void Click()
    {
        UIManager.s_Instance.m_HeroEquipMenu.SelectEquip(mi_SlotNum);
    }
}
