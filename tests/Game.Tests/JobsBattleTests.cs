using System.Globalization;
using Xunit;

/// <summary>Battle jobs (issue 13): the flow around a battle, from the menus through the start and end operations to the result screen.</summary>
[Collection(JobWorld.Collection)]
public class JobsBattleTests
{
    readonly JobWorld w;

    public JobsBattleTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    static int Number(string text)
    {
        return int.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The party is filled by the auto button and saved; the lord has done the first-battle guides (the guided first
    /// battle holds the game until its guide is played).
    /// </summary>
    void AutoParty()
    {
        w.Call("EpicTales.coEndTutorial 1");
        w.Call("EpicTales.coEndTutorial 5");
        w.Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        w.Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        w.Call("NineUnitHeroSelectPanel.ClickComplete");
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
    public void AdventureStageWinGivesTheStagesGoldAndReturnsToTheLobby()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        Assert.Equal("Act 1: The Border Woods", w.Text("AdventureMenu(Clone)/mt_ActName"));
        w.Call("AdventureMenu.ClickStage 100101");
        Assert.Equal("Forest Edge", w.Text("NineUnitSelectPopup(Clone)/stageTitleText"));
        AutoParty();
        int gold = w.OnServer(a => a.Lord.Gold);
        int stamina = w.OnServer(a => a.Lord.BlackStone);

        w.Call("BattleStartButton[0].StartBattle");
        Assert.Equal(stamina - 6, w.OnServer(a => a.Lord.BlackStone));   // the stage's ReqStone
        WinBattle("BattleMgr.CoEndAdventure false");
        Assert.Equal("Lord gold: 100", w.Text("Reward/Win/lordGoldText"));   // the stage's RewardGold

        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        int now = w.OnServer(a => a.Lord.Gold);
        Assert.True(now >= gold + 100, "gold " + gold + " -> " + now);
        Assert.Equal(now.ToString("n0", CultureInfo.InvariantCulture), w.Text("Goods/Gold"));
    }
}
