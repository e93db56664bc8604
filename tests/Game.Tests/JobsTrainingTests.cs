using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Training")] public class TrainingJobs : ICollectionFixture<JobWorld> { }

/// <summary>Hero training (training school) jobs; the hero compose is in JobsHeroPopupTests.</summary>
[Collection(JobWorld.Collection + ".Training")]
public class JobsTrainingTests
{
    readonly JobWorld w;

    public JobsTrainingTests(JobWorld world)
    {
        w = world;
        w.Home();
        if (EpicTales.s_Instance.GetNormalAdventureClear(1003, 100306))
            return;
        // The training school opens after adventure stage 1-3: the tester's GM menu clears the stages up to 3-6.
        w.GmOpenStage(3, 6);
        w.Home();
    }

    int Number(string pathEnd)
    {
        string text = w.Text(pathEnd);
        Assert.True(text != null, pathEnd + " is not shown");
        return int.Parse(Regex.Match(text, @"\d[\d,]*").Value, NumberStyles.Number, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void TrainingRunEndsInAStepTheHeroTrainsAndTheSlotIsCollected()
    {
        w.Call("GoodsCanvas.ClickHeroHolyPlace");
        w.Call("SoulTowerHeroCell.Click");
        w.Call("HeroPlaceTrainingBtn.ClickTraining");       // no points yet: the ask popup leads to the school
        w.Call("TrainingAskPopup.ClickOk");
        w.Call("TrainingSlotCell.SelectHero");              // the open slot 0: the hero picker (strongest first)
        w.Call("TrainingDetailPopup.CompleteSelect");       // one step (level 1 allows one)
        w.Call("TrainingDetailPopup.DoTraining");
        int hero = w.OnServer(a => a.Training.Find(t => t.Slot == 0).HeroId);
        Assert.NotEqual(0, hero);
        Assert.Equal("0/1", w.Text("CellTemplate_0/Activate/Trained"));
        Assert.Matches(@"^(9|10)m ", w.Text("CellTemplate_0/RemainTime"));   // the first step's 600 s

        // The step's time goes by on the server; the game started again learns it.
        w.OnServer(a => a.Ends["training0"] = DateTime.UtcNow);
        w.Restart();
        w.Call("MainMenuLowBtnManager.ClickProduction");
        w.Call("ProductionMenuManager.CllickTrainingSchool");
        Assert.Equal("1/1", w.Text("CellTemplate_0/Activate/Trained"));
        w.Call("TrainingSlotCell.SlotSelect");              // to the hero in the slot
        w.Call("NowTrainingComletePopup.ClickOk");
        Assert.Equal("1", w.Text("TrainingBtn/Pt/Point"));
        w.Call("HeroPlaceTrainingBtn.ClickTraining");       // the done step goes into the hero's training
        Assert.Equal("Training 1/1", w.Text("TrainingBtn/Label"));
        Assert.Null(w.Text("TrainingBtn/Pt/Point"));
        Assert.Equal(1, w.OnServer(a => a.FindHero(hero).HeroTraining));

        w.Home();
        w.Call("MainMenuLowBtnManager.ClickProduction");
        w.Call("ProductionMenuManager.CllickTrainingSchool");
        w.Call("TrainingSlotCell.DoneTraining");            // collect: the slot is free again
        Assert.Equal("0/0", w.Text("CellTemplate_0/Activate/Trained"));
        Assert.Equal(0, w.OnServer(a => a.Training.Find(t => t.Slot == 0).HeroId));
        Assert.Equal(0, w.OnServer(a => a.FindHero(hero).TrainingPt));
    }

    [Fact]
    public void LockedSlotOpensForGemsAndARunFinishesAtOnceForGems()
    {
        w.Call("MainMenuLowBtnManager.ClickProduction");
        w.Call("ProductionMenuManager.CllickTrainingSchool");
        int gem = w.OnServer(a => a.Lord.Gem);
        Assert.Equal("200", w.Text("CellTemplate_1/NotBuy/OpenBtn/Gem"));
        w.Call("TrainingSlotCell[1].SlotOpen");
        w.Call("NowTrainingComletePopup.ClickOk");
        Assert.True(w.OnServer(a => a.Training.Find(t => t.Slot == 1).LockOpen));
        Assert.Equal(gem - 200, w.OnServer(a => a.Lord.Gem));
        Assert.Equal(gem - 200, Number("Goods/Gem"));
        Assert.Equal("2/3", w.Text("TrainingSchoolPopup(Clone)/SlotCount"));

        w.Call("TrainingSlotCell[1].SelectHero");           // the last hero listed (the other test takes the first)
        int last = w.Text("Detail/SelectPage/HeroList").Split('\n').Length - 1;
        w.Call("TrainingDetailPopup.OnSelectTrainingHero " + last);
        w.Call("TrainingDetailPopup.CompleteSelect");
        w.Call("TrainingDetailPopup.DoTraining");
        int hero = w.OnServer(a => a.Training.Find(t => t.Slot == 1).HeroId);
        int fee = Number("CellTemplate_1/Activate/NowBtn/Gem");   // the step's trainingList gems
        Assert.Equal(5, fee);
        w.Call("TrainingSlotCell[1].DoCompleteNow");
        Assert.Equal("1/1", w.Text("CellTemplate_1/Activate/Trained"));
        Assert.Equal(0f, w.OnServer(a => a.Remain("training1")));
        Assert.Equal(gem - 200 - fee, w.OnServer(a => a.Lord.Gem));
        Assert.Equal(gem - 200 - fee, Number("Goods/Gem"));

        w.Call("TrainingSlotCell[1].DoneTraining");         // collected as any finished run
        Assert.Equal(1, w.OnServer(a => a.FindHero(hero).TrainingPt));
        Assert.Equal(0, w.OnServer(a => a.Training.Find(t => t.Slot == 1).HeroId));
    }
}
