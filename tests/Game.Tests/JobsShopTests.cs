using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Shop, reward and production jobs: mail, shop, summon, in-app purchase, achievements, attendance.</summary>
[Collection(JobWorld.Collection + ".Shop")]
public class JobsShopTests
{
    readonly JobWorld w;

    public JobsShopTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    static int Number(string text)
    {
        return int.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    int Gold { get { return Number(w.Text("Goods/Gold")); } }
    int Gem { get { return Number(w.Text("Goods/Gem")); } }
    int Stamina { get { return Number(w.Text("Goods/BlackStone/Value").Split('/')[0]); } }

    /// <summary>Opens the shop on a tab (ShopType value), as its tab buttons do.</summary>
    void OpenShop(ShopType tab)
    {
        w.Call("MainMenuLowBtnManager.ClickShopMenu");
        w.Call("ShopMenu.ChangeShop " + (int)tab);
    }

    [Fact]
    public void TakingTheWelcomeMailCreditsItsAttachmentsAndDeletingItEmptiesTheBox()
    {
        w.Call("GoodsCanvas.ClickMailPopup");
        int index = w.OnServer(a => a.Posts.FindIndex(p => p.title == "Welcome"));
        Assert.True(index >= 0, "no welcome mail");
        int count = w.OnServer(a => a.Posts.Count);
        Assert.Equal("Mail " + count + "/200", w.Text("MailMenu(Clone)/mailCount"));
        int gold = Gold, gem = Gem;

        w.Call("MailCell[" + index + "].ClickCell");
        Assert.Equal("A gift for your first steps.", w.Text("MailDetailPopup(Clone)/mt_Body"));
        w.Call("MailDetailPopup.ClickGet");
        Assert.Equal(gold + 5000, Gold);
        Assert.Equal(gem + 100, Gem);

        // The taken mail stays until deleted: its button now deletes it.
        w.Call("MailCell[" + index + "].ClickCell");
        w.Call("MailDetailPopup.ClickGet");
        Assert.Equal("Mail " + (count - 1) + "/200", w.Text("MailMenu(Clone)/mailCount"));
        Assert.DoesNotContain(w.Show(), t => t.Path.EndsWith("/Title") && t.Text == "Welcome");
    }

    [Fact]
    public void GoldAndStaminaPacksCostTheGemsTheirCellsShow()
    {
        OpenShop(ShopType.Gold);
        int gold = Gold, gem = Gem, stamina = Stamina;
        int goldPrice = Number(w.Text("GoldMenu(Clone)/Gold0/PriceText"));
        int goldAmount = Number(w.Text("GoldMenu(Clone)/Gold0/Title1").Split(' ')[0]);
        int shoesPrice = Number(w.Text("GoldMenu(Clone)/Shoes0/PriceText"));
        int shoesAmount = Number(w.Text("GoldMenu(Clone)/Shoes0/Title1").Split(' ')[0]);

        w.Call("ShopCell[0].Click 0");
        w.Call("ShopBuyResultPopup.BuyClick");
        Assert.Equal(gold + goldAmount, Gold);
        Assert.Equal(gem - goldPrice, Gem);

        w.Call("ShopCell[1].Click 0");
        w.Call("ShopBuyResultPopup.BuyClick");
        Assert.Equal(stamina + shoesAmount, Stamina);
        Assert.Equal(gem - goldPrice - shoesPrice, Gem);
        Assert.Equal(gem - goldPrice - shoesPrice, w.OnServer(a => a.Lord.Gem));
    }

    [Fact]
    public void HeroSummonCostsOneHundredFiftyGemsAndGivesAHero()
    {
        OpenShop(ShopType.Summon);
        int gem = Gem;
        int heroes = w.OnServer(a => a.Heroes.Count(h => h.HeroGrade > 0)), seeds = w.OnServer(a => a.Heroes.Sum(h => h.SoulStone));

        w.Call("ShopCell[0].Click 0");
        Assert.Equal("150", w.Text("ShopBuyResultPopup(Clone)/Confirm/Title2"));
        w.Call("ShopBuyResultPopup.BuyClick");

        Assert.Equal(gem - 150, Gem);
        // A new hero, or a known one's seeds.
        Assert.True(w.OnServer(a => a.Heroes.Count(h => h.HeroGrade > 0)) > heroes || w.OnServer(a => a.Heroes.Sum(h => h.SoulStone)) > seeds);
    }

    [Fact]
    public void GemPurchaseIsRefusedWithoutAStore()
    {
        OpenShop(ShopType.Gem);
        int gem = Gem;
        w.Call("ShopCell[1].Click 0");
        if (w.Active<SetUpBuyAgePopup>() != null)
        {
            w.Call("SetUpBuyAgePopup.ClickAgeBtn 3");
            w.Call("ShopCell[1].Click 0");
        }
        w.Call("ShopBuyResultPopup.BuyClick");

        Assert.Equal(gem, Gem);
        Assert.Equal(gem, w.OnServer(a => a.Lord.Gem));
        Assert.Equal(0, w.OnServer(a => a.PurchaseGem));
    }

    [Fact]
    public void NewbieAchievementPaysItsGemsOnce()
    {
        w.Call("GoodsCanvas.ClickMissionPopup");
        int gem = Gem;
        w.Call("AchievementMenu.GetAchievementItem 1");
        Assert.Equal(gem + 20, Gem);
        Assert.Equal("+10", w.Text("AchievementRewardPopup(Clone)/mt_LordExp"));

        w.Call("UIManager.AllPopupHide");
        w.Call("AchievementMenu.GetAchievementItem 1");
        Assert.Equal(gem + 20, Gem);
    }

    [Fact]
    public void MissionPastItsFirstStepOffersItsNextStep()
    {
        // Mission 2 pays a step per 5: the lord has 10 of it and took the first step.
        w.OnServer(a => a.Achievements[2] = new SvrAchievement { Vnum = 2, Count = 10, Step = 1 });
        w.Relaunch();
        w.Home();
        w.Call("GoodsCanvas.ClickMissionPopup");
        w.Call("AchievementMenu.AchievementInitSetting Mission");   // the mission tab
        MissionCell cell = UnityEngine.EngineLoop.FindScripts<MissionCell>().FirstOrDefault(c => c.mt_Title1.text == Translation.GetStr(9000020));
        Assert.True(cell != null, "mission 2 not listed:\n" + w.Execute("show"));

        Assert.Equal(Translation.GetStr(6058), cell.mg_RewardBtn.BtnText.text);   // "complete"
        Assert.True(cell.mg_RewardBtn.GetComponent<ButtonSound>().interactable);
    }

    [Fact]
    public void AttendanceCalendarClaimsTodaysReward()
    {
        Assert.False(w.OnServer(a => a.Lord.AttendReward));
        Assert.Equal(0, w.OnServer(a => a.Lord.AttendCount));
        int gold = Gold;
        w.Call("GoodsCanvas.ClickDayRewardPopup");

        // Day 1 pays 1,000 gold: it is taken as the calendar opens, which then gives way to the reward popup.
        Assert.Equal(gold + 1000, Gold);
        Assert.NotNull(w.Active<AchievementRewardPopup>());
        Assert.Null(w.Active<DayRewardPopup>());
        Assert.True(w.OnServer(a => a.Lord.AttendReward));
    }

    /// <summary>Closes a popup with its own close button (HidePopup), layer by layer.</summary>
    void Close<T>() where T : UnityEngine.MonoBehaviour
    {
        for (int i = 0; i < 5 && w.Active<T>() != null; i++)
            w.Call(typeof(T).Name + ".HidePopup");
    }

    /// <summary>
    /// Runs a production job: the adventure is cleared through act 4 (up to act 5) with the GM panel (the buildings need
    /// it), the production menu opened, and afterwards the adventure progress set back as it was (other jobs share
    /// the lord).
    /// </summary>
    void InProduction(Action job)
    {
        (int Act, int Stage) before = JobWorld.FurthestClear();
        Close<UserInfoPopup>();
        w.SetAdventure((5, 1));   // act 4 cleared whole, whatever stage number the field holds
        try
        {
            w.Call("MainMenuLowBtnManager.ClickProduction");
            w.Run(3);   // the unlock effect of newly opened buildings
            job();
        }
        finally
        {
            Close<MinePopup>();
            Close<TownPopup>();
            Close<MagicsocietyPopup>();
            w.Home();
            Close<UserInfoPopup>();
            w.SetAdventure(before);
        }
    }

    [Fact]
    public void MineRockOpensOnTheThirdTapAndShowsItsYield()
    {
        InProduction(() =>
        {
            w.Call("ProductionMenuManager.ClickMine");
            int opened = w.OnServer(a => a.Mine.OpenCount);
            Assert.Equal("3/3", w.Text("MinePopup(Clone)/mt_Count"));

            w.Call("RockCell[0].Click");
            w.Call("RockCell[0].Click");
            Assert.Equal(opened, w.OnServer(a => a.Mine.OpenCount));
            w.Call("RockCell[0].Click");

            Assert.Equal(opened + 1, w.OnServer(a => a.Mine.OpenCount));
            // The rock shows the count the server credited for it (as "x3", or "500" for gold).
            int count = w.OnServer(a => a.Mine.ItemCount[Enumerable.Range(0, a.Mine.ItemVnum.Count).First(i => a.Mine.SlotOpen[i] == 0 && a.Mine.ItemVnum[i] != 0)]);
            Assert.Contains(count.ToString("n0", CultureInfo.InvariantCulture), w.Text("Rock0/ItemKindSet(Clone)/mt_ItemCount"));
        });
    }

    [Fact]
    public void MineFreshDayLeavesTheRocksUncovered()
    {
        InProduction(() =>
        {
            w.Call("ProductionMenuManager.ClickMine");
            w.Call("MinePopup.TestReset");   // no round used today, no rock opened
            w.Run(1f);

            Assert.Equal("3/3", w.Text("MinePopup(Clone)/mt_Count"));
            Assert.NotNull(UnityEngine.GameObject.Find("SubPopupCanvas(Clone)"));
            Assert.Null(UnityEngine.GameObject.Find("SubPopupCanvas(Clone)/mg_AllOpenBg"));   // the all-open cover is shown only when no round is left
        });
    }

    [Fact]
    public void MineRoundOpensAllFiveRocksAndShowsWhatItGave()
    {
        InProduction(() =>
        {
            w.Call("ProductionMenuManager.ClickMine");
            w.Call("MinePopup.TestReset");   // the popup's test button: a fresh round (other jobs share the mine)
            for (int rock = 0; rock < 5; rock++)
                for (int tap = 0; tap < 3; tap++)
                    w.Call("RockCell[" + rock + "].Click");
            w.Until(() => w.Active<MineAllOpenPopup>() != null, "the all-open popup");

            Assert.Equal(5, w.OnServer(a => a.Mine.OpenCount));
            // One line per item the round gave, its counts summed.
            Dictionary<int, int> given = w.OnServer(a => a.Mine.ItemVnum.Select((v, i) => (v, a.Mine.ItemCount[i])).GroupBy(p => p.v).ToDictionary(g => g.Key, g => g.Sum(p => p.Item2)));
            List<string> lines = w.Show().FindAll(t => t.Path.Contains("AllOpenPopup/Item") && t.Path.EndsWith("/Count")).Select(t => t.Text).ToList();
            Assert.Equal(given.Values.Select(n => "x" + n).OrderBy(x => x), lines.OrderBy(x => x));
            w.Call("MineAllOpenPopup.ClickHide");
            w.Call("MinePopup.TestReset");
        });
    }

    [Fact]
    public void EventTabSummonsForItsGemsAndItsBoxIsDrawnAndReset()
    {
        if (EpicTales.IsTutorial(9))
        {
            // The event tab waits for the shop's guide, the opening tutorial's last: the lobby of a new start shows the
            // guides from the first one on, and the lord follows them to their end.
            w.Relaunch();
            w.FollowTheGuides();
            w.Home();
        }
        OpenShop(ShopType.Event);
        Assert.NotNull(w.Active<EventMenu>());
        int gem = Gem;
        int heroes = w.OnServer(a => a.Heroes.Count(h => h.HeroGrade > 0)), seeds = w.OnServer(a => a.Heroes.Sum(h => h.SoulStone));
        int posts = w.OnServer(a => a.Posts.Count);

        w.Call("ShopCell[3].Click 0");   // the fourth event summon, with the event box
        Assert.Equal("100", w.Text("ShopBuyResultPopup(Clone)/Confirm/Title2"));
        Assert.Equal("0/5", w.Text("Confirm/BoxGacha/Box4/Count"));   // boxGachaDataList[4]: 5 of 60101, none drawn
        w.Call("ShopBuyResultPopup.BuyClick");

        Assert.Equal(gem - 100, Gem);
        Assert.Equal(gem - 100, w.OnServer(a => a.Lord.Gem));
        Assert.True(w.OnServer(a => a.Heroes.Count(h => h.HeroGrade > 0)) > heroes || w.OnServer(a => a.Heroes.Sum(h => h.SoulStone)) > seeds);
        int prize = w.OnServer(a => a.Lord.EventShop.BoxItemCount.FindIndex(n => n > 0));
        Assert.True(prize >= 0, "no prize drawn from the box");
        Assert.Equal(posts + 1, w.OnServer(a => a.Posts.Count));   // the prize comes by mail

        w.Call("ShopCell[3].Click 0");
        string drawn = w.Text("Confirm/BoxGacha/Box" + prize + "/Count");
        Assert.Equal(drawn.Split('/')[1], drawn.Split('/')[0]);
        w.Call("BoxGatchaItemMgr.ClickResetBtn");
        w.Call("PopupInChoosePopup.ClickOK");

        Assert.All(w.OnServer(a => a.Lord.EventShop.BoxItemCount.ToList()), n => Assert.Equal(0, n));
        Assert.StartsWith("0/", w.Text("Confirm/BoxGacha/Box" + prize + "/Count"));
        w.Call("ShopBuyResultPopup.HidePopup");
    }

    [Fact]
    public void TownDispatchSendsTheChosenHeroForAnHourAndCancelCallsItBack()
    {
        InProduction(() =>
        {
            w.Call("ProductionMenuManager.ClickTown");
            Assert.Equal(0, w.OnServer(a => a.Town.HeroId1));
            Assert.Null(w.Text("Item0/HeroIcon/mt_Time"));

            w.Call("TownPopup.SelectItem 0");        // the empty job: hero choice
            w.Call("ProductionHeroCell[0].Click");
            w.Call("TownSelectHero.ClickDispatch");

            int hero = w.OnServer(a => a.Town.HeroId1);
            Assert.NotEqual(0, hero);
            Assert.True(w.OnServer(a => a.Town.Dispatch1));
            Assert.StartsWith("59:", w.Text("Item0/HeroIcon/mt_Time"));   // one hour, counting down

            w.Call("TownPopup.SelectItem 0");        // a running job: the call-back question
            w.Call("HeroDispatchCancelPopup.ClickOk");
            Assert.Equal(0, w.OnServer(a => a.Town.HeroId1));
            Assert.Null(w.Text("Item0/HeroIcon/mt_Time"));
        });
    }

    [Fact]
    public void PurchaseHistoryShowsNoStorePurchasesAndTheBalances()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ClickBuyInfoBtn");
        string gem = Gem.ToString("n0", CultureInfo.InvariantCulture), gold = Gold.ToString("n0", CultureInfo.InvariantCulture);
        Assert.EndsWith(" : 0\\n" + "Gem info : " + gem, w.Text("buyInfoPopup/gemInfoText"));
        Assert.EndsWith(" : 0\\n" + "Gold info : " + gold, w.Text("buyInfoPopup/goldInfoText"));
        w.Call("BuyInfoPopup.HidePopup");
        Close<OptionPopup>();
    }

    [Fact]
    public void MagicSocietyMakesASpellForItsGoldAndMakeNowFinishesIt()
    {
        InProduction(() =>
        {
            w.Call("ProductionMenuManager.ClickMagicSociety");
            int left = w.OnServer(a => a.MagicSociety.UseMakeCount);
            Assert.Equal("Use make count: " + left + " / 5", w.Text("MagicsocietyPopup(Clone)/mt_UseMakeCount"));

            w.Call("MakeItemCell[0].ClickItem 0");   // the first spell of the first row
            int gold = Gold, price = Number(w.Text("MagicsocietyPopup(Clone)/mt_Gold")), now = Number(w.Text("MagicsocietyPopup(Clone)/mt_Cash"));
            const int vnum = 60202;   // productionSpellElementDic[1], first spell
            int items = w.OnServer(a => a.ItemCount(vnum));
            w.Call("MagicsocietyPopup.ClickMake");
            Assert.Equal(gold - price, Gold);
            Assert.Equal("Use make count: " + (left - 1) + " / 5", w.Text("MagicsocietyPopup(Clone)/mt_UseMakeCount"));
            Assert.StartsWith("Make time: ", w.Text("MagicsocietyPopup(Clone)/mt_MakeTime"));

            w.Call("MagicsocietyPopup.ClickMakeNow");
            w.Call("MagicSocityMakeNowPopup.ClickOk");
            Assert.Equal(gold - price - now, Gold);
            Assert.Equal(items + 1, w.OnServer(a => a.ItemCount(vnum)));
            Assert.Equal("x1", w.Text("ItemGetPopup(Clone)/Item/mt_ItemCount"));
        });
    }
}
