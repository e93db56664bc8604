using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[CollectionDefinition(JobWorld.Collection + ".Training")] public class TrainingJobs : ICollectionFixture<JobWorld> { }

/// <summary>Hero training (training school) jobs (issues 9, 13); the hero compose is in JobsHeroPopupTests.</summary>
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
        // Both open after adventure stages (training 1-3, compose 3-6): the tester's GM menu clears them.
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
}
