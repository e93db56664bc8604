using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Island tickets bought for gems and the fusion room's crystal upgrade, from their screens to the server and back.</summary>
[Collection(JobWorld.Collection + ".Purchase")]
public class JobsPurchaseTests
{
    readonly JobWorld w;

    public JobsPurchaseTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        Assert.True(text != null, pathEnd + " is not shown");
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    /// <summary>The blue island menu, with the islands open (adventure to 7-6 through the GM panel) and a guild joined.</summary>
    void OpenIslands()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1007, 100706))
        {
            w.GmOpenStage(7, 6);
            w.Home();
        }
        w.JoinGuild();
        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickBlueIslandBtn");
    }

    /// <summary>The popup offers a ticket only when none is left: the last one goes into a battle (left at once).</summary>
    void SpendTicket(System.Func<int> tickets, string enter, string scene)
    {
        if (tickets() == 0)
            return;
        w.Call(enter);
        w.StartBattle(scene);
        w.Home();
        OpenIslands();
    }

    /// <summary>The ticket popup of the menu (open with none left), one ticket bought, the menu's count and the gems.</summary>
    void BuyTicket(string charge, string label, System.Func<int> tickets)
    {
        int gem = w.OnServer(a => a.Lord.Gem);
        w.Call(charge);
        Assert.Equal("0", w.Text("IslandTicketBuyPopup(Clone)/mt_HaveCount"));
        Assert.Equal("50", w.Text("IslandTicketBuyPopup(Clone)/mt_Cost"));
        w.Call("IslandTicketBuyPopup.ClickBuy");
        Assert.Equal(1, tickets());
        Assert.Equal(gem - 50, w.OnServer(a => a.Lord.Gem));
        Assert.Equal(gem - 50, Number("Goods/Gem"));
        Assert.Equal(string.Format(Translation.GetStr(2298), 1), w.Text("BlueIslandMenu(Clone)/" + label));
    }

    [Fact]
    public void IslandTicketsAreBoughtForGemsAndTakeThePlayerIntoTheirBattles()
    {
        // Blue: a hunting island (they stay closed while a guild boss is out, so before the boss).
        OpenIslands();
        System.Func<int> blue = () => w.OnServer(a => a.Lord.BlueIslandTicket);
        SpendTicket(blue, "BlueIslandMenu.ClickIsland 0", "TestScene");
        BuyTicket("BlueIslandMenu.ChargeStageTicket", "BlueTicket", blue);
        w.Call("BlueIslandMenu.ClickIsland 0");
        w.StartBattle("TestScene");
        Assert.Equal(0, blue());

        // Red: the guild boss's raid.
        w.Home();
        OpenIslands();
        w.Call("BlueIslandMenu.ClickEncounterBoss");
        System.Func<int> red = () => w.OnServer(a => a.Lord.RedIslandTicket);
        SpendTicket(red, "BlueIslandMenu.ClickBossRaid", "AbyssScene");
        BuyTicket("BlueIslandMenu.ChargeRaidicket", "RedTicket", red);
        w.Call("BlueIslandMenu.ClickBossRaid");
        w.StartBattle("AbyssScene");
        Assert.Equal(0, red());
    }

    [Fact]
    public void CrystalUpgradeSpendsCrystalsPointsAndGoldAndRaisesThePointsAGrade()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1004, 100403))
        {
            w.GmOpenStage(4, 3);
            w.Home();
        }
        w.Call("MainMenuLowBtnManager.ClickProduction");
        w.Call("ProductionMenuManager.ClickFusion");
        w.Call("FusionMenuManager.ClickTest");   // the room's test button: 100 points on every attribute, 10 of each crystal
        int crystals = Number("Crystals/Crystal0");
        int first = Number("Attributes/Attribute0");
        int second = Number("Attributes/Attribute1");
        int gold = Number("Goods/Gold");

        w.Call("FusionMenuManager.ClickUpgrade 0");
        Assert.Equal(crystals + "/5", w.Text("FusionExchangePopup(Clone)/mt_CrystalCount"));   // fusionElementDic[0]: 5 crystals, 100 points, 5,000 gold
        Assert.Equal("5,000", w.Text("FusionExchangePopup(Clone)/mt_Gold"));
        w.Call("FusionExchangePopup.ClickExchange");
        w.Run(4);   // the upgrade effect (3.5 s), then the room is set again

        Assert.Equal(crystals - 5, Number("Crystals/Crystal0"));
        Assert.Equal(crystals - 5, w.OnServer(a => a.ItemCount(63001)));
        Assert.Equal(first - 100, Number("Attributes/Attribute0"));
        Assert.Equal(second + 100, Number("Attributes/Attribute1"));
        Assert.Equal(second + 100, w.OnServer(a => a.Fusion.Point[1]));
        Assert.Equal(gold - 5000, Number("Goods/Gold"));
        Assert.Equal(gold - 5000, w.OnServer(a => a.Lord.Gold));
    }
}

[CollectionDefinition(JobWorld.Collection + ".Purchase")] public class PurchaseJobs : ICollectionFixture<JobWorld> { }
