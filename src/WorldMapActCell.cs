/*
 * Fills one act cell on the world map and handles its click. The act is found by sorting the
 * adventure keys and indexing them with the cell's stored position plus the button manager's
 * actLevel offset. SettingCell stores that position in myIdx, so it must run before ClickAct.
 * ClickAct re-checks the open and clear state before opening the adventure menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WorldMapActCell : MonoBehaviour
{
    public Image actMark;
    public Image lockImage;
    public LocalizedText actText;

    /// <summary>
    /// Label colours set in Awake: ingColor marks the act in progress, defColor every other act.
    /// </summary>
    Color ingColor;
    Color defColor;

    int myIdx = 0;

    void Awake()
    {
        // The float cast keeps 246 / 255 at about 0.965; integer division would make it 0.
        ingColor = new Color(0, (float)246 / 255, 1, 1);
        defColor = new Color(1, (float)241 / 255, (float)186 / 255, 1);
    }

     /// <summary>
     /// 현재 Act 정보 갱신
     /// </summary>
     /// <param name="idx">0 ~ level.Count</param>
     /// <param name="bIng">현재 Act class 일 경우에만</param>
    public void SettingCell(int idx, bool bIng)
    {
        this.myIdx = idx;
        // Keys are sorted so idx plus the page offset maps to acts in ascending key order; past
        // the key count it throws.
        List<int> adventureKey = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        adventureKey.Sort();
        int actIdx = myIdx + UIManager.s_Instance.m_WorldMapMenu.btnManager.actLevel;

        StageElement currentStage = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[adventureKey[actIdx]].stageElement[0];

        actText.text = Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[adventureKey[actIdx]].ActNameID);

        actText.color = bIng ? ingColor : defColor;

        // The cell is locked when the act's first stage has a clear state other than None, or when
        // the cell's own position is past the open count. For example, myIdx 2 with iOpenAdventure
        // 2 gives 3 > 2, so it locks.
        if (EpicTales.s_Instance.GetAdventureClear(adventureKey[actIdx], currentStage.StageNum) != eAdventureClear.None || (myIdx + 1) > EpicTales.s_Instance.m_contentOpenMgr.iOpenAdventure)
        {
            lockImage.gameObject.SetActive(true);
        }
        else
        {
            lockImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// slot button
    /// </summary>
    public void ClickAct()
    {
        //현재 진입 할 수 없을때
        List<int> adventureKey = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        adventureKey.Sort();
        int actIdx = myIdx + UIManager.s_Instance.m_WorldMapMenu.btnManager.actLevel;


        // This is checked first, with the same open-count test as SettingCell, so an unopened cell
        // shows notice 119 before any act data is looked up.
        if ((myIdx + 1) > EpicTales.s_Instance.m_contentOpenMgr.iOpenAdventure)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        StageElement currentStage = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[adventureKey[actIdx]].stageElement[0];
        // The first stage's clear state decides entry: NotClear or NotOpen shows notice 411,
        // NotReqLv shows notice 396 filled with the act's RequireLv, and any other state falls
        // through to open the adventure menu.
        if (EpicTales.s_Instance.GetAdventureClear(adventureKey[actIdx], currentStage.StageNum) == eAdventureClear.NotClear || EpicTales.s_Instance.GetAdventureClear(adventureKey[actIdx], currentStage.StageNum) == eAdventureClear.NotOpen)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(411));
            return;
        }

        if (EpicTales.s_Instance.GetAdventureClear(adventureKey[actIdx], currentStage.StageNum) == eAdventureClear.NotReqLv)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(396), EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[adventureKey[actIdx]].RequireLv));
            return;
        }

        UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
        UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
        // The act number with the page offset, so the adventure menu gets the global act number.
        UIManager.s_Instance.m_AdventureMenu.currentActNum = actIdx;
        UIManager.s_Instance.m_AdventureMenu.SettingMenu();
    }
}
