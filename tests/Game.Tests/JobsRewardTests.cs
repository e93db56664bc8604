using System.Globalization;
using System.Linq;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Reward")] public class RewardJobs : ICollectionFixture<JobWorld> { }

/// <summary>
/// Adventure-side popups: the lord's level-up popup after a sweep, the golden island supporter pick; the
/// guided quest's progress from a battle, kept over a restart, and the day reward calendar.
/// </summary>
[Collection(JobWorld.Collection + ".Reward")]
public class JobsRewardTests
{
    readonly JobWorld w;

    public JobsRewardTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    /// <summary>Every adventure stage up to act/stage counts as cleared (GM menu).</summary>
    void OpenAdventure(int act, int stage)
    {
        w.GmOpenStage(act, stage);
        for (int i = 0; i < 5 && w.Active<OptionPopup>() != null; i++)
            w.Call("OptionPopup.HidePopup");
        w.Home();
    }

    [Fact]
    public void SweepThatLevelsTheLordShowsTheLevelUpPopup()
    {
        OpenAdventure(1, 12);
        if (EpicTales.IsTutorial(2))
        {
            // Level-ups are announced once the opening tutorial's achievement step is done: the lobby of a new start
            // shows the guides from the first one on, and the lord follows them to their end.
            w.Relaunch();
            w.FollowTheGuides();
            w.Home();
        }
        int level = w.OnServer(a => a.Lord.LordLevel);
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100112");
        w.Call("NineUnitSelectPopup.ClickAutoBattleBtn");
        for (int i = 0; i < 10 && w.OnServer(a => a.Lord.LordLevel) == level; i++)
            w.Call("AutoBattleRewardPopup.ClickRetryBtn");   // one sweep of 1-12 gives 30 lord exp, level 2 takes 84
        w.Until(() => w.Active<LordLevelUpPopup>() != null, "the level-up popup");

        Assert.Equal(level + 1, w.OnServer(a => a.Lord.LordLevel));
        Assert.Equal("Lv." + (level + 1), w.Text("LordLevelUpPopup/mt_Level"));
        Assert.Equal(w.OnServer(a => a.Lord.MaxBlackStone).ToString(CultureInfo.InvariantCulture), w.Text("LordLevelUpPopup/mt_MaxStamina"));
        w.Call("LordLevelUpPopup.HidePopup");
    }

    [Fact]
    public void GoldenIslandSupporterIsPickedFromTheFreeHeroes()
    {
        OpenAdventure(7, 6);   // the islands open with 7-6
        w.Call("MainMenuLowBtnManager.ClickChallengeMenu");
        w.Call("ChallengeMenuBtnManager.ClickRedIslandBtn");
        w.Call("GoldenIslandLeagueLayout.ReadyToBattle");
        w.Call("NineUnitGoldIslandInfo.ClickSupporterTab 0");
        Assert.Equal(EpicTales.s_Instance.adventureBaseObjList.Count(b => b.m_iGrade > 0 && NineUnitGoldIslandInfo.IsFree(b.m_iVnum)), w.Show().FindAll(t => t.Path.Contains("SelectSuporterPopup(Clone)/Scroller/Grid/")).Count);

        w.Call("ProductionHeroCell[0].Click");
        BaseObj hero = EpicTales.s_Instance.adventureBaseObjList[0];
        Assert.Equal(Translation.GetStr(hero.heroElement.heroNameID), w.Text("SelectSuporterPopup(Clone)/HeroName"));
        w.Call("NineUnitSupporterSelectPopup.ClickOk");
        Assert.Null(w.Active<NineUnitSupporterSelectPopup>());
        Assert.Equal(hero.m_iVnum, EpicTales.s_Instance.m_mercernaryHeroVnum[0]);
    }

    [Fact]
    public void GuidedQuestClearedInBattleIsClaimedAfterTheProgramStartsAgain()
    {
        if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100102))
            OpenAdventure(1, 2);
        Assert.Equal(0, w.OnServer(a => a.Lord.QuestStep));
        w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
        w.Call("AdmissionAdventureMenu.ClickAdventure");
        w.Call("AdventureMenu.ClickStage 100103");
        w.StartBattle();
        w.Until(() => w.Shows("Lord gold"), "the battle played to its win", 120f);
        Assert.Equal(1, w.OnServer(a => a.Quests[1].Count));   // stage 1-3 is quest 1's goal

        w.Relaunch();
        w.Call("MainMenuBtnManager.ClickQuestBtn");
        Assert.Equal("Clear Goblin Camp (stage 1-3).", w.Text("QuestPopup/Title"));
        int gems = w.OnServer(a => a.Lord.Gem);
        w.Call("QuestPopup.ClickGetRewardBtn");

        Assert.Equal(gems + 30, w.OnServer(a => a.Lord.Gem));   // quest 1's reward: 30 gems
        Assert.Equal(1, w.OnServer(a => a.Lord.QuestStep));
        Assert.Equal("Reach lord level 3.", w.Text("QuestPopup/Title"));
    }

    [Fact]
    public void DayRewardCalendarShowsADayInEachOfItsCells()
    {
        w.Call("GoodsCanvas.ClickDayRewardPopup");
        if (w.Active<AchievementRewardPopup>() != null)   // the first opening of the day takes the day's reward and closes
        {
            w.Call("AchievementRewardPopup.HidePopup");
            w.Call("GoodsCanvas.ClickDayRewardPopup");
        }
        var days = w.Show().FindAll(t => t.Path.EndsWith("DayRewardPopup(Clone)/Grid/DayRewardItem(Clone)/Num"));
        Assert.Equal(Enumerable.Range(1, 28).Select(d => d.ToString(CultureInfo.InvariantCulture)), days.Select(t => t.Text));
        Assert.Equal(28, UnityEngine.Object.FindObjectsOfType<DayRewardItem>().Length);   // the cells only, no template among them
        w.Call("DayRewardItem[0].ClickGetRewradItem");   // a taken day: nothing happens
        w.Call("DayRewardPopup.HidePopup");
    }
}
