/*
 * Fills the detail view for the boss picked in EventBossMenu, using its selectBossIdx and the raid
 * that GetRaid returns. Show stores the chosen stage in m_Stage, which ClickStart needs.
 * ClickStart wraps that stage in a PersonalBoss, makes it the battle stage and hands off to the
 * party selection popup. Until a Show has found a stage, ClickStart does nothing.
 */
using System.Collections.Generic;
using System.Text;
using PersonalBossSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One event boss before the raid: picture, name, description, the lord level it needs and its
/// clear rewards. Start makes it the battle stage and opens the party selection, whose start
/// button sends sendStartEventBossRaidBattle; the server assigns the boss on the first fight.
/// </summary>
public class EventBossDetailMenu : UIMenu
{
    public Image mi_BossPic;
    public Text mt_BossName;
    public Text mt_BossDesc;
    public Text mt_RequireLv;
    public Text mt_RewardList;

    /// <summary>
    /// Set only by Show. If a later Show returns early because there is no raid or no stages, it
    /// keeps its previous value.
    /// </summary>
    StageElement m_Stage;

    public override void Show()
    {
        base.Show();

        EventBossRaidElement raid = EventBossMenu.GetRaid();
        if (raid == null || raid.stageElement == null || raid.stageElement.Count == 0)
            return;

        // The index falls back to 0 when the event menu is missing and is clamped into the stage
        // list. For example, a stale index of 5 with 3 stages shows the third boss.
        int idx = 0;
        if (UIManager.s_Instance.m_EventBossMenu != null)
            idx = Mathf.Clamp(UIManager.s_Instance.m_EventBossMenu.selectBossIdx, 0, raid.stageElement.Count - 1);
        m_Stage = raid.stageElement[idx];

        mi_BossPic.sprite = EpicTales.s_Instance.getBossRaidPic(m_Stage.StageNum);
        mt_BossName.text = Translation.GetStr(m_Stage.StageNameID);
        mt_BossDesc.text = Translation.GetStr(m_Stage.StageDescID);
        mt_RequireLv.text = string.Format("Lv.{0}", m_Stage.RequireLv);

        // Clear rewards of this boss, one tier per line.
        StringBuilder sb = new StringBuilder();
        if (raid.clearReward.ContainsKey(m_Stage.StageNum))
        {
            List<List<EventBossRaidRewardData>> tiers = raid.clearReward[m_Stage.StageNum].rewardList;
            for (int t = 0; t < tiers.Count; t++)
            {
                // Empty tiers are skipped, but t + 1 keeps each tier's own number, so the listed
                // numbers can have gaps.
                if (tiers[t] == null || tiers[t].Count == 0)
                    continue;
                sb.AppendFormat("{0}:", t + 1);
                for (int i = 0; i < tiers[t].Count; i++)
                    sb.AppendFormat(" {0} x{1}", ItemName(tiers[t][i].itemID), tiers[t][i].itemCount);
                sb.Append('\n');
            }
        }
        // TrimEnd drops the final newline. With no reward entry for this stage, the text is empty.
        mt_RewardList.text = sb.ToString().TrimEnd('\n');
    }

    static string ItemName(int id)
    {
        if (EpicTales.s_Instance.m_protoDataMgr.itemElementDic.ContainsKey(id))
            return Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.itemElementDic[id].ItemNameID);
        // An item id missing from the item table is shown as its raw number.
        return id.ToString();
    }

    public void ClickStart()
    {
        if (m_Stage == null)
            return;

        PersonalBoss boss = new PersonalBoss();
        // bossType carries the stage number, while bossNo stays 0 because no boss exists yet for
        // this fight.
        boss.bossNo = 0;
        boss.bossType = m_Stage.StageNum;
        EpicTales.s_Instance.stageInfo.SetStageInfo(boss, false);

        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void ClickHelpReq()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.EventBossHelpReqPopup, false);
    }

    public void ClickRanking()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.EventBossRankingPopup, false);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.EventBossDetailMenu);
    }
}
