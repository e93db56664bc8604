using System.Globalization;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Story")] public class StoryJobs : ICollectionFixture<JobWorld> { }

/// <summary>Hero story and guided quest jobs: from the lobby's buttons through the server stand-in to what the screen shows.</summary>
[Collection(JobWorld.Collection + ".Story")]
public class JobsStoryTests
{
    readonly JobWorld w;

    public JobsStoryTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    static int Number(string text)
    {
        return int.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    /// <summary>The tester's GM panel (option popup): adventure cleared up to act-stage, and, when asked, one hero story ticket.</summary>
    void Gm(int act, int stage, bool storyTicket = false)
    {
        w.GmOpenStage(act, stage);
        if (storyTicket)
            w.Call("GMMenu.GMHSTicketAsOne");
        w.Home();
    }

    /// <summary>From a result screen back to the lobby: its home button once it shows, else the program again.</summary>
    void LeaveResult()
    {
        if (w.RunUntil(() => w.Active<RewardEndBtn>() != null, 20f))
        {
            w.Call("RewardEndBtn[0].OnClick");
            w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        }
        w.Home();
    }

    /// <summary>Asserts the text shown at pathEnd, with the screen in the message.</summary>
    void Shown(string expected, string pathEnd)
    {
        Assert.True(expected == w.Text(pathEnd), pathEnd + " is not \"" + expected + "\":\n" + w.Execute("show") + "\n" + w.LogTail(30));
    }

    const string Page = "HeroStoryMenu(Clone)/HeroStorySecondStepMenu(Clone)/";

    [Fact]
    public void HeroStoryRefreshBattleRewardAndGiveUp()
    {
        Gm(5, 12, true);   // the hero story opens with stage 5-12
        w.RaiseHeroes(new[] { 15001, 15020, 15031 }, new[] { 15001, 15020, 15031 });
        w.Call("MainMenuLowBtnManager.ClickHeroStory");
        Assert.Equal("1", w.Text("HeroStoryFirstStepMenu(Clone)/mt_Ticket"));

        w.Call("HeroStoryMenu.ClickNextBtn");   // the ticket's confirm popup, then the refresh
        w.Call("ChoosePopup.ClickOK");
        Assert.Equal(0, w.OnServer(a => a.Lord.HeroStoryTicket));
        Shown("Stage 1", Page + "Stage0/Name");
        Shown("Stage 2", Page + "Stage1/Name");

        w.Call("HeroStoryStageCell[0].ClickBattleBtn");
        Assert.Equal("Stage 1", w.Text("NineUnitSelectPopup(Clone)/stageTitleText"));
        w.StartBattle();
        w.Until(() => w.Active<RewardHeroStoryWin>() != null, "the hero story result", 120f);   // the battle plays to its win
        Assert.Equal(System.Array.FindAll(EpicTales.s_Instance.m_heroVnum, v => v != 0).Length, w.Show().FindAll(t => t.Path.Contains("Reward/HSWin/Hero")).Count);   // the party's portraits
        Assert.True(w.OnServer(a => a.HeroStory[1].ClearCount > 0 && a.HeroStory[1].Reward));

        LeaveResult();
        w.Call("MainMenuLowBtnManager.ClickHeroStory");
        int gold = w.OnServer(a => a.Lord.Gold);
        int shown = Number(w.Text("Goods/Gold"));
        w.Call("HeroStoryStageCell[0].ClickRewardBtn");
        Assert.Equal(gold + 100, w.OnServer(a => a.Lord.Gold));   // the stage's RewardGold
        Assert.Equal(shown + 100, Number(w.Text("Goods/Gold")));
        Assert.False(w.OnServer(a => a.HeroStory[1].Reward));

        w.Call("HeroStorySecondStep.ClickGiveUpBtn");
        w.Call("HeroStoryGiveUpPopup.ClickGiveUpBtn");
        Assert.Equal(0, w.OnServer(a => (int)a.Lord.HeroStorySubPage));
        Assert.Equal("0", w.Text("HeroStoryFirstStepMenu(Clone)/mt_Ticket"));   // back on the first page
    }

    [Fact]
    public void GuidedQuestStageClearIsClaimedForItsGemsAndTheNextQuest()
    {
        if (EpicTales.IsTutorial(TutoType.heroStory))
        {
            // Quests count only once the hero story's guide is done: it ends when the lord first opens the hero story
            // (open from stage 5-12 on).
            Gm(5, 12);
            w.Call("MainMenuLowBtnManager.ClickHeroStory");
            w.Home();
        }
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100103");
        w.StartBattle();
        w.Until(() => w.Shows("Lord gold"), "the battle played to its win", 120f);
        LeaveResult();

        w.Call("MainMenuBtnManager.ClickQuestBtn");
        Assert.Equal("Clear Goblin Camp (stage 1-3).", w.Text("QuestPopup/Title"));
        int gems = w.OnServer(a => a.Lord.Gem);
        w.Call("QuestPopup.ClickGetRewardBtn");

        Assert.Equal(gems + 30, w.OnServer(a => a.Lord.Gem));   // quest 1's reward: 30 gems
        Assert.Equal((gems + 30).ToString("n0", CultureInfo.InvariantCulture), w.Text("Goods/Gem"));
        Assert.Equal(1, w.OnServer(a => a.Lord.QuestStep));
        Shown("Reach lord level 3.", "QuestPopup/Title");   // the next step
    }
}
