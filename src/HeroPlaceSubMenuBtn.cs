/*
 * Opens the hero place right sub menu named by m_SubMenuKind when clicked.
 */
using UnityEngine;

public class HeroPlaceSubMenuBtn : MonoBehaviour 
{ 
    public HeroPlaceRightMenu_E m_SubMenuKind;

    public void Click()
    {
        UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(m_SubMenuKind);
    }
}
