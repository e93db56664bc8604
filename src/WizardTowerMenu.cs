using UnityEngine;
using UnityEngine.UI;

public class WizardTowerMenu : UIMenu
{
    //메뉴 리스트
    public GameObject[] mg_SubMenus;

    //메뉴 선택 버튼 리스트
    public Image[] mi_SubMenuBtns;

    //현재 선택된 메뉴 종류
    public WizardTowerSubMenu_E m_NowSubMenu;

    //팝업 숨기기
    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.WizardTowerMenu);
    }


    /// <summary>
    /// Opening the tower always resets to the Absorption tab, whatever tab was shown last.
    /// </summary>
    public void SettingMenu()
    {
        ChangeSubMenu(WizardTowerSubMenu_E.Absorption);
    }


    //들어온 메뉴에 해당하는 창 활성화 및 관련 정보 갱신
    public void ChangeSubMenu(WizardTowerSubMenu_E kind)
    {
        m_NowSubMenu = kind;

        // Index i doubles as the enum value, so mg_SubMenus and mi_SubMenuBtns must be ordered
        // like WizardTowerSubMenu_E and be at least as long as each other.
        for(int i = 0; i < mg_SubMenus.Length; i++)
        {
            if (i == (int)m_NowSubMenu)
            {
                mg_SubMenus[i].SetActive(true);
                mi_SubMenuBtns[i].color = Color.red;
            }
            else
            {
                mg_SubMenus[i].SetActive(false);
                mi_SubMenuBtns[i].color = Color.white;
            }
        }
    }
}
