/*
 * Runs the production screen. Start hides the fusion sub-menu while bead fusion is locked.
 * SettingMenu refreshes every sub-menu and can call ContentOpenPlay on one of them. Each building
 * handler opens its popup only after a given adventure stage is cleared and shows a notice
 * otherwise; these handlers do nothing while EpicTales.m_contentOpen is set.
 */
using UnityEngine;

public class ProductionMenuManager : UIMenu {

    public ProductionSubMenu[] m_SubMenus;

	// Use this for initialization
	void Start () {
        // m_SubMenus is indexed by ProductionSubMenuKind_E, so the array order must match the
        // enum.
        if (!EpicTales.s_Instance.m_contentOpenMgr.isBeadFusion)
        {
            m_SubMenus[(int)ProductionSubMenuKind_E.Fusion].gameObject.SetActive(false);
        }
    }
	
	

	/// <summary>
	/// The default of Max means that no sub-menu gets ContentOpenPlay; any smaller kind gets
	/// ContentOpenPlay(false) after every sub-menu has been refreshed. If the facility tutorial is
	/// active, it is ended here.
	/// </summary>
	public void SettingMenu(ProductionSubMenuKind_E productionKind = ProductionSubMenuKind_E.Max)
    {
        for (int i = 0; i < m_SubMenus.Length; ++i)
        {
            m_SubMenus[i].SettingSubMenu();
        }

        int idxKind = (int)productionKind;

        // Values of Max or above are skipped, which keeps the index inside the enum range.
        if (idxKind < (int)ProductionSubMenuKind_E.Max)
        {
            m_SubMenus[idxKind].ContentOpenPlay(false);
        }

        if (EpicTales.IsTutorial((int)TUTORIAL_INDEX.FACILITY))
        {
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial((int)TUTORIAL_INDEX.FACILITY));
        }
    }

    public void ClickMine()
    {
        // While m_contentOpen is set, clicks are ignored and nothing is shown.
        if (EpicTales.s_Instance.m_contentOpen)
            return;


        // Both numbers are passed as given to GetNormalAdventureClear; if it returns false, a
        // notice appears instead of the popup.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100106))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            // The two integers formatted into the locked-content notice are fixed for each
            // handler.
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 6));
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.MinePopup);
            UIManager.s_Instance.m_MinePopup.SettingPopup();
        }
       
    }

    public void ClickPort()
    {
        if (EpicTales.s_Instance.m_contentOpen)
            return;

        if (!EpicTales.s_Instance.GetNormalAdventureClear(1007, 100712))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 7, 12));
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.PortPopup);
            UIManager.s_Instance.m_PortPopup.SettingPopup();
        }
       
    }

    public void ClickMagicSociety()
    {
        if (EpicTales.s_Instance.m_contentOpen)
            return;

        if (!EpicTales.s_Instance.GetNormalAdventureClear(1004, 100412))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 4, 12));
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.MagicsocietyPopup);
            UIManager.s_Instance.m_MagicsocietyPopup.SettingPopup();
        }

      
    }

    public void ClickTown()
    {
        if (EpicTales.s_Instance.m_contentOpen)
            return;


        if (!EpicTales.s_Instance.GetNormalAdventureClear(1002, 100212))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 2, 12));
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TownPopup);
            UIManager.s_Instance.m_TownPopup.SettingPopup();
        }
      
    }

    public void CllickTrainingSchool()
    {
        if (EpicTales.s_Instance.m_contentOpen)
            return;


        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100103))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 3));
        }
        else
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TrainingSchoolPopup);
            UIManager.s_Instance.m_TrainingShcoolPopup.SettingPopup();
        }
    }

    /// <summary>
    /// The bead-fusion lock is checked before m_contentOpen, so the locked notice can appear even
    /// while m_contentOpen is set. Unlike the other handlers, this one opens a menu rather than a
    /// popup.
    /// </summary>
    public void ClickFusion()
    {
        if (!EpicTales.s_Instance.m_contentOpenMgr.isBeadFusion)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        if (EpicTales.s_Instance.m_contentOpen)
            return;

        if (!EpicTales.s_Instance.GetNormalAdventureClear(1004, 100403))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 4, 3));
        }
        else
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.FusionMenu);
            UIManager.s_Instance.m_FusionMenuManager.SettingMenu();
        }
    }

    /// <summary>
    /// Calls ContentOpenPlay(true) on the training-school sub-menu, whereas SettingMenu passes
    /// false.
    /// </summary>
    public void TrainingSchoolOpen()
    {
        m_SubMenus[(int)ProductionSubMenuKind_E.TrainingSchool].ContentOpenPlay(true);
    }
}
