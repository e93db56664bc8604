using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LeagueSystem;

/// <summary>
/// Lists the guild's finished island boss raids whose rewards are waiting. The rewards are sent
/// to the mailbox, so claiming leads to the mail notice (RaidRewardReceivePopup).
/// </summary>
public class BossRaidClaimPopup : UIPopup
{
    /// <summary>
    /// Set by the caller before SettingPopup: the finished raids from sendDetailCompleteRaidList.
    /// </summary>
    [HideInInspector]
    public List<IslandBoss> rewardList = new List<IslandBoss>();

    public Text mt_RaidList;
    public Text mt_Count;
    public GameObject mg_Empty;
    public ButtonSound claimBtn;
    public RaidRewardReceivePopup receivePopup;

    public void SettingPopup()
    {
        if (rewardList == null)
            rewardList = new List<IslandBoss>();

        // One line per raid: boss stage name and how far it was beaten down. The stage of a raid
        // follows the boss type and rank the same way BlueIslandMenu starts a raid.
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < rewardList.Count; i++)
        {
            IslandBoss boss = rewardList[i];
            int actNo = 8001 + boss.bossType;
            int stageNo = (actNo * 100) + boss.bossRank + 1;
            string name = string.Empty;
            if (EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic.ContainsKey(actNo))
            {
                StageElement se = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[actNo].GetStageElement(stageNo);
                if (se != null)
                    name = Translation.GetStr(se.StageNameID);
            }
            sb.AppendFormat("{0}. {1} ({2:n0}/{3:n0})", i + 1, name, boss.bossFullHP - boss.bossHP, boss.bossFullHP);
            if (i < rewardList.Count - 1)
                sb.Append('\n');
        }

        mt_RaidList.text = sb.ToString();
        mt_Count.text = rewardList.Count.ToString();
        if (mg_Empty != null)
            mg_Empty.SetActive(rewardList.Count == 0);
        if (claimBtn != null)
            claimBtn.interactable = rewardList.Count > 0;
        if (receivePopup != null)
            receivePopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// The rewards are already in the mailbox; the notice offers the way there.
    /// </summary>
    public void ClickClaim()
    {
        if (rewardList == null || rewardList.Count == 0)
        {
            HidePopup();
            return;
        }

        if (receivePopup != null)
            receivePopup.gameObject.SetActive(true);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.BossRaidClaimPopup);
    }
}
