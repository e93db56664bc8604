/*
 * Shows the event boss raid ranking popup. It fetches the player's damage or kill ranking from the
 * game server, fills a reusable scroller with the returned rows, and builds reward tier lists and
 * clear-reward layouts from the first entry of the proto data's event boss raid list. Awake picks
 * the starting tab from the raid type, and ClickTab switches the background and panel that are
 * visible. Show refreshes the ranking on the tab that was last open. Tabs 0 and 1 need a server
 * round trip, while tab 2 reads local data only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Locus.NetMessage;

public class EventBossRankingPopup : UIPopup
{
    
    public Image[] tabBg;
    /// <summary>
    /// Index of the tab currently shown. It starts at 0. ClickTab reads it to switch off the
    /// previous tab's background and panel, and Show reads it to pick which ranking to refresh.
    /// </summary>
    int beforeTabIdx;
    public GameObject[] showPannel;
    public GameObject allUserRankReward;
    public ReuseableScroller rankingRewardScroller;
    public ReuseableScroller rankingScroller;
    public RectTransform clearRewardContent;
    public EventBossRaidRewardLayout[] clearLayouts;

    public LocalizedText dmgMyRankingTxt;
    public LocalizedText dmgmyTotDmgTxt;

    public LocalizedText killMyRankingTxt;
    public LocalizedText killMyCountTxt;
    public LocalizedText killMyNextCountTxt;

    public GameObject topBtns;
    public RectTransform rewardLayoutTransform;
    public float individualHeight;
    public float rankingHeight;
    /// <summary>
    /// Sorted reward-tier keys, built on the first click of the matching reward button and reused
    /// for the popup's lifetime.
    /// </summary>
    List<int> dmgRankKeys;
    List<int> killRankKeys;
    void Awake()
    {
        if (EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Ranking)
        {
            // In ranking mode every panel and tab background is switched off first, so only the
            // ones ClickTab(0) switches on stay visible.
            topBtns.SetActive(true);
            for (int i = 0; i < showPannel.Length; i++)
            {
                showPannel[i].SetActive(false);
            }
            for (int i = 0; i < tabBg.Length; i++)
            {
                tabBg[i].gameObject.SetActive(false);
            }
            rewardLayoutTransform.sizeDelta = new Vector2(rewardLayoutTransform.sizeDelta.x, rankingHeight);
            ClickTab(0);
        }
        else if (EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Individual)
        {
            // In individual mode the tab buttons are hidden and the popup opens directly on tab 2,
            // the clear-reward layouts.
            topBtns.SetActive(false);

            rewardLayoutTransform.sizeDelta = new Vector2(rewardLayoutTransform.sizeDelta.x, individualHeight);
            ClickTab(2);
        }
    }
    public void ClickTab(int idx)
    {
        // Scrolls the clear-reward content back to the top on every tab change.
        clearRewardContent.anchoredPosition = new Vector2(0, 0);
        // The old tab is switched off before the new one is switched on, so clicking the current
        // tab again leaves it visible.
        tabBg[beforeTabIdx].gameObject.SetActive(false);
        tabBg[idx].gameObject.SetActive(true);

        showPannel[beforeTabIdx].SetActive(false);
        showPannel[idx].SetActive(true);
        // Clears old rows so the previous tab's ranking is not shown while the new request is
        // pending.
        rankingScroller.Clear();
        switch (idx)
        {
            case 0:
                StartCoroutine(CoGetRefreshDmgRanking());

                break;
            case 1:
                StartCoroutine(CoGetRefreshKilllingRanking());
                break;
            case 2:
                // Layout i gets the clear reward at the i-th key in the dictionary's enumeration
                // order, so clearReward needs at least as many entries as clearLayouts.
                List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].clearReward.Keys);

                for (int i = 0; i < clearLayouts.Length; i++)
                {
                    EventBossRaidElement.ClearReward dat = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].clearReward[keys[i]];
                    clearLayouts[i].Setting(dat, i);
                }
                break;
            default:
                break;
        }
        beforeTabIdx = idx;
    }
    public void ClickDmgRankReward()
    {
        allUserRankReward.SetActive(true);
        rankingRewardScroller.Clear();
        // Keys are sorted ascending so that each tier's end can be derived from the next key.
        if (dmgRankKeys == null)
        {
            dmgRankKeys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].dmgRankingRewardElement.Keys);
            dmgRankKeys.Sort();
        }
        for (int i = 0; i < dmgRankKeys.Count; i++)
        {
            EventBossRankingRewardCell.RewardInfo info = new EventBossRankingRewardCell.RewardInfo();
            info.rank = dmgRankKeys[i];
            // A tier ends one below the next tier's start. For keys 11 and 21, tier 11 gets
            // nextRank 20. The last key keeps the default nextRank of -1, which the cell shows as
            // an open-ended tier.
            if (dmgRankKeys.Count > i + 1)
            {
                info.nextRank = dmgRankKeys[i + 1] - 1;
            }
            for (int j = 0; j < EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].dmgRankingRewardElement[dmgRankKeys[i]].eventBossRaidRewardDataList.Count; j++)
            {
                info.idList.Add(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].dmgRankingRewardElement[dmgRankKeys[i]].eventBossRaidRewardDataList[j].itemID);
                info.countList.Add(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].dmgRankingRewardElement[dmgRankKeys[i]].eventBossRaidRewardDataList[j].itemCount);
            }
            rankingRewardScroller.Add(info);
        }
        rankingRewardScroller.FocusIndex(0);
    }
    public void ClickKillRankReward()
    {
        allUserRankReward.SetActive(true);
        rankingRewardScroller.Clear();
        if (killRankKeys == null)
        {
            // Works the same way as the damage reward list, but reads cntRankingRewardElement.
            killRankKeys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].cntRankingRewardElement.Keys);
            killRankKeys.Sort();
        }
        for (int i = 0; i < killRankKeys.Count; i++)
        {
            EventBossRankingRewardCell.RewardInfo info = new EventBossRankingRewardCell.RewardInfo();
            info.rank = killRankKeys[i];
            if (killRankKeys.Count > i + 1)
            {
                info.nextRank = killRankKeys[i + 1] - 1;
            }
            for (int j = 0; j < EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].cntRankingRewardElement[killRankKeys[i]].eventBossRaidRewardDataList.Count; j++)
            {
                info.idList.Add(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].cntRankingRewardElement[killRankKeys[i]].eventBossRaidRewardDataList[j].itemID);
                info.countList.Add(EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].cntRankingRewardElement[killRankKeys[i]].eventBossRaidRewardDataList[j].itemCount);
            }
            rankingRewardScroller.Add(info);
        }
        rankingRewardScroller.FocusIndex(0);
    }

    public void HidePopup()
    {
        // The first press only closes the reward overlay if it is open. The popup itself hides on
        // the next press.
        if (allUserRankReward.activeSelf)
        {
            allUserRankReward.SetActive(false);
            return;
        }
        UIManager.s_Instance.HidePopup(POPUPNAME_E.EventBossRankingPopup);
    }
    public override void Show()
    {
        base.Show();
        if(EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Ranking)
        {
            // On each show, only the last viewed ranking tab is refreshed from the server. Tab 2
            // is not refreshed.
            if (beforeTabIdx == 0)
            {
                StartCoroutine(CoGetRefreshDmgRanking());
                return;
            }
            else if (beforeTabIdx == 1)               
            {
                StartCoroutine(CoGetRefreshKilllingRanking());
            }
        }
    }
    IEnumerator CoGetRefreshDmgRanking()
    {       
        // Result1 is the player's rank and Result2 is the player's total damage. Result3 to
        // Result5 are parallel per-row lists.
        Response<int, long, List<PersonalBossSystem.PersonalBossDamageRanking>, List<ShareData>, List<string>> response = 
            NetworkMgr.GameServer.SendOPREncrypted<int, long, List<PersonalBossSystem.PersonalBossDamageRanking>, List<ShareData>, List<string>>("sendEventBossRaidDmgRank");
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            rankingScroller.Clear();

            dmgMyRankingTxt.text = string.Format(Translation.GetStr(2385), response.Result1);
            dmgmyTotDmgTxt.text = string.Format(Translation.GetStr(2387), response.Result2);
            for (int i = 0; i < response.Result3.Count; i++)
            {
                // The displayed rank is the list position plus one, so row order comes from the
                // server. Result4 and Result5 must be at least as long as Result3.
                EventBossRankingCell.Info info = new EventBossRankingCell.Info(i + 1,
                    response.Result3[i], response.Result4[i], response.Result5[i]);
                rankingScroller.Add(info);
            }
        }
        else if (response.ReturnCode > 100)
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
        else//에러처리
        {
            EpicTales.s_Instance.EventBossRaidErrorCheck(response.ReturnCode);
        }
        // The scroller is focused on its first row after every outcome, including failures.
        rankingScroller.FocusIndex(0);
        yield break;
        
    }
    IEnumerator CoGetRefreshKilllingRanking()
    {
        Response<int, List<int>, List<PersonalBossSystem.PersonalBossFinishCnt>, List<ShareData>, List<string>> response =
                NetworkMgr.GameServer.SendOPREncrypted<int, List<int>, List<PersonalBossSystem.PersonalBossFinishCnt>, List<ShareData>, List<string>> ("sendEventBossRaidKillingRank");
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            rankingScroller.Clear();
            killMyRankingTxt.text = string.Format(Translation.GetStr(2385), response.Result1);
            // Result2 holds two counts: index 0 is the player's kill count and index 1 is the
            // count for the next step.
            killMyCountTxt.text = string.Format(Translation.GetStr(2393), response.Result2[0]);
            int nextKillCount = response.Result2[1];
            // A zero or negative next count is shown as "-" instead of a number.
            if (nextKillCount <= 0)
            {
                killMyNextCountTxt.text = "-";
            }
            else 
            {
                killMyNextCountTxt.text = string.Format(Translation.GetStr(2393), nextKillCount);
            }
            for (int i = 0; i < response.Result3.Count; i++)
            {
                EventBossRankingCell.Info info = new EventBossRankingCell.Info(i + 1,
                    response.Result3[i], response.Result4[i], response.Result5[i]);
                rankingScroller.Add(info);
            }
            rankingScroller.FocusIndex(0);
        }
        else if (response.ReturnCode > 100)
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
        else//에러처리
        {
            EpicTales.s_Instance.EventBossRaidErrorCheck(response.ReturnCode);
        }
    }
}
