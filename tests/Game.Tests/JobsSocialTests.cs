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
        w.Type(null, "1");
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
}
