/*
 * Shows one level of a treasure hunting or point exchange event as a text list of stages with
 * stars, marking closed ones, and starts a battle from an open one. SettingMenu draws from the
 * records already held, then asks the server for the event's records and draws again. Both events
 * share one table type keyed by map index. The shown level is a position in the sorted keys, kept
 * in EpicTales per event so it survives reopening the menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The treasure hunting and point exchange events. Each event has several levels (its maps in
/// number order; the level shown is kept in EpicTales); every level is a row of stages that open
/// one after the other. Opening it takes the stage records the server keeps for the event into the
/// event tables; picking an open stage sets it as the battle stage and opens the party selection.
/// </summary>
public class TreasureEventMenu : UIMenu
{
    public Text mt_Title;
    public Text mt_Level;
    public Text mt_StageList;
    public Text mt_StarCount;
    public GameObject prevLevelBtn;
    public GameObject nextLevelBtn;

    eStageType m_EventType = eStageType.TreasureHunting;

    public void SettingMenu(eStageType type)
    {
        // Any type other than PointExchange falls back to TreasureHunting, so the menu never runs
        // with a third event type.
        m_EventType = type == eStageType.PointExchange ? eStageType.PointExchange : eStageType.TreasureHunting;
        mt_Title.text = Translation.GetStr(m_EventType == eStageType.TreasureHunting ? 20018 : 20019);    // Treasure hunt / Point exchange
        // Drawing before the request shows the records already held at once; the coroutine redraws
        // when the server answers.
        Refresh();
        StartCoroutine(CoEventInfo());
    }

    /// <summary>
    /// Asks the server for the event's stage records (clears, stars, rewards; one map each), sets them
    /// through EpicTales.SetTreasureInfo / SetPointExchangeInfo and redraws the stages.
    /// </summary>
    IEnumerator CoEventInfo()
    {
        // This method is not an iterator itself: it returns the generic coroutine for the event,
        // which StartCoroutine then runs.
        if (m_EventType == eStageType.TreasureHunting)
            return CoEventInfo<DicTreasure>("sendTreasureInfoOPR", EpicTales.s_Instance.SetTreasureInfo);
        return CoEventInfo<DicPointExchange>("sendPointExchangeInfoOPR", EpicTales.s_Instance.SetPointExchangeInfo);
    }

    IEnumerator CoEventInfo<T>(string operation, System.Action<T> setInfo)
    {
        Response<List<T>> response = NetworkMgr.GameServer.SendOPREncrypted<List<T>>(operation);
        yield return response.WaitUntilDoneWithLoadingBar();
        // On failure the error goes to ProcessError and the list keeps its earlier drawing.
        if (!response.IsSucceeded)
        {
            NetworkMgr.Instance.ProcessError(response);
            yield break;
        }
        for (int i = 0; i < response.Result.Count; i++)
            setInfo(response.Result[i]);
        Refresh();
    }

    IntTreasureElementDic GetDic()
    {
        return m_EventType == eStageType.TreasureHunting ? EpicTales.s_Instance.m_protoDataMgr.treasureElementDic : EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic;
    }

    /// <summary>
    /// A level index is a position in this sorted list, not a map key: keys 3, 7 and 12 make index
    /// 1 map 7.
    /// </summary>
    List<int> GetLevels()
    {
        List<int> keys = new List<int>(GetDic().Keys);
        keys.Sort();
        return keys;
    }

    int LevelIdx
    {
        get { return m_EventType == eStageType.TreasureHunting ? EpicTales.s_Instance.m_iCurrentTreasureLevelIdx : EpicTales.s_Instance.m_iCurrentPointEventLevelIdx; }
        set
        {
            if (m_EventType == eStageType.TreasureHunting)
                EpicTales.s_Instance.m_iCurrentTreasureLevelIdx = value;
            else
                EpicTales.s_Instance.m_iCurrentPointEventLevelIdx = value;
        }
    }

    bool IsStageOpen(int mapIdx, int stageNum)
    {
        return m_EventType == eStageType.TreasureHunting ? EpicTales.s_Instance.GetTreasureEventClear(mapIdx, stageNum) : EpicTales.s_Instance.GetPointEventClear(mapIdx, stageNum);
    }

    void Refresh()
    {
        List<int> levels = GetLevels();
        if (levels.Count == 0)
        {
            mt_StageList.text = string.Empty;
            return;
        }

        // The clamped value is written back to EpicTales, so an index left over from a larger
        // table, such as 5 with three levels, becomes 2.
        LevelIdx = Mathf.Clamp(LevelIdx, 0, levels.Count - 1);
        int mapIdx = levels[LevelIdx];
        AdventureElement map = GetDic()[mapIdx];

        mt_Level.text = string.Format("{0}/{1}", LevelIdx + 1, levels.Count);
        prevLevelBtn.SetActive(LevelIdx > 0);
        nextLevelBtn.SetActive(LevelIdx < levels.Count - 1);

        int star = 0;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < map.stageElement.Count; i++)
        {
            StageElement se = map.stageElement[i];
            // The total adds ClearStar unclamped while the drawn stars stop at three; four stages
            // with 3, 2, 0 and 1 stars give 6/12.
            star += se.ClearStar;
            sb.AppendFormat("{0}. {1} {2}{3}", i + 1, Translation.GetStr(se.StageNameID), new string('*', Mathf.Clamp(se.ClearStar, 0, 3)),
                IsStageOpen(mapIdx, se.StageNum) ? string.Empty : " [X]");
            if (i < map.stageElement.Count - 1)
                sb.Append('\n');
        }
        mt_StageList.text = sb.ToString();
        mt_StarCount.text = string.Format("{0}/{1}", star, map.stageElement.Count * 3);
    }

    public void ClickPrevLevel()
    {
        if (LevelIdx > 0)
        {
            LevelIdx--;
            Refresh();
        }
    }

    public void ClickNextLevel()
    {
        if (LevelIdx < GetLevels().Count - 1)
        {
            LevelIdx++;
            Refresh();
        }
    }

    public void ClickStage(int idx)
    {
        List<int> levels = GetLevels();
        if (levels.Count == 0)
            return;

        // Clamped the same way as Refresh, so the click maps to the level that was drawn.
        int mapIdx = levels[Mathf.Clamp(LevelIdx, 0, levels.Count - 1)];
        AdventureElement map = GetDic()[mapIdx];
        // idx is the stage's position in the level's list, one less than its drawn number, not its
        // StageNum.
        if (idx < 0 || idx >= map.stageElement.Count)
            return;

        StageElement se = map.stageElement[idx];
        if (!IsStageOpen(mapIdx, se.StageNum))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(411));
            return;
        }

        // The chosen map and stage are stored as the battle stage before the party selection popup
        // is opened and set up.
        EpicTales.s_Instance.stageInfo.SetStageInfo(mapIdx, se.StageNum);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void ClickReward()
    {
        // The reward popup reads the level index from EpicTales itself, so nothing is passed here.
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.TreasureEventRewardPopup, false);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.TreasureEventMenu);
    }
}
