/*
 * Builds the hero selection list. SortHero sorts the shared hero object list, filters it by the
 * active tab into SoulTowerCellInfo rows, loads them into a ReuseableScroller, focuses the
 * requested hero and highlights the matching tab and sort buttons. The requested hero comes from
 * UIManager's mi_SelectHeroCanvasVnum, which SettingMenu zeroes after building. Picking a hero or
 * an equip slot passes the choice to the hero place or equip menus and hides this canvas.
 */
using UnityEngine;

/// <summary>
/// Row data for one list entry; mi_MaxIndex is filled only after the whole list has been built.
/// </summary>
public class SoulTowerCellInfo
{
    public int mi_Index;
    public int mi_MaxIndex;
    public BaseObj m_BaseObj;
    public bool mb_isSelect;
    public bool mb_FirstSelect;
    public bool mb_Lock;
    public HeroPlaceHeroSelectCell_E m_CellStyle;
}
public class HeroSelectCanvas : UIMenu
{
    public GameObject mg_Back = null;
    public Transform mt_CreateSoulTowerCellGrid;
    public HeroSelectTabBtn[] m_TabBtn;
    public HeroSelectSortBtn[] m_SortBtn;
    public GameObject mg_HeroComposeBtnLock;

    private IntHeroElementDic m_IntHeroElementDic;
    private HeroElement m_SelectHeroElement;
    private int mi_SelectHeroVnum;

    HeroSelectSort_E m_isSort;
    HeroPlaceHeroSelectCell_E m_isTabSort;

    private ReuseableScroller m_reuseableScroller;
    private int mi_SelectIndex;

    private void Start()
    {

        // Uses the same gate as ClickHeroCompose, but is evaluated only once, in Start.
        mg_HeroComposeBtnLock.SetActive(!EpicTales.s_Instance.GetNormalAdventureClear(1003, 100306));
    }

    public void HideMenu()
    {        
        m_reuseableScroller.Clear();

        m_reuseableScroller.ForceUpdate();
        UIManager.s_Instance.HideMenu(MENUNAME_E.HeroSelectCanvas, false);
    }


    public void OnEnable()
    {
        SettingMenu();
    }
    private void OnDisable()
    {
    }

    /// <summary>
    /// Stores the tab and sort without rebuilding; they take effect on the next SettingMenu or
    /// Refresh.
    /// </summary>
    public void SetSort(HeroPlaceHeroSelectCell_E Tab, HeroSelectSort_E kind)
    {
        m_isTabSort = Tab;
        m_isSort = kind;
    }
    public void SetSort(HeroPlaceHeroSelectCell_E Tab)
    {
        m_isTabSort = Tab;
    }
    public void SettingMenu()
    {

        // In tutorial 0, the requested hero vnum is forced to a fixed value before the list is
        // built.
        if (EpicTales.IsTutorial(0))
        {
            UIManager.s_Instance.mi_SelectHeroCanvasVnum = 11001;
        }

        // The tutorial step that triggers dialogue 16 depends on isResetMarathon: step 5 when it
        // is set, step 6 otherwise.
        if (EpicTales.IsTutorial(0))
        {
            if (EpicTales.s_Instance.isResetMarathon)
            {
                if (EpicTales.m_tutoStep == 5)
                {
                    EpicTales.s_Instance.TutoDialogue(16);
                }

            }
            else
            {
                if (EpicTales.m_tutoStep == 6)
                {
                    EpicTales.s_Instance.TutoDialogue(16);
                }
            }
        }




        // Both are cached on first use; the scroller is looked up on the grid's parent and must
        // exist before SortHero runs.
        if (m_IntHeroElementDic == null)
        {
            m_IntHeroElementDic = EpicTales.s_Instance.m_protoDataMgr.heroElementDic;
        }
        if (m_reuseableScroller == null)
        {
            m_reuseableScroller = mt_CreateSoulTowerCellGrid.parent.GetComponent<ReuseableScroller>();
        }

        SortHero(m_isSort, m_isTabSort);
        // Clearing the request after the build means later rebuilds read 0 as the requested vnum
        // unless a caller sets it again.
        UIManager.s_Instance.mi_SelectHeroCanvasVnum = 0;

    }

    public void Refresh()
    {
        SortHero(m_isSort, m_isTabSort);
    }

    public void SelectHero(bool ishave, HeroElement he)
    {
        // Recorded both locally and on UIManager, where SortHero reads it on the next build.
        UIManager.s_Instance.mi_SelectHeroCanvasVnum = mi_SelectHeroVnum = he.heroID;
        m_SelectHeroElement = he;
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
        UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = m_SelectHeroElement.heroID;
        UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(m_SelectHeroElement.heroID);
        if (UIManager.s_Instance.m_HeroEquipMenu != null && UIManager.s_Instance.m_HeroEquipMenu.gameObject.activeSelf)
        {
            UIManager.s_Instance.m_HeroEquipMenu.HideMenu();
        }
        Hide();


    }

    public void SelectEquip(bool ishave, HeroElement he, int EquipSlot)
    {
        UIManager.s_Instance.mi_SelectHeroCanvasVnum = mi_SelectHeroVnum = he.heroID;
        m_SelectHeroElement = he;
        // Hides this canvas before the equip menu is shown; the hero place menu is then set up for
        // the same hero, the equip menu opens on EquipSlot, and the right submenu switches to hero
        // info.
        Hide();
        BaseObj bo = EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID];

        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
        UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = m_SelectHeroElement.heroID;
        UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
        UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(m_SelectHeroElement.heroID);
        UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(bo, EquipSlot);
        UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(HeroPlaceRightMenu_E.HeroInfo);
    }

    public void SortHero(HeroPlaceHeroSelectCell_E TabKind)
    {
        // The single-argument overloads skip the rebuild when the value is unchanged, while the
        // two-argument form always rebuilds.
        if (m_isTabSort == TabKind) { return; }
        SortHero(m_isSort, TabKind);
    }
    public void SortHero(HeroSelectSort_E SortKind)
    {
        if (m_isSort == SortKind) { return; }
        SortHero(SortKind, m_isTabSort);
    }
    public void SortHero(HeroSelectSort_E SortKind, HeroPlaceHeroSelectCell_E TabKind)
    {
        m_isTabSort = TabKind;
        m_isSort = SortKind;
        // Both choices are mirrored into the shared game instance.
        EpicTales.s_Instance.m_HeroTabSortKind = m_isTabSort;
        EpicTales.s_Instance.m_HeroSelectSortKind = m_isSort;

        // Sorting happens on the shared mlst_BaseObj before filtering, so every tab keeps the
        // sorted order.
        EpicTales.s_Instance.SortSelectHeroBaseObjList(m_isSort);
        int index = 0;
       
        int selectindex = 0;


        // selectindex stays 0 if no row matches the requested vnum, so the list then focuses its
        // first row.
        mi_SelectHeroVnum = UIManager.s_Instance.mi_SelectHeroCanvasVnum;

        m_reuseableScroller.Clear();
        

        // The Have tab keeps heroes with m_iGrade > 0 and is the only tab that writes a match back
        // to UIManager. Example: grades 0, 2, 1, 0, 3 give rows 0, 1 and 2 for the second, third
        // and fifth heroes, so requesting the third hero focuses row 1.
        if (m_isTabSort == HeroPlaceHeroSelectCell_E.Have)
        {
            for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
            {

                if (EpicTales.s_Instance.mlst_BaseObj[i].m_iGrade <= 0) { continue; }
                
                SoulTowerCellInfo sto = new SoulTowerCellInfo();
                sto.mi_Index = index;
                sto.m_BaseObj = EpicTales.s_Instance.mlst_BaseObj[i];

                if (sto.m_BaseObj.heroElement.heroID == mi_SelectHeroVnum)
                {
                    selectindex = index;
                    UIManager.s_Instance.mi_SelectHeroCanvasVnum = mi_SelectHeroVnum;
                }

                sto.m_CellStyle = HeroPlaceHeroSelectCell_E.Have;
                sto.mb_FirstSelect = false;
                m_reuseableScroller.Add(sto);

                index++;
            }
        }
        else if (m_isTabSort == HeroPlaceHeroSelectCell_E.Avatar)
        {
            for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
            {
                // Kept only when m_iGrade <= 0 and m_iSoulStone > 0; every other combination is
                // skipped.
                if ((EpicTales.s_Instance.mlst_BaseObj[i].m_iGrade <= 0 && EpicTales.s_Instance.mlst_BaseObj[i].m_iSoulStone <= 0) || EpicTales.s_Instance.mlst_BaseObj[i].m_iGrade > 0) { continue; }
                
                SoulTowerCellInfo sto = new SoulTowerCellInfo();
                sto.mi_Index = index;
                sto.m_BaseObj = EpicTales.s_Instance.mlst_BaseObj[i];
                if (sto.m_BaseObj.heroElement.heroID == mi_SelectHeroVnum)
                {
                    selectindex = index;
                }
                sto.m_CellStyle = HeroPlaceHeroSelectCell_E.Avatar;
                sto.mb_FirstSelect = false;
                m_reuseableScroller.Add(sto);

                index++;
            }
        }
        else
        {

            // Any other tab lists heroes whose element is marked used and that have neither a
            // grade nor soul stones.
            for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
            {
                if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum].used == false)
                {
                    continue;
                }
                if (EpicTales.s_Instance.mlst_BaseObj[i].m_iGrade > 0)
                {
                    continue;
                }
                if (EpicTales.s_Instance.mlst_BaseObj[i].m_iSoulStone > 0)
                {
                    continue;
                }
                SoulTowerCellInfo sto = new SoulTowerCellInfo();
                sto.mi_Index = index;
                sto.m_CellStyle = HeroPlaceHeroSelectCell_E.NotHave;
                sto.m_BaseObj = EpicTales.s_Instance.mlst_BaseObj[i];
                sto.mb_FirstSelect = false;
                sto.mb_isSelect = false;
                if (sto.m_BaseObj.heroElement.heroID == mi_SelectHeroVnum)
                {
                    selectindex = index;
                }
                m_reuseableScroller.Add(sto);

                index++;
            }
        }


        // The row count is known only after filtering, so every row's mi_MaxIndex is set in a
        // second pass.
        for (int i = 0; i < m_reuseableScroller.Count; i++)
        {
            ((SoulTowerCellInfo)m_reuseableScroller[i]).mi_MaxIndex = m_reuseableScroller.Count;
        }

        m_reuseableScroller.FocusIndex(selectindex);
        m_reuseableScroller.ForceUpdate();

        CheckSortBtn();
    }

    /// <summary>
    /// Highlights each tab or sort button whose kind equals the current one and clears the rest;
    /// several buttons sharing a kind are all highlighted.
    /// </summary>
    void CheckSortBtn()
    {
        for (int i = 0; i < m_TabBtn.Length; i++)
        {
            if (m_TabBtn[i].m_SortKind == m_isTabSort)
            {
                m_TabBtn[i].setSelect(true);
            }
            else
            {
                m_TabBtn[i].setSelect(false);
            }
        }
        for (int i = 0; i < m_SortBtn.Length; i++)
        {
            if (m_SortBtn[i].m_SortKind == m_isSort)
            {
                m_SortBtn[i].setSelect(true);
            }
            else
            {
                m_SortBtn[i].setSelect(false);
            }
        }
    }


    public void ClickHeroCompose()
    {
        // Opens the compose popup sorted by Pow only when the adventure clear checked in Start is
        // met; otherwise it shows notice 6082 built with 3 and 6.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1003, 100306))
        {

            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 3, 6));
            return;
        }

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroComposePopup, false);
        UIManager.s_Instance.m_HeroComposePopup.SettingPopup(HeroSelectSort_E.Pow);
    }
}
