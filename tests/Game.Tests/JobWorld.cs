using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

/// <summary>
/// The job harness: the whole program as a player runs it, inside the test process.
/// <para>
/// Once per job area (an xunit collection fixture per area, collections "Jobs.&lt;Area&gt;") it starts the server stand-in
/// in-process on free ports (HERO_SERVER_HOST points at it), gives the game a fresh device (temporary
/// persistent-data folder and PlayerPrefs), loads LogoScene through the player's scene table and plays the start as
/// a player does: agrees to the terms, taps Start on the server list, types the lord's name <see cref="LordName"/>
/// into lord creation and taps OK. A new lord goes on to the opening story and the tutorial
/// (<see cref="NewLordScene"/> records where the game went). The tutorial battle does not end yet, so the player quits
/// and starts the program again (<see cref="Relaunch"/>): the same device comes back as a known lord: LogoScene, Start,
/// lord loading, data steps, chat, MainScene. Job tests start there.
/// </para>
/// <para>Use:</para>
/// <code>
/// [Collection(JobWorld.Collection + ".Shop")]
/// public class JobsShopTests
/// {
///     readonly JobWorld w;
///     public JobsShopTests(JobWorld world) { w = world; w.Home(); }
///
///     [Fact]
///     public void BuyingAnItem()
///     {
///         int gold = w.OnServer(a => a.Lord.Gold);         // the server's account of this device
///         w.Call("UIManager.OnClickShop");                 // (made-up names) a tap: the button's handler, then frames
///         w.Call("ShopPopup.ClickBuy 3");                  // until the answers are in
///         Assert.Contains(w.Show(), t => t.Path.EndsWith("Goods/Gold") &amp;&amp; ...);
///     }
/// }
/// </code>
/// <para>API (stable):</para>
/// <list type="bullet">
/// <item><see cref="Call"/>("Type.Method args"): the player's <c>call</c> line (Type[i].Method for the i-th live one;
/// a coroutine is started on the object), then <see cref="Settle"/>. Fails the test when the object/method is not
/// there or the method throws. Returns what the player printed (e.g. "X.Y returned 3").</item>
/// <item><see cref="Execute"/>(line): any player line as typed (<c>type CreateUserPopup Name</c>, <c>key Escape</c>,
/// <c>objects</c>, ...), returns its output; no frames run. <see cref="Type"/>(owner, text) types into an input field.</item>
/// <item><see cref="Show"/>(): the texts <c>show</c> prints, as (Path, Text) pairs; <see cref="Text"/>(pathEnd) the text
/// of the first shown object whose path ends with pathEnd (null when none); <see cref="Shows"/>(part) whether any
/// shown text contains part.</item>
/// <item><see cref="Scene"/>(): the active scene's name; <see cref="SceneLoading"/>: the game's SceneManager is changing
/// scenes (through EmptyScene). <see cref="Active{T}"/>(): the first live active script of type T (null when none).</item>
/// <item><see cref="RunUntil"/>(predicate, timeoutSeconds): runs frames until the predicate holds (false at the
/// real-time timeout); <see cref="Until"/> does the same and fails the test with the log tail on timeout.
/// <see cref="Run"/>(gameSeconds) runs frames for that much game time; <see cref="Settle"/>() runs frames until the
/// network spinner is off and the answers are in.</item>
/// <item><see cref="Home"/>(): back to the main screen (menus and popups hidden; a relaunch when not in MainScene);
/// <see cref="Restart"/>(): the game's own restart from MainScene, back to MainScene as the known lord;
/// <see cref="Relaunch"/>(host): the program quits and starts again on the same device.</item>
/// <item>Battles as a player plays them, the guides included: <see cref="AutoParty"/>() fills the open party popup (and
/// takes the companion the second-battle guide asks for), <see cref="EnterBattle"/>(scene) waits for the battle and taps
/// the skill the first-battle guide holds it for, <see cref="StartBattle"/>(scene) does both with the start between.
/// <see cref="FollowTheGuides"/>() follows the opening tutorial's guides to their end.</item>
/// <item><see cref="Server"/> (ports, World, Stop), <see cref="World"/>, <see cref="Account"/> (this device's account
/// on the server), <see cref="OnServer{T}"/>(read) reads the account under the server's lock.</item>
/// <item><see cref="LogPath"/>: everything the game and the server wrote to the console during the run;
/// <see cref="LogTail"/>(n) its last lines.</item>
/// </list>
/// <para>
/// Frames: each frame advances game time by 1/30 s (the game's frame rate) and then yields 1 ms of real time to the
/// network threads, so game time runs about 25 times faster than the clock while server answers (real time) still
/// arrive within a few frames. Operation timeouts of the network library count real time.
/// </para>
/// <para>
/// The engine stand-in is global: the collection fixture first clears what other tests left (GameWorld's objects),
/// and on disposal destroys every game object, stops the server and registers the scene names as empty again, so
/// GameWorld (which boots its own EpicTales on an empty LogoScene) finds the engine as before.
/// </para>
/// </summary>
public sealed class JobWorld : IDisposable
{
    public const string Collection = "Jobs";

    /// <summary>The lord name typed into lord creation.</summary>
    public const string LordName = "Hero";

    /// <summary>Game time of one frame (the game's 30 frames a second).</summary>
    public const float FrameTime = 1f / 30f;

    /// <summary>The scene names of the player's scene table (registered empty again on disposal).</summary>
    static readonly string[] s_SceneNames = { "LogoScene", "MainScene", "TestScene", "AbyssScene", "BattleScene", "TutorialScene", "SimulationScene", "EmptyScene" };

    readonly TextWriter m_console;
    readonly LogWriter m_log;
    readonly string m_dir;

    public JobWorld()
    {
        m_dir = Path.Combine(Path.GetTempPath(), "jobworld_" + Environment.ProcessId);
        if (Directory.Exists(m_dir))
            Directory.Delete(m_dir, true);
        Directory.CreateDirectory(m_dir);
        LogPath = Path.Combine(m_dir, "game.log");
        m_console = Console.Out;
        m_log = new LogWriter(LogPath);
        Console.SetOut(m_log);

        try
        {
            TearDownGame();

            Server = GameServer.Program.Start(0, 0, 0);
            Host = "127.0.0.1:" + Server.HttpPort;
            Environment.SetEnvironmentVariable("HERO_SERVER_HOST", Host);

            // A new device: its own persistent data and PlayerPrefs (the device id is made there).
            string device = Path.Combine(m_dir, "device");
            Directory.CreateDirectory(device);
            EngineLoop.PersistentDataPath = device;
            EngineLoop.PlayerPrefsPath = Path.Combine(device, "PlayerPrefs.json");

            Program.Start("LogoScene");
            Launch(() => Scene() != "LogoScene" && Scene() != "EmptyScene" && !SceneLoading, LordName);
            NewLordScene = Scene();
            Settle();

            Relaunch();
        }
        catch (Exception)
        {
            Dispose();
            throw;
        }
    }

    /// <summary>The running server stand-in (ports, World, Stop).</summary>
    public GameServer.Program.Running Server { get; private set; }

    /// <summary>HERO_SERVER_HOST of the run: "127.0.0.1:httpPort".</summary>
    public string Host { get; private set; }

    /// <summary>The server's in-memory state.</summary>
    public GameServer.World World { get { return Server.World; } }

    /// <summary>This device's account on the server (null before sign-in).</summary>
    public GameServer.Account Account { get { return World.Find(LanberexService.CurrentPlayerUniqueId); } }

    /// <summary>The scene the game went to right after the new lord was created (the tutorial's).</summary>
    public string NewLordScene { get; private set; }

    /// <summary>The file with everything written to the console during the run.</summary>
    public string LogPath { get; private set; }

    /// <summary>Reads this device's account under the server's lock.</summary>
    public T OnServer<T>(Func<GameServer.Account, T> read)
    {
        lock (World.Lock)
            return read(Account);
    }

    // ---- input -------------------------------------------------------------------------------------

    /// <summary>One player line as typed; returns what the player printed. Runs no frames.</summary>
    public string Execute(string line)
    {
        // The player echoes the line first ("> line"): only the answer is returned.
        string output = Program.Execute(line);
        return output.StartsWith("> ", StringComparison.Ordinal) ? output.Substring(output.IndexOf('\n') + 1) : output;
    }

    /// <summary>
    /// A tap: "Type.Method args" as the player's call line, then frames until the answers are in. Fails when the
    /// object or method is not there or the method throws.
    /// </summary>
    public string Call(string target)
    {
        int mark = m_log.LineCount;
        string output = Execute("call " + target);
        string error = FirstLine(output, "no active ", "no type ", "no method ", "cannot read ", "usage:", "error:");
        if (error == null)
            error = m_log.FirstSince(mark, "Exception: ");
        if (error != null)
            throw new XunitException("call " + target + ": " + error + "\n" + LogTail(30));
        Settle();
        return output;
    }

    /// <summary>Types text into the input field under the live script Owner (or the last active field when owner is null).</summary>
    public void Type(string owner, string text)
    {
        string output = Execute("type " + (owner != null ? owner + " " : "") + text);
        if (!output.StartsWith("typed into", StringComparison.Ordinal))
            throw new XunitException("type " + owner + ": " + output.Trim());
        Settle();
    }

    // ---- what the screen shows ----------------------------------------------------------------------

    /// <summary>Every active, enabled text that shows something, with its object's path (what <c>show</c> prints).</summary>
    public List<(string Path, string Text)> Show()
    {
        List<(string Path, string Text)> texts = new List<(string Path, string Text)>();
        foreach (string raw in Execute("show").Split('\n'))
        {
            if (!raw.StartsWith("  ", StringComparison.Ordinal))
                continue;
            string line = raw.Substring(2);
            int sep = line.IndexOf(": ", StringComparison.Ordinal);
            if (sep > 0)
                texts.Add((line.Substring(0, sep), line.Substring(sep + 2)));
        }
        return texts;
    }

    /// <summary>The text of the first shown object whose path ends with pathEnd, or null.</summary>
    public string Text(string pathEnd)
    {
        foreach ((string Path, string Text) t in Show())
        {
            if (t.Path.EndsWith(pathEnd, StringComparison.Ordinal))
                return t.Text;
        }
        return null;
    }

    /// <summary>Whether any shown text contains part.</summary>
    public bool Shows(string part)
    {
        return Show().Exists(t => t.Text.Contains(part));
    }

    /// <summary>The active scene's name.</summary>
    public string Scene()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    /// <summary>Whether the game's SceneManager is changing scenes (it passes through EmptyScene).</summary>
    public bool SceneLoading
    {
        get { return global::SceneManager.s_Instance != null && global::SceneManager.s_Instance.bLoading; }
    }

    /// <summary>The first live script of type T on an active object, or null.</summary>
    public T Active<T>() where T : class
    {
        return EngineLoop.FindScript<T>();
    }

    // ---- frames -------------------------------------------------------------------------------------

    /// <summary>One frame of 1/30 s game time, then 1 ms for the network threads.</summary>
    public void Frame()
    {
        try
        {
            EngineLoop.RunFrame(FrameTime);
        }
        catch (Exception e)
        {
            // As in the player: a frame's error goes to the log and the game runs on.
            UnityEngine.Debug.LogException(e);
        }
        Thread.Sleep(1);
    }

    /// <summary>Runs frames for the given game seconds.</summary>
    public void Run(float gameSeconds)
    {
        for (float t = 0f; t < gameSeconds; t += FrameTime)
            Frame();
    }

    /// <summary>Runs frames until done holds (checked before each frame; an exception counts as not yet); false at the real-time timeout.</summary>
    public bool RunUntil(Func<bool> done, float timeoutSeconds = 30f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            if (Holds(done))
                return true;
            if (clock.Elapsed.TotalSeconds > timeoutSeconds)
                return false;
            Frame();
        }
    }

    /// <summary>RunUntil, failing the test (with what is on screen and the log's tail) at the timeout.</summary>
    public void Until(Func<bool> done, string what, float timeoutSeconds = 30f)
    {
        if (!RunUntil(done, timeoutSeconds))
            throw new XunitException("timed out waiting for " + what + " (scene " + Scene() + ")\nshown:\n" + Execute("show") + "\nlog:\n" + LogTail(40));
    }

    /// <summary>
    /// Runs frames until the game is quiet: at least 0.2 s of real time (local answers take milliseconds) and until
    /// the network spinner is off (at most 20 s).
    /// </summary>
    public void Settle()
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 0.2 || (Spinning() && clock.Elapsed.TotalSeconds < 20))
            Frame();
    }

    static bool Spinning()
    {
        EpicTales tales = EpicTales.s_Instance;
        return tales != null && tales.mg_NetWorkCircleLoading != null && tales.mg_NetWorkCircleLoading.activeInHierarchy;
    }

    // ---- start-up -----------------------------------------------------------------------------------

    /// <summary>
    /// The game's own restart (RootSingleTone.Restart, as the option popup's restart button does it), then the start
    /// as a known device up to MainScene. Use it from MainScene (the tutorial battle leaves the game paused, which a
    /// restart keeps); <see cref="Relaunch"/> starts the program anew from anywhere.
    /// </summary>
    public void Restart()
    {
        Call("RootSingleTone.Restart");
        Until(() => Scene() == "LogoScene" && !SceneLoading && Active<LogoSceneManager>() != null, "LogoScene after the restart");
        Launch(() => InMainScene(), null);
        Settle();
    }

    /// <summary>
    /// The program quits and is started again on the same device (its PlayerPrefs and data folder kept), as a
    /// player does: every object is destroyed (their connections close), time runs at normal speed, and LogoScene
    /// is loaded through the scene table with HERO_SERVER_HOST set to host (default: this run's server). With this
    /// run's server it plays the start as a known device up to MainScene; with another host it returns once
    /// LogoScene is loaded (the caller waits for what it expects).
    /// </summary>
    public void Relaunch(string host = null)
    {
        Environment.SetEnvironmentVariable("HERO_SERVER_HOST", host ?? Host);
        TearDownGame();
        Program.Start("LogoScene");
        if (host != null && host != Host)
            return;
        Launch(() => InMainScene(), null);
        Settle();
    }

    bool InMainScene()
    {
        return Scene() == "MainScene" && !SceneLoading && Active<UIManager>() != null && !Spinning();
    }

    /// <summary>
    /// The tester's GM menu (options → GM): the adventure up to act-stage counts as cleared. The option popup stays
    /// open for more GM taps.
    /// </summary>
    public void GmOpenStage(int act, int stage)
    {
        Call("GoodsCanvas.ClickOptionPopup");
        Call("OptionPopup.ShowGMMenu");
        Type("GMMenu/Act", act.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Type("GMMenu/Stage", stage.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Call("GMMenu.GMOpenAdventureStage");
    }

    /// <summary>
    /// A raised party, as a tester makes one: the heroes in <paramref name="add"/> given through the GM menu, one GM food
    /// item (60102) for each hero in <paramref name="feed"/>, and each of those fed to level 20 on the inventory's
    /// use-food popup, one tap per item; then home.
    /// </summary>
    public void RaiseHeroes(int[] add, int[] feed)
    {
        Call("GoodsCanvas.ClickOptionPopup");
        Call("OptionPopup.ShowGMMenu");
        foreach (int hero in add)
        {
            Type("GMMenu/Hero", hero.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Call("GMMenu.GMAddHero");
        }
        Type("GMMenu/Item", "60102");
        for (int i = 0; i < feed.Length; i++)
            Call("GMMenu.GMAddInvenItem");
        for (int i = 0; i < 5 && Active<OptionPopup>() != null; i++)
            Call("OptionPopup.HidePopup");
        Home();

        Call("GoodsCanvas.ClickInventoryMenu");
        Call("InventoryMenu.ClickKindBtn 3");
        Call("InventorySubMenuUseItem.ClickUse");
        string food = "InventoryFoodItemCell[" + EpicTales.s_Instance.itemInven.Values.Count(i => i.itemElement.ItemType == eItemType.ExpMaterial && i.itemElement.ItemId < 60102) + "]";
        foreach (int hero in feed)
        {
            int cell = 0;
            for (int i = 0; i < UIManager.s_Instance.m_UseFoodHeroPopup.m_HeroReuseableScroller.Count; i++)
            {
                if (((InventoryHeroCellInfo)UIManager.s_Instance.m_UseFoodHeroPopup.m_HeroReuseableScroller[i]).m_BaseObj.m_iVnum == hero)
                    cell = i;
            }
            Call("InventoryHeroCell[" + cell + "].Click");
            for (int i = 0; i < 15 && OnServer(a => a.FindHero(hero).HeroLevel) < 20; i++)
            {
                Execute("call " + food + ".PressEat");
                Call(food + ".ClickEat");
            }
            Assert.True(OnServer(a => a.FindHero(hero).HeroLevel) >= 20, hero + " at level " + OnServer(a => a.FindHero(hero).HeroLevel));
        }
        Home();
    }

    /// <summary>The furthest cleared adventure stage as the GM panel numbers it (act, stage; 1-based), or (0, 0).</summary>
    public static (int Act, int Stage) FurthestClear()
    {
        (int, int) last = (0, 0);
        List<int> acts = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys.OrderBy(k => k).ToList();
        for (int i = 0; i < acts.Count; i++)
        {
            List<StageElement> stages = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[acts[i]].stageElement;
            for (int j = 0; j < stages.Count; j++)
            {
                if (stages[j].ClearCount > 0)
                    last = (i + 1, j + 1);
            }
        }
        return last;
    }

    /// <summary>Sets the adventure progress through the GM panel: cleared up to act/stage, none for (0, 0); then home.</summary>
    public void SetAdventure((int Act, int Stage) clear)
    {
        if (clear.Act == 0)
        {
            Call("GoodsCanvas.ClickOptionPopup");
            Call("OptionPopup.ShowGMMenu");
            Call("GMMenu.GMResetAdventure");
        }
        else
        {
            GmOpenStage(clear.Act, clear.Stage);
        }
        for (int i = 0; i < 5 && Active<OptionPopup>() != null; i++)
            Call("OptionPopup.HidePopup");
        Home();
    }

    /// <summary>
    /// From the open party popup, as a player fills it: the hero panel's auto button and Complete. In the lord's second
    /// adventure battle its guide brings a companion (or, with <paramref name="companion"/>, the player picks one): then
    /// the first player of the friend tab goes along.
    /// </summary>
    public void AutoParty(bool companion = false)
    {
        Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        Call("NineUnitHeroSelectPanel.ClickComplete");
        AdventureFriendManager companions = Active<NineUnitSelectPopup>().fiveEnemyTabManager.adventureFriendManager;
        if ((companion || EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && !EpicTales.IsTutorial(1) && EpicTales.IsTutorial(5)) && companions.selectIdx < 0)
        {
            Until(() => companions.mt_FriendList.text.Length > 0, "the friend tab's players");
            Call("AdventureFriendManager[" + EngineLoop.FindScripts(typeof(AdventureFriendManager)).IndexOf(companions) + "].SettingSelectIdx 0");
        }
    }

    /// <summary>
    /// Waits for the battle scene, taps Skip on a stage's opening dialogue and, while the first-battle guide holds an
    /// adventure battle (time stopped), taps a hero's skill as the guide asks; the battle then plays on by itself.
    /// </summary>
    public void EnterBattle(string scene = "TestScene")
    {
        Until(() => Scene() == scene && !SceneLoading, "the battle scene");
        Run(1f);
        if (Active<TutorialPanelMgr>() != null)
            Call("TutorialPanelMgr.AllSkip");
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && EpicTales.IsTutorial(1))
        {
            Until(() => Time.timeScale == 0f && Active<SkillBtn>() != null, "the first-battle guide");
            Call("SkillBtn[0].OnClick");
        }
    }

    /// <summary>From the open party popup: <see cref="AutoParty"/>, the start button, <see cref="EnterBattle"/>.</summary>
    public void StartBattle(string scene = "TestScene")
    {
        AutoParty();
        Call("BattleStartButton[0].StartBattle");
        EnterBattle(scene);
    }

    /// <summary>
    /// Follows the opening tutorial's guides to their end as a new lord does, from the main screen: Skip on each
    /// dialogue, a tap on each touch target, a hero's skill while a guide holds a battle, OK on the party guide and on
    /// the upgrade's question, the friend request to the companion after its battle; until the server has the ten
    /// opening tutorials (0 to 9) done (at most 200 taps). Returns the taps; fails when the guide stops.
    /// </summary>
    public List<string> FollowTheGuides()
    {
        List<string> taps = new List<string>();
        Func<bool> done = () => OnServer(a => (a.Lord.Tuto & 0x3FF) == 0x3FF);
        for (int i = 0; i < 200 && !done(); i++)
        {
            // A battle's guide holds the battle (time stopped) until a hero's skill is tapped.
            Func<bool> heldBattle = () => BattleMgr.s_Instance != null && Time.timeScale == 0f && Active<SkillBtn>() != null;
            if (!RunUntil(() => Active<TutorialPanelMgr>() != null || Active<TutorialTouchInfo>() != null || heldBattle() || Active<NineUnitSelectChoosePopup>() != null || Active<RequestFriendPopup>() != null || Active<HeroUpGradeAskPopup>() != null || done(), 20f))
                throw new XunitException("the guide stopped after " + string.Join(", ", taps) + " (tutorials done on the server: "
                    + Convert.ToString(OnServer(a => a.Lord.Tuto) & 0x3FF, 2) + ", scene " + Scene() + ")\n" + Execute("show") + LogTail(40));
            if (Active<TutorialPanelMgr>() != null)
            {
                Call("TutorialPanelMgr.AllSkip");
                continue;
            }
            // The party guide asked at a battle's start: OK starts the battle.
            if (Active<NineUnitSelectChoosePopup>() != null)
            {
                taps.Add("party guide OK");
                Call("NineUnitSelectChoosePopup.ClickOkBtn");
                continue;
            }
            // The companion, not a friend yet, is offered a friend request after the battle.
            if (Active<RequestFriendPopup>() != null)
            {
                taps.Add("friend request");
                Call("RequestFriendPopup.ClickRequestBtn");
                continue;
            }
            // The guide opens the upgrade's question and leaves its OK to the lord.
            if (Active<TutorialTouchInfo>() == null && Active<HeroUpGradeAskPopup>() != null)
            {
                taps.Add("upgrade OK");
                Call("HeroUpGradeAskPopup.ClickOk");
                continue;
            }
            if (Active<TutorialTouchInfo>() == null && heldBattle())
            {
                taps.Add("skill");
                Call("SkillBtn.OnClick");
                continue;
            }
            if (Active<TutorialTouchInfo>() != null)
            {
                taps.Add(Active<TutorialTouchInfo>().btn.ToString());
                Call("TutorialTouchInfo.Click");
            }
        }
        return taps;
    }

    /// <summary>Joins the first recommended guild (guild menu, its info popup, Join) when the lord has none; then home.</summary>
    public void JoinGuild()
    {
        if (OnServer(a => a.GuildId) != 0)
            return;
        Call("MainMenuLowBtnManager.ClickAllianceMenu");
        Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
        Call("AllianceInfoPopup.ClickJoin");
        Home();
    }

    /// <summary>Back to the main screen: menus and popups hidden (UIManager's own calls), or a relaunch outside MainScene.</summary>
    public void Home()
    {
        if (!InMainScene())
        {
            Relaunch();
            return;
        }
        Call("UIManager.AllPopupHide");
        Call("UIManager.AllMenuHide");
    }

    /// <summary>
    /// Plays the logo scene's steps as a player: agrees to the terms, taps Start on the server list once, and (with
    /// a name) types it into lord creation and taps OK; runs until done holds.
    /// </summary>
    void Launch(Func<bool> done, string lordName)
    {
        bool started = false, created = false;
        Until(() =>
        {
            if (done())
                return true;
            if (Active<ConnectWarningPopup>() != null)
                throw new XunitException("the game shows its connect-warning popup (scene " + Scene() + ")\nshown:\n" + Execute("show") + "\nlog:\n" + LogTail(40));
            if (Active<TermsManager>() != null)
                Call("TermsManager.ClickAgree");
            else if (!started && Active<ServerSelectManager>() != null && Active<ServerSelectManager>().mt_ServerName.text.Length > 0)
            {
                started = true;
                Call("ServerSelectManager.ClickStart");
            }
            else if (!created && lordName != null && Active<CreateUserPopup>() != null)
            {
                created = true;
                Type("CreateUserPopup", lordName);
                Call("CreateUserPopup.Click");
            }
            return false;
        }, lordName != null ? "lord creation and leaving LogoScene" : "MainScene", 90f);
    }

    // ---- clean-up -----------------------------------------------------------------------------------

    public void Dispose()
    {
        try
        {
            TearDownGame();
        }
        finally
        {
            if (Server != null)
                Server.Stop();
            Server = null;
            Environment.SetEnvironmentVariable("HERO_SERVER_HOST", null);
            foreach (string name in s_SceneNames)
                EngineLoop.RegisterScene(name, (Action)null);
            Console.SetOut(m_console);
            m_log.Dispose();
        }
    }

    /// <summary>Destroys every live object (the persistent ones too) and clears the singletons as the game's restart does.</summary>
    static void TearDownGame()
    {
        // The chat connection is dropped first, as the game's restart does (ChatMgr keeps it in a static).
        if (RootSingleTone.s_Instance != null && RootSingleTone.s_Instance.GetChatConnObj() != null)
            RootSingleTone.s_Instance.GetChatConnObj().DisconnectServer();
        foreach (GameObject root in EngineLoop.Roots())
            UnityEngine.Object.Destroy(root);
        IAPService.ResetIAPService();
        EpicTales.m_tutoClear = 0;
        EpicTales.m_tutoStep = 0;
        EpicTales.m_abyssTutoClear = 0;
        EpicTales.m_heroStoryTutoClear = 0;
        EpicTales.s_Instance = null;
        TopSingleTone.s_Instance = null;
        RootSingleTone.s_Instance = null;
        BattleMgr.s_Instance = null;
        Time.timeScale = 1f;
        if (EngineLoop.HasScene("EmptyScene"))
            EngineLoop.LoadScene("EmptyScene");
        EngineLoop.RunFrame(FrameTime);
    }

    // ---- helpers ------------------------------------------------------------------------------------

    static bool Holds(Func<bool> done)
    {
        try
        {
            return done();
        }
        catch (XunitException)
        {
            throw;
        }
        catch (Exception)
        {
            return false;
        }
    }

    static string FirstLine(string text, params string[] starts)
    {
        foreach (string line in text.Split('\n'))
        {
            foreach (string start in starts)
            {
                if (line.StartsWith(start, StringComparison.Ordinal))
                    return line;
            }
        }
        return null;
    }

    /// <summary>The last lines of the log.</summary>
    public string LogTail(int lines)
    {
        return m_log.Tail(lines);
    }

    /// <summary>Console writer of the run: every line goes to the log file; the recent ones are kept for messages.</summary>
    sealed class LogWriter : TextWriter
    {
        readonly object m_lock = new object();
        readonly StreamWriter m_file;
        readonly List<string> m_recent = new List<string>();
        readonly StringBuilder m_line = new StringBuilder();
        int m_count;

        public LogWriter(string path)
        {
            m_file = new StreamWriter(path, false, new UTF8Encoding(false)) { AutoFlush = true };
        }

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        public int LineCount { get { lock (m_lock) return m_count; } }

        public override void Write(char value)
        {
            lock (m_lock)
            {
                if (value == '\n')
                {
                    string line = m_line.ToString().TrimEnd('\r');
                    m_line.Clear();
                    m_file.WriteLine(line);
                    m_recent.Add(line);
                    m_count++;
                    if (m_recent.Count > 2000)
                        m_recent.RemoveRange(0, 1000);
                }
                else
                {
                    m_line.Append(value);
                }
            }
        }

        public override void Write(string value)
        {
            if (value == null)
                return;
            lock (m_lock)
            {
                foreach (char ch in value)
                    Write(ch);
            }
        }

        public override void WriteLine(string value)
        {
            lock (m_lock)
            {
                Write(value);
                Write('\n');
            }
        }

        /// <summary>The first line since the given line count that starts with prefix, or null.</summary>
        public string FirstSince(int mark, string prefix)
        {
            lock (m_lock)
            {
                int first = m_recent.Count - (m_count - mark);
                for (int i = Math.Max(0, first); i < m_recent.Count; i++)
                {
                    if (m_recent[i].StartsWith(prefix, StringComparison.Ordinal))
                        return m_recent[i];
                }
                return null;
            }
        }

        public string Tail(int lines)
        {
            lock (m_lock)
            {
                int start = Math.Max(0, m_recent.Count - lines);
                return string.Join("\n", m_recent.GetRange(start, m_recent.Count - start));
            }
        }

        protected override void Dispose(bool disposing)
        {
            lock (m_lock)
                m_file.Dispose();
            base.Dispose(disposing);
        }
    }
}

/// <summary>
/// Each job area plays on its own device and server stand-in, so that no area's account changes what another's tests
/// see; the engine stand-in is global, so the areas run one after another.
/// </summary>
[CollectionDefinition(JobWorld.Collection + ".Start")] public class StartJobs : ICollectionFixture<JobWorld> { }
[CollectionDefinition(JobWorld.Collection + ".Hero")] public class HeroJobs : ICollectionFixture<JobWorld> { }
[CollectionDefinition(JobWorld.Collection + ".Shop")] public class ShopJobs : ICollectionFixture<JobWorld> { }
[CollectionDefinition(JobWorld.Collection + ".Social")] public class SocialJobs : ICollectionFixture<JobWorld> { }
[CollectionDefinition(JobWorld.Collection + ".Event")] public class EventJobs : ICollectionFixture<JobWorld> { }
[CollectionDefinition(JobWorld.Collection + ".Tutorial")] public class TutorialJobs : ICollectionFixture<JobWorld> { }
[CollectionDefinition(JobWorld.Collection + ".Battle")] public class BattleJobs : ICollectionFixture<JobWorld> { }
