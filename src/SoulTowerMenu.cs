/*
 * Runs the Soul Tower menu: one SoulTowerCellInfo per entry of EpicTales.mlst_BaseObj in a
 * reusable scroller, plus a large picture of the selected hero. SettingMenu sorts the list by
 * grade, loads materials, builds the cells and applies the All filter. Selecting a cell runs
 * SelectHero, which swaps the sprites, marks that cell and refreshes. Reincarnation and revival
 * raise a hero's grade, through a server request when connected or locally otherwise. Either way
 * the list is then re-sorted, renumbered, filtered again with focus on the selection, and
 * refreshed. The state they share is the selected hero, its list index and the current class
 * filter.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

public class SoulTowerMenu : UIMenu
{
    public Image mi_HeroPic;
    public Image mi_HeroBG;

    public ScrollRectArrow m_ScrollRectArrow;
    public Transform mt_CreateSoulTowerCellGrid;

	public SoulTowerHeroInfo m_SoulTowerHeroInfo;
	public SoulTowerHeroInfoMsg m_SoulTowerHeroInfoMsg;

    public GameObject mg_ReincarnationBtn;
    public GameObject mg_Revival;
    public UIProgressBar m_UISoulStoneProgressBar;
    public Text mt_SelectFilter;
    public Image mi_SelectFilter;
    public Text mt_SoulStoneCount;
    public SoulTowerSortBtn[] m_SoulTowerSortBtn;
   
    private Material m_HeroPicMt;
    private Material m_SoulTowerBG;

    private IntHeroElementDic m_IntHeroElementDic;
    private GridLayoutGroup m_GridLayoutGroup;

    private HeroElement m_SelectHeroElement;
    private int mi_SelectListIndex;
    private eHeroClass m_HeroSort;

    private ReuseableScroller m_reuseableScroller;
    

    /// <summary>
    /// Each resource is loaded only once. The image gets its own copy of the material, so setting
    /// _EffectAmount changes this image only and not the shared asset.
    /// </summary>
    void InitSetting()
    {
        if (m_HeroPicMt == null)
        {
            m_HeroPicMt = Resources.Load<Material>("Materials/HeroPicGray");
            mi_HeroPic.material = new Material(m_HeroPicMt);
        }   

        if (m_SoulTowerBG == null)
        {
            m_SoulTowerBG = Resources.Load<Material>("Materials/SoulTowerBG");
            mi_HeroBG.material = new Material(m_SoulTowerBG);
        }

        if (m_GridLayoutGroup == null)
        {
            m_GridLayoutGroup = mt_CreateSoulTowerCellGrid.GetComponent<GridLayoutGroup>();
        }
    }

    /// <summary>
    /// The picture's alpha is set to 0, so it stays invisible until its alpha animation plays
    /// again.
    /// </summary>
    public void MenuHide()
    {
        mi_HeroPic.color = new Color(1, 1, 1, 0);
        UIManager.s_Instance.HideMenu(MENUNAME_E.SoulTowerMenu, false);
    }

    /// <summary>
    /// The order matters. Sorting comes first so cell indices follow the sorted list, and
    /// CreateSoulTowerCell fetches m_reuseableScroller, which FilterBtn then uses.
    /// </summary>
    public void SettingMenu()
    {
        m_IntHeroElementDic = EpicTales.s_Instance.m_protoDataMgr.heroElementDic;
        SortBaseObjGrade();
        InitSetting();
        CreateSoulTowerCell();
        FilterBtn(eHeroClass.All);
        mi_HeroPic.GetComponent<AlphaAnimation>().Play(UIAnimationState_E.OneShot, false);
	}

    /// <summary>
    /// _EffectAmount is 0 for an owned hero and 1 otherwise.
    /// </summary>
    void setHeroPicGrapic(bool isHave)
    {
        if (isHave)
        {
            mi_HeroPic.material.SetFloat("_EffectAmount", 0);
        }
        else
            mi_HeroPic.material.SetFloat("_EffectAmount", 1);
    }
    
    void SortBaseObjGrade()
    {
        EpicTales.s_Instance.setGradeSortBaseObjList();
    }
    
    /// <summary>
    /// The scroller is filled only when it is empty; otherwise Reset renumbers the existing
    /// entries. Both paths set the arrow count to the full list size.
    /// </summary>
    void CreateSoulTowerCell()
    {
        if (m_reuseableScroller == null)
        {
            m_reuseableScroller = mt_CreateSoulTowerCellGrid.parent.GetComponent<ReuseableScroller>();
        }
        if (m_reuseableScroller.Count == 0)
        {
            for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
            {
                    SoulTowerCellInfo obj = new SoulTowerCellInfo();
                    obj.mi_Index = i;
                    m_reuseableScroller.Add(obj);
            }
        }
        else
        {
            Reset();
        }
        m_ScrollRectArrow.SetCellAllCount(EpicTales.s_Instance.mlst_BaseObj.Count);
    }

    /// <summary>
    /// Grows the scroller up to the list size and renumbers each existing entry to its position.
    /// For example, 5 entries against 7 heroes gives 2 new entries, with 0 to 4 renumbered. Entries
    /// beyond the list size are left as they are.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
        {
                if (m_reuseableScroller.Count <= i)
                {
                    SoulTowerCellInfo obj = new SoulTowerCellInfo();
                    obj.mi_Index = i;
                    m_reuseableScroller.Add(obj);
                }
                else
                {
                    SoulTowerCellInfo obj = ((SoulTowerCellInfo)m_reuseableScroller[i]);
                    obj.mi_Index = i;
                }
        }
    }
   
    /// <summary>
    /// Picking the hero that is already selected only makes the picture opaque and returns, so the
    /// sprites are not reloaded.
    /// </summary>
    public void SelectHero(int listIndex, bool ishave, HeroElement he)
	{
        if (m_SelectHeroElement != null)
        {
            if (m_SelectHeroElement.heroID == he.heroID)
            {
                mi_HeroPic.color = Color.white;
                return;
            }
        }
        mi_SelectListIndex = listIndex;
        m_SelectHeroElement = he;
        // The old background texture is unloaded before the new sprite is assigned. The hero
        // picture below is handled the same way.
        if (mi_HeroBG.sprite != null)
        {
            Sprite temp = mi_HeroBG.sprite;
            mi_HeroBG.sprite = null;
            Resources.UnloadAsset(temp.texture);
        }

		mi_HeroBG.sprite = EpicTales.s_Instance.getHeroRaceBG(m_SelectHeroElement.heroRace);
        if (mi_HeroPic.sprite != null)
        {
            Sprite temphero = mi_HeroPic.sprite;
            mi_HeroPic.sprite = null;
            Resources.UnloadAsset(temphero.texture);
        }
		mi_HeroPic.sprite = EpicTales.s_Instance.getHeroPic(m_SelectHeroElement.heroIcon);
		mi_HeroPic.GetComponent<AlphaAnimation>().Play(UIAnimationState_E.OneShot, false);
        setHeroPicGrapic(ishave);
        setSoulBtn(ishave);
        // Every cell's first-select flag is cleared so later OnVisible calls do not click
        // automatically. Only the cell at mi_SelectListIndex is marked as selected.
        for (int i = 0; i < m_reuseableScroller.Count; i++)
        {
            ((SoulTowerCellInfo)m_reuseableScroller[i]).mb_FirstSelect = false;
            if (i == mi_SelectListIndex)
            {
                ((SoulTowerCellInfo)m_reuseableScroller[i]).mb_isSelect = true;
            }
            else
            {
                ((SoulTowerCellInfo)m_reuseableScroller[i]).mb_isSelect = false;
            }
        }
        m_SoulTowerHeroInfo.Setting(m_SelectHeroElement);
        m_SoulTowerHeroInfoMsg.Setting(m_SelectHeroElement);
        m_reuseableScroller.RefreshAll();
	}

    /// <summary>
    /// An owned hero shows the reincarnation button. Any other hero shows the revival button and
    /// updates the soul-stone bar.
    /// </summary>
    void setSoulBtn(bool ishave)
    {
        if (ishave)
        {
            mg_ReincarnationBtn.SetActive(true);
            mg_Revival.SetActive(false);
        }
        else
        {
            mg_ReincarnationBtn.SetActive(false);
            mg_Revival.SetActive(true);
            UpdateProgressBar();
        }
    }
    
    /// <summary>
    /// The bar value is now divided by need, so 15 and 15 give a full bar and the text "15/15".
    /// </summary>
    private void UpdateProgressBar()
    {
        int need = 15;
        int now = 15;
        m_UISoulStoneProgressBar.Value = (float)now / (float)need;
        mt_SoulStoneCount.text = string.Format("{0}/{1}", now, need);
    }

    /// <summary>
    /// Rebuilds the list with only heroes matching the class; scrollindex numbers visible cells
    /// 0..n-1 and selectindex is the selected hero's cell among them. isRevival keeps the current selection
    /// focused instead of auto-selecting the first cell.
    /// </summary>
    public void FilterBtn(eHeroClass hs, bool isRevival = false)
    {
        m_HeroSort = hs;
        int scrollindex = 0;
        int selectindex = 0;
        mi_SelectFilter.sprite = EpicTales.s_Instance.getHeroClassFilterIcon(m_HeroSort);
        // The scroller is cleared and rebuilt from the whole hero list on every filter change.
        m_reuseableScroller.Clear();
        if (m_HeroSort == eHeroClass.All)
        {
            // This fixed label is shown for the All filter; every other class takes its text from
            // getClass.
            mt_SelectFilter.text = "전체";
        }
        else
            mt_SelectFilter.text = EpicTales.s_Instance.getClass(m_HeroSort);
        for (int i = 0; i < EpicTales.s_Instance.mlst_BaseObj.Count; i++)
        {
            if (m_HeroSort == eHeroClass.All)
            {
                    SoulTowerCellInfo tempinfo = new SoulTowerCellInfo();
                    tempinfo.mi_Index = scrollindex;
                    tempinfo.mb_FirstSelect = false;
                    if (scrollindex == 0 && !isRevival)
                    {
                        tempinfo.mb_FirstSelect = true;
                        if (m_SelectHeroElement != null)
                        {
                            if (m_SelectHeroElement.heroID == EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum)
                            {
                                tempinfo.mb_isSelect = true;
                            }
                        }
                    }
                    // selectindex records where the selected hero sits among the kept cells. For
                    // example, if the filter keeps the 2nd and 5th heroes and the 5th is selected,
                    // selectindex is 1.
                    if (m_SelectHeroElement != null)
                    {
                        if (m_SelectHeroElement.heroID == EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum)
                        {
                            selectindex = scrollindex;
                        }
                    }
                    m_reuseableScroller.Add(tempinfo);
                    scrollindex++;
            }
            else
            {
                // The class is read from the prototype dictionary keyed by the hero's vnum.
                if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic[EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum].heroClass == m_HeroSort)
                {
                    SoulTowerCellInfo tempinfo = new SoulTowerCellInfo();
                    tempinfo.mi_Index = scrollindex;
                    tempinfo.mb_FirstSelect = false;
                    if (scrollindex == 0 && !isRevival)
                    {
                        tempinfo.mb_FirstSelect = true;
                        if (m_SelectHeroElement != null)
                        {
                            if (m_SelectHeroElement.heroID == EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum)
                            {
                                tempinfo.mb_isSelect = true;
                            }
                        }
                    }
                    if (m_SelectHeroElement != null)
                    {
                        if (m_SelectHeroElement.heroID == EpicTales.s_Instance.mlst_BaseObj[i].m_iVnum)
                        {
                            selectindex = scrollindex;
                        }
                    }
                    m_reuseableScroller.Add(tempinfo);
                    scrollindex++;
                }
            }
        }
        m_reuseableScroller.RefreshAll();
        if (!isRevival)
            m_reuseableScroller.FocusIndex(0);
        else
        {
            // selectindex is the selected hero's index among the filtered cells.
            m_reuseableScroller.FocusIndex(selectindex);
        }
        // The arrow count uses the number of cells kept after filtering, not the full list size.
        m_ScrollRectArrow.SetCellAllCount(scrollindex);
        CheckSortBtn();
    }

    /// <summary>
    /// Button i matches the eHeroClass value i, starting from 1. Button 0 is lit only when no other
    /// button matches the current filter; with a filter value of 2, button 2 turns green and button
    /// 0 white.
    /// </summary>
    private void CheckSortBtn()
    {
        bool allelse = false;
        for (int i = 1; i < m_SoulTowerSortBtn.Length; i++)
        {
            if (i == (int)m_HeroSort)
            {
                allelse = true;
                m_SoulTowerSortBtn[i].setSelect(true);
            }
            else
            {
                m_SoulTowerSortBtn[i].setSelect(false);
            }
        }
        if (!allelse)
        {
            m_SoulTowerSortBtn[0].setSelect(true);
        }
        else
            m_SoulTowerSortBtn[0].setSelect(false);
    }

    /// <summary>
    /// A grade of 6 or more shows notice text 29 and stops. Otherwise the request goes to the
    /// server when connected. Offline, the grade goes up by one, then the list is re-sorted,
    /// renumbered, filtered again keeping focus on the selected hero, and refreshed.
    /// </summary>
    public void ClickReincarnation()
    {
        if (EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iGrade >= 6)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(EpicTale.Translation.GetStr(29));
            return;
        }
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoHeroReincarnation());
        }
        else
        {
            EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iGrade++;
            SortBaseObjGrade();
            Reset();
            FilterBtn(m_HeroSort, true);
            RefreshCells();
        }
    }

    /// <summary>
    /// A grade of 6 or more returns without any notice. Offline, the grade and the upgrade each go
    /// up by one, and the picture and buttons switch to the owned state before the list is rebuilt.
    /// </summary>
    public void ClickRevival()
    {
        if(EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iGrade >= 6)
    	{
    		return;
    	}
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoHeroRevival());
        }
        else
        {
            EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iGrade++;
            EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iUpgrade++;
            SortBaseObjGrade();
            Reset();
            setHeroPicGrapic(true);
            setSoulBtn(true);
            
            FilterBtn(m_HeroSort, true);
            RefreshCells();
        }
    }

    /// <summary>
    /// The new grade and upgrade are taken from the server's HeroInfo rather than incremented. On
    /// failure the error goes to ProcessError and no local data changes.
    /// </summary>
    public IEnumerator CoHeroRevival()
    {
        var response = NetConnectionExtension.SendOPREncrypted<HeroInfo>(NetworkMgr.GameServer, "sendHeroRevivalOPR", new object[] 
                {m_SelectHeroElement.heroID}
        );

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            DBG.Log("Revival Hero ID : " + response.Result.HeroId);
            EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iGrade = response.Result.HeroGrade;
            EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iUpgrade = response.Result.HeroUpGrade;
            SortBaseObjGrade();
            Reset();
            setHeroPicGrapic(true);
            setSoulBtn(true);
            FilterBtn(m_HeroSort, true);
            RefreshCells();
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Only the grade is copied from the response. On success the same re-sort and refresh chain as
    /// the offline path runs.
    /// </summary>
    public IEnumerator CoHeroReincarnation()
    {
        var response = NetConnectionExtension.SendOPREncrypted<HeroInfo>(NetworkMgr.GameServer, "sendHeroReincarnationOPR", new object[] 
                {m_SelectHeroElement.heroID}
        );

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            DBG.Log("Reincarnation Hero ID : " + response.Result.HeroId);
            EpicTales.s_Instance.baseObjDic[m_SelectHeroElement.heroID].m_iGrade = response.Result.HeroGrade;
            SortBaseObjGrade();
            Reset();
            FilterBtn(m_HeroSort, true);
            RefreshCells();
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    void RefreshCells()
    {
        m_reuseableScroller.RefreshAll();
    }
}
