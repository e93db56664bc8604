/*
 * These tests drive the game client through the shared JobWorld fixture: they call UI handlers by
 * name, read label texts and compare them with the account's server state, read through OnServer.
 * xUnit gives all tests in this collection one JobWorld, so the lord's rank, gold, gems and heroes
 * carry over from one test to the next. For that reason each test reads its starting values first
 * and asserts only on differences. The constructor returns to the lobby and tops the roster up to
 * six heroes, and SaveDefence and AutoParty fill party boards with the auto button.
 */
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// The collection name gives this file its own JobWorld instance, and tests in one collection run
/// one after another rather than in parallel.
/// </summary>
[CollectionDefinition(JobWorld.Collection + ".Arena")] public class ArenaJobs : ICollectionFixture<JobWorld> { }

/// <summary>Arena and party jobs: the defence team, an arena battle, the challenge refill, party save.</summary>
[Collection(JobWorld.Collection + ".Arena")]
public class JobsArenaTests
{
    readonly JobWorld w;

    /// <summary>
    /// xUnit builds a new instance for every test, so Home and SixHeroes run before each one.
    /// </summary>
    public JobsArenaTests(JobWorld world)
    {
        w = world;
        w.Home();
        SixHeroes();
    }

    /// <summary>The new lord has three heroes and arena teams take six: the tester's GM menu adds three more.</summary>
    void SixHeroes()
    {
        // Only heroes with a grade above zero count, and the early return keeps repeated
        // constructor runs from adding three more heroes each time.
        if (w.OnServer(a => a.Heroes.Count(h => h.HeroGrade > 0)) >= 6)
            return;
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
        // Each hero number is typed into the GM menu's field and then added with its own GMAddHero
        // call.
        foreach (string vnum in new[] { "14011", "14021", "14015" })
        {
            w.Type("GMMenu/Hero", vnum);
            w.Call("GMMenu.GMAddHero");
        }
        w.Home();
    }

    /// <summary>Fills the board of the party popup with the auto button and saves it.</summary>
    void AutoParty()
    {
        w.Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        w.Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        w.Call("NineUnitHeroSelectPanel.ClickComplete");
    }

    /// <summary>Opens the arena and saves an auto-filled defence team (the popup opens on its hero panel).</summary>
    void SaveDefence()
    {
        w.Call("MainMenuLowBtnManager.ClickHeroMatch");
        w.Call("ArenaMenu.ClickHeroSelectList");
        w.Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        // The auto button must place six heroes here, which is why the constructor makes sure six
        // graded heroes exist.
        Assert.Equal("6/6", w.Text("userTabManager/heroCountText"));
        w.Call("NineUnitHeroSelectPanel.ClickComplete");
    }

    /// <summary>The lines of the run's log so far.</summary>
    string[] Log()
    {
        // Sharing ReadWrite lets the log be read while the running game still holds it open for
        // writing.
        using (var file = new System.IO.FileStream(w.LogPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        using (var reader = new System.IO.StreamReader(file))
            return reader.ReadToEnd().Split('\n');
    }

    /// <summary>
    /// Builds the rank label with invariant digits, so Rank(12) gives "Rank 12".
    /// </summary>
    static string Rank(int rank)
    {
        return "Rank " + rank.ToString(CultureInfo.InvariantCulture);
    }

    [Fact]
    public void DefenceTeamSaveRegistersSixHeroesAndGivesARank()
    {
        SaveDefence();

        Assert.Null(w.Active<NineUnitSelectPopup>());
        Assert.Equal(6, w.OnServer(a => a.Arena.heroList.Count));
        // One gradeText under the arena menu's entryParty is expected for each of the six saved
        // heroes.
        Assert.Equal(6, w.Show().Count(t => t.Path.Contains("ArenaMenu(Clone)/entryParty") && t.Path.EndsWith("/gradeText")));
        int rank = w.OnServer(a => a.Arena.Rank);
        Assert.True(rank > 0);
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickHeroMatch");
        Assert.Equal(Rank(rank), w.Text("ArenaMenu(Clone)/myRankText"));
    }

    [Fact]
    public void ArenaWinOverABetterRankedOpponentTakesItsRankAndPaysGoldAndCoins()
    {
        SaveDefence();
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickHeroMatch");
        // The first active partner cell is the opponent, and the failure message dumps the whole
        // screen.
        ArenaPartnerCell cell = w.Active<ArenaPartnerCell>();
        Assert.True(cell != null, "no opponent shown:\n" + w.Execute("show"));
        string name = cell.partnerNameText.text;
        int mine = w.OnServer(a => a.Arena.Rank);
        // The shown opponent name is matched to an account on the server, and First throws if no
        // account has that name.
        int theirs = w.OnServer(a => w.World.Accounts.First(o => o.Lord.PlayerName == name).Arena.Rank);
        int gold = w.OnServer(a => a.Lord.Gold);
        int plays = w.OnServer(a => a.Arena.PlayCount);
        bool first = EpicTales.s_Instance.m_MyArena.bNotRanked;   // the lord's record as loaded: no ranked win yet

        w.Call("ArenaPartnerCell[0].SelectPartnerCell");
        w.Call("ArenaMenu.ClickStartMatch");
        Assert.Equal(name, w.Text("arenaInfo/arenaEnemyTitle"));
        AutoParty();
        w.Call("BattleStartButton[0].StartBattle");
        w.Until(() => w.Scene() == "TestScene" && !w.SceneLoading, "the arena battle");
        // The play count already rises when the battle starts, before the battle ends.
        Assert.Equal(plays + 1, w.OnServer(a => a.Arena.PlayCount));
        int power = EpicTales.s_Instance.m_MyArena.BattlePower;   // the lord's record as loaded
        Assert.True(power > 0);
        Assert.Equal(power.ToString(CultureInfo.InvariantCulture), w.Text("ArenaGage/OurPower"));
        // Split gives an empty last element when the log ends in a newline, so Length - 1 marks
        // where this battle's lines begin.
        int logged = Log().Length - 1;
        // No input is given, so the battle must reach its win screen by itself within 120 seconds.
        w.Until(() => w.Text("Reward/ArenaWin/CurrentRank") != null, "the arena battle's end by itself", 120f);
        // Only lines written after the marker are checked, so exceptions from earlier tests don't
        // fail this one.
        Assert.Empty(Log().Skip(logged).Where(l => l.StartsWith("Exception: ", System.StringComparison.Ordinal)));

        // A lord with no earlier ranked win sees "Unranked" as the rank before the battle.
        Assert.Equal(first ? "Unranked" : Rank(mine), w.Text("Reward/ArenaWin/BeforeRank"));
        Assert.Equal(Rank(theirs), w.Text("Reward/ArenaWin/CurrentRank"));
        // The reward labels use thousands separators, and the server gold must rise by the same
        // 1000.
        Assert.Equal("1,000", w.Text("Reward/ArenaWin/Gold"));
        Assert.Equal("10", w.Text("Reward/ArenaWin/Coin"));
        Assert.Equal(theirs, w.OnServer(a => a.Arena.Rank));
        Assert.Equal(gold + 1000, w.OnServer(a => a.Lord.Gold));

        w.Until(() => w.Active<RewardEndBtn>() != null, "the result screen's buttons", 60f);
        w.Call("RewardEndBtn[0].OnClick");   // home
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        // Settle runs after the lobby has loaded and before the arena menu is clicked.
        w.Settle();
        w.Call("MainMenuLowBtnManager.ClickHeroMatch");
        Assert.Equal(Rank(theirs), w.Text("ArenaMenu(Clone)/myRankText"));
        w.Call("ArenaMenu.ShowHistory");
        Assert.Equal(Rank(theirs), w.Text("ArenaLogListPopup(Clone)/NowRank"));
        Assert.Equal(Rank(mine), w.Text("ArenaLogListPopup(Clone)/BeforeRank"));
    }

    [Fact]
    public void RankingListsTheRankedRecordsInRankOrderAndShowsATeam()
    {
        SaveDefence();
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickHeroMatch");
        w.Call("ArenaMenu.ShowBattleRanking");

        // The server's top four ranked names must match the first four nicknames shown, in the
        // same order.
        string[] names = w.OnServer(a => w.World.ArenaRanking().Take(4).Select(r => r.PlayerName).ToArray());
        string[] shown = w.Show().Where(t => t.Path.EndsWith("/rankerNickname")).Select(t => t.Text).ToArray();
        Assert.Equal(names, shown.Take(4));
        Assert.Equal(new[] { "1", "2", "3", "4" }, w.Show().Where(t => t.Path.Contains("RankingListPopup") && t.Path.EndsWith("/rank")).Take(4).Select(t => t.Text));

        // The lord's index in the shown nickname list is used as the ranker cell's index.
        w.Call("ArenaRankerCell[" + System.Array.IndexOf(shown, JobWorld.LordName) + "].ShowDetailPartyInfo");   // the lord's own row
        // The detail panel must show the grades of the saved defence team, in server order.
        string[] grades = w.OnServer(a => a.Arena.heroList.Select(h => h.HeroGrade.ToString(CultureInfo.InvariantCulture)).ToArray());
        Assert.Equal(grades, w.Show().Where(t => t.Path.Contains("DetailInfo/Hero") && t.Path.EndsWith("/Grade")).Select(t => t.Text));
    }

    [Fact]
    public void ChallengeRefillCostsTheShownGemsAndGivesBackTheDaysChallenges()
    {
        // This test saves no defence team and needs only the arena menu.
        w.Call("MainMenuLowBtnManager.ClickHeroMatch");
        int gems = w.OnServer(a => a.Lord.Gem);
        w.Call("ArenaMenu.ClickResetBtn");
        // NumberStyles.Number accepts separators, so a shown "1,500" parses to 1500.
        int price = int.Parse(w.Text("ArenaResetPopup(Clone)/Cost"), NumberStyles.Number, CultureInfo.InvariantCulture);
        int resets = w.OnServer(a => (int)a.Lord.ArenaResetCnt);
        Assert.Equal(resets.ToString(CultureInfo.InvariantCulture), w.Text("ArenaResetPopup(Clone)/ResetCount"));

        w.Call("ArenaResetPopup.ClickOk");

        Assert.Equal(gems - price, w.OnServer(a => a.Lord.Gem));
        // The gem label uses "n0", so 12345 gems would read "12,345".
        Assert.Equal((gems - price).ToString("n0", CultureInfo.InvariantCulture), w.Text("Goods/Gem"));
        Assert.Equal(resets + 1, w.OnServer(a => (int)a.Lord.ArenaResetCnt));
        // The refill sets the play count back to zero, which the menu shows as five of five
        // challenges.
        Assert.Equal(0, w.OnServer(a => (int)a.Arena.PlayCount));
        Assert.Equal("5/5", w.Text("ArenaMenu(Clone)/arenaChallenge"));
    }

    [Fact]
    public void PartySaveStoresTheAdventurePartyAndItsHeroesBecomeTheMainHeroes()
    {
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100101");
        AutoParty();
        // One hero out: a party that differs from the one just saved.
        int slot = System.Array.FindIndex(EpicTales.s_Instance.m_heroVnum, v => v != 0);
        w.Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        w.Call("NineUnitUserTabManager.ClickUserTab " + slot);
        w.Call("NineUnitHeroSelectPanel.ClickRemoveHero");
        w.Call("NineUnitHeroSelectPanel.ClickComplete");

        Assert.Equal("5/6", w.Text("userTabManager/heroCountText"));
        // The client's slot array is cast to short, so it can be compared slot by slot with the
        // server's stored HeroId list.
        short[] party = EpicTales.s_Instance.m_heroVnum.Select(v => (short)v).ToArray();
        Assert.Equal(party, w.OnServer(a => a.Lord.partyInven[(byte)eStageType.Adventure].partyInfo[0].HeroId.ToArray()));
        // The main heroes are the party's filled slots in order, and they must match on both the
        // server and the client.
        short[] main = party.Where(v => v != 0).ToArray();
        Assert.Equal(main, w.OnServer(a => a.MainParty().Where(v => v != 0).ToArray()));
        Assert.Equal(main.Select(v => (int)v), EpicTales.s_Instance.m_mainCharVnum.Where(v => v != 0));
    }
}
