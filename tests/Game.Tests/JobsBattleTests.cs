using System.Linq;
using System.Globalization;
using Xunit;

/// <summary>Battle jobs (issue 13): the flow around a battle, from the menus through the start and end operations to the result screen.</summary>
[Collection(JobWorld.Collection + ".Battle")]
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

    /// <summary>
    /// Waits for the battle scene (tapping Skip on a stage's opening dialogue); when the battle has not ended by
    /// itself, ends it as won the game's own way; then waits for the result screen's buttons.
    /// </summary>
    void WinBattle(string end, float naturalEnd = 20f, string scene = "TestScene")
    {
        w.Until(() => w.Scene() == scene && !w.SceneLoading, "the battle scene");
        w.Run(1f);
        if (w.Active<TutorialPanelMgr>() != null)
            w.Call("TutorialPanelMgr.AllSkip");
        if (!w.RunUntil(() => w.Shows("Lord gold"), naturalEnd))
            w.Call(end);
        w.Until(() => w.Active<RewardEndBtn>() != null, "the result screen's buttons", 60f);
    }

    /// <summary>Opens the party popup of an act 1 stage from the lobby.</summary>
    void OpenStage(int stage)
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage " + stage);
    }

    /// <summary>Plays an adventure stage to a win and goes home from the result screen.</summary>
    void PlayStage(int stage)
    {
        OpenStage(stage);
        Assert.True(w.Active<NineUnitSelectPopup>() != null, "stage " + stage + " does not open:\n" + w.Execute("show"));
        AutoParty();
        w.Call("BattleStartButton[0].StartBattle");
        WinBattle("BattleMgr.CoEndAdventure false", 1f);
        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
    }

    /// <summary>When the lord's stamina is below a stage's price, buys the first stamina pack in the shop.</summary>
    void EnsureStamina()
    {
        if (w.OnServer(a => a.Lord.BlackStone) >= 6)
            return;
        w.Call("MainMenuLowBtnManager.ClickShopMenu");
        w.Call("ShopMenu.ChangeShop " + (int)ShopType.Gold);
        w.Call("ShopCell[1].Click 0");
        w.Call("ShopBuyResultPopup.BuyClick");
        w.Home();
    }

    /// <summary>Clears the adventure stages in order (twelve an act) up to and with the given one.</summary>
    void ClearUpTo(int last)
    {
        for (int stage = 100101; stage <= last; stage = stage % 100 == 12 ? stage + 89 : stage + 1)
        {
            int map = stage / 100, number = stage;
            if (w.OnServer(a => a.GetAdventure(map, number).ClearCount) > 0)
                continue;
            EnsureStamina();
            PlayStage(stage);
        }
    }

    [Fact]
    public void AdventureStageWinGivesTheStagesGoldAndReturnsToTheLobby()
    {
        EnsureStamina();
        OpenStage(100101);
        Assert.Equal("Forest Edge", w.Text("NineUnitSelectPopup(Clone)/stageTitleText"));
        AutoParty();
        int gold = w.OnServer(a => a.Lord.Gold);
        int shown = Number(w.Text("Goods/Gold"));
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
        Assert.Equal(now - gold, Number(w.Text("Goods/Gold")) - shown);   // the lobby shows what the server credited
    }

    [Fact]
    public void ResettingAStagesEntriesCostsTheShownGems()
    {
        OpenStage(100101);
        int gems = w.OnServer(a => a.Lord.Gem);
        w.Call("NineUnitSelectPopup.ClickEnterCntResetBtn");
        Assert.StartsWith("Forest Edge", w.Text("ChargeEnterCntPopup(Clone)/stageText"));
        int price = Number(w.Text("ChargeEnterCntPopup(Clone)/gemNumText"));

        w.Call("ChargeEnterCntPopup.ClickResetBtn");
        Assert.Equal(gems - price, w.OnServer(a => a.Lord.Gem));
        Assert.Equal((gems - price).ToString("n0", CultureInfo.InvariantCulture), w.Text("Goods/Gem"));
    }

    [Fact]
    public void SweepOfAThreeStarStageUsesAKeyAndStaminaAndGivesTheGold()
    {
        if (w.OnServer(a => a.GetAdventure(1001, 100101).Star) < 3)
            PlayStage(100101);
        EnsureStamina();
        OpenStage(100101);
        int keys = Number(w.Text("NineUnitSelectPopup(Clone)/autoBattleTicketText"));
        int gold = w.OnServer(a => a.Lord.Gold);
        int stamina = w.OnServer(a => a.Lord.BlackStone);

        w.Call("NineUnitSelectPopup.ClickAutoBattleBtn");
        Assert.Equal(keys.ToString(CultureInfo.InvariantCulture), w.Text("AutoBattleRewardPopup(Clone)/ticketNumText"));
        w.Call("AutoBattleRewardPopup.ClickRetryBtn");

        Assert.Equal((keys - 1).ToString(CultureInfo.InvariantCulture), w.Text("AutoBattleRewardPopup(Clone)/ticketNumText"));
        Assert.Equal(gold + 100, w.OnServer(a => a.Lord.Gold));
        Assert.Equal(stamina - 6, w.OnServer(a => a.Lord.BlackStone));
        Assert.Equal((gold + 100).ToString("n0", CultureInfo.InvariantCulture), w.Text("Goods/Gold"));
    }

    [Fact]
    public void DungeonStageWinSpendsATryAndGivesTheStagesGold()
    {
        ClearUpTo(100201);   // the dungeons open with stage 2-1
        EnsureStamina();
        w.Call("MainMenuLowBtnManager.ClickDungeon");
        int tries = Number(w.Text("DungeonMenu(Clone)/mt_Count").Split('/')[0]);
        w.Call("DungeonMenu.ClickStage 0");
        Assert.True(w.Active<NineUnitSelectPopup>() != null, "the dungeon stage does not open:\n" + w.Execute("show"));
        AutoParty();
        int gold = w.OnServer(a => a.Lord.Gold);

        w.Call("BattleStartButton[0].StartBattle");
        WinBattle("BattleMgr.CoEndDungeon false");
        Assert.Equal("Lord gold: 800", w.Text("Reward/Win/lordGoldText"));   // the dungeon stage's RewardGold

        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        Assert.True(w.OnServer(a => a.Lord.Gold) >= gold + 800);
        w.Call("MainMenuLowBtnManager.ClickDungeon");
        Assert.Equal((tries - 1).ToString(CultureInfo.InvariantCulture), w.Text("DungeonMenu(Clone)/mt_Count").Split('/')[0]);
    }

    /// <summary>The tap on a start button of the party popup, by its name there (the popup has one per battle kind).</summary>
    void TapStart(string button)
    {
        string[] lines = w.Execute("objects BattleStartButton").Split('\n').Where(l => l.Contains("[BattleStartButton")).ToArray();
        int index = System.Array.FindIndex(lines, l => l.Contains("/" + button + " "));
        Assert.True(index >= 0, button + " is not shown");
        w.Call("BattleStartButton[" + index + "].StartBattle");
    }

    [Fact]
    public void AbyssFloorWinSpendsATicketAndClearsTheFloor()
    {
        ClearUpTo(100312);   // the abyss opens with stage 3-12
        w.Call("MainMenuLowBtnManager.ClickAbyssMenu");
        int tickets = Number(w.Text("AbyssMenu(Clone)/mt_Ticket").Split('/')[0]);
        string floor = w.Text("AbyssMenu(Clone)/mt_NextFloor");
        w.Call("AbyssMenu.ClickEnter");
        w.Call("AbyssReadyMenu.ClickReady");
        Assert.True(w.Active<NineUnitSelectPopup>() != null, "the abyss party does not open:\n" + w.Execute("show"));
        AutoParty();
        int gold = w.OnServer(a => a.Lord.Gold);
        int shown = Number(w.Text("Goods/Gold"));

        TapStart("abyssBattleStartBtn");
        WinBattle("BattleMgr.CoEndAbyss false", 1f, "AbyssScene");
        Assert.Equal(tickets - 1, w.OnServer(a => a.Lord.AbyssTicket));

        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
        Assert.Equal(w.OnServer(a => a.Lord.Gold) - gold, Number(w.Text("Goods/Gold")) - shown);   // the floor's gold, on both sides
        w.Call("MainMenuLowBtnManager.ClickAbyssMenu");
        Assert.Equal(floor, w.Text("AbyssMenu(Clone)/mt_ClearStep"));
        Assert.Equal((tickets - 1).ToString(CultureInfo.InvariantCulture), w.Text("AbyssMenu(Clone)/mt_Ticket").Split('/')[0]);
    }
}
