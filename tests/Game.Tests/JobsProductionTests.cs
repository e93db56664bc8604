/*
 * Drives the port, the fusion room and the coin exchange through their client buttons and checks
 * each result twice: on the server through OnServer, and in the text the screens show. Each test
 * reads a baseline, clicks through w.Call, then asserts that the server and the shown number moved
 * by the same amount. State left by earlier tests in the collection carries over, so the tests
 * compare differences rather than fixed totals. Open, TradeMaterials and OpenCoinExchange prepare
 * what a test needs first: the unlocking stage, enough port points, or enough coins.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Production jobs: the port, the fusion room and the coin exchange, from their menus to the server and back.</summary>
[Collection(JobWorld.Collection + ".Production")]
public class JobsProductionTests
{
    readonly JobWorld w;

    public JobsProductionTests(JobWorld world)
    {
        w = world;
        // xUnit builds a new instance for every test, so each test starts from the home screen
        // whatever screen the previous test left open.
        w.Home();
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        // On failure, the message carries the output of "show", so a missing label comes with the
        // list of what was on screen.
        Assert.True(text != null, pathEnd + " is not shown:\n" + w.Execute("show"));
        // Takes the first digit run, commas included, and parses it with thousands separators
        // under the invariant culture. For example, "Point 1,250 (+3)" gives "1,250" and then
        // 1250. Text without a digit makes int.Parse throw.
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    /// <summary>The GM panel (option popup) in front, as a tester opens it.</summary>
    void GmPanel()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
    }

    /// <summary>Closes the GM panel and the option popup with their own close button, then home.</summary>
    void GmDone()
    {
        // Each HidePopup closes one layer, the GM panel and then the option popup. The cap of five
        // ends the loop if a popup never closes.
        for (int i = 0; i < 5 && w.Active<OptionPopup>() != null; i++)
            w.Call("OptionPopup.HidePopup");
        w.Home();
    }

    /// <summary>A building of the production menu (ProductionMenuManager.Click...); the port opens after stage 7-12 (the fusion room after 4-3), which the GM panel clears.</summary>
    void Open(string building)
    {
        // The GM unlock runs only while stage 7-12 is not yet cleared, so later calls go straight
        // to the menu.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1007, 100712))
        {
            GmPanel();
            w.Type("GMMenu/Act", "7");
            w.Type("GMMenu/Stage", "12");
            w.Call("GMMenu.GMOpenAdventureStage");
            GmDone();
        }
        w.Call("MainMenuLowBtnManager.ClickProduction");
        w.Call("ProductionMenuManager." + building);
    }

    /// <summary>Trades all of the first upgrade material in the port's exchange; returns the points it adds.</summary>
    int TradeMaterials()
    {
        w.Call("PortPopup.ClickExchange");
        w.Call("PortExchangeItemCell[0].Click");
        // Max selects the whole stack. The point label is read before ClickOk, while the count
        // popup is still on screen.
        w.Call("ItemCountPopup.ClickMax");
        int added = Number("ItemCountPopup/mt_Point");
        w.Call("ItemCountPopup.ClickOk");
        w.Call("PortExchangePopup.ClickOk");
        w.Call("PortExchangePopup.ClickExit");
        return added;
    }

    [Fact]
    public void PortExchangeTradesUpgradeMaterialsForPoints()
    {
        Open("ClickPort");
        int points = w.OnServer(a => a.Port.Point);
        // The three material vnums are summed. Only a decrease is asserted, not a count for each
        // item.
        int materials = w.OnServer(a => a.ItemCount(60201) + a.ItemCount(60202) + a.ItemCount(60203));

        int added = TradeMaterials();

        Assert.True(added > 0);
        Assert.Equal(points + added, w.OnServer(a => a.Port.Point));
        Assert.Equal(points + added, Number("PortPopup(Clone)/mt_HavePoint"));
        Assert.True(w.OnServer(a => a.ItemCount(60201) + a.ItemCount(60202) + a.ItemCount(60203)) < materials);
    }

    [Fact]
    public void PortItemBuyPaysTheSlotsPointsForItsItem()
    {
        Open("ClickPort");
        int price = Number("Slot0/mt_NeedPoint");
        // Trades at most three times to reach the slot price. If points are still short after
        // that, the buy goes ahead anyway.
        for (int i = 0; i < 3 && w.OnServer(a => a.Port.Point) < price; i++)
            TradeMaterials();
        int points = w.OnServer(a => a.Port.Point);
        (int vnum, int count) = w.OnServer(a => (a.Port.ItemVnum[0], a.Port.ItemCount[0]));
        int held = w.OnServer(a => a.ItemCount(vnum));

        w.Call("PortItemCell[0].Click");
        Assert.Equal(price, Number("PortItemBuyAskPopup(Clone)/mt_Point"));
        w.Call("PortItemBuyPopup.ClickBuy");

        Assert.Equal(points - price, w.OnServer(a => a.Port.Point));
        Assert.Equal(points - price, Number("PortPopup(Clone)/mt_HavePoint"));
        Assert.Equal(held + count, w.OnServer(a => a.ItemCount(vnum)));
        Assert.NotNull(w.Active<ItemGetPopup>());
    }

    [Fact]
    public void PortSlotBuyOpensTheNextSlotForItsGems()
    {
        Open("ClickPort");
        int open = w.OnServer(a => a.Port.OpenCount);
        // Slot indexes start at zero, so OpenCount is also the index of the first locked slot. For
        // example, an OpenCount of 1 means Slot1 carries the lock and its cost.
        Assert.True(open < 3, "every slot is open");
        int gem = Number("Goods/Gem");
        int cost = Number("Slot" + open + "/Lock/Cost");

        w.Call("PortItemCell[" + open + "].Click");
        w.Call("PortSlotBuyPopup.ClickBuy");

        Assert.Equal(open + 1, w.OnServer(a => a.Port.OpenCount));
        // The gem cost is taken from the slot's lock label. The server and the goods bar must both
        // drop by exactly that amount.
        Assert.Equal(gem - cost, w.OnServer(a => a.Lord.Gem));
        Assert.Equal(gem - cost, Number("Goods/Gem"));
        Assert.Null(w.Text("Slot" + open + "/Lock/Cost"));   // the slot shows its offer now
        Assert.NotNull(w.Text("Slot" + open + "/mt_NeedPoint"));
    }

    [Fact]
    public void FusionExtractionTurnsAttributePointsAndGoldIntoSoulStones()
    {
        Open("ClickFusion");
        w.Call("FusionMenuManager.ClickTest");   // the room's test button: 100 points on every attribute
        int points = Number("Attributes/Attribute1");
        int gold = Number("Goods/Gold");
        int stones = w.OnServer(a => a.SoulStones.Count);

        w.Call("FusionMenuManager.ClickExtraction 0");
        Assert.Equal("2,000", w.Text("FusionExtractionPopup(Clone)/mt_Gold"));   // fusionElementDic[1]: 40 points, 2,000 gold
        w.Call("FusionExtractionPopup.ClickExtraction 1");
        // Polls until the completion popup appears, and only then reads the new values.
        w.Until(() => w.Active<FusionExtractionCompletePopup>() != null, "the extraction's result");

        // The drop of 40 points and 2,000 gold matches the costs the extraction popup showed.
        Assert.Equal(points - 40, Number("Attributes/Attribute1"));
        Assert.Equal(gold - 2000, Number("Goods/Gold"));
        Assert.Equal(gold - 2000, w.OnServer(a => a.Lord.Gold));
        Assert.Equal(stones + 1, w.OnServer(a => a.SoulStones.Count));
    }

    [Fact]
    public void FusionSoulStoneTradeAddsTheStonesPointsToTheFirstAttribute()
    {
        Open("ClickFusion");
        int points = Number("Attributes/Attribute0");
        int stones = w.OnServer(a => a.SoulStones.Count(s => s.HeroId == 0));
        Assert.True(stones > 0, "no soul stone to trade");

        w.Call("FusionMenuManager.ClickPointAdd");
        w.Call("FusionSoulStoneCell[0].Click");
        // Number cannot be used here, because it would take the first number in the label. This
        // pattern takes the bracketed gain instead: "120 (+35)" gives 35.
        int added = int.Parse(Regex.Match(w.Text("FusionSoulStoneInvenPopup(Clone)/mt_Point"), @"\(\+(\d+)\)").Groups[1].Value, CultureInfo.InvariantCulture);
        w.Call("FusionSoulStoneInvenPopup.ClickComplete");
        w.Run(1);   // the exchange effect, then the room is set again

        Assert.Equal(points + added, w.OnServer(a => a.Fusion.Point[0]));
        Assert.Equal(points + added, Number("Attributes/Attribute0"));
        // The count uses the same HeroId == 0 filter as the baseline, so exactly one matching
        // stone is consumed.
        Assert.Equal(stones - 1, w.OnServer(a => a.SoulStones.Count(s => s.HeroId == 0)));
    }

    /// <summary>The coin exchange menu on its first tab, with GM coins when the tab is short of them.</summary>
    void OpenCoinExchange()
    {
        // Coins are added only when tab 1 holds fewer than 100, and the GM panel is closed again
        // before the menu opens.
        if (w.OnServer(a => a.GetCoinExchange(1).ExchangeCoin) < 100)
        {
            GmPanel();
            w.Call("GMMenu.GMAddCoins");
            GmDone();
        }
        w.Call("MainMenuLowBtnManager.ClickCoinExchangeMenu");
    }

    [Fact]
    public void CoinExchangeRefreshTakesTheTabsFeeForNewOffers()
    {
        OpenCoinExchange();
        int coins = Number("CoinExchangeMenu(Clone)/CoinNum");
        int refreshes = w.OnServer(a => a.GetCoinExchange(1).ChargeCount);
        Assert.Equal("x10", w.Text("CoinExchangeMenu(Clone)/RelocationNum"));   // coinExchangeAmountElementDic[1]

        w.Call("CoinExchangeMenu.ClickRelocationBtn");
        w.Call("ChoosePopup.ClickOK");

        Assert.Equal(refreshes + 1, w.OnServer(a => a.GetCoinExchange(1).ChargeCount));
        // The refresh fee of 10 matches the "x10" label. Coins drop by that amount while
        // ChargeCount rises by one.
        Assert.Equal(coins - 10, w.OnServer(a => a.GetCoinExchange(1).ExchangeCoin));
        Assert.Equal(coins - 10, Number("CoinExchangeMenu(Clone)/CoinNum"));
        int price = w.OnServer(a => a.GetCoinExchange(1).Coin[0]);
        // The path matches the first cell in the grid, which is compared with Coin[0] after the
        // refresh.
        Assert.Equal(price, Number("Grid/Cell(Clone)/NeedCoin"));   // the first new offer
    }

    [Fact]
    public void CoinExchangeBuyPaysTheOffersCoinsForItsItem()
    {
        OpenCoinExchange();
        // IndexOf(false) picks the first offer not yet bought. When every offer is bought it
        // returns -1, and the indexing on the next line throws.
        int idx = w.OnServer(a => a.GetCoinExchange(1).Reward.IndexOf(false));
        (int vnum, int count, int price) = w.OnServer(a => (a.GetCoinExchange(1).Vnum[idx], a.GetCoinExchange(1).Cnt[idx], a.GetCoinExchange(1).Coin[idx]));
        int coins = w.OnServer(a => a.GetCoinExchange(1).ExchangeCoin);
        int held = w.OnServer(a => a.ItemCount(vnum));

        w.Call("CoinExchangeMenuItemInfo[" + idx + "].ClickItemCell");
        // The confirm popup must show the same coin price that the server lists for that offer.
        Assert.Equal(price, Number("CoinExchangeResultPopup(Clone)/Confirm/Item/NeedCoin"));
        w.Call("CoinExchangeResultPopup.ClickBuyBtn");

        Assert.Equal(coins - price, w.OnServer(a => a.GetCoinExchange(1).ExchangeCoin));
        Assert.Equal(coins - price, Number("CoinExchangeMenu(Clone)/CoinNum"));
        Assert.Equal(held + count, w.OnServer(a => a.ItemCount(vnum)));
        Assert.NotNull(w.Text("CoinExchangeResultPopup(Clone)/Result/Item/Name"));
        // After the purchase, Reward[idx] turns true, which marks the offer as bought.
        Assert.True(w.OnServer(a => a.GetCoinExchange(1).Reward[idx]));
    }
}

/// <summary>
/// Ties the ".Production" collection name to one JobWorld fixture, created once and shared by every
/// test in this class.
/// </summary>
[CollectionDefinition(JobWorld.Collection + ".Production")] public class ProductionJobs : ICollectionFixture<JobWorld> { }
