/*
 * Drives the world map's buttons. SettingBtns loads the saved page offset actLevel, marks the
 * first unfinished open act among the act cells, and refreshes the main content cells. The click
 * handlers open the hero story, arena, dungeon, abyss and golden island menus; all except the
 * arena are gated on a clear check that the matching WorldMapMainCell repeats for its lock icon.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WorldMapBtnManager : MonoBehaviour
{

    public WorldMapMainCell[] mainCellList;
    public WorldMapActCell[] actCellList;

    public GameObject actNotiObj;
    public GameObject selectFrameObj;

    /// <summary>
    /// Page offset added to each act cell's index; WorldMapActCell reads it to map cells to acts.
    /// </summary>
    [HideInInspector]
    public int actLevel = 0;
    /// <summary>
    /// Used to wrap the focused act onto a cell. It is the adventure count divided by 5 with
    /// integer division, so 75 entries give 15 and 77 also give 15.
    /// </summary>
    int maxActCnt;

    void Awake()
    {
        maxActCnt = (EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Count / 5);
    }

    /// <summary>
    /// GetActLevel must run before SetActCells, because the focus search and the cells both read
    /// actLevel.
    /// </summary>
    public void SettingBtns()
    {
        GetActLevel();
        SetActCells();
        SetMainCellList();
    }

    void SetMainCellList()
    {
        for (int i = 0; i < mainCellList.Length; i++)
        {
            mainCellList[i].SettingCell();
        }
    }

    /// <summary>
    /// With the root singleton present, a stored ActLevel overwrites actLevel and a missing key
    /// keeps its current value; without it the offset resets to 0.
    /// </summary>
    void GetActLevel()
    {
        if (RootSingleTone.s_Instance != null)
        {
            if (PlayerPrefsMgr.HasKey("ActLevel"))
            {
                actLevel = PlayerPrefsMgr.LoadValueInt("ActLevel", 0);
            }
        }
        else
        {
            actLevel = 0;
        }
    }

    void SetActCells()
    {
        if (EpicTales.s_Instance == null)
            return;

        List<int> adventureKey = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        adventureKey.Sort();

        int focusActInt = -1;

        // Scans iOpenAdventure acts in sorted key order, starting at the offset. It stops at the
        // first act holding a stage whose clear state is None and whose ClearCount is 0;
        // focusActInt stays -1 if no such act is found.
        for (int i = actLevel; i < (actLevel + EpicTales.s_Instance.m_contentOpenMgr.iOpenAdventure); i++)
        {
            List<StageElement> stageList = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[adventureKey[i]].stageElement;

            bool bIn = false;
            int index = 0;
            for (int j = 0; j < stageList.Count; j++)
            {
                if (EpicTales.s_Instance.GetAdventureClear(adventureKey[i], stageList[j].StageNum) == eAdventureClear.None && stageList[j].ClearCount == 0)
                {
                    bIn = true;
                    index = j;
                    break;
                }
            }
            if (bIn)
            {
                focusActInt = i;
                break;
            }
        }

        selectFrameObj.SetActive(false);
        actNotiObj.SetActive(false);
        for (int i = 0; i < actCellList.Length; i++)
        {
            // The focused act is wrapped onto a cell by modulo. With no focus, -1 % 15 is -1 in
            // C#, so no cell matches and both markers stay hidden.
            if (focusActInt % maxActCnt == i)
            {
                selectFrameObj.SetActive(true);
                selectFrameObj.transform.SetParent(actCellList[i].transform);
                selectFrameObj.transform.localScale = Vector3.one;
                selectFrameObj.transform.localPosition = new Vector3(-194, 1, 0);

                // The notification marker also needs a focus strictly between 0 and maxActCnt - 1,
                // plus a true tutorial check on the wrapped index plus 24; for example, focus 3
                // checks 27.
                if (focusActInt > 0 && focusActInt < maxActCnt - 1 && EpicTales.IsTutorial((focusActInt % maxActCnt) + 24))
                {
                    actNotiObj.SetActive(true);
                    actNotiObj.transform.SetParent(actCellList[i].transform);
                    actNotiObj.transform.localScale = Vector3.one;
                    actNotiObj.transform.localPosition = new Vector3(122, 22, 0);
                }
                    
                actCellList[i].SettingCell(i, true);
            }
            else
                actCellList[i].SettingCell(i, false);
        }
    }

    

    /// <summary>
    /// 영웅 스토리
    /// </summary>
    public void ClickHeroStory()
    {
        // Each gated handler checks GetNormalAdventureClear on a fixed key pair. On failure it
        // shows notice 6082 formatted with two values and opens nothing.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1005, 100512))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 5, 12));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroStoryMenu);
        UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
    }

    /// <summary>
    /// The arena has no gate.
    /// </summary>
    public void ClickHeroMatch()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ArenaMenu);
    }

    public void ClickDungeon()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 2, 1));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
        UIManager.s_Instance.m_DungeonMenu.SettingMenu(DungeonType.None);
    }

    public void ClickAbyssMenu()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 3, 12));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
        UIManager.s_Instance.m_AbyssMenu.SettingMenu();
    }

    /// <summary>
    /// Always refuses with notice 119, the same text used for unopened acts.
    /// </summary>
    public void ClickSealBtn()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
        UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
    }

    public void ClickGoldenIslandBtn()
    {
        // On Live builds the isBlueIsland flag is checked before the clear gate, so a closed
        // island shows notice 119 whatever the clear state.
        if (NetworkMgr.GetBuildType() == eBuildType.Live && EpicTales.s_Instance.m_contentOpenMgr.isBlueIsland == false)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        if (!EpicTales.s_Instance.GetNormalAdventureClear(1006, 100606))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 6, 6));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.BlueIslandMenu);
    }
}
