using System.Globalization;
using System.Linq;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Data")] public class DataJobs : ICollectionFixture<JobWorld> { }

/// <summary>Game-data jobs (issue 18): adventure stages past act 4, the red island's league points, the event banners.</summary>
[Collection(JobWorld.Collection + ".Data")]
public class JobsDataTests
{
    readonly JobWorld w;

    public JobsDataTests(JobWorld world)
    {
        w = world;
        w.Home();
    }

    void OpenGm()
    {
        w.Call("GoodsCanvas.ClickOptionPopup");
        w.Call("OptionPopup.ShowGMMenu");
    }

    void CloseGm()
    {
        for (int i = 0; i < 5 && w.Active<OptionPopup>() != null; i++)
            w.Call("OptionPopup.HidePopup");
        w.Home();
    }

    /// <summary>Fills the party with the auto button (after the first-battle guides).</summary>
    void AutoParty()
    {
        w.Call("EpicTales.coEndTutorial 1");
        w.Call("EpicTales.coEndTutorial 5");
        w.Call("NineUnitSelectPopup.ShowHeroSelectPanel");
        w.Call("NineUnitHeroSelectPanel.ClickAutoBatchPositionBtn");
        w.Call("NineUnitHeroSelectPanel.ClickComplete");
    }

    void BackToLobby()
    {
        w.Call("RewardEndBtn[0].OnClick");
        w.Until(() => w.Scene() == "MainScene" && w.Active<UIManager>() != null && !w.SceneLoading, "the lobby");
        w.Settle();
        w.Home();
    }

    [Fact]
    public void AdventureStagesOfTheLaterActsStartAndTheirBattlesRun()
    {
        OpenGm();   // acts 6 and 7 ask for lord level 30
        while (EpicTales.s_Instance.m_iLordLevel < 30)
            w.Call("GMMenu.GMUpLordLevelButton");
        CloseGm();
        w.SetAdventure((7, 11));

        foreach (int stageNum in new[] { 100501, 100712 })
        {
            int blackStone = w.OnServer(a => a.Lord.BlackStone);
            w.Call("MainMenuLowBtnManager.ClickAdmissionMenu");
            w.Call("AdmissionAdventureMenu.ClickAdventure");
            w.Call("AdventureMenu.ClickStage " + stageNum);
            Assert.True(w.Active<NineUnitSelectPopup>() != null, "stage " + stageNum + " does not open: " + string.Join(" / ", w.Show().Select(t => t.Text)) + " clear " + EpicTales.s_Instance.GetAdventureClear(stageNum / 100, stageNum));
            AutoParty();
            w.Call("BattleStartButton[0].StartBattle");
            Assert.Equal(blackStone - 6, w.OnServer(a => a.Lord.BlackStone));
            w.Until(() => w.Scene() == "TestScene" && !w.SceneLoading, "the battle scene of " + stageNum);

            // The first round's monsters fight at the row's level (49 for 5-1, 60 for 7-12), by the level table.
            int level = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[stageNum / 100].GetStageElement(stageNum).roundElement[0].EnemyLevelList[0];
            w.Until(() => BattleMgr.s_Instance != null && BattleMgr.s_Instance.m_EnemyCharList != null && BattleMgr.s_Instance.m_EnemyCharList.Any(e => e != null), "the monsters of " + stageNum);
            CharObj monster = BattleMgr.s_Instance.m_EnemyCharList.First(e => e != null);
            Assert.Equal(level, monster.baseObj.m_iHeroLevel);
            Assert.Equal(EpicTales.s_Instance.m_protoDataMgr.monsterElementDic[level].monsterFrontFreeData.HitPoint > 0, monster.MaxHp > 0);
            // The level-1 party cannot hold against these monsters: the battle runs until it ends by itself.
            w.Until(() => w.Active<RewardEndBtn>() != null, "the end of the battle of " + stageNum, 120f);
            Assert.DoesNotContain("KeyNotFoundException", System.IO.File.ReadAllText(w.LogPath));
            BackToLobby();
        }
    }
}
