// Game-server stand-in (stubs/GameServer): the training school. SendHeroTraining(hero, count, slot) is the
// operation of the school and of the hero's training button: on a free slot it starts a run of count steps, on the
// hero's own run or with no slot (-1) it applies count training points, and with count 0 it collects a finished run.
// For gems, SendHeroTrainingSlotBuy opens a locked slot and SendHeroTrainingNow ends a run at once.
// Step n of a hero takes trainingList[(n - 1) / 5].Time seconds, as the client counts it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    static partial class Ops
    {
        /// <summary>
        /// SendHeroTraining(hero, count, slot) → training level, stored training points, the slot.
        /// Start (free slot): the run holds count steps after the hero's training level and stored points, timed by
        /// the table. Apply (the hero's running slot, or -1): count points go into the training level, stored points
        /// first, then the run's steps the elapsed time covers (the run's UsePoint). Collect (count 0, run over): the
        /// run's unused steps become stored points and the slot is emptied (status 2).
        /// </summary>
        [Op("SendHeroTraining")]
        static void HeroTraining(Call c)
        {
            Hero hero = OwnedHero(c, c.Arg<int>(0));
            if (hero == null)
                return;
            int count = c.Arg<int>(1);
            int slotNo = c.Arg<int>(2);
            SvrProductionTraining slot = c.Account.Training.FirstOrDefault(t => t.Slot == slotNo);
            bool own = slot != null && slot.HeroId == hero.HeroId && slot.Status != 2;
            if (slotNo >= 0 && slot == null)
            {
                c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_NOT_OPEN);
                return;
            }
            string timer = "training" + slotNo;

            if (count <= 0)
            {
                if (!own)
                {
                    c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_NOT_TRAINNING);
                    return;
                }
                if (c.Account.Remain(timer) > 0f)
                {
                    c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_TRAINNING_NOWTRAINING);
                    return;
                }
                hero.TrainingPt += (short)(slot.Point - slot.UsePoint);
                slot.HeroId = 0;
                slot.Point = 0;
                slot.UsePoint = 0;
                slot.Status = 2;
                slot.ProductionTime = 0f;
                c.Account.Ends.Remove(timer);
            }
            else if (slotNo < 0 || own)
            {
                int done = own ? TrainingStepsDone(c, hero, slot) - slot.UsePoint : 0;
                if (count > hero.TrainingPt + done)
                {
                    c.Fail(ErrorCode.NotEnoughCount);
                    return;
                }
                if (hero.HeroTraining + count > hero.HeroLevel)
                {
                    c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_HERO_LEVEL);
                    return;
                }
                int stored = Math.Min(count, (int)hero.TrainingPt);
                hero.TrainingPt -= (short)stored;
                if (own)
                    slot.UsePoint += count - stored;
                hero.HeroTraining += (short)count;
            }
            else
            {
                if (!slot.LockOpen)
                {
                    c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_NOT_OPEN);
                    return;
                }
                if (slot.HeroId != 0 && slot.Status != 2 || c.Account.Training.Any(t => t.HeroId == hero.HeroId && t.Status != 2))
                {
                    c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_TRAINNING_NOWTRAINING);
                    return;
                }
                if (hero.HeroTraining + hero.TrainingPt + count > hero.HeroLevel)
                {
                    c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_HERO_LEVEL);
                    return;
                }
                slot.HeroId = hero.HeroId;
                slot.Grade = hero.HeroGrade;
                slot.Point = count;
                slot.UsePoint = 0;
                slot.Status = 1;
                slot.ProductionTime = TrainingStepTimes(c, hero.HeroTraining + hero.TrainingPt, count).Sum();
                c.Account.SetTimer(timer, slot.ProductionTime);
            }
            if (slot != null)
                slot.RemainTime = c.Account.Remain(timer);
            c.Ok(hero.HeroTraining, hero.TrainingPt, slot ?? new SvrProductionTraining { Slot = slotNo });
        }

        /// <summary>
        /// SendHeroTrainingSlotBuy(slot) → the slot, opened, and the gems left; opening costs what the school shows
        /// (TrainingSlotInfo: SlotOpenGemPerSlot gems per slot number).
        /// </summary>
        [Op("SendHeroTrainingSlotBuy")]
        static void TrainingSlotBuy(Call c)
        {
            int slotNo = c.Arg<int>(0);
            SvrProductionTraining slot = c.Account.Training.FirstOrDefault(t => t.Slot == slotNo);
            if (slot == null || slot.LockOpen)
            {
                c.Fail(ErrorCode.LockOpenFail);
                return;
            }
            if (!c.Account.PayGem(TrainingSlotInfo.SlotOpenGemPerSlot * (slotNo + 1)))
            {
                c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_NOT_ENOUGH_GEM);
                return;
            }
            slot.LockOpen = true;
            c.Ok(slot, c.Lord.Gem);
        }

        /// <summary>
        /// SendHeroTrainingNow(slot) → the slot with its run's time over, and the gems left; the steps the elapsed
        /// time does not cover cost their trainingList Gem each (the school's finish-now price).
        /// </summary>
        [Op("SendHeroTrainingNow")]
        static void TrainingNow(Call c)
        {
            int slotNo = c.Arg<int>(0);
            string timer = "training" + slotNo;
            SvrProductionTraining slot = c.Account.Training.FirstOrDefault(t => t.Slot == slotNo);
            Hero hero = slot == null || slot.HeroId == 0 || slot.Status == 2 ? null : c.Account.FindHero(slot.HeroId);
            if (hero == null)
            {
                c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_NOT_TRAINNING);
                return;
            }
            if (c.Account.Remain(timer) <= 0f)
            {
                c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_DOJO_TRAINNING_TIMEOUT);
                return;
            }
            List<JsonElement> rows = c.Tables.Rows("trainingList");
            float elapsed = slot.ProductionTime - c.Account.Remain(timer);
            int from = hero.HeroTraining - slot.UsePoint + hero.TrainingPt;
            float sum = 0f;
            int fee = 0;
            for (int step = from + 1; step <= from + slot.Point && rows.Count > 0; step++)
            {
                JsonElement row = rows[Math.Min(rows.Count - 1, (step - 1) / 5)];
                sum += PlanTables.Int(row, "Time", 600);
                if (sum > elapsed)
                    fee += PlanTables.Int(row, "Gem", 0);
            }
            if (!c.Account.PayGem(fee))
            {
                c.Fail((sbyte)Tables.ZX.ePacketRetCode.PRC_NOT_ENOUGH_GEM);
                return;
            }
            c.Account.SetTimer(timer, 0f);
            slot.RemainTime = 0f;
            c.Ok(slot, c.Lord.Gem);
        }

        /// <summary>Seconds of the count training steps after the first from ones.</summary>
        static List<float> TrainingStepTimes(Call c, int from, int count)
        {
            List<JsonElement> rows = c.Tables.Rows("trainingList");
            List<float> times = new List<float>();
            for (int step = from + 1; step <= from + count; step++)
                times.Add(rows.Count > 0 ? PlanTables.Int(rows[Math.Min(rows.Count - 1, (step - 1) / 5)], "Time", 600) : 600);
            return times;
        }

        /// <summary>Steps of the hero's run that the time gone since its start covers.</summary>
        static int TrainingStepsDone(Call c, Hero hero, SvrProductionTraining slot)
        {
            float elapsed = slot.ProductionTime - c.Account.Remain("training" + slot.Slot);
            float sum = 0f;
            int done = 0;
            foreach (float time in TrainingStepTimes(c, hero.HeroTraining - slot.UsePoint + hero.TrainingPt, slot.Point))
            {
                sum += time;
                if (sum <= elapsed)
                    done++;
            }
            return done;
        }
    }
}
