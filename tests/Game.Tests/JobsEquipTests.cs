using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Equip")] public class EquipJobs : ICollectionFixture<JobWorld> { }

/// <summary>Equipment and bag jobs: inventory auto-sell, equipment grade-up and auto-compose, legend equipment.</summary>
[Collection(JobWorld.Collection + ".Equip")]
public class JobsEquipTests
{
    /// <summary>Garrow, the hero the GM menu adds (upgrade 1, so his grade-1 pieces may go up one grade).</summary>
    const int Hero = 15001;

    readonly JobWorld w;

    public JobsEquipTests(JobWorld world)
    {
        w = world;
        w.Home();
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
        {
            Gm("Act", "1", null);
            Gm("Stage", "11", "GMOpenAdventureStage");
        }
    }

    /// <summary>The tester's GM menu (option popup): types value into its field and taps the button (when given).</summary>
    void Gm(string field, string value, string button)
    {
        if (w.Active<GMMenu>() == null)
        {
            w.Call("GoodsCanvas.ClickOptionPopup");
            w.Call("OptionPopup.ShowGMMenu");
        }
        if (field != null)
            w.Type("GMMenu/" + field, value);
        if (button != null)
        {
            w.Call("GMMenu." + button);
            w.Call("OptionPopup.HidePopup");
        }
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        Assert.True(text != null, pathEnd + " is not shown");
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    int Gold { get { return Number("Goods/Gold"); } }

    SvrEquipInven Equip(int slot, int hero = Hero)
    {
        return w.OnServer(a => a.Lord.equipedInven[(short)hero].equipInfo.TryGetValue((byte)slot, out SvrEquipInven e) ? e : null);
    }

    string EquipName(int vnum)
    {
        return EpicTales.s_Instance.m_protoDataMgr.equipElementDic[vnum].EquipName;
    }

    /// <summary>Elin's legend pieces: the items Dawn Saber (61001) and Dusk Saber (61002) make 31001 and 31002.</summary>
    const int Elin = 14001;

    /// <summary>A bag with nothing but 10 of the legend item (GM menu: empty the bag, add the item), so the legend bag lists it alone.</summary>
    void OnlyItem(int item)
    {
        Gm(null, null, "GMResetItemInvenData");
        Gm("Item", item.ToString(CultureInfo.InvariantCulture), "GMAddInvenItem");
    }

    int Grade(int vnum)
    {
        return EpicTales.s_Instance.m_protoDataMgr.equipElementDic[vnum].EquipGrade;
    }

    /// <summary>The hero place menu of the hero of that name (a tap on its cell in the hero list).</summary>
    void OpenHero(string name)
    {
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("SoulTowerHeroCell[" + w.Show().FindAll(t => t.Path.EndsWith("/Name", System.StringComparison.Ordinal)).FindIndex(t => t.Text == name) + "].Click");
        Assert.Equal(name, w.Text("HeroPlaceMenu(Clone)/BaseInfo/Name"));
    }

    /// <summary>Garrow's hero place menu: added by the GM menu and fed to level 20 (a grade-2 piece asks for it) the first time.</summary>
    void OpenGarrow()
    {
        if (w.OnServer(a => a.FindHero(Hero) == null || a.FindHero(Hero).HeroGrade == 0))
            Gm("Hero", Hero.ToString(CultureInfo.InvariantCulture), "GMAddHero");
        OpenHero("Garrow");
        if (w.OnServer(a => a.FindHero(Hero).HeroLevel) >= 20)
            return;
        Gm("Item", "60102", "GMAddInvenItem");
        w.Call("HeroPlaceMenuManager.ClickLevelUp");
        for (int i = 0; i < 12 && w.OnServer(a => a.FindHero(Hero).HeroLevel) < 20; i++)
            w.Call("HeroPlaceFoodItemCell[1].ClickGuideEat");
        w.Call("HeroPlaceFoodPopup.ClickClose");
    }

    /// <summary>The equipment menu on a slot of the hero shown (a tap on the open slot would close it).</summary>
    void OpenEquip(int slot)
    {
        HeroEquipMenu menu = w.Active<HeroEquipMenu>();
        if (menu == null || menu.getSelectEquipSlotIndex() != slot)
            w.Call("HeroPlaceEquipBtn[" + slot + "].Click");
        Assert.NotNull(w.Active<HeroEquipMenu>());
    }

    /// <summary>A grade-1 piece of Garrow's reinforced to its last step (the test button adds the materials); its slot.</summary>
    int MaxedPiece()
    {
        int slot = 0;
        while (Grade(Equip(slot).Vnum) > 1)
            slot++;
        OpenEquip(slot);
        w.Call("HeroEquipMenu.ClickAdd100Item");
        for (int i = 0; i < 6 && Equip(slot).TotalGrade < 5; i++)
        {
            OpenEquip(slot);
            w.Call("HeroEquipMenu.ClickReinforce");
            w.Run(3f);
        }
        OpenEquip(slot);
        return slot;
    }

    [Fact]
    public void AutoSellSellsEveryBoughtItemAtItsPrice()
    {
        Gm("Item", "60601", "GMAddInvenItem");                // 10 old gold coins, bought items (ItemType BuyItem)
        w.Relaunch();                                          // the bag finds them to sell at the next login
        int gold = Gold;
        int coins = w.OnServer(a => a.ItemCount(60601));

        w.Call("GoodsCanvas.ClickInventoryMenu");             // the bag opens on the auto-sell popup
        Assert.Equal("x" + coins, w.Text("InventoryAutoSellPopup(Clone)/Items/Item0/Count"));
        Assert.Equal(coins * 500, Number("InventoryAutoSellPopup(Clone)/Gold"));
        w.Call("InventoryAutoSellPopup.ClickSell");

        Assert.Equal(gold + coins * 500, Gold);
        Assert.Equal(0, w.OnServer(a => a.ItemCount(60601)));
        Assert.Null(w.Text("InventoryAutoSellPopup(Clone)/Gold"));
    }

    [Fact]
    public void GradeUpAtTheLastStepMakesTheNextPiece()
    {
        OpenGarrow();
        int slot = MaxedPiece();
        int vnum = Equip(slot).Vnum;
        int next = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[vnum].EquipParentID;
        int gold = Gold;

        w.Call("HeroEquipMenu.ClickReinforce");                // at the last step the button grades up
        w.Run(2f);

        Assert.Equal(next, Equip(slot).Vnum);
        Assert.Equal(gold - EpicTales.s_Instance.m_protoDataMgr.equipUpgradeElementDic[Grade(next)].Gold, Gold);
        Assert.Equal(EpicTales.s_Instance.m_protoDataMgr.equipElementDic[vnum].EquipName, w.Text("HeroPlaceEquipGradeUpPopup(Clone)/mt_NowName"));
        Assert.Equal(EpicTales.s_Instance.m_protoDataMgr.equipElementDic[next].EquipName, w.Text("HeroPlaceEquipGradeUpPopup(Clone)/mt_NextName"));
        Assert.StartsWith(EpicTales.s_Instance.m_protoDataMgr.equipElementDic[next].EquipName, w.Text("HeroEquipMenu(Clone)/Name"));
    }

    [Fact]
    public void BagMaterialChainAfterTheEquipMenuOnAMaxedPiece()
    {
        OpenGarrow();
        MaxedPiece();                                          // the equipment menu, now hidden, stays on a piece with no step left
        OnlyItem(60202);                                       // iron ingots, made from 3 iron scraps
        w.Home();
        w.Call("GoodsCanvas.ClickInventoryMenu");
        w.Call("InventoryMenu.ClickKindBtn 1");
        Assert.Equal("Iron Ingot", w.Text("Left/Material/Name"));

        w.Call("MaterialInfo.ClickMaterial 0");                // the recipe's scraps: the chain's second slot
        w.Call("HeroEquipMenuMaterialList.ClickMaterial 0");   // back to the ingot, then the scraps again by their slot
        w.Call("HeroEquipMenuMaterialList.ClickMaterial 1");

        Assert.StartsWith("Iron Scrap", w.Text("MaterialInfo/Name"));
    }

    [Fact]
    public void AutoComposeMakesTheMissingMaterialAndReinforces()
    {
        OpenGarrow();
        int slot = 0;
        while (slot < 3 && Grade(Equip(slot).Vnum) != 2)
            slot++;
        if (slot == 3)
        {
            slot = MaxedPiece();
            w.Call("HeroEquipMenu.ClickReinforce");            // a grade-2 piece asks for ingots, made from scraps
            w.Run(2f);
        }
        Gm(null, null, "GMResetItemInvenData");                // an empty bag, then 10 iron scraps and no ingot
        Gm("Item", "60201", "GMAddInvenItem");
        OpenEquip((slot + 1) % 3);
        OpenEquip(slot);
        int step = Equip(slot).TotalGrade;
        int gold = Gold;
        int price = Number("HeroEquipMenu(Clone)/AutoCompose/Gold");

        w.Call("HeroEquipMenu.ClickAutoCompose");
        w.Until(() => !w.Active<HeroEquipMenu>().mb_AutoComposeState, "the auto-compose show", 60f);

        Assert.Equal(step + 1, Equip(slot).TotalGrade);
        Assert.Equal(gold - price, Gold);
        Assert.True(w.OnServer(a => a.ItemCount(60201)) < 10);
        Assert.Equal(0, w.OnServer(a => a.ItemCount(60202)));
        Assert.Contains("+" + (step + 1), w.Text("HeroEquipMenu(Clone)/Name"));
    }

    [Fact]
    public void AutoComposeMakesOnlyTheMissingIngotsForASteelStep()
    {
        OpenGarrow();
        const int slot = 0;
        (int Vnum, byte Step) before = w.OnServer(a => (Equip(slot).Vnum, Equip(slot).TotalGrade));
        Gm(null, null, "GMResetItemInvenData");
        try
        {
            // A grade-3 piece at step 2 asks for 2 steel (60203: 2 ingots and 2 scraps each); 1 ingot is held and
            // 30 scraps make the other 3 ingots (60202: 3 scraps each).
            w.OnServer(a => { SvrEquipInven e = a.Lord.equipedInven[(short)Hero].equipInfo[(byte)slot]; e.Vnum = 30103; e.TotalGrade = 2; a.AddItem(60202, 1); a.AddItem(60201, 30); a.Lord.Gold += 100000; return 0; });
            w.Relaunch();
            OpenGarrow();
            OpenEquip(slot);
            Assert.True(w.Active<HeroEquipMenu>().m_MaterialAutoComposeManager.mg_AutoComposeBtn.activeSelf, "auto-compose is not offered");

            w.Call("HeroEquipMenu.ClickAutoCompose");
            w.Until(() => !w.Active<HeroEquipMenu>().mb_AutoComposeState, "the auto-compose show", 60f);

            Assert.Equal(3, Equip(slot).TotalGrade);
            Assert.Equal(0, w.OnServer(a => a.ItemCount(60202)));
            Assert.Equal(30 - 3 * 3 - 2 * 2, w.OnServer(a => a.ItemCount(60201)));
        }
        finally
        {
            w.OnServer(a => { SvrEquipInven e = a.Lord.equipedInven[(short)Hero].equipInfo[(byte)slot]; e.Vnum = before.Vnum; e.TotalGrade = before.Step; return 0; });
            w.Relaunch();
        }
    }

    [Fact]
    public void LegendEquipCashMakeBuysALegendPieceForGems()
    {
        w.Call("MainMenuLowBtnManager.ClickForge");
        w.Call("ForgeMenu.ClickMake");
        int gems = Number("Goods/Gem");
        int price = Number("LegendEquipMakeMenu(Clone)/mt_OneGem");
        int items = w.OnServer(a => a.ItemCount(61001));

        w.Call("LegendEquipMakeMenu.ClickMake 1");
        Assert.Equal(price, Number("LegendEquipCashMakeAskPopup(Clone)/mt_CashCount"));
        w.Call("LegendEquipCashMakeAskPopup.ClickBuy");

        Assert.Equal(gems - price, Number("Goods/Gem"));
        Assert.Equal(gems - price, Number("LegendEquipMakeMenu(Clone)/mt_HaveGem"));
        Assert.Equal(items + 1, w.OnServer(a => a.ItemCount(61001)));
        Assert.Null(w.Text("LegendEquipCashMakeAskPopup(Clone)/mt_CashCount"));
    }

    [Fact]
    public void LegendEquipKeepStoresAPieceForTheHero()
    {
        OnlyItem(61001);
        w.Call("UIManager.AllMenuHide");
        w.Call("MainMenuLowBtnManager.ClickForge");
        w.Call("ForgeMenu.ClickKeep");
        for (int i = 0; i < 10 && w.Text("LegendEquipKeepMenu(Clone)/mt_HeroName") != "Elin"; i++)
            w.Call("LegendEquipKeepMenu.ClickNext");

        w.Call("LegendEquipKeepMenu.ClickKeep");
        w.Call("LegendEquipInvenPopup.ClickEquip");           // no piece chosen yet: nothing is sent
        Assert.Equal(10, w.OnServer(a => a.ItemCount(61001)));
        w.Call("LegendEquipInvenCell.Click");
        w.Call("LegendEquipInvenPopup.ClickEquip");           // and the next tap still works

        Assert.Equal("Dawn Saber", w.Text("LegendEquipKeepMenu(Clone)/mt_KeepEquip"));
        Assert.Equal(31001, Equip(4, Elin).Vnum);
        Assert.Equal(9, w.OnServer(a => a.ItemCount(61001)));
    }

    [Fact]
    public void LegendEquipChangeWearsTheNewPieceAndGivesTheOldBack()
    {
        int worn = Equip(3, Elin).Vnum;
        int item = worn == 31001 ? 61002 : 61001;
        OnlyItem(item);
        OpenHero("Elin");
        w.Call("HeroPlaceEquipBtn[3].Click");                  // the legend slot: the equipment menu's legend panel
        Assert.Equal(EquipName(worn), w.Text("HeroEquipMenu(Clone)/Legend/mt_EquipName"));

        w.Call("HeroEquipLegendEquip.ClickChangeEquip");
        w.Call("LegendEquipInvenCell.Click");
        w.Call("LegendEquipInvenPopup.ClickEquip");            // a piece is worn: the change popup asks
        w.Call("LegendEquipChangePopup.ClickChange");

        int now = Equip(3, Elin).Vnum;
        Assert.Equal(item == 61001 ? 31001 : 31002, now);
        Assert.Equal(EquipName(now), w.Text("HeroEquipMenu(Clone)/Legend/mt_EquipName"));
        Assert.Equal(9, w.OnServer(a => a.ItemCount(item)));
        Assert.Equal(1, w.OnServer(a => a.ItemCount(worn == 31001 ? 61001 : 61002)));
    }

    [Fact]
    public void LegendEquipReinforcePopupLeadsToTheReinforce()
    {
        OpenHero("Elin");
        w.Call("HeroPlaceEquipBtn[3].Click");
        SvrEquipInven legend = Equip(3, Elin);
        int step = legend.TotalGrade;

        w.Call("HeroEquipLegendEquip.ClickReinforce");
        Assert.Equal(EquipName(legend.Vnum), w.Text("LegendEquipReinforcePopup(Clone)/mt_EquipName"));
        Assert.Equal("+" + step, w.Text("LegendEquipReinforcePopup(Clone)/mt_Upgrade"));
        Assert.StartsWith("0/", w.Text("LegendEquipReinforcePopup(Clone)/mt_Exp"));
        w.Call("LegendEquipReinforcePopup.ClickReinforce");   // to the equipment menu on the legend slot
        w.Call("HeroEquipMenu.ClickAdd100Item");
        int gold = Gold;
        int price = Number("HeroEquipMenu(Clone)/Cost/ReinforceGold");
        w.Call("HeroEquipMenu.ClickReinforce");
        w.Run(3f);

        Assert.Equal(step + 1, Equip(3, Elin).TotalGrade);
        Assert.Equal(gold - price, Gold);
        Assert.Contains("+" + (step + 1), w.Text("HeroEquipMenu(Clone)/Name"));
    }
}
