using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Hero popups on the way of a job: the evolution popup of the hero place menu, the hero compose and the eleven-hero summon.</summary>
[Collection(JobWorld.Collection + ".HeroPopup")]
public class JobsHeroPopupTests
{
    readonly JobWorld w;

    public JobsHeroPopupTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        Assert.True(text != null, pathEnd + " is not shown:\n" + w.Execute("show"));
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    int Gold { get { return Number("Goods/Gold"); } }

    int Gem { get { return Number("Goods/Gem"); } }

    [Fact]
    public void EvolutionPopupShowsTheNextGradeAndItsPriceAndEvolvesTheHero()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
        {
            w.GmOpenStage(1, 11);
            w.Home();
        }
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("SoulTowerHeroCell.Click");
        int hero = UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum;
        w.Call("HeroPlaceMenuManager.ClickSoulStoneAdd");     // the menu's test button: 100 seeds for every hero
        (int grade, int seeds) = w.OnServer(a => (a.FindHero(hero).HeroGrade, a.FindHero(hero).SoulStone));

        w.Call("HeroPlaceMenuManager.ShowAskWakeUpReincarnationPopup");   // an awakened hero: the evolution popup
        Assert.Equal(grade.ToString(CultureInfo.InvariantCulture), w.Text("EvolutionPopup(Clone)/nowHeroSlot/mt_Grade"));
        Assert.Equal((grade + 1).ToString(CultureInfo.InvariantCulture), w.Text("EvolutionPopup(Clone)/nextHeroSlot/mt_Grade"));
        string[] count = w.Text("EvolutionPopup(Clone)/mt_SeedCount").Split('/');
        Assert.Equal(seeds.ToString(CultureInfo.InvariantCulture), count[0]);
        int need = int.Parse(count[1], CultureInfo.InvariantCulture);
        int price = Number("EvolutionPopup(Clone)/mt_Gold");
        int gold = Gold;

        w.Call("EvolutionPopup.ClickEvolution");
        w.Run(4f);

        Assert.Null(w.Active<EvolutionPopup>());
        Assert.Equal(grade + 1, w.OnServer(a => a.FindHero(hero).HeroGrade));
        Assert.Equal(seeds - need, w.OnServer(a => a.FindHero(hero).SoulStone));
        Assert.Equal(gold - price, Gold);
    }

    [Fact]
    public void HeroComposeGivesTwoHeroesOfARankForADrawnHero()
    {
        w.GmOpenStage(3, 6);                                  // compose opens at stage 3-6
        int[] given = { 14011, 14021 };                       // two more heroes of the lord's icon hero's rank
        foreach (int vnum in given)
        {
            w.Type("GMMenu/Hero", vnum.ToString(CultureInfo.InvariantCulture));
            w.Call("GMMenu.GMAddHero");
        }
        w.Home();
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("HeroSelectCanvas.ClickHeroCompose");

        // Tap heroes until both slots hold one of the two; any other pick is put back.
        string[] names = given.Select(v => Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[v].heroNameID)).ToArray();
        for (int i = 0; i < 10 && w.Text("Right/Name") == null; i++)
        {
            int cells = w.Show().Count(t => t.Path.Contains("HeroComposePopup(Clone)/Scroll/Grid/CellTemplate_") && t.Path.EndsWith("/Grade"));
            w.Call("HeroComposeCell[" + (i % cells) + "].Click");
            if (w.Text("Left/Name") != null && !names.Contains(w.Text("Left/Name")))
                w.Call("HeroComposePopup.ClickLeftSlot");
        }
        Assert.Equal(names.OrderBy(n => n), new[] { w.Text("Left/Name"), w.Text("Right/Name") }.OrderBy(n => n));
        int price = Number("HeroComposePopup(Clone)/Gold");
        int gold = Gold;

        w.Call("HeroComposePopup.ClickCompose");

        Assert.Equal(gold - price, Gold);
        Assert.NotNull(w.Text("CardCompose(Clone)/Finish/Grade"));
        Assert.Null(w.Text("Left/Name"));
        // Both heroes went back to seeds (one may be the hero drawn), and the drawn one is held.
        Assert.True(w.OnServer(a => given.Count(v => a.FindHero(v).HeroGrade == 0)) >= 1);
        foreach (int vnum in given)
            Assert.Equal(w.OnServer(a => a.FindHero(vnum).HeroGrade), EpicTales.s_Instance.baseObjDic[vnum].m_iGrade);
    }

    [Fact]
    public void ElevenHeroSummonRevealsTheHeroOfEachBook()
    {
        int gem = w.OnServer(a => { a.Lord.Gem += 1500; return a.Lord.Gem; });   // the summon's price, loaded by a restart
        w.Restart();
        w.Call("MainMenuLowBtnManager.ClickShopMenu");
        w.Call("ShopMenu.ChangeShop " + (int)ShopType.Summon);
        w.Call("ShopCell[1].Click 0");
        Assert.Equal("1,500", w.Text("ShopBuyResultPopup(Clone)/Confirm/Title2"));

        w.Call("ShopBuyResultPopup.BuyClick");
        Assert.Equal(gem - 1500, Gem);

        // A tap on the first book shows its hero under it (a new hero also on the hero-get screen).
        w.Call("ShopHeroSummonEffect.TouchBook 0");
        w.Run(3f);
        string first = w.Text("Gacha_hero_11(Clone)/Infos/Info0/Name");
        Assert.NotNull(first);
        if (w.Active<ShopHeroGetEffect>() != null)
            Assert.Equal(first, w.Text("Gacha_hero_Get(Clone)/heroName"));

        // Open all: every book's hero is one the lord now has.
        w.Call("ShopHeroSummonEffect.AllOpen");
        w.Run(3f);
        var names = w.Show().Where(t => t.Path.StartsWith("Gacha_hero_11(Clone)/Infos/") && t.Path.EndsWith("/Name")).Select(t => t.Text).ToList();
        Assert.Equal(11, names.Count);
        var owned = w.OnServer(a => a.Heroes.Where(h => h.HeroGrade > 0).Select(h => h.HeroId).ToList())
            .Select(v => Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[v].heroNameID)).ToList();
        Assert.All(names, n => Assert.Contains(n, owned));
    }
}

[CollectionDefinition(JobWorld.Collection + ".HeroPopup")] public class HeroPopupJobs : ICollectionFixture<JobWorld> { }
