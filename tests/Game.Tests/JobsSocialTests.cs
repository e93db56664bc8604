using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Social and account jobs (issue 13): friends, guild, chat, profile, options, account.</summary>
[Collection(JobWorld.Collection)]
public class JobsSocialTests
{
    readonly JobWorld w;

    public JobsSocialTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    /// <summary>Names shown in the cells of one friend-menu list (e.g. "Recruitment/Recommended").</summary>
    string[] Names(string list)
    {
        return w.Show().Where(t => t.Path.Contains(list + "/Grid/") && t.Path.EndsWith("/nameText")).Select(t => t.Text).ToArray();
    }

    [Fact]
    public void FriendRequestAndAcceptShowInTheFriendList()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        w.Call("CooperativeMenu.ClickMenuBtn 1");
        string[] received = Names("Recruitment/Received");
        string[] recommended = Names("Recruitment/Recommended");
        Assert.NotEmpty(recommended);

        // Request the first recommended player (its cell comes after the received ones), then accept the first request.
        w.Call("CooperativeRecruitmentCell[" + received.Length + "].ClickRequest");
        Assert.DoesNotContain(recommended[0], Names("Recruitment/Recommended"));
        if (received.Length > 0)
            w.Call("CooperativeRecruitmentCell[0].ClickAccept");

        w.Call("CooperativeMenu.ClickMenuBtn 0");
        w.Call("CooperativeMenu.SettingMenu");
        string[] friends = Names("Member/Friends");
        Assert.Contains(recommended[0], friends);
        if (received.Length > 0)
            Assert.Contains(received[0], friends);
        Assert.Equal(friends.Length.ToString(CultureInfo.InvariantCulture), w.Text("Member/mt_FriendCount"));
    }

    [Fact]
    public void FriendShopDrawCostsFiftyFriendshipPoints()
    {
        w.Call("MainMenuLowBtnManager.ClickCooperativeMenu");
        int points = int.Parse(w.Text("CooperativeMenu(Clone)/mt_FriendShip"), NumberStyles.Number, CultureInfo.InvariantCulture);
        Assert.True(points >= 50, "friendship points " + points);

        w.Call("CooperativeMenu.ClickMenuBtn 2");
        w.Call("FriendShopMenu.BuyConfirm 0 6");
        w.Call("ShopBuyResultPopup.BuyClick");
        w.Call("CooperativeMenu.SettingMenu");   // the menu shows the points when it is (re)opened

        Assert.Equal((points - 50).ToString("n0", CultureInfo.InvariantCulture), w.Text("CooperativeMenu(Clone)/mt_FriendShip"));
        Assert.Equal(points - 50, w.OnServer(a => a.Lord.FriendShip));
    }

    /// <summary>The guild button, after the GM panel (option popup) opened the stages it needs (1-11).</summary>
    void OpenGuildMenu()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100111))
        {
            w.Call("GoodsCanvas.ClickOptionPopup");
            w.Call("OptionPopup.ShowGMMenu");
            w.Type("GMMenu", "1");
            w.Type(null, "11");
            w.Call("GMMenu.GMOpenAdventureStage");
            w.Home();
        }
        w.Call("MainMenuLowBtnManager.ClickAllianceMenu");
    }

    /// <summary>Leaves (or, as its master, breaks up) the guild this lord is in, through the guild menu's popups.</summary>
    void LeaveGuild()
    {
        if (w.OnServer(a => a.GuildId) == 0)
            return;
        OpenGuildMenu();
        bool master = w.OnServer(a => a.Lord.Id) == EpicTales.s_Instance.myGuildMasterId;
        w.Call("UIManager.ShowPopup " + (master ? "GuildBreakPopup" : "GuildWithdrawalPopup"));
        w.Call(master ? "GuildBreakPopup.ClickBreakAllianceBtn" : "GuildWithdrawalPopup.ClickOK");
        Assert.Equal(0, w.OnServer(a => a.GuildId));
        w.Home();
    }

    /// <summary>Creates a guild named name as a lord of level 10 with 25,000 gold (given on the server, loaded by a restart).</summary>
    void CreateGuild(string name)
    {
        LeaveGuild();
        w.OnServer(a => { a.Lord.LordLevel = 10; a.Lord.Gold = 25000; return 0; });
        w.Restart();
        OpenGuildMenu();
        w.Call("AllianceMenu.ChangeAllianceMenuButton 1");
        w.Type("CreateAllianceMenu", name);
        w.Active<CreateAllianceMenu>().joinLevelInputField.text = "1";   // the second field of the tab
        w.Call("CreateAllianceMenu.CreateAlliance");
    }

    [Fact]
    public void JoiningARecommendedGuildListsTheLordAmongItsMembers()
    {
        LeaveGuild();
        OpenGuildMenu();
        string guild = w.Text("AllianceListMenu(Clone)/Recommended/Grid/CellTemplate_0/allianceNameText");
        Assert.NotNull(guild);

        w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
        Assert.Equal(guild, w.Text("AllianceInfoPopup(Clone)/mt_GuildName"));
        w.Call("AllianceInfoPopup.ClickJoin");

        Assert.Equal(guild, w.Text("AllianceInfoMenu(Clone)/mt_GuildName"));
        Assert.Contains(w.Show(), t => t.Path.Contains("AllianceInfoMenu(Clone)/Members/") && t.Text == JobWorld.LordName);
        Assert.NotEqual(0, w.OnServer(a => a.GuildId));

        w.Call("UIManager.ShowPopup GuildWithdrawalPopup");
        w.Call("GuildWithdrawalPopup.ClickOK");
        Assert.Equal(0, w.OnServer(a => a.GuildId));
        Assert.Contains(w.Show(), t => t.Path.Contains("AllianceListMenu(Clone)/Recommended/"));
    }

    [Fact]
    public void CreatingAGuildCostsTwentyThousandGoldAndMakesTheLordItsMaster()
    {
        CreateGuild("Stormguard");

        Assert.Equal("Stormguard", w.Text("AllianceInfoMenu(Clone)/mt_GuildName"));
        Assert.Equal(JobWorld.LordName, w.Text("AllianceInfoMenu(Clone)/mt_MasterName"));
        Assert.Equal("1", w.Text("AllianceInfoMenu(Clone)/mt_MemberCount"));
        Assert.Equal(5000, w.OnServer(a => a.Lord.Gold));
        Assert.Equal(5000, EpicTales.s_Instance.m_iGold);
    }

    [Fact]
    public void GuildMasterChangesTheIntroductionAndBreaksUpTheGuild()
    {
        CreateGuild("Moonhall");
        w.Call("AllianceMenu.ChangeAllianceMenuButton 4");
        w.Type("AllianceAdministrationMenu", "Strong together");
        w.Call("AllianceAdministrationMenu.EndEditExam");
        Assert.Equal("Strong together", w.Text("AllianceAdministrationMenu(Clone)/guildExamText"));
        Assert.Equal("Strong together", w.OnServer(a => w.World.Guilds[a.GuildId].Introduction));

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
            OpenGuildMenu();
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
            w.Home();
        }
        w.Call("GoodsCanvas.ClickShowChatWindow");
        if (!w.Show().Exists(t => t.Path.Contains("ChatCanvas(Clone)/Content/")))
            w.Call("GoodsCanvas.ClickShowChatWindow");   // it was open: the first tap closed it

        string message = "Hello guild " + System.DateTime.UtcNow.Ticks % 100000;
        w.Type("ChatCanvas", message);
        w.Call("ChatCanvas.SendTestText");
        w.Until(() => w.Shows(message), "the message back through OnRoomMessage");
        Assert.Contains(w.Show(), t => t.Path.EndsWith("/Mine/Msg") && t.Text == message);
        w.Call("GoodsCanvas.ClickShowChatWindow");
    }

    [Fact]
    public void ProfileShowsTheLordAndChangesThePortrait()
    {
        w.Call("MainUserInfo.ClickUserInfo");
        Assert.Equal(JobWorld.LordName, w.Text("UserInfoPopup(Clone)/mt_UserName"));
        Assert.Equal("Lv." + w.OnServer(a => a.Lord.LordLevel), w.Text("UserInfoPopup(Clone)/mt_Level"));
        Assert.Equal(w.OnServer(a => a.Lord.Id).ToString(CultureInfo.InvariantCulture), w.Text("UserInfoPopup(Clone)/mt_UserId"));

        w.Call("UserInfoPopup.ClickChangePortrait");
        string before = w.Text("ChangePortraitPopup(Clone)/mt_HeroName");
        w.Call("ChangePortraitPopup.ClickNext");
        string chosen = w.Text("ChangePortraitPopup(Clone)/mt_HeroName");
        Assert.NotEqual(before, chosen);
        w.Call("ChangePortraitPopup.ClickOk");

        Assert.Equal(EpicTales.s_Instance.m_iLordIcon, w.OnServer(a => a.Lord.LordIcon));
        w.Call("MainUserInfo.ClickUserInfo");
        w.Call("UserInfoPopup.ClickChangePortrait");
        Assert.Equal(chosen, w.Text("ChangePortraitPopup(Clone)/mt_HeroName"));
    }

    [Fact]
    public void OptionsSwitchPushOnTheServerAndTheMusicInThePrefs()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        OptionPopup option = w.Active<OptionPopup>();
        byte push = w.OnServer(a => a.Push);
        w.Call("OptionPopup.ClickPushBtn");
        Assert.Equal(push == 1 ? 0 : 1, w.OnServer(a => a.Push));
        Assert.Equal(push == 1 ? option.offBGSprite : option.onBGSprite, option.pushBg.sprite);

        bool bgm = EpicTales.s_Instance.m_bBgmSoundPaly;
        w.Call("OptionPopup.ClickBgmBtn");
        Assert.Equal(!bgm, EpicTales.s_Instance.m_bBgmSoundPaly);
        Assert.Equal(bgm ? option.offBGSprite : option.onBGSprite, option.bgmBg.sprite);
        w.Call("OptionPopup.ClickBgmBtn");
        w.Call("OptionPopup.ClickPushBtn");
        Assert.Equal(push, w.OnServer(a => a.Push));
    }

    /// <summary>Option popup → change device: the transfer code is issued and a password set for it; returns the code.</summary>
    string SetTransferPassword(string password)
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ClickChangeDevice");
        string code = w.OnServer(a => a.OtpCode);
        Assert.Contains(code, w.Text("changeDevicePopup/Setup/handOverCodeText"));
        w.Type("ChangeDevicePopupSetup", password);
        w.Active<ChangeDevicePopupSetup>().confilrmInputPW.text = password;   // the second field of the popup
        w.Call("ChangeDevicePopupSetup.ClickSendBtn");
        Assert.Contains(code, w.Text("changeDevicePopup/Confirm/handOverCodeText"));
        Assert.Equal(password, w.OnServer(a => a.OtpPassword));
        w.Call("ChangeDevicePopupConfilrm.ClickSendBtn");
        return code;
    }

    [Fact]
    public void ChangeDeviceIssuesTheTransferCodeAndSetsItsPassword()
    {
        SetTransferPassword("move42");
    }

    [Fact]
    public void ImportOnTheLoginScreenTakesTheAccountOfTheTransferCode()
    {
        string code = SetTransferPassword("take7");
        long id = w.OnServer(a => a.Lord.Id);

        w.Call("RootSingleTone.Restart");
        w.Until(() => w.Active<ServerSelectManager>() != null && w.Active<ServerSelectManager>().mt_ServerName.text.Length > 0, "the server list");
        w.Call("ServerSelectManager.ClickChangeModel");
        w.Type("ChangeModelPopup", code);
        w.Active<ChangeModelPopup>().inputPW.text = "take7";   // the second field of the popup
        w.Call("ChangeModelPopup.ClickHandOverBtn");
        Assert.Null(w.OnServer(a => a.OtpCode));   // the code is used up
        w.Call("ChangeModelPopup.ClickHandOverBtn");
        w.Call("ServerSelectManager.ClickStart");
        w.Until(() => w.Scene() == "MainScene" && !w.SceneLoading && w.Active<UIManager>() != null, "MainScene");
        w.Settle();
        Assert.Equal(JobWorld.LordName, w.Text("UserInfo/Name"));
        Assert.Equal(id, w.OnServer(a => a.Lord.Id));
    }

    [Fact]
    public void DeletingTheAccountSendsTheDeviceBackToLordCreation()
    {
        long id = w.OnServer(a => a.Lord.Id);
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.DeleteUser");
        Assert.Equal(JobWorld.LordName + "(Lv " + EpicTales.s_Instance.m_iLordLevel + ")", w.Text("withdrawalPopup/idText"));
        w.Call("WithdrawalPopup.ClickOkBtn");
        Assert.Null(w.World.Find(LanberexService.CurrentPlayerUniqueId));

        // The device starts over: terms, Start, and lord creation asks for a name again.
        w.Until(() => w.Active<TermsManager>() != null, "the terms after the restart", 60f);
        w.Call("TermsManager.ClickAgree");
        w.Until(() => w.Active<ServerSelectManager>() != null && w.Active<ServerSelectManager>().mt_ServerName.text.Length > 0, "the server list");
        w.Call("ServerSelectManager.ClickStart");
        w.Until(() => w.Active<CreateUserPopup>() != null, "lord creation");

        // A new lord of the same name for the tests that follow.
        w.Type("CreateUserPopup", JobWorld.LordName);
        w.Call("CreateUserPopup.Click");
        w.Until(() => w.Scene() != "LogoScene" && !w.SceneLoading, "leaving LogoScene", 60f);
        w.Restart();
        Assert.NotEqual(id, w.OnServer(a => a.Lord.Id));
    }

    [Fact]
    public void ManaSpringAttendanceAddsTheLordToTheGauge()
    {
        if (w.OnServer(a => a.GuildId) == 0)
        {
            OpenGuildMenu();
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
            w.Home();
        }
        OpenGuildMenu();
        w.Call("AllianceMenu.ShowManaSpringPopup");
        int attended = w.OnServer(a => w.World.Guilds[a.GuildId].AttendPlayer.Count);
        Assert.Equal("Mana gauge " + attended + "/25", w.Text("ManaSpringMenu(Clone)/manaGaugeText"));

        w.Call("ManaSpringMenu.ClickGiveManaButton");
        Assert.Equal("Mana gauge " + (attended + 1) + "/25", w.Text("ManaSpringMenu(Clone)/manaGaugeText"));
        Assert.Contains(w.Show(), t => t.Path.Contains("ManaSpringMenu(Clone)/Users/") && t.Text == JobWorld.LordName);
        Assert.Contains(w.OnServer(a => a.Lord.Id), w.OnServer(a => w.World.Guilds[a.GuildId].AttendPlayer.Select(p => p.Id).ToList()));
    }

    [Fact]
    public void GuildBoardPostShowsOnTheBoard()
    {
        if (w.OnServer(a => a.GuildId) == 0)
        {
            OpenGuildMenu();
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
            w.Home();
        }
        OpenGuildMenu();
        w.Call("AllianceMenu.ChangeAllianceMenuButton 3");
        string text = "Raid at nine " + System.DateTime.UtcNow.Ticks % 100000;
        w.Type("GuildBoardMenu", text);
        w.Call("GuildBoardMenu.InsertBoard");

        (string Path, string Text) post = w.Show().Find(t => t.Path.Contains("GuildBoardMenu(Clone)/Posts/") && t.Text == text);
        Assert.NotNull(post.Path);
        Assert.Equal(JobWorld.LordName, w.Text(post.Path.Substring(0, post.Path.LastIndexOf('/')) + "/userNameText"));
    }

    [Fact]
    public void ArenaRankingListsTheRankersInRankOrder()
    {
        // What ArenaMenu.ShowBattleRanking does.
        w.Call("UIManager.ShowPopup RankingListPopup");
        string[] names = w.Show().Where(t => t.Path.Contains("RankingListPopup(Clone)/Rankers/") && t.Path.EndsWith("/rankerNickname")).Select(t => t.Text).ToArray();
        string[] ranks = w.Show().Where(t => t.Path.Contains("RankingListPopup(Clone)/Rankers/") && t.Path.EndsWith("/rank")).Select(t => t.Text).ToArray();
        Assert.NotEmpty(names);

        lock (w.World.Lock)
        {
            var top = w.World.ArenaRanking().Take(names.Length).ToList();
            Assert.Equal(top.Select(a => a.PlayerName), names);
            Assert.Equal(top.Select(a => a.Rank.ToString(CultureInfo.InvariantCulture)), ranks);
        }
    }
}
