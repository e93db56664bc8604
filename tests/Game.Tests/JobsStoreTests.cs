using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Shop and mail jobs: trophy shop, gem-priced packages, friendship mail, coupon, lord name.</summary>
[Collection(JobWorld.Collection + ".Store")]
public class JobsStoreTests
{
    readonly JobWorld w;

    public JobsStoreTests(JobWorld world)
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

    /// <summary>Trophies from the GM panel's coin button (every exchange coin +10,000), then the shop's trophy tab.</summary>
    void OpenTrophyShop()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
        w.Call("GMMenu.GMAddCoins");
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickShopMenu");
        w.Call("ShopMenu.ChangeShop " + (int)ShopType.Trophy);
    }

    [Fact]
    public void TrophyShopItemCostsItsTrophiesAndGivesGold()
    {
        OpenTrophyShop();
        int trophies = Number(w.Text("ShopMenu(Clone)/trophyText")), gold = Gold;
        Assert.Equal("5", w.Text("TrophyMenu(Clone)/Scroll/Trophy0/PriceText"));   // the first buy's price

        w.Call("ShopCell[0].Click 0");
        w.Call("ShopBuyResultPopup.BuyClick");

        Assert.Equal((trophies - 5).ToString("n0", CultureInfo.InvariantCulture), w.Text("ShopMenu(Clone)/trophyText"));
        Assert.Equal(trophies - 5, w.OnServer(a => a.GetCoinExchange(1).ExchangeCoin));
        Assert.Equal(gold + 5000, Gold);
    }

    [Fact]
    public void TrophyShopHeroIsTheOneChosen()
    {
        OpenTrophyShop();
        int trophies = Number(w.Text("ShopMenu(Clone)/trophyText"));
        int price = Number(w.Text("TrophyMenu(Clone)/Scroll/Trophy4/PriceText"));
        // The hero list is the hero table in vnum order: choose the first hero the lord has not got.
        var heroes = EpicTales.s_Instance.baseObjDic.Keys.OrderBy(k => k).ToList();
        int row = heroes.FindIndex(v => EpicTales.s_Instance.baseObjDic[v].m_iGrade <= 0);

        w.Call("ShopCell[4].Click 0");
        w.Call("SelectHeroSummonPopup.SettingSelectIdx " + row);
        w.Call("SelectHeroSummonPopup.ClickSelect");   // to the buy view
        w.Call("SelectHeroSummonPopup.ClickSelect");   // buy

        Assert.Equal((trophies - price).ToString("n0", CultureInfo.InvariantCulture), w.Text("ShopMenu(Clone)/trophyText"));
        Assert.True(w.OnServer(a => a.FindHero(heroes[row]).HeroGrade) > 0);
        Assert.True(EpicTales.s_Instance.baseObjDic[heroes[row]].m_iGrade > 0);
    }

    [Fact]
    public void GrowthPackageCostsTheGemsItsConfirmationShows()
    {
        w.Call("MainMenuBtnManager.ClickPackageBtn");
        int gem = Gem, gold = Gold;
        w.Call("PackageCell[0].Click 0");   // the growth package, the one special package on offer
        int price = Number(w.Text("ShopBuyResultPopup(Clone)/Confirm/Title2"));
        w.Call("ShopBuyResultPopup.BuyClick");

        Assert.Equal(gem - price, Gem);
        Assert.Equal(gem - price, w.OnServer(a => a.Lord.Gem));
        Assert.Equal(gold + price * 100, Gold);   // the stand-in's packages give 100 gold a gem
        Assert.Equal("Sold out", w.Text("PackageMenu(Clone)/Grid/Special2/FreeText"));
    }

    [Fact]
    public void NewFriendsGiftArrivesAsFriendshipMailAndTakeAllCreditsIt()
    {
        // A made-up player accepts the request at once and sends friendship points by mail.
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        w.Call("CooperativeMenu.ClickMenuBtn 1");
        int received = w.Show().Count(t => t.Path.Contains("Recruitment/Received/Grid/") && t.Path.EndsWith("/nameText"));
        w.Call("CooperativeRecruitmentCell[" + received + "].ClickRequest");
        int points = w.OnServer(a => a.Lord.FriendShip);
        w.Home();

        w.Call("GoodsCanvas.ClickMailPopup");
        int mails = w.OnServer(a => a.Posts.Count), gifts = w.OnServer(a => a.Posts.Count(p => p.formNo == (int)SYSTEM_MAIL_TYPE.FRIENDSHIP));
        Assert.True(gifts > 0, "no friendship mail");
        Assert.Contains(w.Show(), t => t.Path.EndsWith("/Attach") && t.Text == "FriendShip x10");

        w.Call("MailMenu.GetAllFriendShipMailBtn");
        Assert.Equal("Mail " + (mails - gifts) + "/200", w.Text("MailMenu(Clone)/mailCount"));
        Assert.DoesNotContain(w.Show(), t => t.Path.EndsWith("/Title") && t.Text == "Friendship points");
        Assert.Equal(points + 10 * gifts, w.OnServer(a => a.Lord.FriendShip));
        Assert.Equal(points + 10 * gifts, EpicTales.s_Instance.m_iFriendShip);
    }

    /// <summary>Options → coupon: the code typed and sent; the notice it gets is watched for frame by frame (it fades at once).</summary>
    void SendCoupon(string code, int text)
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ClickCouponPopup");   // its button is hidden in a live build; this is its tap
        w.Type("CouponPopup", code);
        w.Execute("call CouponPopup.ClickOkBtn");
        w.Until(() => w.Shows(Translation.GetStr(text)), "the coupon notice " + text);
        w.Settle();
    }

    [Fact]
    public void ListedCouponGivesItsMailOnceAndUnknownCodesAreRefused()
    {
        int mails = w.OnServer(a => a.Posts.Count), gem = w.OnServer(a => a.Lord.Gem);
        SendCoupon("HEROGIFT", 4230);
        Assert.Null(w.Active<CouponPopup>());
        Assert.Equal(mails + 1, w.OnServer(a => a.Posts.Count));
        Assert.Equal(9998, w.OnServer(a => a.Posts.Last().postAttachList[0].vnum));

        SendCoupon("HEROGIFT", 302);   // used: the game's "already received"
        Assert.NotNull(w.Active<CouponPopup>());   // left open for another try
        w.Call("CouponPopup.HidePopup");
        w.Home();
        SendCoupon("NOSUCHCODE", 299);
        w.Call("CouponPopup.HidePopup");
        Assert.Equal(mails + 1, w.OnServer(a => a.Posts.Count));
        Assert.Equal(gem, w.OnServer(a => a.Lord.Gem));
    }

    [Fact]
    public void LordMemoryShowsTheHeroesGathered()
    {
        w.Call("MainUserInfo.ClickUserInfo");
        w.Call("UserInfoPopup.ClickLordMemory");

        Assert.Equal(JobWorld.LordName, w.Text("LordMemoryPopup(Clone)/mt_UserName"));
        int heroes = w.OnServer(a => a.Heroes.Count(h => h.HeroGrade > 0));
        Assert.Equal(heroes + "/" + EpicTales.s_Instance.baseObjDic.Count, w.Text("LordMemoryPopup(Clone)/mt_HeroCount"));
    }
}

/// <summary>The shop and mail jobs' own device and server stand-in.</summary>
[CollectionDefinition(JobWorld.Collection + ".Store")] public class StoreJobs : ICollectionFixture<JobWorld> { }
