/*
 * Drives event and island popups through the shared JobWorld and checks the reward tables and
 * league standing they show. Each test calls the menus' button handlers in the order a player
 * would tap them. It then compares a popup's text, found by its path, with a literal or with
 * values read on the server through OnServer. The fixture is shared, so progress such as the
 * GM-opened stage or the joined guild can stay for later tests.
 */
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// Gives these tests their own xUnit collection, so one JobWorld is shared by all of them and they
/// never run in parallel with each other.
/// </summary>
[CollectionDefinition(JobWorld.Collection + ".EventPopup")] public class EventPopupJobs : ICollectionFixture<JobWorld> { }

/// <summary>Event and island popups: each opens from its menu's button and shows its table or the server's standing.</summary>
[Collection(JobWorld.Collection + ".EventPopup")]
public class JobsEventPopupTests
{
    readonly JobWorld w;

    public JobsEventPopupTests(JobWorld world)
    {
        w = world;
        // xUnit builds a new instance for each test, so every test starts back at the lobby
        // whatever menu the previous one left open.
        w.Home();
    }

    [Fact]
    public void EventBossAndVolcanoRewardPopupsShowTheirTables()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickEventBoss");
        w.Call("EventBossMenu.ClickMission");   // the repeat rewards per number of bosses finished
        // The expected text holds a backslash and an n, not a line break, since \\n in a regular
        // C# string is an escaped backslash.
        Assert.Equal("1: 9998 x20\\n3: 9999 x1000 Small Ration x1", w.Text("EventBossMissionRewardPopup(Clone)/mt_MissionList"));
        w.Call("EventBossMissionPopup.HidePopup");

        w.Call("EventBossMenu.ClickBoss 0");
        w.Call("EventBossDetailMenu.ClickHelpReq");
        Assert.Equal("Ember Wyrm", w.Text("EventBossHelpReqPopup(Clone)/mt_BossName"));
        w.Call("EventBossHelpReqPopup.HidePopup");

        w.Call("EventBossDetailMenu.ClickRanking");
        w.Call("EventBossRankingPopup.ClickTab 2");   // the clear rewards: one block per boss
        Assert.Equal("Ember Wyrm", w.Text("ClearPanel/Layout0/Title"));
        Assert.Equal("1: 9998 x50\\n2: 9998 x30\\n3: 9999 x2000\\n4: 9999 x1000\\n5: 60101 x1\\n+ 9998 x20", w.Text("ClearPanel/Layout0/RewardList"));
        Assert.Equal("x50", w.Text("ClearPanel/Layout0/Item0/Count"));

        w.Home();
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickVolcanoIsland");
        w.Call("VolcanoIslandMenu.ClickRanking");
        w.Call("VolcanoIslandRankPopup.ClickTab 2");   // the score thresholds' rewards
        // Expected titles come from the client's table keys in ascending order with " pts" added,
        // e.g. keys 500 and 100 give "100 pts", "500 pts"; Assert.Equal on sequences compares them
        // in order.
        string[] points = EpicTales.s_Instance.m_protoDataMgr.rankEventPointRewardElementDic.Keys.OrderBy(k => k).Select(k => k + " pts").ToArray();
        Assert.Equal(points, w.Show().Where(t => t.Path.Contains("PointRewardInfo/Scroller/Grid/") && t.Path.EndsWith("/Title")).Select(t => t.Text));
    }

    [Fact]
    public void IslandPopupsShowTheLeagueStandingAndTheBossRewards()
    {
        w.GmOpenStage(7, 6);
        w.Home();
        w.JoinGuild();

        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickRedIslandBtn");
        w.Call("RedIslandMenu.ClickBeforeRanking");
        // Rank is the lord's place among leagues ordered by TopScore, highest first: scores 900,
        // 700 and 500 with the lord's at 700 give index 1, so "Rank 2".
        int rank = w.OnServer(a => w.World.Accounts.Where(o => o.League != null).Select(o => o.League).OrderByDescending(l => l.TopScore).ToList().IndexOf(a.League) + 1);
        Assert.Equal("Rank " + rank.ToString(CultureInfo.InvariantCulture), w.Text("GoldenIslandBeforeRankingPopup(Clone)/mt_Rank"));
        Assert.Equal(w.OnServer(a => a.League.TopScore).ToString("n0", CultureInfo.InvariantCulture), w.Text("GoldenIslandBeforeRankingPopup(Clone)/mt_TotalPoint"));
        // Tries left out of three: a PlayCount of 1 gives "2/3".
        Assert.Equal((3 - w.OnServer(a => a.League.PlayCount)).ToString(CultureInfo.InvariantCulture) + "/3", w.Text("GoldenIslandBeforeRankingPopup(Clone)/mt_ChallengeCount"));

        w.Home();
        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickBlueIslandBtn");
        w.Call("BlueIslandMenu.ClickEncounterBoss");
        w.Call("BlueIslandMenu.ClickBossRaid");
        w.Call("NineUnitSelectPopup.ShowBossRaidShowItemPopup");   // the boss's drops per level, the level being entered marked
        Assert.Equal("Island Wyrm 1-2", w.Text("BossRaidShowItemPopup(Clone)/mt_BossName"));
        Assert.Equal("  Lv.1 Runed Plate x1 (100%)\\n> Lv.2 Runed Plate x2 (100%)\\n  Lv.3 Runed Plate x3 (100%)", w.Text("BossRaidShowItemPopup(Clone)/mt_RewardList"));
    }
}
