/*
 * Walks hero growth and item jobs through the shared JobWorld. A test opens a menu by its button
 * handlers, reads a price or count from the shown text, acts, then checks the text and the
 * server's account against those before values. The constructor returns to the lobby and, unless
 * act 1 is already cleared to 1-11, opens it by GM, so tests begin at the lobby with those menus
 * open. Number pulls the first number out of a shown text, and Gold reads the goods bar's gold
 * through it, so gold is compared as the UI shows it. The tests share one lord, so they read their
 * baselines just before acting rather than assuming amounts.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Hero growth and item jobs: inventory, hero level up, skills, equipment, soul stones.</summary>
[Collection(JobWorld.Collection + ".Hero")]
public class JobsHeroTests
{
    readonly JobWorld w;

    public JobsHeroTests(JobWorld world)
    {
        w = world;
        w.Home();
        // OpenAdventure ends at the lobby too, so tests start there either way.
        OpenAdventure();
    }

    /// <summary>
    /// The menus here open after adventure stages of act 1 are cleared (up to 1-11, the last gate they check): the
    /// tester's GM menu (option popup) opens them on the server and in the client's tables, as in a test build.
    /// </summary>
    void OpenAdventure()
    {
        // No GM step is needed when the client already records the clear, as after an earlier test
        // in the collection has opened it.
        if (EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
            return;
        w.GmOpenStage(1, 11);
        // Goes back to the lobby from the GM menu before a test opens its own menu.
        w.Home();
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        // Fails with the path named, instead of an ArgumentNullException from Regex.Match on null
        // text.
        Assert.True(text != null, pathEnd + " is not shown");
        // Takes the first run that begins with a digit, then digits and commas: "Gold 12,345"
        // gives 12345 and "x3" gives 3; a minus sign is not captured.
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    int Gold { get { return Number("Goods/Gold"); } }

    /// <summary>The hero place menu of the first hero in the hero list.</summary>
    int OpenFirstHero()
    {
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("SoulTowerHeroCell.Click");
        // The hero opened is the one the client's hero place menu holds selected after the tap.
        return UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum;
    }

    /// <summary>The equipment menu on a slot of the hero shown (a tap on the open slot would close it).</summary>
    void OpenEquip(int slot)
    {
        HeroEquipMenu menu = w.Active<HeroEquipMenu>();
        // Taps only when the menu is closed or shows another slot: open on slot 1 with slot 0
        // asked taps once, while already on 0 does nothing.
        if (menu == null || menu.getSelectEquipSlotIndex() != slot)
            w.Call("HeroPlaceEquipBtn[" + slot + "].Click");
        Assert.NotNull(w.Active<HeroEquipMenu>());
    }

    [Fact]
    public void InventorySellGivesTheItemsPriceInGold()
    {
        w.Call("GoodsCanvas.ClickInventoryMenu");
        int gold = Gold;
        int count = Number("Left/Material/Count");
        int price = Number("Left/Material/SellPrice");
        // Total count over every item stack in the lord's inventory on the server.
        int items = w.OnServer(a => a.Lord.itemInven.Values.Sum(i => i.Cnt));

        w.Call("InventoryMaterialItem.ClickSell");
        w.Call("ItemSellPopup.ClickSell");

        // One item is sold: gold rises by the shown price and the total count drops by one.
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
        // A level up may reset the experience, so either a changed value or a higher level passes.
        Assert.True(newExp != exp || w.OnServer(a => a.FindHero(hero).HeroLevel) > level);
        Assert.StartsWith(newExp + "/", w.Text("BaseInfo/Exp"));
    }

    [Fact]
    public void SkillLevelUpCostsGoldAndASkillPoint()
    {
        int hero = OpenFirstHero();
        // A hero below level 6 is first fed twice from the second food cell; the test does not
        // check that level 6 is reached.
        if (w.OnServer(a => a.FindHero(hero).HeroLevel) < 6)
        {
            w.Call("HeroPlaceMenuManager.ClickLevelUp");
            w.Call("HeroPlaceFoodItemCell[1].ClickGuideEat");
            w.Call("HeroPlaceFoodItemCell[1].ClickGuideEat");
            w.Call("HeroPlaceFoodPopup.ClickClose");
        }
        // Sub menu 1 opens the skill tab, whose Skill/Cell0 texts are read next.
        w.Call("HeroPlaceSubMenuBtn[1].Click");
        int gold = Gold;
        int level = Number("Skill/Cell0/Level");
        int price = Number("Skill/Cell0/Money");
        int points = w.OnServer(a => a.Lord.SkillGem);

        w.Call("HeroPlaceSkillCell.ClickSkillUp");

        // The level text is the bare number, one above what it was before.
        Assert.Equal((level + 1).ToString(CultureInfo.InvariantCulture), w.Text("Skill/Cell0/Level"));
        Assert.Equal(gold - price, Gold);
        // One SkillGem, the lord's skill point, is spent per level.
        Assert.Equal(points - 1, w.OnServer(a => a.Lord.SkillGem));
    }

    [Fact]
    public void EquipmentReinforceRaisesTheStepForItsGold()
    {
        OpenFirstHero();
        OpenEquip(0);
        int gold = Gold;
        int price = Number("HeroEquipMenu(Clone)/Cost/ReinforceGold");
        Match step = Regex.Match(w.Text("HeroEquipMenu(Clone)/Name"), @"\+(\d+)");
        // The step is the number after '+' in the name, or 0 when there is none: "Blade +3" gives
        // 3, so "+4" is expected.
        int before = step.Success ? int.Parse(step.Groups[1].Value, CultureInfo.InvariantCulture) : 0;

        w.Call("HeroEquipMenu.ClickReinforce");

        Assert.Equal(gold - price, Gold);
        Assert.Contains("+" + (before + 1), w.Text("HeroEquipMenu(Clone)/Name"));
    }

    [Fact]
    public void SoulStoneEquipReinforceUnequipAndSell()
    {
        // Log length at the start, so only text this test writes is checked at the end.
        long logStart = new System.IO.FileInfo(w.LogPath).Length;
        int hero = OpenFirstHero();
        w.Call("HeroPlaceSubMenuBtn[2].Click");
        w.Call("HeroPlaceSolidarity.ClickSetBtn 0");

        // Equip the bag's stone (the new lord's one): it leaves the bag and shows in the hero's slot.
        int bag = Number("Solidarity/HaveCount");
        Assert.True(bag > 0, "no soul stone in the bag");
        w.Call("SoulStoneCell.Click");
        w.Call("HeroPlaceSolidarity.EquipSoulStone");
        Assert.Equal(bag - 1, Number("Solidarity/HaveCount"));
        // Exactly one stone on the server is bound to the hero.
        Assert.Equal(1, w.OnServer(a => a.SoulStones.FindAll(s => s.HeroId == hero).Count));

        // Reinforce the worn stone: its price is paid; a success raises the step shown on the slot.
        w.Call("HeroPlaceSolidaritySlotBtn[0].Click");
        w.Call("EquipSoulStonePopup.ClickReinforce");
        int gold = Gold;
        int price = Number("SoulStoneReinforcePopup(Clone)/mt_ReincarnationGold");
        int step = w.OnServer(a => a.SoulStones.Find(s => s.HeroId == hero).Reinforce);
        w.Call("SoulStoneReinforcePopup.ClickReinforce");
        // Gives the popup time to show its result before it is read.
        w.Run(5f);
        int newStep = w.OnServer(a => a.SoulStones.Find(s => s.HeroId == hero).Reinforce);
        Assert.Equal(gold - price, Gold);
        // The reinforce may fail; the test accepts either outcome, but the text must match the
        // step on the server.
        Assert.Equal(newStep > step ? "Success!" : "Failed.", w.Text("mt_ReinforceResult"));
        // The slot shows a step only above 0; at 0 the text is absent and Text returns null.
        Assert.Equal(newStep > 0 ? newStep.ToString(CultureInfo.InvariantCulture) : null, w.Text("Solidarity/Slot0/Reinforce"));
        w.Call("SoulStoneReinforcePopup.HidePopup");

        // Unequip it for the clear price: it goes back to the bag.
        bag = Number("Solidarity/HaveCount");
        gold = Gold;
        w.Call("HeroPlaceSolidaritySlotBtn[0].Click");
        w.Call("EquipSoulStonePopup.ClickEquipOut");
        w.Call("SoulStoneEquipOutPopup.ClickSoulStoneEquipOut");
        Assert.Equal(bag + 1, Number("Solidarity/HaveCount"));
        // Only the direction is checked: the unequip costs some gold.
        Assert.True(Gold < gold);

        // Sell one stone from the bag at its table price.
        gold = Gold;
        w.Call("HeroPlaceSolidarity.ClickShowSellPopup");
        int have = Number("SoulStoneSellPopup(Clone)/HaveCount");
        w.Call("SoulStoneSellPopup.SelectCell 0");
        w.Call("SoulStoneSellPopup.ClickSell");
        // Confirms the sale in the choice popup.
        w.Call("ChoosePopup.ClickOK");
        Assert.Equal((have - 1).ToString(CultureInfo.InvariantCulture), w.Text("SoulStoneSellPopup(Clone)/HaveCount"));
        Assert.True(Gold > gold);

        // The guides these steps end (the training school's opening among them) ran without a fault.
        using (var log = new System.IO.FileStream(w.LogPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        {
            // Reads only from the recorded offset; the stream allows another writer, so the log
            // can be read while it is still open for writing.
            log.Seek(logStart, System.IO.SeekOrigin.Begin);
            Assert.DoesNotContain("Exception", new System.IO.StreamReader(log).ReadToEnd());
        }
    }

    [Fact]
    public void MaterialComposeMakesOneFromItsRecipe()
    {
        w.Call("GoodsCanvas.ClickInventoryMenu");
        w.Call("InventoryMenu.ClickKindBtn 1");
        int cell = w.Show().FindAll(t => t.Path.Contains("/Scroll/Grid/CellTemplate_") && t.Path.EndsWith("/Count")).Count;
        // Taps the cells in order until the material panel names Iron Ingot, in one pass at most;
        // the next assertion fails when none does.
        for (int i = 0; i < cell && w.Text("Left/Material/Name") != "Iron Ingot"; i++)
            w.Call("ItemCell[" + i + "].Click");
        Assert.Equal("Iron Ingot", w.Text("Left/Material/Name"));
        int gold = Gold;
        int price = Number("MaterialInfo/ComposeGold");
        int ingots = w.OnServer(a => a.ItemCount(60202));
        int scraps = w.OnServer(a => a.ItemCount(60201));

        w.Call("MaterialInfo.ClickCompose");
        w.Run(2f);

        Assert.Equal(gold - price, Gold);
        Assert.Equal("x" + (ingots + 1), w.Text("Left/Material/Count"));
        // One compose makes one more ingot and takes three scraps (60201).
        Assert.Equal(scraps - 3, w.OnServer(a => a.ItemCount(60201)));
    }

    [Fact]
    public void BuyingSkillPointsCostsGems()
    {
        OpenFirstHero();
        w.Call("HeroPlaceSubMenuBtn[1].Click");
        int gems = Number("Goods/Gem");
        int points = w.OnServer(a => a.Lord.SkillGem);
        // The price is read from the client's table at its current exchange count before buying,
        // e.g. a count of 0 takes the first entry.
        int price = EpicTales.s_Instance.m_protoDataMgr.skillGemBuyGem[EpicTales.s_Instance.m_iSkillGemExchangeCnt];

        w.Call("HeroPlaceSkill.ClickBuySkill");
        w.Call("SkillGemBuyPopup.ClickOk");

        Assert.Equal(gems - price, Number("Goods/Gem"));
        // Each purchase adds 10 skill points.
        Assert.Equal(points + 10, w.OnServer(a => a.Lord.SkillGem));
    }

    [Fact]
    public void HeroGradeUpWithSeedsRaisesTheGradeAndExchangeMakesEvolutionStones()
    {
        int hero = OpenFirstHero();
        w.Call("HeroPlaceMenuManager.ClickSoulStoneAdd");     // the menu's test button: 100 seeds for every hero
        int grade = w.OnServer(a => a.FindHero(hero).HeroGrade);
        int seeds = w.OnServer(a => a.FindHero(hero).SoulStone);
        int gold = Gold;

        w.Call("HeroPlaceMenuManager.ClickHeroGradeUp true");
        w.Run(4f);

        Assert.Equal(grade + 1, w.OnServer(a => a.FindHero(hero).HeroGrade));
        int left = w.OnServer(a => a.FindHero(hero).SoulStone);
        // Only the direction is checked: seeds and gold both went down.
        Assert.True(left < seeds && Gold < gold);
        Assert.StartsWith(left + "/", w.Text("HeroPlaceMenu(Clone)/mt_SoulStone"));

        w.Call("HeroPlaceMenuManager.EvolStoneExchange 5");
        // Exchanging 5 seeds lowers the count by 5: 87 left shows "82/".
        Assert.StartsWith((left - 5) + "/", w.Text("HeroPlaceMenu(Clone)/mt_SoulStone"));
    }

    [Fact]
    public void ReincarnationAwakensAHeroKnownByItsSeeds()
    {
        OpenFirstHero();
        w.Call("HeroPlaceMenuManager.ClickSoulStoneAdd");
        w.Relaunch();                                         // the other heroes' seeds come with the next login
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("HeroSelectTabBtn[1].Click");
        // The first cell's name is read before the tap, to compare with the menu's title after
        // awakening.
        string name = w.Text("CellTemplate_0/Name");
        w.Call("SoulTowerHeroCell.Click");
        int hero = UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum;
        // This hero is known only by its seeds: grade 0 on the server.
        Assert.Equal(0, w.OnServer(a => a.FindHero(hero).HeroGrade));

        w.Call("HeroPlaceMenuManager.ShowAskWakeUpReincarnationPopup");
        w.Call("AskWakeUpReincarnationPopup.ClickOk");
        w.Run(4f);

        Assert.True(w.OnServer(a => a.FindHero(hero).HeroGrade) > 0);
        Assert.Equal(name, w.Text("HeroPlaceMenu(Clone)/BaseInfo/Name"));
        Assert.StartsWith(w.OnServer(a => a.FindHero(hero).SoulStone) + "/", w.Text("HeroPlaceMenu(Clone)/mt_SoulStone"));
    }

    [Fact]
    public void HeroUpgradeAfterFullReinforcePromotesTheHeroAndItsEquipment()
    {
        int hero = OpenFirstHero();
        OpenEquip(0);
        w.Call("HeroEquipMenu.ClickAdd100Item");              // the menu's test button: 100 of every material
        for (int slot = 0; slot < 3; slot++)
        {
            OpenEquip(slot);
            // Up to ten tries per slot, stopping once the slot's TotalGrade reaches 5; hero and
            // slot are cast to the key types of the server's inventory.
            for (int i = 0; i < 10 && w.OnServer(a => a.Lord.equipedInven[(short)hero].equipInfo[(byte)slot].TotalGrade) < 5; i++)
            {
                w.Call("HeroEquipMenu.ClickReinforce");
                w.Run(3f);
            }
        }
        int upgrade = w.OnServer(a => a.FindHero(hero).HeroUpGrade);
        int weapon = w.OnServer(a => a.Lord.equipedInven[(short)hero].equipInfo[0].Vnum);
        int gold = Gold;

        w.Call("HeroPlaceMenuManager.ShowHeroUpGradeAskPopup");
        w.Call("HeroUpGradeAskPopup.ClickOk");

        Assert.Equal(upgrade + 1, w.OnServer(a => a.FindHero(hero).HeroUpGrade));
        // The weapon becomes its parent in the client's equipment table.
        Assert.Equal(EpicTales.s_Instance.m_protoDataMgr.equipElementDic[weapon].EquipParentID, w.OnServer(a => a.Lord.equipedInven[(short)hero].equipInfo[0].Vnum));
        Assert.True(Gold < gold);
        // The result names the step before and after (grade labels) and the stats each step gives.
        Assert.Equal(EpicTales.s_Instance.getGradeText(upgrade), w.Text("HeroUpgradePopup(Clone)/m_BeforeInfo/mt_HeroGrade").Split(' ').Last());
        Assert.Equal(EpicTales.s_Instance.getGradeText(upgrade + 1), w.Text("HeroUpgradePopup(Clone)/m_NextInfo/mt_HeroGrade").Split(' ').Last());
        Assert.NotEqual(w.Text("HeroUpgradePopup(Clone)/m_BeforeInfo/mt_HeroGrade"), w.Text("HeroUpgradePopup(Clone)/m_NextInfo/mt_HeroGrade"));
        Assert.True(Number("HeroUpgradePopup(Clone)/m_NextInfo/mt_HpValue") > Number("HeroUpgradePopup(Clone)/m_BeforeInfo/mt_HpValue"));
    }

    [Fact]
    public void InventoryUseFoodFeedsTheChosenHero()
    {
        w.Call("GoodsCanvas.ClickInventoryMenu");
        w.Call("InventoryMenu.ClickKindBtn 3");
        w.Call("InventorySubMenuUseItem.ClickUse");
        w.Call("InventoryHeroCell[0].Click");
        int hero = UIManager.s_Instance.m_UseFoodHeroPopup.m_SelectHeroBaseObj.m_iVnum;
        int food = Number("UseFoodHeroPopup(Clone)/Items/Grid/CellTemplate_0/Count");
        // Level is weighted by 100000 so that a level up counts as more even when experience
        // resets: level 3 with 900 gives 300900, and level 4 with 50 gives 400050. This holds
        // while experience stays under 100000.
        int exp = w.OnServer(a => a.FindHero(hero).HeroExp + a.FindHero(hero).HeroLevel * 100000);

        w.Execute("call InventoryFoodItemCell[0].PressEat");   // a tap: press and release
        w.Call("InventoryFoodItemCell[0].ClickEat");

        Assert.Equal("x" + (food - 1), w.Text("UseFoodHeroPopup(Clone)/Items/Grid/CellTemplate_0/Count"));
        Assert.True(w.OnServer(a => a.FindHero(hero).HeroExp + a.FindHero(hero).HeroLevel * 100000) > exp);
    }
}
