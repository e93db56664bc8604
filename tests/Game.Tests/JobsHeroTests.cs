using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Hero growth and item jobs (issue 13): inventory, hero level up, skills, equipment, soul stones.</summary>
[Collection(JobWorld.Collection)]
public class JobsHeroTests
{
    readonly JobWorld w;

    public JobsHeroTests(JobWorld world)
    {
        w = world;
        w.Home();
        OpenAdventure();
    }

    /// <summary>
    /// The menus here open after adventure stages are cleared: the tester's GM menu (option popup) opens acts 1-3
    /// on the server and in the client's tables, as it does in a test build.
    /// </summary>
    void OpenAdventure()
    {
        if (EpicTales.s_Instance.GetNormalAdventureClear(1003, 100312))
            return;
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
        w.Type("GMMenu", "3");
        w.Type(null, "12");
        w.Call("GMMenu.GMOpenAdventureStage");
        w.Home();
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        Assert.True(text != null, pathEnd + " is not shown");
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    int Gold { get { return Number("Goods/Gold"); } }

    /// <summary>The hero place menu of the first hero in the hero list.</summary>
    int OpenFirstHero()
    {
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("SoulTowerHeroCell.Click");
        return UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum;
    }

    [Fact]
    public void InventorySellGivesTheItemsPriceInGold()
    {
        w.Call("GoodsCanvas.ClickInventoryMenu");
        int gold = Gold;
        int count = Number("Left/Material/Count");
        int price = Number("Left/Material/SellPrice");
        int items = w.OnServer(a => a.Lord.itemInven.Values.Sum(i => i.Cnt));

        w.Call("InventoryMaterialItem.ClickSell");
        w.Call("ItemSellPopup.ClickSell");

        Assert.Equal(gold + price, Gold);
        Assert.Equal(items - 1, w.OnServer(a => a.Lord.itemInven.Values.Sum(i => i.Cnt)));
        if (count > 1)
            Assert.Equal("x" + (count - 1), w.Text("Left/Material/Count"));
    }

    [Fact]
    public void HeroLevelUpFoodGivesItsExperience()
    {
        int hero = OpenFirstHero();
        w.Call("HeroPlaceMenuManager.ClickLevelUp");
        int food = Number("Items/Cell0/Count");
        int exp = w.OnServer(a => a.FindHero(hero).HeroExp);
        int level = w.OnServer(a => a.FindHero(hero).HeroLevel);

        w.Call("HeroPlaceFoodItemCell.ClickGuideEat");

        Assert.Equal("x" + (food - 1), w.Text("Items/Cell0/Count"));
        int newExp = w.OnServer(a => a.FindHero(hero).HeroExp);
        Assert.True(newExp != exp || w.OnServer(a => a.FindHero(hero).HeroLevel) > level);
        Assert.StartsWith(newExp + "/", w.Text("BaseInfo/Exp"));
    }

    [Fact]
    public void SkillLevelUpCostsGoldAndASkillPoint()
    {
        int hero = OpenFirstHero();
        if (w.OnServer(a => a.FindHero(hero).HeroLevel) < 6)
        {
            w.Call("HeroPlaceMenuManager.ClickLevelUp");
            w.Call("HeroPlaceFoodItemCell[1].ClickGuideEat");
            w.Call("HeroPlaceFoodItemCell[1].ClickGuideEat");
            w.Call("HeroPlaceFoodPopup.ClickClose");
        }
        w.Call("HeroPlaceSubMenuBtn[1].Click");
        int gold = Gold;
        int level = Number("Skill/Cell0/Level");
        int price = Number("Skill/Cell0/Money");
        int points = w.OnServer(a => a.Lord.SkillGem);

        w.Call("HeroPlaceSkillCell.ClickSkillUp");

        Assert.Equal((level + 1).ToString(CultureInfo.InvariantCulture), w.Text("Skill/Cell0/Level"));
        Assert.Equal(gold - price, Gold);
        Assert.Equal(points - 1, w.OnServer(a => a.Lord.SkillGem));
    }

    [Fact]
    public void EquipmentReinforceRaisesTheStepForItsGold()
    {
        OpenFirstHero();
        w.Call("HeroPlaceEquipBtn.Click");
        int gold = Gold;
        int price = Number("HeroEquipMenu(Clone)/ReinforceGold");
        Match step = Regex.Match(w.Text("HeroEquipMenu(Clone)/Name"), @"\+(\d+)");
        int before = step.Success ? int.Parse(step.Groups[1].Value, CultureInfo.InvariantCulture) : 0;

        w.Call("HeroEquipMenu.ClickReinforce");

        Assert.Equal(gold - price, Gold);
        Assert.Contains("+" + (before + 1), w.Text("HeroEquipMenu(Clone)/Name"));
    }

    [Fact]
    public void SoulStoneEquipMovesItFromTheBagToTheHero()
    {
        int hero = OpenFirstHero();
        w.Call("HeroPlaceSubMenuBtn[2].Click");
        w.Call("HeroPlaceSolidarity.ClickSetBtn 0");
        int bag = Number("Solidarity/HaveCount");
        Assert.True(bag > 0, "no soul stone in the bag");

        w.Call("SoulStoneCell.Click");
        w.Call("HeroPlaceSolidarity.EquipSoulStone");
        w.Call("HeroPlaceSolidaritySlotBtn[0].Click");

        Assert.Equal(bag - 1, Number("Solidarity/HaveCount"));
        Assert.NotNull(w.Text("Solidarity/EquipPopup/Name"));
        Assert.Equal(1, w.OnServer(a => a.SoulStones.FindAll(s => s.HeroId == hero).Count));
    }
}
