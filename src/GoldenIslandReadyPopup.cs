/*
 * Opens the Golden Island ready screen and loads the league panel it hosts. Show hides the panel,
 * then runs the player or guild fetch that matches the panel's current mode. On success, the
 * coroutine fills the panel's lists and the shared EpicTales scores and sets the mode; only then
 * does it redraw and reveal the panel. Without a connection, the panel is shown at once with the
 * values already cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LeagueSystem;

using Locus.NetMessage;

public class GoldenIslandReadyPopup : UIPopup
{
    public GoldenIslandLeagueLayout MyLeagueLayout;

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GoldenIslandReadyPopup);
    }

    public override void Show()
    {
        base.Show();
        // Hidden so old rows are not visible while the request is in flight; the success path
        // turns it back on.
        MyLeagueLayout.gameObject.SetActive(false);
        if (NetworkMgr.IsConnected())
        {
            // Keeps the tab the player last chose instead of resetting to one mode.
            if (MyLeagueLayout.ShowSoloRank)
            {
                StartCoroutine(CoGetRankAndNearList());
            }
            else
            {
                StartCoroutine(CoGetGuildRankAndNearList());
            }
        }
        else
        {
            MyLeagueLayout.gameObject.SetActive(true);
            MyLeagueLayout.SetGoldenIslandIndex(0);
        }
    }

    /// <summary>
    /// Unlike the panel's own fetch, this response also carries neighbors. Result2 lists nearby
    /// players and Result3 their ranks at matching indexes, while Result4 holds the player's own
    /// record and Result5 their rank.
    /// </summary>
    IEnumerator CoGetRankAndNearList()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<LeagueRankNow>, List<LeagueRankNow>, List<int>, LeagueRankNow, int>(
                                          "sendNearRankAndTopRankOPR",
                                          0);

        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            var infoList = new List<GoldenIslandRankInfo>();
            for (var i = 0; i < response.Result1.Count; ++i)
            {
                LeagueRankNow iter = response.Result1[i];
                // Top-list ranks come from position, starting at 1.
                var info = new GoldenIslandRankInfo(i + 1);
                info.type = 0;
                info.name = iter.PlayerName;
                info.level = iter.LordLevel;
                info.score = iter.TopScore;
                info.iconNum = iter.LordIcon;
                infoList.Add(info);
            }

            EpicTales.s_Instance.m_goldenIslandTodayPoint = response.Result4.TodayScore;
            EpicTales.s_Instance.m_goldenIslandTotalPoint = response.Result4.TopScore;
            EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - response.Result4.PlayCount;
            // Set before the neighbor loop, which compares each neighbor's rank against it.
            EpicTales.s_Instance.m_goldenIslandLeagueRank = response.Result5;

            MyLeagueLayout.higherUser.Clear();
            MyLeagueLayout.lowerUser.Clear();
            for (var i = 0; i < response.Result2.Count; ++i)
            {
                LeagueRankNow iter = response.Result2[i];
                // Result3 is read at the same index as Result2, so it must have at least as many
                // entries.
                var iterRank = response.Result3[i];
                var info = new GoldenIslandRankInfo(iterRank);
                info.type = 0;
                info.name = iter.PlayerName;
                info.level = iter.LordLevel;
                info.score = iter.TopScore;
                // Splits neighbors around the player's own rank; an entry whose rank equals it
                // goes to neither list. With own rank 5 and neighbors ranked 4, 5 and 6, rank 4
                // goes to higherUser, rank 6 to lowerUser, and rank 5 is dropped.
                if (iterRank < EpicTales.s_Instance.m_goldenIslandLeagueRank)
                {
                    MyLeagueLayout.higherUser.Add(info);
                }
                else if (iterRank > EpicTales.s_Instance.m_goldenIslandLeagueRank)
                {
                    MyLeagueLayout.lowerUser.Add(info);
                }
            } 

            MyLeagueLayout.thisWeekRank = infoList;
            // Show only starts this coroutine when the panel is already in player mode, so this
            // call finds the flag set and starts no second request.
            MyLeagueLayout.ToggleSoloRank();
            MyLeagueLayout.SetGoldenIslandIndex(0);
            MyLeagueLayout.gameObject.SetActive(true);
            // The scroller is refilled last, after the mode and data are in place; RefreshScroller
            // also restamps each row's type.
            MyLeagueLayout.RefreshScroller();
        }
        else
        {
            EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
        }
    }

    /// <summary>
    /// Same as the player fetch, except that the top list holds guild rows; the neighbor lists
    /// still hold players.
    /// </summary>
    IEnumerator CoGetGuildRankAndNearList()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<LeagueGuildRankNow>, List<LeagueRankNow>, List<int>, LeagueRankNow, int>(
                                      "sendNearRankAndTopGuildRankOPR",
                                      0);
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            var infoList = new List<GoldenIslandRankInfo>();
            for (var i = 0; i < response.Result1.Count; ++i)
            {
                LeagueGuildRankNow iter = response.Result1[i];
                var info = new GoldenIslandRankInfo(i + 1);
                // RefreshScroller replaces this type with the guild value, because the panel is in
                // guild mode when this runs.
                info.type = 0;
                info.name = iter.GName;
                info.score = iter.GTopScore;
                info.iconNum = iter.GMark;
                infoList.Add(info);
            }

            EpicTales.s_Instance.m_goldenIslandTodayPoint = response.Result4.TodayScore;
            EpicTales.s_Instance.m_goldenIslandTotalPoint = response.Result4.TopScore;
            EpicTales.s_Instance.m_GoldenIslandChallengeCount = 3 - response.Result4.PlayCount;
            EpicTales.s_Instance.m_goldenIslandLeagueRank = response.Result5;

            MyLeagueLayout.higherUser.Clear();
            MyLeagueLayout.lowerUser.Clear();
            for (var i = 0; i < response.Result2.Count; ++i)
            {
                LeagueRankNow iter = response.Result2[i];
                var iterRank = response.Result3[i];
                var info = new GoldenIslandRankInfo(iterRank);
                info.type = 0;
                info.name = iter.PlayerName;
                info.level = iter.LordLevel;
                info.score = iter.TopScore;
                if (iterRank < EpicTales.s_Instance.m_goldenIslandLeagueRank)
                {
                    MyLeagueLayout.higherUser.Add(info);
                }
                else if (iterRank > EpicTales.s_Instance.m_goldenIslandLeagueRank)
                {
                    MyLeagueLayout.lowerUser.Add(info);
                }
            }

            MyLeagueLayout.thisWeekRank = infoList;
            // Reached only when the panel is already in guild mode, so the flag stays false and no
            // extra request starts.
            MyLeagueLayout.ToggleGuildRank();
            MyLeagueLayout.SetGoldenIslandIndex(0);
            MyLeagueLayout.gameObject.SetActive(true);
            MyLeagueLayout.RefreshScroller();
        }
        else
        {
            EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
        }
    }
}
