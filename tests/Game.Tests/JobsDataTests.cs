using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Data")] public class DataJobs : ICollectionFixture<JobWorld> { }

/// <summary>Game-data jobs: adventure stages past act 4, the red island's league points, the event banners.</summary>
[Collection(JobWorld.Collection + ".Data")]
public class JobsDataTests
{
    readonly JobWorld w;

    public JobsDataTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    void OpenGm()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
    }

    void CloseGm()
    {
        for (int i = 0; i < 5 && w.Active<OptionPopup>() != null; i++)
            w.Call("OptionPopup.HidePopup");
        w.Home();
    }

    void BackToLobby()
    {
        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
    }

    [Fact]
    public void AdventureStagesOfTheLaterActsStartAndTheirBattlesRun()
    {
        OpenGm();   // acts 6 and 7 ask for lord level 30
        while (EpicTales.s_Instance.m_iLordLevel < 30)
            w.Call("GMMenu.GMUpLordLevelButton");
        CloseGm();
        w.SetAdventure((7, 11));

        foreach (int stageNum in new[] { 100501, 100712 })
        {
            int blackStone = w.OnServer(a => a.Lord.BlackStone);
            w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
            w.Call("AdmissionAdventureMenu.ClickAdventure");
            w.Call("AdventureMenu.ClickStage " + stageNum);
            Assert.True(w.Active<NineUnitSelectPopup>() != null, "stage " + stageNum + " does not open: " + string.Join(" / ", w.Show().Select(t => t.Text)) + " clear " + EpicTales.s_Instance.GetAdventureClear(stageNum / 100, stageNum));
            w.StartBattle();
            Assert.Equal(blackStone - 6, w.OnServer(a => a.Lord.BlackStone));

            // The first round's monsters fight at the row's level (49 for 5-1, 60 for 7-12), by the level table.
            int level = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[stageNum / 100].GetStageElement(stageNum).roundElement[0].EnemyLevelList[0];
            w.Until(() => BattleMgr.s_Instance != null && BattleMgr.s_Instance.m_EnemyCharList != null && BattleMgr.s_Instance.m_EnemyCharList.Any(e => e != null), "the monsters of " + stageNum);
            CharObj monster = BattleMgr.s_Instance.m_EnemyCharList.First(e => e != null);
            Assert.Equal(level, monster.baseObj.m_iHeroLevel);
            Assert.Equal(EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[level].monsterFrontFreeData.HitPoint > 0, monster.MaxHp > 0);
            // The level-1 party cannot hold against these monsters: the battle runs until it ends by itself.
            w.Until(() => w.Active<RewardEndBtn>() != null, "the end of the battle of " + stageNum, 120f);
            Assert.DoesNotContain("KeyNotFoundException", System.IO.File.ReadAllText(w.LogPath));
            BackToLobby();
        }
    }

    [Fact]
    public void RedIslandLeagueBattleOfARaisedPartyEarnsPoints()
    {
        w.SetAdventure((7, 6));
        // A party that could have come through act 7: six heroes (three more from the GM menu) raised to level 20.
        w.RaiseHeroes(new[] { 15001, 15020, 15031, 14011, 14015, 14021 }, new[] { 15001, 15020, 15031, 14015, 14001, 14011 });
        long top = w.OnServer(a => a.League == null ? 0 : a.League.TopScore);
        int gold = w.OnServer(a => a.Lord.Gold);
        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickRedIslandBtn");
        w.Call("GoldenIslandLeagueLayout.ReadyToBattle");
        w.AutoParty();
        // The heroes left out of the party come in as supporters when a party hero falls.
        for (int i = 0; i < 3 && NineUnitGoldIslandInfo.HasFreeHero(); i++)
        {
            w.Call("NineUnitGoldIslandInfo.ClickSupporterTab " + i);
            w.Call("ProductionHeroCell[0].Click");
            w.Call("NineUnitSupporterSelectPopup.ClickOk");
        }
        Assert.Equal(3, EpicTales.s_Instance.m_mercernaryHeroVnum.Count(v => v != 0));
        long logStart = new System.IO.FileInfo(w.LogPath).Length;
        w.Call("BattleStartButton[0].StartBattle");
        // The league runs until the party and its supporters have fallen or the round time is up. One wave at a
        // time: wave n is announced after the 7 (n - 1) kills of the waves before it (not all five waves at once).
        int kills = 0;
        w.Until(() =>
        {
            string kill = w.Text("BattleMgr/mt_killText");
            string wave = w.Text("BattleMgr/mt_waveText");
            if (kill != null)
                kills = int.Parse(Regex.Match(kill, @"\d+").Value, CultureInfo.InvariantCulture);
            if (wave != null)
                Assert.True(kills >= 7 * (int.Parse(Regex.Match(wave, @"\d+").Value, CultureInfo.InvariantCulture) - 1), wave + " after " + kills + " kills");
            return w.Active<RewardGoldenIsland>() != null && w.Text("GoldenIslandWin/LeftChallenge") == "2/3";
        }, "the league result", 120f);
        int points = BattleMgr.s_Instance.ResultKillPoint;
        Assert.True(points > 0, "no points:\n" + w.LogTail(40));
        Assert.Equal(points.ToString("n0", CultureInfo.InvariantCulture), w.Text("GoldenIslandWin/GainGold"));
        Assert.Equal(top + points, w.OnServer(a => a.League.TopScore));
        Assert.Equal(gold + points, w.OnServer(a => a.Lord.Gold));
        Assert.DoesNotContain("KeyNotFoundException", System.IO.File.ReadAllText(w.LogPath));
        // Every fighter's basic attack (a stuck bullet) hits a respawned, still invincible supporter without a fault.
        using (var log = new System.IO.FileStream(w.LogPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        {
            log.Seek(logStart, System.IO.SeekOrigin.Begin);
            Assert.DoesNotContain("Exception", new System.IO.StreamReader(log).ReadToEnd());
        }
    }

    [Fact]
    public void EachPlayingEventsBannerOpensItsMenu()
    {
        // The banner the main screen rolls to, and a text of the menu its tap opens.
        foreach ((string Image, string Path, string Text) banner in new[]
        {
            ("Banner_VolcanoIsland", "VolcanoIslandMenu(Clone)/mt_StageList", "> 1."),
            ("Banner_TreasureHunting", "TreasureEventMenu(Clone)/mt_Title", "Treasure hunt"),
            ("Banner_PointExchange", "TreasureEventMenu(Clone)/mt_Title", "Point exchange"),
            ("Banner_RaidBossRanking", "EventBossMenu(Clone)/mt_EventName", "Ember Wyrm Raid"),
        })
        {
            MainBannerManager banners = w.Active<MainBannerManager>();
            w.Until(() => banners.currentBanner.sprite != null && banners.currentBanner.sprite.name == banner.Image, "the banner " + banner.Image, 60f);
            w.Call("MainBannerManager.ClickBanner");
            Assert.True(w.Text(banner.Path) != null && w.Text(banner.Path).StartsWith(banner.Text), banner.Image + " opens: " + string.Join(" / ", w.Show().Select(t => t.Path + ": " + t.Text)));
            w.Home();
        }
    }
}
