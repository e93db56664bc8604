/*
 * Plays event and island jobs end to end through the shared JobWorld. Each test opens a menu,
 * starts a battle and lets it run to the result screen, then checks the reward in the result UI
 * against the account state read on the server through OnServer. Several tests return to the lobby
 * or relaunch the program and reopen the menu, to check that a clear or a score persists beyond
 * the battle's own screen. Island tests run inside OnIslands, which raises adventure progress for
 * the job and puts it back in a finally block, so a failed assertion still restores it for the
 * jobs sharing the lord.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Event jobs: volcano island, treasure hunt, point exchange, event boss raid, rankings.</summary>
[Collection(JobWorld.Collection + ".Event")]
public class JobsEventTests
{
    readonly JobWorld w;

    public JobsEventTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    /// <summary>
    /// Parses with group separators allowed, so "12,345" gives 12345; a value beyond int range
    /// throws OverflowException.
    /// </summary>
    static int Number(string text)
    {
        return int.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    /// <summary>Waits for the battle scene and lets the battle play to its own end: the result screen's buttons.</summary>
    void WinBattle()
    {
        w.Until(() => w.Scene() == "TestScene" && !w.SceneLoading, "the battle scene");
        // A second wait, with 120 as its limit, covers the battle playing itself out until the
        // result screen's buttons appear.
        w.Until(() => w.Active<RewardEndBtn>() != null, "the result screen's buttons", 120f);
    }

    [Fact]
    public void VolcanoIslandWinRaisesTheRankingScore()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickVolcanoIsland");
        Assert.StartsWith("> 1.", w.Text("VolcanoIslandMenu(Clone)/mt_StageList"));
        // A null RankEvent counts as 0, so a lord with no score yet still has a baseline.
        long score = w.OnServer(a => a.RankEvent == null ? 0 : a.RankEvent.rankScore);
        int stamina = w.OnServer(a => a.Lord.BlackStone);

        w.Call("VolcanoIslandMenu.ClickStart");
        w.StartBattle();
        // The start alone costs 6 BlackStone, and this is checked before the battle ends.
        Assert.Equal(stamina - 6, w.OnServer(a => a.Lord.BlackStone));
        WinBattle();
        long now = w.OnServer(a => a.RankEvent.rankScore);
        // The failure message carries the log path for inspecting the run.
        Assert.True(now > score, "score " + score + " -> " + now + " log " + w.LogPath);

        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickVolcanoIsland");
        Assert.Equal(now, Number(w.Text("VolcanoIslandMenu(Clone)/mt_MyPoint")));

        w.Call("VolcanoIslandMenu.ClickRanking");   // the top-100 list holds the lord with the new score
        // First throws when no grid row's Name text is the lord's name.
        string row = w.Show().First(t => t.Path.Contains("RankInfo/Scroller/Grid/") && t.Path.EndsWith("/Name") && t.Text == JobWorld.LordName).Path;
        // The Point text sits beside Name in the same row: ".../Grid/Row3/Name" becomes
        // ".../Grid/Row3/Point".
        Assert.Equal(now, Number(w.Text(row.Substring(0, row.Length - "Name".Length) + "Point")));
        // MyPoint is compared as plain invariant digits with no group separators, unlike
        // mt_MyPoint above, which goes through Number.
        Assert.Equal(now.ToString(CultureInfo.InvariantCulture), w.Text("RankInfo/MyPoint"));
    }

    [Fact]
    public void TreasureHuntWinGivesTheStagesGoldAndOpensTheNextStage()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickTreasureEvent");
        Assert.Contains("2. Sunken Hoard  [X]", w.Text("TreasureEventMenu(Clone)/mt_StageList"));   // locked until stage 1 is cleared
        int gold = w.OnServer(a => a.Lord.Gold);

        w.Call("TreasureEventMenu.ClickStage 0");
        w.StartBattle();
        WinBattle();
        Assert.Equal("Lord gold: 500", w.Text("Reward/Win/lordGoldText"));   // the stage's RewardGold
        // At least the stage's 500: the check leaves room for gold from other sources on the win.
        Assert.True(w.OnServer(a => a.Lord.Gold) >= gold + 500);

        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickTreasureEvent");
        Assert.DoesNotContain("Sunken Hoard  [X]", w.Text("TreasureEventMenu(Clone)/mt_StageList"));
        // The star text is kept to check that it survives the relaunch unchanged.
        string stars = w.Text("TreasureEventMenu(Clone)/mt_StarCount");

        w.Relaunch();   // the program starts again: the menu takes the clear from the server
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickTreasureEvent");
        Assert.DoesNotContain("Sunken Hoard  [X]", w.Text("TreasureEventMenu(Clone)/mt_StageList"));
        Assert.Equal(stars, w.Text("TreasureEventMenu(Clone)/mt_StarCount"));
    }

    [Fact]
    public void PointExchangeWinGivesTheEventPoints()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickPointEvent");
        int points = w.OnServer(a => a.Lord.EventCoin);

        w.Call("TreasureEventMenu.ClickStage 0");
        w.StartBattle();
        WinBattle();
        Assert.Equal("Lord gold: 400", w.Text("Reward/Win/lordGoldText"));   // the stage's RewardGold
        Assert.Equal(points + 10, w.OnServer(a => a.Lord.EventCoin));

        w.Relaunch();   // the program starts again: the points and the clear are still there
        // Read from the client's own field, which the relaunch's login has to load.
        Assert.Equal(points + 10, EpicTales.s_Instance.mi_iEventCoin);
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickPointEvent");
        // Exactly one stage line ends in "[X]"; this text is split on real line breaks.
        Assert.Single(w.Text("TreasureEventMenu(Clone)/mt_StageList").Split('\n'), line => line.EndsWith("[X]"));   // stage 2 open, stage 3 locked
        Assert.Equal(w.OnServer(a => a.PointExchange[11001][1100101].Star) + "/9", w.Text("TreasureEventMenu(Clone)/mt_StarCount"));
        // Rules out a match where both sides show no stars, so the clear must have given some.
        Assert.NotEqual("0/9", w.Text("TreasureEventMenu(Clone)/mt_StarCount"));
    }

    [Fact]
    public void EventBossMenusShowTheBossAndTheDamageRanking()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickEventBoss");
        Assert.Equal("Ember Wyrm Raid", w.Text("EventBossMenu(Clone)/mt_EventName"));
        w.Call("EventBossMenu.ClickBoss 0");
        Assert.Equal("Ember Wyrm", w.Text("EventBossDetailMenu(Clone)/mt_BossName"));
        Assert.StartsWith("1: ", w.Text("EventBossDetailMenu(Clone)/mt_RewardList"));

        // Damage is read before the ranking opens, to match the popup's text.
        long damage = w.OnServer(a => a.EventBossDamage);
        w.Call("EventBossDetailMenu.ClickRanking");
        Assert.Equal("Dmgmy tot dmg: " + damage, w.Text("DamagePanel/MyDamage"));
        // Some grid row's Name text is the lord's name.
        Assert.Contains(w.Show(), t => t.Path.Contains("Scroller/Grid/") && t.Path.EndsWith("/Name") && t.Text == JobWorld.LordName);
    }

    /// <summary>Runs an island job with the adventure cleared up to act/stage 6 (the islands need it), then sets the progress back (other jobs share the lord).</summary>
    void OnIslands(Action job)
    {
        (int Act, int Stage) before = JobWorld.FurthestClear();
        w.SetAdventure((7, 6));
        try
        {
            job();
        }
        finally
        {
            // Runs even when the job throws, so the lobby and the previous progress come back for
            // the next job.
            w.Home();
            w.SetAdventure(before);
        }
    }

    [Fact]
    public void GoldenIslandLeagueBattleAddsTheScore()
    {
        OnIslands(() =>
        {
            w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
            w.Call("ChallengeMenuBtnManager.ClickRedIslandBtn");
            // The job starts with all three daily tries left, so one battle must leave "2/3" and
            // PlayCount 1.
            Assert.Equal("3/3", w.Text("leagueLayout/todayChallenge"));
            // No league yet counts as a top score of 0.
            long top = w.OnServer(a => a.League == null ? 0 : a.League.TopScore);

            w.Call("GoldenIslandLeagueLayout.ReadyToBattle");
            w.StartBattle();
            // Waits, within a limit of 120, for both the result screen and its count to drop to
            // 2/3.
            w.Until(() => w.Active<RewardGoldenIsland>() != null && w.Text("GoldenIslandWin/LeftChallenge") == "2/3", "the league result", 120f);
            int kills = BattleMgr.s_Instance.ResultKillPoint;
            Assert.Equal(kills.ToString("n0", CultureInfo.InvariantCulture), w.Text("GoldenIslandWin/GainGold"));
            Assert.Equal(1, w.OnServer(a => a.League.PlayCount));
            // The score grows by exactly the kill points: a top of 1,200 and 350 kills give 1,550.
            Assert.Equal(top + kills, w.OnServer(a => a.League.TopScore));
        });
    }

    [Fact]
    public void HuntingIslandClearShowsItsStarAndTheGuildBoss()
    {
        OnIslands(() =>
        {
            w.JoinGuild();
            w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
            w.Call("ChallengeMenuBtnManager.ClickBlueIslandBtn");
            Assert.Equal("Blue Isle", w.Text("BlueIslandMenu(Clone)/Titles/Title0"));
            int gold = w.OnServer(a => a.Lord.Gold);

            w.Call("BlueIslandMenu.ClickIsland 0");
            w.StartBattle();
            WinBattle();
            Assert.Equal("x1", w.Text("Reward/Win/Item0/itemCnt"));   // the stage's drop (60101 x1)
            // The cleared stage has stars on the server.
            Assert.True(w.OnServer(a => a.IslandStars[700101]) > 0);
            Assert.True(w.OnServer(a => a.Lord.Gold) >= gold + 400);

            w.Call("RewardEndBtn[0].OnClick");
            w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
            w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
            w.Call("ChallengeMenuBtnManager.ClickBlueIslandBtn");
            w.Call("BlueIslandMenu.ClickEncounterBoss");
            // The guild boss stands at full HP after the lord has joined a guild.
            Assert.Equal("10000 / 10000", w.Text("BlueIslandMenu(Clone)/Boss/Hp"));
        });
    }
}
