/*
 * Fetches the current island boss's per-user raid records from the game server and lists them as
 * ranked cells in a reusable scroller. SettingInfo starts the flow only while connected. The
 * scroller is emptied first. A coroutine then sends an encrypted request keyed by the boss number
 * and waits behind a loading bar. On success it replaces the stored list and adds one cell per
 * record. On failure it passes the return code to the shared error check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Locus.NetMessage;
using LeagueSystem;

public class NineUnitRaidChallengeHistory : MonoBehaviour
{
    public ReuseableScroller scroller;

    private List<LeagueSystem.IslandUserBossRecord> historyList = new List<LeagueSystem.IslandUserBossRecord>();

    public void SettingInfo()
    {
        GetRaidHistory();
    }

    void GetRaidHistory()
    {
        // When not connected nothing is sent and the scroller keeps whatever it showed before.
        if (NetworkMgr.IsConnected())
        {
            scroller.Clear();
            scroller.ForceUpdate();
            StartCoroutine(CoGetRaidHistory());
        }
    }

    void SettingScroller()
    {
        for (int i = 0; i < historyList.Count; i++)
        {
            RaidJoinUserInfoCellInfo info = new RaidJoinUserInfoCellInfo();
            info.idx = i;
            // Rank follows the order the server returned, so index 0 becomes rank 1.
            info.rank = i+1;
            info.name = historyList[i].shareData.LordName;
            info.level = historyList[i].shareData.LordLevel;
            info.joinNum = historyList[i].attackCnt;
            info.damage = (int)historyList[i].damage;
            info.icon = historyList[i].shareData.LordIcon;

            scroller.Add(info);
        }
    }

    IEnumerator CoGetRaidHistory()
    {
        var request = NetworkMgr.GameServer.SendOPREncrypted<List<LeagueSystem.IslandUserBossRecord>>("sendDetailBossRaidInfo", UIManager.s_Instance.m_BlueIslandMenu.bossInfo.bossNo);
        yield return request.WaitUntilDoneWithLoadingBar();

        if (request.IsSucceeded)
        {
            // The list is replaced rather than appended to, which matches the scroller having been
            // cleared before the request.
            historyList = request.Result;
            SettingScroller();
        }
        else
        {
            EpicTales.s_Instance.HuntingIslandErrorCheck(request.ReturnCode);
        }
    }
}
