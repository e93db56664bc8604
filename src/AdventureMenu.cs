using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One act of the adventure and its stages. Acts are the adventure maps in number order
/// (currentActNum is the position in that order): 1001.. the normal chain, 1101.. the elite
/// chain and 1201.. the hero chain. currentKind says how SettingMenu picks what to show: a given
/// act, the newest act of a chain, or the stage just fought (Ready) or the one after it
/// (NextReady), for which the party selection opens at once.
/// </summary>
public class AdventureMenu : UIMenu
{
    [HideInInspector]
    public AdventureShowKind_E currentKind = AdventureShowKind_E.Adventure;
    [HideInInspector]
    public int currentActNum = 0;

    public AdventureStageCellManager stageCellManager;
    public Text mt_ActName;
    public Text mt_ActNum;
    public Text mt_StarCount;
    public GameObject prevActBtn;
    public GameObject nextActBtn;

    public Image questBtn;
    public GameObject questAlarm;
    public QuestPopup m_questPopup;
    public Sprite openQuestIcon;
    public Sprite closeQuestIcon;

    public void SettingMenu()
    {
        List<int> keys = SortedKeys();
        if (keys.Count == 0)
            return;

        bool bOpenReady = false;
        switch (currentKind)
        {
            case AdventureShowKind_E.CurrentAdventureNormal:
                currentActNum = FindNewestAct(keys, 0);
                break;
            case AdventureShowKind_E.CurrentAdventureElite:
                currentActNum = FindNewestAct(keys, 1);
                break;
            case AdventureShowKind_E.CurrentAdventureHero:
                currentActNum = FindNewestAct(keys, 2);
                break;
            case AdventureShowKind_E.Ready:
                currentActNum = Mathf.Max(0, keys.IndexOf(EpicTales.s_Instance.stageInfo.iMapIdx));
                bOpenReady = true;
                break;
            case AdventureShowKind_E.NextReady:
                bOpenReady = SetNextStage(keys);
                currentActNum = Mathf.Max(0, keys.IndexOf(EpicTales.s_Instance.stageInfo.iMapIdx));
                break;
        }
        currentKind = AdventureShowKind_E.Adventure;
        currentActNum = Mathf.Clamp(currentActNum, 0, keys.Count - 1);

        // The banner's adventure shortcut reopens the chain played last.
        PlayerPrefsMgr.SaveValue("ActLevel", ChainOf(keys[currentActNum]) * 15);

        RefreshAct(keys);
        SetQuestAlarm();
        RefreshQuestIcon();

        if (bOpenReady)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
            UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
        }
    }

    void RefreshAct(List<int> keys)
    {
        int mapIdx = keys[currentActNum];
        AdventureElement act = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapIdx];

        mt_ActName.text = Translation.GetStr(act.ActNameID);
        mt_ActNum.text = string.Format("{0}", (mapIdx % 100));

        int star = 0;
        for (int i = 0; i < act.stageElement.Count; i++)
            star += act.stageElement[i].ClearStar;
        mt_StarCount.text = string.Format("{0}/{1}", star, act.stageElement.Count * 3);

        stageCellManager.SettingCell(currentActNum);

        prevActBtn.SetActive(currentActNum > 0 && ChainOf(keys[currentActNum - 1]) == ChainOf(mapIdx));
        nextActBtn.SetActive(currentActNum < keys.Count - 1 && ChainOf(keys[currentActNum + 1]) == ChainOf(mapIdx));
    }

    static List<int> SortedKeys()
    {
        List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
        keys.Sort();
        return keys;
    }

    /// <summary>
    /// 0 for the normal chain (1001..), 1 for the elite chain (1101..), 2 for the hero chain
    /// (1201 and up).
    /// </summary>
    static int ChainOf(int mapIdx)
    {
        return Mathf.Min((mapIdx / 100) % 10, 2);
    }

    /// <summary>
    /// A stage can be played when nothing blocks it, or when it was already cleared with three
    /// stars.
    /// </summary>
    public static bool IsPlayable(int mapIdx, int stageNum)
    {
        eAdventureClear state = EpicTales.s_Instance.GetAdventureClear(mapIdx, stageNum);
        return state == eAdventureClear.None || state == eAdventureClear.AlreadyClear;
    }

    /// <summary>
    /// First playable stage of the map that has not been cleared yet; -1 when there is none.
    /// </summary>
    public static int FindCurrentStage(int mapIdx)
    {
        List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].stageElement;
        for (int i = 0; i < stages.Count; i++)
        {
            if (stages[i].ClearCount <= 0 && IsPlayable(mapIdx, stages[i].StageNum))
                return stages[i].StageNum;
        }
        return -1;
    }

    /// <summary>
    /// Last act of the chain whose first stage can be played; the chain's first act otherwise.
    /// </summary>
    static int FindNewestAct(List<int> keys, int chain)
    {
        int found = -1;
        for (int i = 0; i < keys.Count; i++)
        {
            if (ChainOf(keys[i]) != chain)
                continue;
            if (found < 0)
                found = i;

            List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[i]].stageElement;
            if (stages.Count > 0 && IsPlayable(keys[i], stages[0].StageNum))
                found = i;
        }
        return Mathf.Max(0, found);
    }

    /// <summary>
    /// Moves the battle stage to the one after the stage just played: the next stage of the same
    /// act, or the first stage of the next act of the same chain. Returns false at the end of
    /// the chain.
    /// </summary>
    bool SetNextStage(List<int> keys)
    {
        StageInfo info = EpicTales.s_Instance.stageInfo;
        int mapIdx = info.iMapIdx;
        if (!EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx))
            return false;

        List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].stageElement;
        for (int i = 0; i < stages.Count - 1; i++)
        {
            if (stages[i].StageNum == info.iStageNum)
            {
                info.SetStageInfo(mapIdx, stages[i + 1].StageNum);
                return true;
            }
        }

        int idx = keys.IndexOf(mapIdx);
        if (idx >= 0 && idx + 1 < keys.Count && ChainOf(keys[idx + 1]) == ChainOf(mapIdx))
        {
            List<StageElement> next = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[idx + 1]].stageElement;
            if (next.Count > 0)
            {
                info.SetStageInfo(keys[idx + 1], next[0].StageNum);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens the party selection for a stage of the shown act, after the same checks as the world
    /// map: opened content, earlier stages cleared and the act's lord level.
    /// </summary>
    public void ClickStage(int stageNum)
    {
        int mapIdx = stageNum / 100;
        if (!EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx) ||
            EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].GetStageElement(stageNum) == null)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10114));      // 스테이지 정보를 찾을 수 없습니다.
            return;
        }

        switch (EpicTales.s_Instance.GetAdventureClear(mapIdx, stageNum))
        {
            case eAdventureClear.NotOpen:
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
                return;
            case eAdventureClear.NotClear:
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(411));
                return;
            case eAdventureClear.NotReqLv:
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(396), EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].RequireLv));
                return;
        }

        EpicTales.s_Instance.stageInfo.SetStageInfo(mapIdx, stageNum);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void ClickPrevAct()
    {
        List<int> keys = SortedKeys();
        if (currentActNum > 0 && ChainOf(keys[currentActNum - 1]) == ChainOf(keys[currentActNum]))
        {
            currentActNum--;
            RefreshAct(keys);
        }
    }

    public void ClickNextAct()
    {
        List<int> keys = SortedKeys();
        if (currentActNum < keys.Count - 1 && ChainOf(keys[currentActNum + 1]) == ChainOf(keys[currentActNum]))
        {
            List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[keys[currentActNum + 1]].stageElement;
            if (stages.Count > 0 && !IsPlayable(keys[currentActNum + 1], stages[0].StageNum))
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(411));
                return;
            }
            currentActNum++;
            RefreshAct(keys);
        }
    }

    public void ClickActCrownReward()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ActCrownRewardPopup, false);
    }

    public void ClickAdventureCrownReward()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.AdventureCrownRewardPopup, false);
    }

    #region Quest
    public void ClickQuestBtn()
    {
        if (m_questPopup.gameObject.activeSelf)
        {
            m_questPopup.HidePopup();
        }
        else
        {
            m_questPopup.gameObject.SetActive(true);
            m_questPopup.SettingPopup(true);
        }
    }

    /// <summary>
    /// The alarm lights when the current quest is complete; past the last quest the button goes.
    /// </summary>
    public void SetQuestAlarm()
    {
        if (EpicTales.s_Instance.m_iQuestStep >= EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count)
        {
            questBtn.gameObject.SetActive(false);
            return;
        }

        QuestElement quest = EpicTales.s_Instance.m_protoDataMgr.questElementDic[EpicTales.s_Instance.m_iQuestStep + 1];
        questAlarm.SetActive(quest.iValue >= quest.MaxValue);
    }

    public void RefreshQuestIcon()
    {
        questBtn.sprite = m_questPopup != null && m_questPopup.gameObject.activeSelf ? openQuestIcon : closeQuestIcon;
    }
    #endregion

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.AdventureMenu);
    }
}
