using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The event boss raid: the event's name and description, its remaining time, the bosses it
/// offers (the stages of the event table, whose stage number is the boss type) and the stamina.
/// Picking a boss opens its detail menu, where the raid starts. Individual events show clear
/// rewards only; ranking events also rank damage and kills.
/// </summary>
public class EventBossMenu : UIMenu
{
    public enum eventType
    {
        None,
        Individual,
        Ranking,
    }

    public Text mt_EventName;
    public Text mt_EventDesc;
    public Text mt_RemainTime;
    public Text mt_BossList;
    public Text mt_Stamina;
    public GameObject mg_RankingBtn;

    /// <summary>
    /// Position of the boss picked for the detail menu in the event's stage list.
    /// </summary>
    [HideInInspector]
    public int selectBossIdx = 0;

    public override void Show()
    {
        base.Show();
        SettingMenu();
    }

    public void SettingMenu()
    {
        EventBossRaidElement raid = GetRaid();
        if (raid == null)
            return;

        mt_EventName.text = raid.EventName;
        mt_EventDesc.text = raid.EventDesc;
        mg_RankingBtn.SetActive(EpicTales.s_Instance.EventBossRaidType == eventType.Ranking);

        StringBuilder sb = new StringBuilder();
        if (raid.stageElement != null)
        {
            for (int i = 0; i < raid.stageElement.Count; i++)
            {
                StageElement se = raid.stageElement[i];
                sb.AppendFormat("{0}. {1} (Lv.{2})", i + 1, Translation.GetStr(se.StageNameID), se.RequireLv);
                if (i < raid.stageElement.Count - 1)
                    sb.Append('\n');
            }
        }
        mt_BossList.text = sb.ToString();

        RefreshTime();
    }

    public static EventBossRaidElement GetRaid()
    {
        if (EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList.Count == 0)
            return null;
        return EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0];
    }

    void Update()
    {
        if (EpicTales.s_Instance != null)
            RefreshTime();
    }

    void RefreshTime()
    {
        EventBossRaidElement raid = GetRaid();
        if (raid == null)
            return;
        float remain = raid.remainTime - TimeManager.realtimeSinceStartup;
        mt_RemainTime.text = EpicTales.s_Instance.RemainTimeToString2((int)Mathf.Max(0f, remain));
        mt_Stamina.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_iBlackStone, EpicTales.s_Instance.m_iBasicBlackStone);
    }

    public void ClickBoss(int idx)
    {
        EventBossRaidElement raid = GetRaid();
        if (raid == null || raid.stageElement == null || idx < 0 || idx >= raid.stageElement.Count)
            return;

        if (raid.stageElement[idx].RequireLv > EpicTales.s_Instance.m_iLordLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(396), raid.stageElement[idx].RequireLv));
            return;
        }

        selectBossIdx = idx;
        UIManager.s_Instance.ShowMenu(MENUNAME_E.EventBossDetailMenu);
    }

    public void ClickRanking()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.EventBossRankingPopup, false);
    }

    public void ClickMission()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.EventBossMissionRewardPopup, false);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.EventBossMenu);
    }
}
