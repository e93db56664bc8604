/*
 * On click, switches the wizard tower menu to this button's set sub-menu kind.
 */
using UnityEngine;

public class WizardtowerSubMenuBtn : MonoBehaviour
{
    public WizardTowerSubMenu_E m_Kind;

    public void Click()
    {
        UIManager.s_Instance.m_WizardTowerMenu.ChangeSubMenu(m_Kind);
    }
}
