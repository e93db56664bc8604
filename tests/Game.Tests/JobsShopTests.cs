using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Shop, reward and production jobs (issue 13): mail, shop, summon, in-app purchase, achievements, attendance.</summary>
[Collection(JobWorld.Collection)]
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
}
