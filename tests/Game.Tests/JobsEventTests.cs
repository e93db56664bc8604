using System.Globalization;
using Xunit;

/// <summary>Event jobs (issue 13): volcano island, treasure hunt, point exchange, event boss raid, rankings.</summary>
[Collection(JobWorld.Collection)]
public class JobsEventTests
{
    readonly JobWorld w;

    public JobsEventTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    static int Number(string text)
    {
        return int.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    /// <summary>Fills the party with the auto button (after the first-battle guides) and starts the battle.</summary>
    void StartWithAutoParty()
    {
        w.Call("EpicTales.coEndTutorial 1");
        w.Call("EpicTales.coEndTutorial 5");
        w.Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        w.Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        w.Call("NineUnitHeroSelectPanel.ClickComplete");
        w.Call("BattleStartButton[0].StartBattle");
    }

    /// <summary>Waits for the battle scene; when the battle has not ended by itself, ends it as won the game's own way.</summary>
    void WinBattle(string end)
    {
        w.Until(() => w.Scene() == "TestScene" && !w.SceneLoading, "the battle scene");
        if (!w.RunUntil(() => w.Shows("Lord gold"), 20f))
            w.Call(end);
        w.Until(() => w.Active<RewardEndBtn>() != null, "the result screen's buttons", 60f);
    }

    [Fact]
    public void VolcanoIslandWinRaisesTheRankingScore()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickVolcanoIsland");
        Assert.StartsWith("> 1.", w.Text("VolcanoIslandMenu(Clone)/mt_StageList"));
        long score = w.OnServer(a => a.RankEvent == null ? 0 : a.RankEvent.rankScore);
        int stamina = w.OnServer(a => a.Lord.BlackStone);

        w.Call("VolcanoIslandMenu.ClickStart");
        StartWithAutoParty();
        Assert.Equal(stamina - 6, w.OnServer(a => a.Lord.BlackStone));
        WinBattle("BattleMgr.CoEndRankEvent false");
        long now = w.OnServer(a => a.RankEvent.rankScore);
        Assert.True(now > score, "score " + score + " -> " + now + " log " + w.LogPath);

        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickVolcanoIsland");
        Assert.Equal(now, Number(w.Text("VolcanoIslandMenu(Clone)/mt_MyPoint")));
    }

    [Fact]
    public void TreasureHuntWinGivesTheStagesGoldAndOpensTheNextStage()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickTreasureEvent");
        Assert.Contains("2. Sunken Hoard  [X]", w.Text("TreasureEventMenu(Clone)/mt_StageList"));   // locked until stage 1 is cleared
        int gold = w.OnServer(a => a.Lord.Gold);

        w.Call("TreasureEventMenu.ClickStage 0");
        StartWithAutoParty();
        WinBattle("BattleMgr.CoEndTreasureEvent false");
        Assert.Equal("Lord gold: 500", w.Text("Reward/Win/lordGoldText"));   // the stage's RewardGold
        Assert.True(w.OnServer(a => a.Lord.Gold) >= gold + 500);

        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickTreasureEvent");
        Assert.DoesNotContain("Sunken Hoard  [X]", w.Text("TreasureEventMenu(Clone)/mt_StageList"));
    }

    [Fact]
    public void PointExchangeWinGivesTheEventPoints()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickPointEvent");
        int points = w.OnServer(a => a.Lord.EventCoin);

        w.Call("TreasureEventMenu.ClickStage 0");
        StartWithAutoParty();
        WinBattle("BattleMgr.CoEndPointEvent false");
        Assert.Equal("Lord gold: 400", w.Text("Reward/Win/lordGoldText"));   // the stage's RewardGold
        Assert.Equal(points + 10, w.OnServer(a => a.Lord.EventCoin));
    }
}
