using System.Linq;
using System.Globalization;
using Xunit;

/// <summary>Battle jobs: the flow around a battle, from the menus through the start and end operations to the result screen.</summary>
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

    /// <summary>Plays the battle until it ends by itself (a side defeated, or the timer) and the result screen shows its buttons.</summary>
    void WinBattle(string scene = "TestScene")
    {
        w.EnterBattle(scene);
        w.Until(() => w.Active<RewardEndBtn>() != null, "the battle's end and the result screen's buttons", 120f);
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
        w.AutoParty();
        w.Call("BattleStartButton[0].StartBattle");
        WinBattle();
        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
    }

    /// <summary>When the lord's stamina is below the price of the runs, buys the first stamina pack in the shop.</summary>
    void EnsureStamina(int runs = 1)
    {
        if (w.OnServer(a => a.Lord.BlackStone) >= 6 * runs)
            return;
        w.Call("MainMenuLowBtnManager.ClickShopMenu");
        w.Call("ShopMenu.ChangeShop " + (int)ShopType.Gold);
        w.Call("ShopCell[1].Click 0");
        w.Call("ShopBuyResultPopup.BuyClick");
        w.Home();
    }

    /// <summary>The adventure counts as cleared up to and with act-stage, through the tester's GM menu when it is not yet.</summary>
    void ClearUpTo(int act, int stage)
    {
        if (JobWorld.FurthestClear().CompareTo((act, stage)) < 0)
            w.SetAdventure((act, stage));
    }

    [Fact]
    public void AdventureStageWinGivesTheStagesGoldAndReturnsToTheLobby()
    {
        EnsureStamina();
        OpenStage(100101);
        Assert.Equal("Forest Edge", w.Text("NineUnitSelectPopup(Clone)/stageTitleText"));
        w.AutoParty();
        int gold = w.OnServer(a => a.Lord.Gold);
        int shown = Number(w.Text("Goods/Gold"));
        int stamina = w.OnServer(a => a.Lord.BlackStone);

        w.Call("BattleStartButton[0].StartBattle");
        Assert.Equal(stamina - 6, w.OnServer(a => a.Lord.BlackStone));   // the stage's ReqStone
        WinBattle();
        Assert.Equal("Lord gold: 100", w.Text("Reward/Win/lordGoldText"));   // the stage's RewardGold

        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        int now = w.OnServer(a => a.Lord.Gold);
        Assert.True(now >= gold + 100, "gold " + gold + " -> " + now);
        Assert.Equal(now - gold, Number(w.Text("Goods/Gold")) - shown);   // the lobby shows what the server credited
    }

    [Fact]
    public void BattleButtonsSwitchAutoSpeedAndCutInAndRepeatTheStageOnce()
    {
        while (EpicTales.IsTutorial(1) || EpicTales.IsTutorial(5))
            PlayStage(100101);   // repeat is offered once the first-battle guides are done
        EnsureStamina(2);
        OpenStage(100101);
        w.AutoParty();
        w.Call("BattleStartButton[0].StartBattle");
        int stamina = w.OnServer(a => a.Lord.BlackStone);
        w.EnterBattle();
        BattleMgr battle = w.Active<BattleMgr>();

        // Taps in one go while the battle plays (not held by the camera or a final skill, when a tap only takes effect later).
        w.Until(() => battle.IsPlaying() && !battle.bLockBtn && battle.m_iFinalSkillTime <= 0f
            && (MaxFinalSkillMgr.s_Instance == null || !MaxFinalSkillMgr.s_Instance.gameObject.activeSelf), "the battle's play");
        bool auto = battle.m_bAutoBattle, cutIn = battle.m_bSkillFinalEff;
        int speed = battle.m_iSpeedBattle;
        foreach (string button in new[] { "AutoBattleBtn", "SpeedUpBattleBtn", "SkillFinalBtn" })
            Assert.DoesNotContain("no active", w.Execute("call " + button + ".OnClick"));
        Assert.Equal(!auto, battle.m_bAutoBattle);
        Assert.Equal(1 - speed, battle.m_iSpeedBattle);
        Assert.Equal(!cutIn, battle.m_bSkillFinalEff);
        // Repeat is set while paused; its popup's OK resumes at the battle's speed.
        foreach (string button in new[] { "PauseBtn", "RepeatBtn", "RepeatSetPopup" })
            Assert.DoesNotContain("no active", w.Execute("call " + button + (button == "RepeatSetPopup" ? ".OnRepeatOk" : ".OnClick")));
        Assert.False(battle.pausePanel.activeSelf);
        Assert.Equal(speed == 0 ? 2f : 1f, UnityEngine.Time.timeScale);
        w.Settle();
        Assert.Equal("Repeat: 1 / 2", w.Text("BattleMgr/repeatText"));

        // The battle ends by itself; after the result's countdown the second run starts by itself.
        w.Until(() => w.OnServer(a => a.Lord.BlackStone) == stamina - 6, "the repeated run's start", 120f);
        w.EnterBattle();
        Assert.Equal("Repeat: 2 / 2", w.Text("BattleMgr/repeatText"));
        w.Until(() => w.Active<RewardEndBtn>() != null, "the repeated run's result", 120f);
        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
    }

    [Fact]
    public void ResettingAStagesEntriesCostsTheShownGems()
    {
        OpenStage(100101);
        int gems = w.OnServer(a => a.Lord.Gem);
        w.Call("NineUnitSelectPopup.ClickEnterCntResetBtn");
        Assert.StartsWith("Forest Edge", w.Text("ChargeEnterCntPopup(Clone)/stageText"));
        int price = Number(w.Text("ChargeEnterCntPopup(Clone)/gemNumText"));

        string left = w.Text("ChargeEnterCntPopup(Clone)/resetCntText");

        w.Call("ChargeEnterCntPopup.ClickResetBtn");
        Assert.Equal(gems - price, w.OnServer(a => a.Lord.Gem));
        Assert.Equal((gems - price).ToString("n0", CultureInfo.InvariantCulture), w.Text("Goods/Gem"));

        // The next reset shows one reset less and the higher price, which is what the server takes.
        w.Call("NineUnitSelectPopup.ClickEnterCntResetBtn");
        Assert.Equal(left[0] - 1, w.Text("ChargeEnterCntPopup(Clone)/resetCntText")[0]);
        int next = Number(w.Text("ChargeEnterCntPopup(Clone)/gemNumText"));
        Assert.True(next > price);
        w.Call("ChargeEnterCntPopup.ClickResetBtn");
        Assert.Equal(gems - price - next, w.OnServer(a => a.Lord.Gem));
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
        ClearUpTo(2, 1);   // the dungeons open with stage 2-1
        EnsureStamina();
        w.Call("MainMenuLowBtnManager.ClickDungeon");
        int tries = Number(w.Text("DungeonMenu(Clone)/mt_Count").Split('/')[0]);
        w.Call("DungeonMenu.ClickStage 0");
        Assert.True(w.Active<NineUnitSelectPopup>() != null, "the dungeon stage does not open:\n" + w.Execute("show"));
        w.AutoParty();
        int gold = w.OnServer(a => a.Lord.Gold);

        w.Call("BattleStartButton[0].StartBattle");
        WinBattle();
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

    /// <summary>The abyss's first floor (a level-10 dragon) outlasts the new lord's party: the party falls or the timer runs out.</summary>
    [Fact]
    public void AbyssFloorPlayedToItsEndSpendsATicketAndLeavesTheFloorToClear()
    {
        ClearUpTo(3, 12);   // the abyss opens with stage 3-12
        w.Call("MainMenuLowBtnManager.ClickAbyssMenu");
        int tickets = Number(w.Text("AbyssMenu(Clone)/mt_Ticket").Split('/')[0]);
        string cleared = w.Text("AbyssMenu(Clone)/mt_ClearStep");
        w.Call("AbyssMenu.ClickEnter");
        w.Call("AbyssReadyMenu.ClickReady");
        Assert.True(w.Active<NineUnitSelectPopup>() != null, "the abyss party does not open:\n" + w.Execute("show"));
        w.AutoParty();

        TapStart("abyssBattleStartBtn");
        WinBattle("AbyssScene");
        Assert.Equal(tickets - 1, w.OnServer(a => a.Lord.AbyssTicket));

        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickAbyssMenu");
        Assert.Equal(cleared, w.Text("AbyssMenu(Clone)/mt_ClearStep"));
        Assert.Equal((tickets - 1).ToString(CultureInfo.InvariantCulture), w.Text("AbyssMenu(Clone)/mt_Ticket").Split('/')[0]);
    }
}
