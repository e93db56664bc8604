/*
 * Checks two things that expire on the real clock. The first builds a training slot from a
 * ProductionTraining record and re-reads the same record after its end time moves into the past
 * and after its Status changes. The second checks that the level-up effect stays up for some
 * frames while Time.timeScale is zero and is then destroyed. Roster.Own puts the hero's grade back
 * when the training test ends, and the finally block restores the time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Things that run out on the real clock: a training school run and the battle result's level-up
/// effect.
/// </summary>
public class ProgressTests : GameTest
{
    [Fact]
    public void TrainingSlotCountsStepsDoneAndPricesTheRestUntilItEnds()
    {
        using (Roster.Own(14001))
        {
            // Seven steps: five of 600 s (5 gems each) and two of 900 s (10 gems), 4800 s in all;
            // 1300 s gone cover the first two steps.
            float now = TimeManager.realtimeSinceStartup;
            // RemainTime holds an absolute end time on the realtime clock. Setting it to now +
            // 3500 leaves 3500 of the 4800 s, so 1300 s have passed.
            ProductionTraining run = new ProductionTraining { Slot = 1, HeroID = 14001, Point = 7, Status = 1, LockOpen = true, RemainTime = now + 3500f };
            TrainingSlotInfo slot = new TrainingSlotInfo(1);
            slot.SetProductInfo(run);
            Assert.Equal(TrainingSlotInfo.SlotState.Training, slot.CurrentState);
            // The 1300 s passed cover the two 600 s steps (1200 s), but the third step is not
            // finished, so two steps count as complete.
            Assert.Equal(2f, slot.currentCompleteTrainingPt);
            // The three 600 s steps not yet done cost 5 each and the two 900 s steps cost 10 each,
            // giving 35.
            Assert.Equal(3 * 5 + 2 * 10, slot.NowCompleteFee);
            Assert.False(slot.doneBtnActivate);
            Assert.Equal(200, slot.needSlotOpenGemFee);

            // Moving the end time one second into the past turns the same record into a finished
            // run on the next SetProductInfo.
            run.RemainTime = now - 1f;
            slot.SetProductInfo(run);
            Assert.Equal(TrainingSlotInfo.SlotState.Done, slot.CurrentState);
            Assert.Equal(7f, slot.currentCompleteTrainingPt);
            Assert.Equal(0, slot.NowCompleteFee);
            Assert.True(slot.doneBtnActivate);
            // A finished run fires the completion effect with the full step count of 7.
            Assert.True(slot.fxTriggerOn);
            Assert.Equal(7, slot.fxCompleteVal);

            // With Status 2 the slot reads as Empty even though its time has run out.
            run.Status = 2;
            slot.SetProductInfo(run);
            Assert.Equal(TrainingSlotInfo.SlotState.Empty, slot.CurrentState);
        }
    }

    [Fact]
    public void LevelUpEffectShowsTheHeroesAndGoesAwayWhileTheBattleIsPaused()
    {
        GameObject effect = new GameObject("LevelUp");
        HeroLevelUpMgr mgr = effect.AddComponent<HeroLevelUpMgr>();
        mgr.heroIcon = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject icon = new GameObject("Icon" + i);
            icon.transform.SetParent(effect.transform);
            mgr.heroIcon[i] = icon.AddComponent<Image>();
        }
        mgr.showTime = 0.3f;
        float scale = Time.timeScale;
        // With the time scale at zero, the effect can only expire if it measures unscaled time.
        Time.timeScale = 0f;
        try
        {
            EngineLoop.RunFrame(1f / 30f);
            // Only the first vnum fills an icon; the second vnum leaves icon 1 hidden, and icon 2
            // has no entry at all.
            mgr.SetHeroLevelUp(new List<int> { 14001, 77777 });
            Assert.True(mgr.heroIcon[0].gameObject.activeSelf);
            Assert.Same(GameWorld.Tales.getHeroIcon(GameWorld.Data.heroElementDic[14001].heroIcon), mgr.heroIcon[0].sprite);
            Assert.False(mgr.heroIcon[1].gameObject.activeSelf);
            Assert.False(mgr.heroIcon[2].gameObject.activeSelf);
            // Five frames at 1/30 s add up to about 0.17 s, which is under the 0.3 s showTime, so
            // the effect must still exist.
            for (int i = 0; i < 5; i++)
                EngineLoop.RunFrame(1f / 30f);
            Assert.True(effect != null);
            // Ten more frames bring the total to 0.5 s, past showTime. Unity's overloaded == then
            // reports the destroyed object as null.
            for (int i = 0; i < 10; i++)
                EngineLoop.RunFrame(1f / 30f);
            Assert.True(effect == null);
        }
        finally
        {
            Time.timeScale = scale;
        }
    }
}
