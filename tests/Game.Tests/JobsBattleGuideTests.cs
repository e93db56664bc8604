using Xunit;

[CollectionDefinition(JobWorld.Collection + ".BattleGuide")] public class BattleGuideJobs : ICollectionFixture<JobWorld> { }

/// <summary>A new lord's first adventure battle: held by its guide until a hero's skill is tapped, then played to its end.</summary>
[Collection(JobWorld.Collection + ".BattleGuide")]
public class JobsBattleGuideTests
{
    readonly JobWorld w;

    public JobsBattleGuideTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    [Fact]
    public void FirstBattleWaitsForTheGuidesSkillTapThenEndsByItselfAndNextStageOpensTheNextStage()
    {
        Assert.True(EpicTales.IsTutorial(1), "the lord is not new");
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100101");
        w.Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        w.Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        w.Call("NineUnitHeroSelectPanel.ClickComplete");
        int gold = w.OnServer(a => a.Lord.Gold);
        w.Call("BattleStartButton[0].StartBattle");
        w.Until(() => w.Scene() == "TestScene" && !w.SceneLoading, "the battle scene");
        w.Run(1f);
        if (w.Active<TutorialPanelMgr>() != null)
            w.Call("TutorialPanelMgr.AllSkip");   // the stage's opening dialogue

        w.Until(() => UnityEngine.Time.timeScale == 0f, "the first-battle guide");
        string time = w.Text("BattleMgr/mt_RoundTime");
        w.Run(5f);
        Assert.Equal(time, w.Text("BattleMgr/mt_RoundTime"));   // held

        w.Call("SkillBtn[0].OnClick");   // a hero's skill, as the guide asks
        w.Until(() => w.Active<RewardEndBtn>() != null, "the battle's end and the result screen's buttons", 120f);
        Assert.Equal("Lord gold: 100", w.Text("Reward/Win/lordGoldText"));
        Assert.Equal(gold + 100, w.OnServer(a => a.Lord.Gold));
        Assert.False(EpicTales.IsTutorial(1));
        Assert.Equal(2L, w.OnServer(a => a.Lord.Tuto) & 2L);   // the guide's end is on the account

        w.Call("RewardEndBtn[3].OnClick");   // next stage
        w.Until(() => w.Text("NineUnitSelectPopup(Clone)/stageTitleText") == "Goblin Camp", "the next stage's party popup");
    }
}
