using System.Collections;
using System.Collections.Generic;
using System.Text;
using Locus.NetMessage;
using RankEventSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The volcano island ranking event: the player's rank, score and boost items (rankInfo), the
/// event's stages and the time left. The player's record is looked up in the top-100 list
/// (sendRankEventTop100List); outside it the player counts as unranked. Picking a stage sets it
/// as the battle stage (currentStageIdx) and opens the party selection.
/// </summary>
public class VolcanoIslandMenu : UIMenu
{
    public Text mt_MyRank;
    public Text mt_MyPoint;
    public Text mt_BoostItem;
    public Text mt_StageList;
    public Text mt_RemainTime;

    /// <summary>
    /// The player's ranking record; BattleStartButton reads the boost items from it.
    /// </summary>
    [HideInInspector]
    public RankEventRecord rankInfo = new RankEventRecord();
    /// <summary>
    /// Position of the chosen stage in the event's stage list, sent with the start request.
    /// </summary>
    [HideInInspector]
    public int currentStageIdx = 0;

    public void SettingMenu()
    {
        if (rankInfo == null || rankInfo.userId != EpicTales.s_Instance.m_Id)
            rankInfo = new RankEventRecord(EpicTales.s_Instance.m_Id);

        RefreshInfo();

        if (NetworkMgr.IsConnected())
            StartCoroutine(CoGetMyRecord());
    }

    public static DungeonElement GetEvent()
    {
        List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic.Keys);
        if (keys.Count == 0)
            return null;
        keys.Sort();
        return EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[keys[0]];
    }

    IEnumerator CoGetMyRecord()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<RankEventRecord>>("sendRankEventTop100List");
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded && response.Result != null)
        {
            for (int i = 0; i < response.Result.Count; i++)
            {
                if (response.Result[i].userId == EpicTales.s_Instance.m_Id)
                {
                    rankInfo = response.Result[i];
                    break;
                }
            }
            RefreshInfo();
        }
        else if (!response.IsSucceeded)
        {
            NetworkMgr.Instance.ProcessError(response);
        }
    }

    void RefreshInfo()
    {
        mt_MyRank.text = rankInfo.rankVal > 0 ? string.Format(Translation.GetStr(4186), rankInfo.rankVal) : Translation.GetStr(2022);
        mt_MyPoint.text = rankInfo.rankScore.ToString("n0");
        mt_BoostItem.text = rankInfo.boostItemCnt.ToString();

        DungeonElement ev = GetEvent();
        if (ev == null)
        {
            mt_StageList.text = string.Empty;
            return;
        }

        currentStageIdx = Mathf.Clamp(rankInfo.stageStep, 0, Mathf.Max(0, ev.stageElement.Count - 1));

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < ev.stageElement.Count; i++)
        {
            StageElement se = ev.stageElement[i];
            sb.AppendFormat("{0}{1}. {2} (Lv.{3})", i == currentStageIdx ? "> " : "  ", i + 1, Translation.GetStr(se.StageNameID), se.RequireLv);
            if (i < ev.stageElement.Count - 1)
                sb.Append('\n');
        }
        mt_StageList.text = sb.ToString();
        RefreshTime();
    }

    void Update()
    {
        if (EpicTales.s_Instance != null)
            RefreshTime();
    }

    void RefreshTime()
    {
        DungeonElement ev = GetEvent();
        if (ev == null)
            return;
        float remain = ev.remainTime - TimeManager.realtimeSinceStartup;
        mt_RemainTime.text = EpicTales.s_Instance.RemainTimeToString2((int)Mathf.Max(0f, remain));
    }

    public void ClickStage(int idx)
    {
        DungeonElement ev = GetEvent();
        if (ev == null || idx < 0 || idx >= ev.stageElement.Count)
            return;

        StageElement se = ev.stageElement[idx];
        if (se.RequireLv > EpicTales.s_Instance.m_iLordLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(396), se.RequireLv));
            return;
        }

        currentStageIdx = idx;
        EpicTales.s_Instance.stageInfo.SetStageInfo(ev.MapNum, se.StageNum);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    /// <summary>
    /// Plays the stage the player has reached.
    /// </summary>
    public void ClickStart()
    {
        ClickStage(currentStageIdx);
    }

    public void ClickRanking()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.VolcanoIslandRankPopup, false);
        UIManager.s_Instance.m_VolcanoIslandRankPopup.SettingPopup();
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.VolcanoIslandMenu);
    }
}
