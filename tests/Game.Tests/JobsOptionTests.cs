using System.Linq;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Option")] public class OptionJobs : ICollectionFixture<JobWorld> { }

/// <summary>Options and guild-side popups: the option chooser's server change and the beginner calendar, the guild master hand-over.</summary>
[Collection(JobWorld.Collection + ".Option")]
public class JobsOptionTests
{
    readonly JobWorld w;

    public JobsOptionTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    [Fact]
    public void ServerChangeBringsALordPastTheTutorialToTheBeginnerCalendar()
    {
        // A lord past the tutorial (on the server); the option chooser's server change goes back to the server list.
        w.OnServer(a => a.Lord.Tuto = -1);
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ClickChangeServerButton");
        Assert.Equal(Translation.GetStr(20007), w.Text("OptionPopup(Clone)/optionChoosePopup/msgText"));
        w.Call("OptionChoosePopup.ClickOk");
        w.Until(() => w.Active<ServerSelectManager>() != null && w.Active<ServerSelectManager>().mt_ServerName.text.Length > 0, "the server list after the restart", 60f);
        w.Call("ServerSelectManager.ClickStart");
        w.Until(() => w.Scene() == "MainScene" && !w.SceneLoading && w.Active<UIManager>() != null, "MainScene", 60f);

        // The news banner first; once it is closed the beginner calendar opens and today's cell takes its reward.
        int count = w.OnServer(a => a.Lord.BeginnerLoginCount);
        w.Until(() => w.Active<WebPopup>() != null, "the news banner");
        w.Call("WebPopup.HidePopup");
        w.Until(() => EpicTales.s_Instance.m_BeginnerLoginReward, "the beginner login reward");
        Assert.Equal(count + 1, w.OnServer(a => a.Lord.BeginnerLoginCount));
        Assert.True(w.OnServer(a => a.Lord.BeginnerLoginReward));
    }

    [Fact]
    public void GuildMasterHandsTheGuildToAMember()
    {
        // Joins the first recommended guild (stages 1-11 open the guild button), and is made its master on the server.
        w.GmOpenStage(1, 11);
        w.Home();
        if (w.OnServer(a => a.GuildId) == 0)
        {
            w.Call("MainMenuLowBtnManager.ClickAllianceMenu");
            w.Call("AllianceMenu.ClickMarkShowAllianceInfoPopup 0");
            w.Call("AllianceInfoPopup.ClickJoin");
        }
        w.OnServer(a => w.World.Guilds[a.GuildId].MasterId = a.Lord.Id);
        w.Restart();

        w.Call("MainMenuLowBtnManager.ClickAllianceMenu");
        w.Call("AllianceMenu.ChangeAllianceMenuButton 4");
        w.Call("AllianceAdministrationMenu.ShowGiveAllianceReaderPopup");
        string member = w.Text("GiveGuildReaderPopup(Clone)/mt_MemberName");
        long memberId = w.OnServer(a => w.World.Guilds[a.GuildId].MemberDic.Values.First(m => m.PlayerName == member).Id);
        Assert.NotEqual(w.OnServer(a => a.Lord.Id), memberId);

        w.Call("GiveGuildReaderPopup.ClickOk");
        Assert.Equal(memberId, w.OnServer(a => w.World.Guilds[a.GuildId].MasterId));
        Assert.Null(w.Active<GiveGuildReaderPopup>());
    }
    [Fact]
    public void GmCheatsTakeTheirTypedValues()
    {
        int friendship = w.OnServer(a => a.Lord.FriendShip), tickets = w.OnServer(a => a.Lord.AutoBattleTicket);
        int stones = w.OnServer(a => a.SoulStones.Count(s => s.Vnum == 70011 && s.Grade == 2));
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
        w.Type("GMMenu/FriendShip", "7");
        w.Call("GMMenu.GMAddFriendShip");
        w.Type("GMMenu/AutoTicket", "3");
        w.Call("GMMenu.GMAddAutoBattleTicket");
        w.Type("GMMenu/SoulStone", "70011");
        w.Type("GMMenu/SoulStoneGrade", "2");
        w.Call("GMMenu.GMAddSoulStone");
        w.Type("GMMenu/AbyssStep", "1");
        w.Call("GMMenu.GMChangeAbyssClearStep");
        w.Type("GMMenu/QuestStep", "0");
        w.Call("GMMenu.GMChangeQuestStep");   // read; a new lord's step 0 has none lower, so the client refuses it

        Assert.Equal(friendship + 7, w.OnServer(a => a.Lord.FriendShip));
        Assert.Equal(friendship + 7, EpicTales.s_Instance.m_iFriendShip);
        Assert.Equal(tickets + 3, w.OnServer(a => a.Lord.AutoBattleTicket));
        Assert.Equal(stones + 1, w.OnServer(a => a.SoulStones.Count(s => s.Vnum == 70011 && s.Grade == 2)));
        Assert.Equal(1, w.OnServer(a => a.Abyss.Values.First().ClearStep));
        Assert.Equal(0, EpicTales.s_Instance.m_iQuestStep);
    }
}
