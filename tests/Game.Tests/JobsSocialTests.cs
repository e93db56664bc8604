/*
 * Drives the game client through the shared JobWorld fixture to check the friend, guild, chat,
 * profile, option, account, banner and board features, both on screen and on the server. Each test
 * clicks through menus by name with Call and Type, reads on-screen text by object path with Text
 * and Show, and reads or edits the server's account record with OnServer or under World.Lock. The
 * fixture's world carries over between tests, so tests start from the main screen and check or
 * reset guild membership, options and device folders before relying on them. Helpers such as
 * OpenGuildMenu, LeaveGuild, CreateGuild and OnNewDevice bundle the click sequences that several
 * tests repeat. FriendsJobs declares a second collection, so JobsFriendsTests gets its own
 * JobWorld, shared only among its own tests.
 */
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Social and account jobs: friends, guild, chat, profile, options, account.</summary>
[Collection(JobWorld.Collection + ".Social")]
public class JobsSocialTests
{
    /// <summary>
    /// One fixture instance is shared by every test of the collection, so guild membership, points
    /// and open menus left by one test are what the next test sees, in whatever order xUnit runs
    /// them.
    /// </summary>
    readonly JobWorld w;

    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor runs before every test and
    /// brings the client back to the main screen first.
    /// </summary>
    public JobsSocialTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    /// <summary>Names shown in the cells of one friend-menu list (e.g. "Recruitment/Recommended").</summary>
    string[] Names(string list)
    {
        // Keeps the text entries whose path holds list + "/Grid/" and ends in "/nameText", in the
        // order Show lists them; for "Recruitment/Received" only the cells under that list's grid
        // match, and an empty list gives an empty array.
        return w.Show().Where(t => t.Path.Contains(list + "/Grid/") && t.Path.EndsWith("/nameText")).Select(t => t.Text).ToArray();
    }

    [Fact]
    public void FriendRequestAndAcceptShowInTheFriendList()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        // Menu button 1 is the tab whose Received and Recommended lists are read next.
        w.Call("CooperativeMenu.ClickMenuBtn 1");
        // The received names are taken before any click, because their count gives the index of
        // the first recommended cell.
        string[] received = Names("Recruitment/Received");
        string[] recommended = Names("Recruitment/Recommended");
        // At least one recommended player is required, since recommended[0] is used below.
        Assert.NotEmpty(recommended);

        // Request the first recommended player (its cell comes after the received ones), then accept the first request.
        w.Call("CooperativeRecruitmentCell[" + received.Length + "].ClickRequest");
        // A requested player must drop out of the recommended list.
        Assert.DoesNotContain(recommended[0], Names("Recruitment/Recommended"));
        // The accept step runs only when a request had been received; cell 0 is then the first
        // received one.
        if (received.Length > 0)
            w.Call("CooperativeRecruitmentCell[0].ClickAccept");

        w.Call("CooperativeMenu.ClickMenuBtn 0");
        // SettingMenu rebuilds the friend tab so that the new friends appear in its list.
        w.Call("CooperativeMenu.SettingMenu");
        string[] friends = Names("Member/Friends");
        Assert.Contains(recommended[0], friends);
        if (received.Length > 0)
            Assert.Contains(received[0], friends);
        // The count label must equal the number of name cells, written with the invariant culture,
        // e.g. three friends give "3".
        Assert.Equal(friends.Length.ToString(CultureInfo.InvariantCulture), w.Text("Member/mt_FriendCount"));
    }

    [Fact]
    public void FriendShopDrawCostsFiftyFriendshipPoints()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        // NumberStyles.Number accepts the group separators of the shown number, so a label of
        // "1,250" parses to 1250.
        int points = int.Parse(w.Text("CooperativeMenu(Clone)/mt_FriendShip"), NumberStyles.Number, CultureInfo.InvariantCulture);
        // The draw needs at least 50 points; with fewer the test stops here with the current value
        // in its message.
        Assert.True(points >= 50, "friendship points " + points);

        w.Call("CooperativeMenu.ClickMenuBtn 2");
        // BuyConfirm opens the purchase confirmation for the given arguments; the result popup's
        // BuyClick below completes the draw.
        w.Call("FriendShopMenu.BuyConfirm 0 6");
        w.Call("ShopBuyResultPopup.BuyClick");
        w.Call("CooperativeMenu.SettingMenu");   // the menu shows the points when it is (re)opened

        // The label uses "n0" grouping, so 1,250 points before the draw must read "1,200" after
        // it.
        Assert.Equal((points - 50).ToString("n0", CultureInfo.InvariantCulture), w.Text("CooperativeMenu(Clone)/mt_FriendShip"));
        // The server record must drop by the same 50 points.
        Assert.Equal(points - 50, w.OnServer(a => a.Lord.FriendShip));
    }

    /// <summary>The guild button, after the GM panel (option popup) opened the stages it needs (1-11).</summary>
    void OpenGuildMenu()
    {
        // The GM panel is used only when that stage is not cleared yet, so repeated calls do not
        // reopen stages every time.
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
        {
            w.GmOpenStage(1, 11);
            // Home closes the option popup that the GM panel used, so the low menu button can be
            // clicked.
            w.Home();
        }
        w.Call("MainMenuLowBtnManager.ClickAllianceMenu");
    }

    /// <summary>Leaves (or, as its master, breaks up) the guild this lord is in, through the guild menu's popups.</summary>
    void LeaveGuild()
    {
        // With no guild on the server there is nothing to leave, and the guild menu is not opened.
        if (w.OnServer(a => a.GuildId) == 0)
            return;
        OpenGuildMenu();
        // Compares the server's lord id with the client's guild master id to choose the break-up
        // path for the master and withdrawal for anyone else.
        bool master = w.OnServer(a => a.Lord.Id) == EpicTales.s_Instance.myGuildMasterId;
        w.Call("AllianceMenu.ChangeAllianceMenuButton 2");   // the guild info tab
        w.Call(master ? "UIManager.ShowPopup GuildBreakPopup" : "AllianceInfoMenu.ShowWithdrawalPopup");
        w.Call(master ? "GuildBreakPopup.ClickBreakAllianceBtn" : "GuildWithdrawalPopup.ClickOK");
        // The server's guild id must be back to 0 whichever path was taken.
        Assert.Equal(0, w.OnServer(a => a.GuildId));
        w.Home();
    }

    /// <summary>
    /// Creates a guild named name as a lord of at least level 10 given the 20,000 gold it costs (on the server, loaded by a
    /// restart), so that the lord's gold is as before once the guild stands; returns that gold.
    /// </summary>
    int CreateGuild(string name)
    {
        // Any current guild is left first, so the create tab is offered.
        LeaveGuild();
        // Raises the level to at least 10 (level 7 becomes 10, level 15 stays 15) and adds 20,000
        // gold in one server call; it returns the gold from before the grant, e.g. 5,000 becomes
        // 25,000 on the server and 5,000 is returned as the expected balance after the guild is
        // paid for.
        int gold = w.OnServer(a => { a.Lord.LordLevel = System.Math.Max(a.Lord.LordLevel, 10); a.Lord.Gold += 20000; return a.Lord.Gold - 20000; });
        // The restart makes the client load the raised level and gold from the server before the
        // guild menu checks them.
        w.Restart();
        OpenGuildMenu();
        w.Call("AllianceMenu.ChangeAllianceMenuButton 1");
        // Type fills the menu's name input; the join level field is set directly on the next line.
        w.Type("CreateAllianceMenu", name);
        w.Active<CreateAllianceMenu>().joinLevelInputField.text = "1";   // the second field of the tab
        w.Call("CreateAllianceMenu.CreateAlliance");
        return gold;
    }

    [Fact]
    public void JoiningARecommendedGuildListsTheLordAmongItsMembers()
    {
        LeaveGuild();
        OpenGuildMenu();
        // Reads the name of the first recommended guild; NotNull requires the list to hold at
        // least one guild.
        string guild = w.Text("AllianceListMenu(Clone)/Recommended/Grid/CellTemplate_0/allianceNameText");
        Assert.NotNull(guild);

        // Index 0 opens the info popup of that same first cell, which the next assert confirms by
        // name.
        w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
        Assert.Equal(guild, w.Text("AllianceInfoPopup(Clone)/mt_GuildName"));
        w.Call("AllianceInfoPopup.ClickJoin");

        Assert.Equal(guild, w.Text("AllianceInfoMenu(Clone)/mt_GuildName"));
        // The lord must appear among the member texts of the guild just joined.
        Assert.Contains(w.Show(), t => t.Path.Contains("AllianceInfoMenu(Clone)/Members/") && t.Text == JobWorld.LordName);
        Assert.NotEqual(0, w.OnServer(a => a.GuildId));

        // Withdrawing at the end leaves the lord guildless on the server and brings the guild list
        // back for later tests.
        w.Call("AllianceInfoMenu.ShowWithdrawalPopup");
        w.Call("GuildWithdrawalPopup.ClickOK");
        Assert.Equal(0, w.OnServer(a => a.GuildId));
        Assert.Contains(w.Show(), t => t.Path.Contains("AllianceListMenu(Clone)/Recommended/"));
    }

    [Fact]
    public void CreatingAGuildTakesItsTwentyThousandGoldAndMakesTheLordItsMaster()
    {
        // The returned gold is the balance before the 20,000 were granted, which is what must
        // remain after paying for the guild.
        int gold = CreateGuild("Stormguard");

        Assert.Equal("Stormguard", w.Text("AllianceInfoMenu(Clone)/mt_GuildName"));
        Assert.Equal(JobWorld.LordName, w.Text("AllianceInfoMenu(Clone)/mt_MasterName"));
        // A new guild holds only its master, so the member count reads "1".
        Assert.Equal("1", w.Text("AllianceInfoMenu(Clone)/mt_MemberCount"));
        Assert.Equal(gold, w.OnServer(a => a.Lord.Gold));
        // The client's own gold must match the server's after the purchase.
        Assert.Equal(gold, EpicTales.s_Instance.m_iGold);
    }

    /// <summary>The names in the member list of the guild info menu.</summary>
    string[] Members()
    {
        // Same filter as Names, for the "peopleNameText" entries of the guild info menu's member
        // list; order follows Show.
        return w.Show().Where(t => t.Path.Contains("AllianceInfoMenu(Clone)/Members/") && t.Path.EndsWith("/peopleNameText")).Select(t => t.Text).ToArray();
    }

    [Fact]
    public void GuildMasterKicksAMemberFromTheMemberList()
    {
        // CreateGuild makes the lord master of a fresh guild, which the kick below needs.
        CreateGuild("Oakhold");
        long corvin;
        // The world is read under its Lock, as every direct read of World in these tests is.
        lock (w.World.Lock)
            corvin = w.World.FindByName("Corvin").Id;
        // A made-up player asks to join through the game's own test operation; the new guild takes members at once.
        w.Call("GuildMgr.requestJoinGuildOPRTEST " + corvin + " " + w.OnServer(a => a.GuildId));
        // Going home and reopening makes the guild menu show the member list again with the new
        // member in it.
        w.Home();
        OpenGuildMenu();
        string[] members = Members();
        // OrderBy with n != LordName sorts false before true, so the lord comes first whatever
        // order the cells had; ["Corvin", lord] becomes [lord, "Corvin"].
        Assert.Equal(new[] { JobWorld.LordName, "Corvin" }, members.OrderBy(n => n != JobWorld.LordName).ToArray());

        // The kick button's cell index is Corvin's position in the name list read above.
        w.Call("RequestAlliancePeopleCell[" + System.Array.IndexOf(members, "Corvin") + "].ClickKickBtn");
        // The kick popup's text must name the member being kicked.
        Assert.Contains("Corvin", w.Text("GuildKickPopup(Clone)/bodyText"));
        w.Call("GuildKickPopup.ClickKickBtn");

        Assert.Equal(new[] { JobWorld.LordName }, Members());
        Assert.Equal("1", w.Text("AllianceInfoMenu(Clone)/mt_MemberCount"));
        // Corvin's own server record must show no guild after the kick.
        lock (w.World.Lock)
            Assert.Equal(0, w.World.Find(corvin).GuildId);
    }

    [Fact]
    public void GuildMasterChangesTheIntroductionAndBreaksUpTheGuild()
    {
        CreateGuild("Moonhall");
        // Tab 4 is the administration menu, where the introduction is typed.
        w.Call("AllianceMenu.ChangeAllianceMenuButton 4");
        w.Type("AllianceAdministrationMenu", "Strong together");
        // EndEditExam sends the typed introduction; both the menu text and the server's guild
        // record must then hold it.
        w.Call("AllianceAdministrationMenu.EndEditExam");
        Assert.Equal("Strong together", w.Text("AllianceAdministrationMenu(Clone)/guildExamText"));
        Assert.Equal("Strong together", w.OnServer(a => w.World.Guilds[a.GuildId].Introduction));

        // Breaking up the guild ends with no guild on the server and the guild list menu shown.
        w.Call("AllianceAdministrationMenu.ShowAllianceBreakPopup");
        w.Call("GuildBreakPopup.ClickBreakAllianceBtn");
        Assert.Equal(0, w.OnServer(a => a.GuildId));
        Assert.Contains(w.Show(), t => t.Path.Contains("AllianceListMenu(Clone)"));
    }

    [Fact]
    public void GuildChatMessageComesBackFromTheChatServer()
    {
        // The game runs in the Japanese mode, where the chat window is the guild channel: join a guild first.
        if (w.OnServer(a => a.GuildId) == 0)
        {
            // Joins the first recommended guild through its info popup, then goes home before
            // opening the chat.
            OpenGuildMenu();
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
            w.Home();
        }
        // The chat button toggles the window; the check below finds out whether this tap opened or
        // closed it.
        w.Call("GoodsCanvas.ClickShowChatWindow");
        if (!w.Show().Exists(t => t.Path.Contains("ChatCanvas(Clone)/Content/")))
            w.Call("GoodsCanvas.ClickShowChatWindow");   // it was open: the first tap closed it

        // The tick suffix, e.g. 637…23456 gives "Hello guild 23456", keeps a message from an
        // earlier run from satisfying the wait.
        string message = "Hello guild " + System.DateTime.UtcNow.Ticks % 100000;
        w.Type("ChatCanvas", message);
        w.Call("ChatCanvas.SendTestText");
        // Waits until the sent text comes back onto the screen.
        w.Until(() => w.Shows(message), "the message back through OnRoomMessage");
        // The message must show in the own-message bubble, whose path ends in "/Mine/Msg".
        Assert.Contains(w.Show(), t => t.Path.EndsWith("/Mine/Msg") && t.Text == message);
        // Closes the chat window again so later tests start with it shut.
        w.Call("GoodsCanvas.ClickShowChatWindow");
    }

    [Fact]
    public void ProfileShowsTheLordAndChangesThePortrait()
    {
        w.Call("MainUserInfo.ClickUserInfo");
        Assert.Equal(JobWorld.LordName, w.Text("UserInfoPopup(Clone)/mt_UserName"));
        // The level label is "Lv." followed by the server's level, e.g. level 12 reads "Lv.12".
        Assert.Equal("Lv." + w.OnServer(a => a.Lord.LordLevel), w.Text("UserInfoPopup(Clone)/mt_Level"));
        // The id label is the server's lord id in invariant digits.
        Assert.Equal(w.OnServer(a => a.Lord.Id).ToString(CultureInfo.InvariantCulture), w.Text("UserInfoPopup(Clone)/mt_UserId"));

        w.Call("UserInfoPopup.ClickChangePortrait");
        // The hero name before and after Next must differ, so Next really moved to another
        // portrait.
        string before = w.Text("ChangePortraitPopup(Clone)/mt_HeroName");
        w.Call("ChangePortraitPopup.ClickNext");
        string chosen = w.Text("ChangePortraitPopup(Clone)/mt_HeroName");
        Assert.NotEqual(before, chosen);
        w.Call("ChangePortraitPopup.ClickOk");

        // After OK the client's and the server's lord icon must agree.
        Assert.Equal(EpicTales.s_Instance.m_iLordIcon, w.OnServer(a => a.Lord.LordIcon));
        // Reopening the portrait popup must start on the hero chosen before.
        w.Call("MainUserInfo.ClickUserInfo");
        w.Call("UserInfoPopup.ClickChangePortrait");
        Assert.Equal(chosen, w.Text("ChangePortraitPopup(Clone)/mt_HeroName"));
    }

    [Fact]
    public void OptionsSwitchPushOnTheServerAndTheMusicInThePrefs()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        OptionPopup option = w.Active<OptionPopup>();
        // The push flag is a byte; the expected toggle maps 1 to 0 and any other value to 1.
        byte push = w.OnServer(a => a.Push);
        w.Call("OptionPopup.ClickPushBtn");
        Assert.Equal(push == 1 ? 0 : 1, w.OnServer(a => a.Push));
        // The push switch shows the off sprite when push was on before the click, and the on
        // sprite otherwise.
        Assert.Equal(push == 1 ? option.offBGSprite : option.onBGSprite, option.pushBg.sprite);

        // The music setting lives in the client, so it is read there rather than through OnServer.
        bool bgm = EpicTales.s_Instance.m_bBgmSoundPaly;
        w.Call("OptionPopup.ClickBgmBtn");
        Assert.Equal(!bgm, EpicTales.s_Instance.m_bBgmSoundPaly);
        Assert.Equal(bgm ? option.offBGSprite : option.onBGSprite, option.bgmBg.sprite);
        // Both switches are clicked a second time so that later tests find the options as they
        // were; the last assert checks push.
        w.Call("OptionPopup.ClickBgmBtn");
        w.Call("OptionPopup.ClickPushBtn");
        Assert.Equal(push, w.OnServer(a => a.Push));
    }

    /// <summary>Option popup → change device: the transfer code is issued and a password set for it; returns the code.</summary>
    string SetTransferPassword(string password)
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ClickChangeDevice");
        // The transfer code is read from the server once the change-device popup has asked for it.
        string code = w.OnServer(a => a.OtpCode);
        // The setup page must show the same code the server issued.
        Assert.Contains(code, w.Text("changeDevicePopup/Setup/handOverCodeText"));
        // Type fills the password field; the confirmation field is set directly on the next line.
        w.Type("ChangeDevicePopupSetup", password);
        w.Active<ChangeDevicePopupSetup>().confilrmInputPW.text = password;   // the second field of the popup
        w.Call("ChangeDevicePopupSetup.ClickSendBtn");
        // After sending, the confirm page shows the code again and the server holds the password.
        Assert.Contains(code, w.Text("changeDevicePopup/Confirm/handOverCodeText"));
        Assert.Equal(password, w.OnServer(a => a.OtpPassword));
        // The confirm page's send button closes the popup before the code is returned.
        w.Call("ChangeDevicePopupConfilrm.ClickSendBtn");
        return code;
    }

    [Fact]
    public void ChangeDeviceIssuesTheTransferCodeAndSetsItsPassword()
    {
        // All checks of this test run inside SetTransferPassword.
        SetTransferPassword("move42");
    }

    [Fact]
    public void ImportOnANewDeviceTakesTheAccountOfTheTransferCode()
    {
        // The code and the account key are read on the shared device, before OnNewDevice switches
        // to a fresh one.
        string code = SetTransferPassword("take7");
        string key = w.OnServer(a => a.Key);
        OnNewDevice("social_import_device", null, () =>
        {
            w.Until(() => w.Active<TermsManager>() != null, "the terms", 60f);
            w.Call("TermsManager.ClickAgree");
            // The server list counts as loaded once the server name text is not empty.
            w.Until(() => w.Active<ServerSelectManager>() != null && w.Active<ServerSelectManager>().mt_ServerName.text.Length > 0, "the server list");
            w.Call("ServerSelectManager.ClickChangeModel");
            w.Type("ChangeModelPopup", code);
            w.Active<ChangeModelPopup>().inputPW.text = "wrong7";   // the second field of the popup
            w.Call("ChangeModelPopup.ClickHandOverBtn");
            // A wrong password must leave the popup showing the translated error text for id 4369.
            Assert.Equal(Translation.GetStr(4369), w.Text("ChangeModelPopup/ErrorCode"));
            w.Active<ChangeModelPopup>().inputPW.text = "take7";
            w.Call("ChangeModelPopup.ClickHandOverBtn");
            // With the right password the popup shows its confirm object and the device already
            // logs in with the transferred key.
            Assert.True(w.Active<ChangeModelPopup>().confilrmObj.activeSelf);
            Assert.Equal(key, LanberexService.CurrentPlayerUniqueId);
            // The hand-over button is pressed once more on the confirmation before the game is
            // started.
            w.Call("ChangeModelPopup.ClickHandOverBtn");

            w.Call("ServerSelectManager.ClickStart");
            // Waits up to 60 seconds for MainScene to finish loading with its UI manager in place.
            w.Until(() => w.Scene() == "MainScene" && !w.SceneLoading && w.Active<UIManager>() != null, "MainScene", 60f);
            w.Settle();
            Assert.Equal(JobWorld.LordName, w.Text("UserInfo/Name"));
            lock (w.World.Lock)
                Assert.Null(w.World.Find(key).OtpCode);   // the code is used up
        });
    }

    /// <summary>
    /// Runs body on a second, new device (its own data folder and PlayerPrefs), just started or (with a lord name) with
    /// that lord created and loaded into MainScene; then back to the shared device.
    /// </summary>
    void OnNewDevice(string folder, string lordName, System.Action body)
    {
        // The shared device's data folder and prefs path are saved so the finally block can put
        // them back.
        string device = UnityEngine.EngineLoop.PersistentDataPath;
        string prefs = UnityEngine.EngineLoop.PlayerPrefsPath;
        try
        {
            // The new device's folder sits next to the shared one, e.g. ".../data" gives
            // ".../social_import_device"; a folder left by an earlier run is deleted first so no
            // old prefs or data carry over.
            string fresh = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(device), folder);
            if (System.IO.Directory.Exists(fresh))
                System.IO.Directory.Delete(fresh, true);
            System.IO.Directory.CreateDirectory(fresh);
            UnityEngine.EngineLoop.PersistentDataPath = fresh;
            UnityEngine.EngineLoop.PlayerPrefsPath = System.IO.Path.Combine(fresh, "PlayerPrefs.json");
            // Relaunches the client on the new folder, which starts it like a first install.
            w.Relaunch("127.0.0.1:1");
            System.Environment.SetEnvironmentVariable("HERO_SERVER_HOST", w.Host);
            // Without a lord name the body starts at the terms screen; with one, a lord is created
            // first.
            if (lordName != null)
            {
                StartToLordCreation();
                w.Type("CreateUserPopup", lordName);
                w.Call("CreateUserPopup.Click");
                // Lord creation has ended once the scene is no longer LogoScene and nothing is
                // loading; the relaunch then loads that lord.
                w.Until(() => w.Scene() != "LogoScene" && !w.SceneLoading, "leaving LogoScene", 60f);
                w.Relaunch();
            }
            body();
        }
        finally
        {
            // Runs even when the body's asserts throw, so later tests go on with the shared device
            // and its prefs.
            UnityEngine.EngineLoop.PersistentDataPath = device;
            UnityEngine.EngineLoop.PlayerPrefsPath = prefs;
            w.Relaunch();
        }
    }

    /// <summary>The start of a device without a lord: terms, the server list, Start, lord creation.</summary>
    void StartToLordCreation()
    {
        w.Until(() => w.Active<TermsManager>() != null, "the terms", 60f);
        w.Call("TermsManager.ClickAgree");
        // As in the import test, the server list is ready once its name text is not empty.
        w.Until(() => w.Active<ServerSelectManager>() != null && w.Active<ServerSelectManager>().mt_ServerName.text.Length > 0, "the server list");
        w.Call("ServerSelectManager.ClickStart");
        // Start on a device without a lord must lead to the lord creation popup.
        w.Until(() => w.Active<CreateUserPopup>() != null, "lord creation");
    }

    [Fact]
    public void DeletingTheAccountSendsTheDeviceBackToLordCreation()
    {
        OnNewDevice("social_leaver_device", "Leaver", () =>
        {
            Assert.Equal("Leaver", w.Text("UserInfo/Name"));
            // The device's login id is kept to look the account up on the server before and after
            // deletion.
            string login = LanberexService.CurrentPlayerUniqueId;
            Assert.NotNull(w.World.Find(login));

            w.Call("GoodsCanvas.ClickOptionPopup");
            w.Call("OptionPopup.DeleteUser");
            // The confirmation names the new lord with its level, 1 for a lord just created.
            Assert.Equal("Leaver(Lv 1)", w.Text("withdrawalPopup/idText"));
            w.Call("WithdrawalPopup.ClickOkBtn");
            // After OK the server no longer knows the login id.
            Assert.Null(w.World.Find(login));

            // The game restarts with its settings wiped: terms again, and Start leads to lord creation.
            StartToLordCreation();
        });
    }

    [Fact]
    public void ManaSpringAttendanceAddsTheLordToTheGauge()
    {
        // Joins the first recommended guild only when the lord has none; the gauge needs a guild.
        if (w.OnServer(a => a.GuildId) == 0)
        {
            OpenGuildMenu();
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
            w.Home();
        }
        OpenGuildMenu();
        w.Call("AllianceMenu.ShowManaSpringPopup");
        // The attendance count is read from the server before the click, e.g. 3 gives the expected
        // text "Mana gauge 3/25".
        int attended = w.OnServer(a => w.World.Guilds[a.GuildId].AttendPlayer.Count);
        Assert.Equal("Mana gauge " + attended + "/25", w.Text("ManaSpringMenu(Clone)/manaGaugeText"));

        w.Call("ManaSpringMenu.ClickGiveManaButton");
        // One click adds exactly one attendee, so 3 becomes "Mana gauge 4/25".
        Assert.Equal("Mana gauge " + (attended + 1) + "/25", w.Text("ManaSpringMenu(Clone)/manaGaugeText"));
        Assert.Contains(w.Show(), t => t.Path.Contains("ManaSpringMenu(Clone)/Users/") && t.Text == JobWorld.LordName);
        // The lord's id must be among the ids in the guild's attendance list on the server.
        Assert.Contains(w.OnServer(a => a.Lord.Id), w.OnServer(a => w.World.Guilds[a.GuildId].AttendPlayer.Select(p => p.Id).ToList()));
    }

    [Fact]
    public void GuildBoardPostShowsOnTheBoard()
    {
        // Any guild works for the board, so a guildless lord joins the first recommended one.
        if (w.OnServer(a => a.GuildId) == 0)
        {
            OpenGuildMenu();
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
            w.Home();
        }
        OpenGuildMenu();
        // Tab 3 is the board menu where the post is typed.
        w.Call("AllianceMenu.ChangeAllianceMenuButton 3");
        // The tick suffix keeps a post from an earlier run from matching the search below.
        string text = "Raid at nine " + System.DateTime.UtcNow.Ticks % 100000;
        w.Type("GuildBoardMenu", text);
        w.Call("GuildBoardMenu.InsertBoard");

        (string Path, string Text) post = w.Show().Find(t => t.Path.Contains("GuildBoardMenu(Clone)/Posts/") && t.Text == text);
        // List.Find gives a default tuple with a null Path when no post text matches.
        Assert.NotNull(post.Path);
        // The author name is the post cell's sibling: a path "A/B/x" becomes "A/B/userNameText".
        Assert.Equal(JobWorld.LordName, w.Text(post.Path.Substring(0, post.Path.LastIndexOf('/')) + "/userNameText"));
    }

    [Fact]
    public void ArenaRankingListsTheRankersInRankOrder()
    {
        // What ArenaMenu.ShowBattleRanking does.
        w.Call("UIManager.ShowPopup RankingListPopup");
        // Names and ranks are read with the same path filter, so both arrays follow the same row
        // order.
        string[] names = w.Show().Where(t => t.Path.Contains("RankingListPopup(Clone)/Rankers/") && t.Path.EndsWith("/rankerNickname")).Select(t => t.Text).ToArray();
        string[] ranks = w.Show().Where(t => t.Path.Contains("RankingListPopup(Clone)/Rankers/") && t.Path.EndsWith("/rank")).Select(t => t.Text).ToArray();
        // The popup must list at least one ranker.
        Assert.NotEmpty(names);

        lock (w.World.Lock)
        {
            // Only as many server entries as rows shown are compared, in the order ArenaRanking
            // returns them.
            var top = w.World.ArenaRanking().Take(names.Length).ToList();
            Assert.Equal(top.Select(a => a.PlayerName), names);
            // Ranks are compared as invariant strings, as the labels show them.
            Assert.Equal(top.Select(a => a.Rank.ToString(CultureInfo.InvariantCulture)), ranks);
        }
    }

    [Fact]
    public void CustomerCentreTicketReachesTheBoardService()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ClickCustomerBtn");
        // The form's lord label must show the lord's name.
        Assert.Equal(JobWorld.LordName, w.Text("CustomerCenterPopup(Clone)/lordIdText"));
        // Type fills the title field; the body is set directly on the next line.
        w.Type("CustomerCenterPopup", "Cannot log in");
        w.Active<CustomerCenterPopup>().inputBody.text = "My lord is gone";   // the second field of the form
        w.Call("CustomerCenterPopup.ClickTypeCellBtn 4156");
        w.Call("CustomerCenterPopup.ClickSendBtn");

        // The form closes and the option popup comes back; the operators' board holds the ticket.
        Assert.Null(w.Active<CustomerCenterPopup>());
        // The option popup must be active again after the form closes.
        Assert.NotNull(w.Active<OptionPopup>());
        lock (w.World.Lock)
            Assert.Contains(w.World.Boards["center/1"], p => p.userName == JobWorld.LordName && p.body == "Cannot log in\nMy lord is gone");
    }

    [Fact]
    public void EventButtonOpensTheNewsPageInTheWebView()
    {
        // The event button must open a showing web view whose url is the game's event URL on this
        // world's host under "/news/".
        w.Call("GoodsCanvas.ClickEventPopup");
        UniWebView view = w.Active<UniWebView>();
        Assert.NotNull(view);
        Assert.True(view.IsShowing);
        Assert.Equal(RootSingleTone.EventURL, view.url);
        Assert.StartsWith("http://" + w.Host + "/news/", view.url);
        // The banner flag stays set while the page is open and is cleared when it closes.
        Assert.True(EpicTales.s_Instance.isBannerOpen);

        view.ReceiveMessage("uniwebview://close");   // the page's close link
        // Settle lets the close message take effect before the flag and the view are checked.
        w.Settle();
        Assert.False(EpicTales.s_Instance.isBannerOpen);
        Assert.Null(w.Active<UniWebView>());
    }

    [Fact]
    public void RollingBannersOfTheServerShowOnTheMainScreen()
    {
        MainBannerManager banners = w.Active<MainBannerManager>();
        Assert.NotNull(banners);
        // Only banners flagged as used are expected, in the server's order.
        string[] expected = EpicTales.s_Instance.rollingBanner.Where(b => b.used).Select(b => b.imageName).ToArray();
        Assert.NotEmpty(expected);
        // The sprite names must match the expected image names one by one, in the same order.
        Assert.Equal(expected, banners.bannerSpriteList.Select(sprite => sprite.name).ToArray());
        // The banner on screen must be one of the loaded sprites.
        Assert.Contains(banners.currentBanner.sprite, banners.bannerSpriteList);
    }

    [Fact]
    public void RollingBannersWaitTheirIdleTimeBetweenSlides()
    {
        w.Restart();    // a fresh main screen sets its banners while their object is still hidden
        MainBannerManager banners = w.Active<MainBannerManager>();
        UnityEngine.Sprite shown = banners.currentBanner.sprite;
        // Waits up to 60 seconds for the first slide, so that the next idle period starts from a
        // known change.
        w.Until(() => banners.currentBanner.sprite != shown, "a slide of the banners", 60f);
        shown = banners.currentBanner.sprite;
        // The next slide starts after rollingStartTime idle seconds and takes moveTime: until then the banner stays.
        w.Run(banners.rollingStartTime + banners.moveTime - 1f);
        Assert.Same(shown, banners.currentBanner.sprite);
    }

    [Fact]
    public void InviteButtonOfTheFriendsMenuSharesATextNamingTheLord()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        w.Call("CooperativeMenu.ClickMenuBtn 0");
        // The share body is emptied first so that text from an earlier share cannot satisfy the
        // assert.
        GeneralShare.lastBody = string.Empty;
        w.Call("FriendInviteMenu.ClickPromotionBtn");
        Assert.Contains(JobWorld.LordName, GeneralShare.lastBody);
        // The shared url must use https.
        Assert.StartsWith("https://", GeneralShare.lastUrl);
    }

    /// <summary>Joins the made-up guild Ironwood (which has a dinner running) through the guild list, leaving another guild first.</summary>
    void JoinIronwood()
    {
        // Nothing is done when the client already reports Ironwood as its guild.
        if (EpicTales.s_Instance.myGuildName == "Ironwood")
            return;
        LeaveGuild();
        OpenGuildMenu();
        string[] guilds = w.Show().Where(t => t.Path.Contains("AllianceListMenu(Clone)/Recommended/") && t.Path.EndsWith("/allianceNameText")).Select(t => t.Text).ToArray();
        // The info popup index is Ironwood's position among the recommended guild names.
        w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup " + System.Array.IndexOf(guilds, "Ironwood"));
        w.Call("AllianceInfoPopup.ClickJoin");
        // The joined guild's info menu must show Ironwood.
        Assert.Equal("Ironwood", w.Text("AllianceInfoMenu(Clone)/mt_GuildName"));
        w.Home();
    }

    [Fact]
    public void GuildDinnerSeatsTheLordAtTheTable()
    {
        JoinIronwood();
        OpenGuildMenu();
        w.Call("AllianceMenu.ShowDiningPopup");
        // Before the click the lord must not be among the dinner's joiners.
        Assert.DoesNotContain(w.Show(), t => t.Path.Contains("DinnerMenu(Clone)/Joiners/") && t.Text == JobWorld.LordName);

        w.Call("DinnerMenu.ClickJoinDiningButton");
        Assert.Contains(w.Show(), t => t.Path.Contains("DinnerMenu(Clone)/Joiners/") && t.Text == JobWorld.LordName);
        // The server's dinner list for the guild must hold the lord's id after the click.
        Assert.Contains(w.OnServer(a => a.Lord.Id), w.OnServer(a => w.World.Guilds[a.GuildId].MeetingPlayer.Select(p => p.Id).ToList()));
    }

    [Fact]
    public void HeroBoardPostShowsUnderTheHero()
    {
        // What HeroPlaceMenuManager.ClickHeroBoardPopup does for the selected hero (here the lord's portrait hero).
        int hero = EpicTales.s_Instance.m_iLordIcon;
        w.Call("UIManager.ShowPopup HeroBoardPopup");
        w.Call("HeroBoardPopup.SettingPopup " + hero);
        // The expected hero name is the translation of the hero's name id from the client's
        // prototype data.
        Assert.Equal(Translation.GetStr(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[hero].heroNameID), w.Text("HeroBoardPopup(Clone)/heroNameText"));

        // The tick suffix keeps a post from an earlier run from matching the search below.
        string text = "Best tank ever " + System.DateTime.UtcNow.Ticks % 100000;
        w.Type("HeroBoardPopup", text);
        w.Call("HeroBoardPopup.InsertBoard");
        (string Path, string Text) post = w.Show().Find(t => t.Path.Contains("HeroBoardPopup(Clone)/Posts/") && t.Text == text);
        // A null Path means no post with that text was found.
        Assert.NotNull(post.Path);
        // The author name is read from the post cell's sibling "userNameText" entry.
        Assert.Equal(JobWorld.LordName, w.Text(post.Path.Substring(0, post.Path.LastIndexOf('/')) + "/userNameText"));
    }

    [Fact]
    public void GuildSkillTakesTenGuildPointsAndStartsTheIslandBuff()
    {
        // Any existing guild is kept; Ironwood is joined only when the lord has none.
        if (w.OnServer(a => a.GuildId) == 0)
            JoinIronwood();
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1007, 100706))
        {
            // The blue island needs stage 7-6: the GM panel opens it.
            w.GmOpenStage(7, 6);
            w.Home();
        }
        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickBlueIslandBtn");
        // The refill runs before the points are read, so the value read is the one the menu shows
        // after it.
        w.Call("BlueIslandMenu.ClickGuildPointRefill");
        int points = w.OnServer(a => a.GuildPoint);
        // The menu shows the points with "n0" grouping, as read from the server.
        Assert.Equal(points.ToString("n0", CultureInfo.InvariantCulture), w.Text("BlueIslandMenu(Clone)/GuildPoint"));

        w.Call("BlueIslandMenu.ClickAskGuildSkill");
        Assert.Equal(points.ToString("n0", CultureInfo.InvariantCulture), w.Text("GuildSkillAskPopup(Clone)/currentPoint"));
        w.Call("GuildSkillAskPopup.ClickOk");

        // Asking the skill costs 10 points, e.g. 30 reads "20" afterwards.
        Assert.Equal((points - 10).ToString("n0", CultureInfo.InvariantCulture), w.Text("BlueIslandMenu(Clone)/GuildPoint"));
        Assert.NotNull(w.Text("BlueIslandMenu(Clone)/GuildSkillIndicator/Text"));
        // The server's guild record must have the island skill switched on.
        Assert.True(w.OnServer(a => w.World.Guilds[a.GuildId].IslandBossSkill));
    }
}

/// <summary>
/// Declares the ".Friends" collection, whose JobWorld is created once and shared by the tests that
/// name it.
/// </summary>
[CollectionDefinition(JobWorld.Collection + ".Friends")] public class FriendsJobs : ICollectionFixture<JobWorld> { }

/// <summary>Finding a lord by name and taking a player who is not a friend into battle, on a lord of its own.</summary>
[Collection(JobWorld.Collection + ".Friends")]
public class JobsFriendsTests
{
    /// <summary>
    /// Shared by all tests of the Friends collection, so friendships made by one test remain for
    /// the others.
    /// </summary>
    readonly JobWorld w;

    /// <summary>
    /// Runs before every test of this class, so each test begins on the main screen.
    /// </summary>
    public JobsFriendsTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    bool FriendOf(string name)
    {
        // True when the named lord's friend list on the server holds this account's id; the lookup
        // runs under the world's Lock.
        lock (w.World.Lock)
            return w.World.FindByName(name).Friends.Contains(w.Account.Id);
    }

    [Fact]
    public void FriendSearchFindsALordByNameAndTheRequestReachesThem()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        w.Call("CooperativeMenu.ClickMenuBtn 1");
        // Type fills the search field with the name looked up by InsertFriendName.
        w.Type("RecruitmentMenu", "Corvin");
        w.Call("RecruitmentMenu.InsertFriendName");
        // The search must leave exactly one recommended name, Corvin.
        Assert.Equal(new[] { "Corvin" }, w.Show().Where(t => t.Path.Contains("Recruitment/Recommended/Grid/") && t.Path.EndsWith("/nameText")).Select(t => t.Text));

        // The found player's cell (before or after the received ones, as the two lists' answers came in).
        int found = UnityEngine.EngineLoop.FindScripts(typeof(CooperativeRecruitmentCell)).FindIndex(c => ((CooperativeRecruitmentCell)c).reqFriend.fName == "Corvin");
        // Requests Corvin through the cell found by its friend name rather than by position.
        w.Call("CooperativeRecruitmentCell[" + found + "].ClickRequest");
        // After the request the recommended grid must be empty.
        Assert.DoesNotContain(w.Show(), t => t.Path.Contains("Recruitment/Recommended/Grid/"));
        Assert.True(FriendOf("Corvin"), "the made-up lord takes the request at once");
    }

    [Fact]
    public void CompanionWhoIsNotAFriendIsAskedToBeOneAfterTheBattle()
    {
        // Precondition: Brisa is not yet a friend; once this test has run against the fixture, she
        // is.
        Assert.False(FriendOf("Brisa"));
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100101");
        // AutoParty fills the party so that the companion tab is the next choice.
        w.AutoParty();

        // The friend tab lists the friends, then the recommended players; Brisa is one of these.
        AdventureFriendManager companions = w.Active<NineUnitSelectPopup>().fiveEnemyTabManager.adventureFriendManager;
        // Splits the friend tab's text into lines and takes the index of Brisa's line, e.g. a line
        // "2. Brisa Lv.15" at index 1 gives row 1; -1 means she is not listed.
        int row = System.Array.FindIndex(companions.mt_FriendList.text.Split('\n'), l => l.Contains(". Brisa Lv."));
        Assert.True(row >= 0, companions.mt_FriendList.text);
        // The index among all AdventureFriendManager scripts is used as the [index] in the call
        // below.
        int index = UnityEngine.EngineLoop.FindScripts(typeof(AdventureFriendManager)).IndexOf(companions);
        if (companions.selectIdx != row)   // the second-battle guide's companion (AutoParty) may be Brisa already
            w.Call("AdventureFriendManager[" + index + "].SettingSelectIdx " + row);
        // The selected companion's name must read Brisa before the battle starts.
        Assert.Equal("Brisa", companions.mt_SelectFriend.text);

        w.Call("BattleStartButton[0].StartBattle");
        w.EnterBattle();
        Assert.Contains(BattleMgr.s_Instance.m_HeroCharList, hero => hero != null && hero.bFriendHero && hero.baseObj.m_iVnum == 14021);   // Brisa's portrait hero
        // Waits up to 60 seconds for the friend request message that follows the battle.
        w.Until(() => w.Text("RequestFriend/Msg") != null, "the friend request after the battle", 60f);
        Assert.Contains("Brisa", w.Text("RequestFriend/Msg"));

        w.Call("RequestFriendPopup.ClickRequestBtn");
        // After the first click Brisa's server record must list this account as a friend.
        Assert.True(FriendOf("Brisa"), "the made-up lord takes the request at once");
        w.Call("RequestFriendPopup.ClickRequestBtn");   // the answer shown, the button closes
        // After the second click no friend request popup may remain active.
        Assert.Null(w.Active<RequestFriendPopup>());
    }

    [Fact]
    public void CompanionBattleWinEarnsTenFriendshipPoints()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        // The friendship points are read before the battle; NumberStyles.Number accepts the
        // grouped form such as "1,250".
        int points = int.Parse(w.Text("CooperativeMenu(Clone)/mt_FriendShip"), NumberStyles.Number, CultureInfo.InvariantCulture);
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100101");
        w.AutoParty(companion: true);   // the friend tab's first player goes along (the second-battle guide's, if it runs)
        w.Call("BattleStartButton[0].StartBattle");
        w.EnterBattle();
        // Waits up to 120 seconds for the battle to end and the result buttons to appear.
        w.Until(() => w.Active<RewardEndBtn>() != null, "the battle's end and the result screen's buttons", 120f);
        Assert.Equal("Lord gold: 100", w.Text("Reward/Win/lordGoldText"));   // won
        // One active reward slot must hold item 9989 with a count of 10.
        Assert.Contains(BattleMgr.s_Instance.rewardUIMgr.rewardWin.itemInfo, i => i.gameObject.activeSelf && i.iVnum == 9989 && i.iCnt == 10);

        w.Call("RewardEndBtn[0].OnClick");   // home
        // Waits for the lobby to finish loading before the menus are used again.
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        // The label must read 10 more points with "n0" grouping, e.g. 240 becomes "250", and the
        // server must agree.
        Assert.Equal((points + 10).ToString("n0", CultureInfo.InvariantCulture), w.Text("CooperativeMenu(Clone)/mt_FriendShip"));
        Assert.Equal(points + 10, w.OnServer(a => a.Lord.FriendShip));
    }
}
