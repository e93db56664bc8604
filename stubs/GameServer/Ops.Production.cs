// Game-server stand-in (stubs/GameServer): the production buildings — town dispatches, mine, port,
// magic society and fusion. Yields and prices come from the game's production tables; timers run
// on the real clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    static partial class Ops
    {
        static readonly float[] TownHours = { 1f, 4f, 10f };
        const int MineSlots = 5;
        const int MineRounds = 3;

        /// <summary>Brings the remaining times of the production records up to date.</summary>
        public static void RefreshTimers(Call c)
        {
            Account account = c.Account;
            SvrProductionTown town = account.Town;
            town.RemainTime1 = account.Remain("town0");
            town.RemainTime2 = account.Remain("town1");
            town.RemainTime3 = account.Remain("town2");
            account.MagicSociety.ProductTime = account.Remain("magic");
            account.MagicSociety.ProductionTime = account.Ends.TryGetValue("magic", out DateTime end) ? end : DateTime.UtcNow;
            account.Mine.DelayTime = account.Mine.UseMineCount >= MineRounds && account.Mine.OpenCount >= MineSlots ? DailyResetSeconds() : 0f;
            foreach (SvrProductionTraining training in account.Training)
                training.RemainTime = account.Remain("training" + training.Slot);
            if (account.Mine.ItemVnum.Count == 0)
                ClearMine(account.Mine);
            if (account.Port.ItemVnum.Count == 0)
                FillPort(account, c);
        }

        /// <summary>A weighted draw from a list of table entries (weight member named prob); -1 for an empty list.</summary>
        public static int Draw(World world, List<JsonElement> entries, string prob)
        {
            int total = entries.Sum(e => Math.Max(0, PlanTables.Int(e, prob, 1)));
            if (entries.Count == 0)
                return -1;
            if (total <= 0)
                return world.Rng.Next(entries.Count);
            int roll = world.Rng.Next(total);
            for (int i = 0; i < entries.Count; i++)
            {
                roll -= Math.Max(0, PlanTables.Int(entries[i], prob, 1));
                if (roll < 0)
                    return i;
            }
            return entries.Count - 1;
        }

        static List<JsonElement> Elements(JsonElement? parent, string name)
        {
            JsonElement? list = PlanTables.Child(parent, name);
            List<JsonElement> items = new List<JsonElement>();
            if (list != null && list.Value.ValueKind == JsonValueKind.Array)
                items.AddRange(list.Value.EnumerateArray());
            return items;
        }

        /// <summary>The row of a production table for the lord's level band ((level-1)/10+1), or the nearest lower row.</summary>
        static JsonElement? LevelBand(Call c, string table)
        {
            for (int key = (c.Lord.LordLevel - 1) / 10 + 1; key >= 0; key--)
            {
                JsonElement? row = c.Tables.Row(table, key);
                if (row != null)
                    return row;
            }
            List<JsonElement> rows = c.Tables.Rows(table);
            return rows.Count > 0 ? rows[0] : (JsonElement?)null;
        }

        // ---- Town: a hero is dispatched to one of three jobs and brings back that job's yield ----

        static void SetTown(SvrProductionTown town, int index, int heroId, bool dispatch)
        {
            switch (index)
            {
                case 0: town.HeroId1 = heroId; town.Dispatch1 = dispatch; break;
                case 1: town.HeroId2 = heroId; town.Dispatch2 = dispatch; break;
                case 2: town.HeroId3 = heroId; town.Dispatch3 = dispatch; break;
            }
        }

        static int TownHero(SvrProductionTown town, int index)
        {
            return index == 0 ? town.HeroId1 : index == 1 ? town.HeroId2 : town.HeroId3;
        }

        static bool TownDispatched(SvrProductionTown town, int index)
        {
            return index == 0 ? town.Dispatch1 : index == 1 ? town.Dispatch2 : town.Dispatch3;
        }

        /// <summary>sendTownProductionOPR(index, heroVnum) → the town with the hero sent out on job index.</summary>
        [Op("sendTownProductionOPR")]
        static void TownProduction(Call c)
        {
            int index = c.Arg<int>(0);
            int heroId = c.Arg<int>(1);
            if (index < 0 || index > 2)
            {
                c.Fail(ErrorCode.NotExist);
                return;
            }
            if (TownDispatched(c.Account.Town, index))
            {
                c.Fail(ErrorCode.PlayProduction);
                return;
            }
            Hero hero = c.Account.FindHero(heroId);
            if (hero == null || hero.HeroGrade == 0)
            {
                c.Fail(ErrorCode.NoHeroInfo);
                return;
            }
            SetTown(c.Account.Town, index, heroId, true);
            c.Account.SetTimer("town" + index, TownHours[index] * 3600f);
            RefreshTimers(c);
            c.Ok(c.Account.Town);
        }

        /// <summary>sendTownDispatchCancelOPR(index) → the town with that job's hero called back (no yield).</summary>
        [Op("sendTownDispatchCancelOPR")]
        static void TownCancel(Call c)
        {
            int index = c.Arg<int>(0);
            if (index < 0 || index > 2 || !TownDispatched(c.Account.Town, index))
            {
                c.Fail(ErrorCode.NotProduction);
                return;
            }
            SetTown(c.Account.Town, index, 0, false);
            c.Account.Ends.Remove("town" + index);
            RefreshTimers(c);
            c.Ok(c.Account.Town);
        }

        /// <summary>sendTownDispatchRewardOPR(index, power) → the job's yield (town table entry index) and the town; the hero stays assigned.</summary>
        [Op("sendTownDispatchRewardOPR")]
        static void TownReward(Call c)
        {
            int index = c.Arg<int>(0);
            if (index < 0 || index > 2 || !TownDispatched(c.Account.Town, index))
            {
                c.Fail(ErrorCode.NotProduction);
                return;
            }
            if (c.Account.Remain("town" + index) > 0f)
            {
                c.Fail(ErrorCode.PlayProduction);
                return;
            }
            List<JsonElement> yields = new List<JsonElement>();
            foreach (JsonElement row in c.Tables.Rows("productionTownElementDic"))
                yields.AddRange(Elements(row, "productionTownDataList"));
            int vnum = 9999;
            int count = 1000 * (index + 1);
            if (index < yields.Count)
            {
                vnum = PlanTables.Int(yields[index], "ItemID", vnum);
                count = PlanTables.Int(yields[index], "ItemCnt", count);
            }
            SvrRewardItem reward = c.Grant(vnum, count);
            SetTown(c.Account.Town, index, TownHero(c.Account.Town, index), false);
            c.Account.Ends.Remove("town" + index);
            RefreshTimers(c);
            c.Ok(reward, c.Account.Town);
        }

        // ---- Mine: five rocks a round, three rounds a day ----

        static void ClearMine(SvrProductionMine mine)
        {
            mine.ItemVnum = Enumerable.Repeat(0, MineSlots).ToList();
            mine.ItemCount = Enumerable.Repeat(0, MineSlots).ToList();
            mine.SlotOpen = Enumerable.Repeat(0, MineSlots).ToList();
            mine.OpenCount = 0;
        }

        /// <summary>SendGetRockinItem(rock) → the yield, its index in the mine table row, the mine.</summary>
        [Op("SendGetRockinItem")]
        static void MineRock(Call c)
        {
            SvrProductionMine mine = c.Account.Mine;
            RefreshTimers(c);
            int rock = c.Arg<int>(0);
            int slot = mine.ItemVnum.IndexOf(0);
            if (slot < 0 || mine.UseMineCount >= MineRounds || (mine.OpenCount > 0 && mine.SlotOpen.Take(mine.OpenCount).Contains(rock)))
            {
                c.Fail((sbyte)eReturnCode.NOT_APPOSITE_SLOT);
                return;
            }
            List<JsonElement> entries = Elements(LevelBand(c, "productionMineElementDic"), "productionProbDataList");
            int pick = Draw(c.World, entries, "ItemProb");
            int vnum = pick >= 0 ? PlanTables.Int(entries[pick], "ItemID", 9999) : 9999;
            int count = pick >= 0 ? PlanTables.Int(entries[pick], "ItemCnt", 100) : 100;
            SvrRewardItem reward = c.Grant(vnum, count);
            mine.ItemVnum[slot] = vnum;
            mine.ItemCount[slot] = count;
            mine.SlotOpen[slot] = rock;
            mine.OpenCount++;
            if (mine.OpenCount >= MineSlots)
                mine.UseMineCount++;
            RefreshTimers(c);
            c.Ok(reward, Math.Max(0, pick), mine);
        }

        /// <summary>SendResetMine(rock) → a new round once the current one is finished and rounds are left.</summary>
        [Op("SendResetMine")]
        static void MineReset(Call c)
        {
            SvrProductionMine mine = c.Account.Mine;
            if (mine.OpenCount > 0 && mine.OpenCount < MineSlots)
            {
                c.Fail((sbyte)eReturnCode.NOT_APPOSITE_ROCKIN);
                return;
            }
            if (mine.UseMineCount >= MineRounds)
            {
                c.Fail((sbyte)eReturnCode.NOT_APPOSITE_SLOT);
                return;
            }
            ClearMine(mine);
            RefreshTimers(c);
            c.Ok(mine);
        }

        /// <summary>SendAllResetMine (test) → the day's rounds given back and the round cleared.</summary>
        [Op("SendAllResetMine")]
        static void MineAllReset(Call c)
        {
            ClearMine(c.Account.Mine);
            c.Account.Mine.UseMineCount = 0;
            RefreshTimers(c);
            c.Ok(c.Account.Mine);
        }

        // ---- Port: slots offer items for points; items are traded in for points ----

        static List<JsonElement> PortOffers(Call c)
        {
            List<JsonElement> offers = new List<JsonElement>();
            foreach (JsonElement group in Elements(LevelBand(c, "productionPortElementDic"), "coinExchangeDataList"))
                offers.AddRange(Elements(group, "coinProbDataList"));
            return offers;
        }

        /// <summary>Fills the port's slots (one per portDataList entry) with offers from the port table.</summary>
        static void FillPort(Account account, Call c)
        {
            int slots = 3;
            if (c != null)
            {
                JsonElement? data = c.Tables.Row("portDataElement", 0);
                List<JsonElement> list = c.Tables.Rows("portDataElement");
                if (list.Count > 0 && list[0].ValueKind == JsonValueKind.Array)
                    slots = list[0].GetArrayLength();
            }
            SvrProductionPort port = account.Port;
            port.ItemVnum = new List<int>();
            port.ItemCount = new List<int>();
            port.SoldOut = new List<bool>();
            List<JsonElement> offers = c != null ? PortOffers(c) : new List<JsonElement>();
            for (int i = 0; i < slots; i++)
            {
                int pick = c != null ? Draw(c.World, offers, "ItemProb") : -1;
                port.ItemVnum.Add(pick >= 0 ? PlanTables.Int(offers[pick], "ItemID", 9999) : 9999);
                port.ItemCount.Add(pick >= 0 ? PlanTables.Int(offers[pick], "ItemCnt", 1) : 1000);
                port.SoldOut.Add(false);
            }
            if (port.OpenCount == 0)
                port.OpenCount = 1;
        }

        /// <summary>SendPortBuyItem(slot) → the port and the item; it costs 10 points a unit (from slot 3 on, the offer's ItemCoin).</summary>
        [Op("SendPortBuyItem")]
        static void PortBuy(Call c)
        {
            SvrProductionPort port = c.Account.Port;
            if (port.ItemVnum.Count == 0)
                FillPort(c.Account, c);
            int slot = c.Arg<int>(0);
            if (slot < 0 || slot >= port.ItemVnum.Count || slot >= port.OpenCount || port.SoldOut[slot])
            {
                c.Fail(ErrorCode.NoHaveInvenItem);
                return;
            }
            int vnum = port.ItemVnum[slot];
            int count = port.ItemCount[slot];
            JsonElement? offer = PortOffers(c).Cast<JsonElement?>().FirstOrDefault(o => PlanTables.Int(o, "ItemID", 0) == vnum);
            int price = slot >= 3 && offer != null ? PlanTables.Int(offer, "ItemCoin", 10 * count) : 10 * count;   // slots 0-2: 10 a unit, as the client prices them
            if (port.Point < price)
            {
                c.Fail(ErrorCode.NoEnoughPoint);
                return;
            }
            port.Point -= price;
            port.SoldOut[slot] = true;
            SvrRewardItem reward = c.Grant(vnum, count);
            if (port.SoldOut.Take(port.OpenCount).All(s => s))
                FillPort(c.Account, c);
            c.Ok(port, reward);
        }

        /// <summary>SendPortSlotBuy(slot) → the port with slot opened and the balance of the currency paid (portDataList's Gem or Gold).</summary>
        [Op("SendPortSlotBuy")]
        static void PortSlotBuy(Call c)
        {
            SvrProductionPort port = c.Account.Port;
            if (port.ItemVnum.Count == 0)
                FillPort(c.Account, c);
            int slot = c.Arg<int>(0);
            List<JsonElement> prices = new List<JsonElement>();
            foreach (JsonElement row in c.Tables.Rows("portDataElement"))
            {
                if (row.ValueKind == JsonValueKind.Array)
                    prices.AddRange(row.EnumerateArray());
            }
            int gem = slot < prices.Count ? PlanTables.Int(prices[slot], "Gem", 0) : 50;
            int gold = slot < prices.Count ? PlanTables.Int(prices[slot], "Gold", 0) : 0;
            if (slot < 0 || slot >= port.ItemVnum.Count)
            {
                c.Fail(ErrorCode.LockOpenFail);
                return;
            }
            if (gem > 0 ? !c.Account.PayGem(gem) : !c.Account.PayGold(gold))
            {
                c.Fail(gem > 0 ? ErrorCode.NotEnoughGem : ErrorCode.NotEnoughGold);
                return;
            }
            port.OpenCount = Math.Max(port.OpenCount, slot + 1);
            c.Ok(port, gem > 0 ? c.Lord.Gem : c.Lord.Gold);
        }

        /// <summary>SendPortExchangePoint({vnum: count}) → the port with the items traded for their GetPoint points (10000 at most).</summary>
        [Op("SendPortExchangePoint")]
        static void PortExchange(Call c)
        {
            Dictionary<int, int> items = c.Arg<Dictionary<int, int>>(0) ?? new Dictionary<int, int>();
            int points = 0;
            foreach (KeyValuePair<int, int> item in items)
            {
                if (item.Value <= 0 || c.Account.ItemCount(item.Key) < item.Value)
                {
                    c.Fail(ErrorCode.NoEnoughItemCount);
                    return;
                }
                points += PlanTables.Int(c.Tables.Row("itemElementDic", item.Key), "GetPoint", 1) * item.Value;
            }
            foreach (KeyValuePair<int, int> item in items)
                c.Account.AddItem(item.Key, -item.Value);
            c.Account.Port.Point = Math.Min(10000, c.Account.Port.Point + points);
            c.Ok(c.Account.Port);
        }

        // ---- Magic society: one item made at a time from the spell table ----

        /// <summary>The spellAcademyDataList row for what is made (by the item's grade, as the client picks it).</summary>
        static JsonElement? SpellCost(Call c, int vnum)
        {
            int grade = 1;
            if (vnum < 0)
                grade = PlanTables.Int(c.Tables.Row("heroElementDic", -vnum), "startGrade", 1) + 6;
            else if (vnum > 10000 && vnum < 16000)
                grade = PlanTables.Int(c.Tables.Row("heroElementDic", vnum), "startGrade", 1);
            else if (c.Tables.Row("soulStoneElementDic", vnum) != null)
                grade = PlanTables.Int(c.Tables.Row("soulStoneElementDic", vnum), "Quality", 1);
            else if (c.Tables.Row("itemElementDic", vnum) != null)
                grade = PlanTables.Int(c.Tables.Row("itemElementDic", vnum), "ItemGrade", 1);
            List<JsonElement> rows = new List<JsonElement>();
            foreach (JsonElement row in c.Tables.Rows("SpellAcademyDataElement"))
            {
                if (row.ValueKind == JsonValueKind.Array)
                    rows.AddRange(row.EnumerateArray());
            }
            if (rows.Count == 0)
                return null;
            return rows[Math.Max(0, Math.Min(rows.Count - 1, grade - 1))];
        }

        /// <summary>SendMakeNormal(vnum) → the society making vnum (the row's Time, Gold paid) and the gold left.</summary>
        [Op("SendMakeNormal")]
        static void MakeNormal(Call c)
        {
            int vnum = c.Arg<int>(0);
            SvrProductionMagicSociety society = c.Account.MagicSociety;
            JsonElement? cost = SpellCost(c, vnum);
            if (society.ItemVnum != 0 || society.UseMakeCount <= 0)
            {
                c.Fail(ErrorCode.PlayProduction);
                return;
            }
            if (!c.Account.PayGold(PlanTables.Int(cost, "Gold", 1000)))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            society.ItemVnum = vnum;
            society.UseMakeCount--;
            c.Account.SetTimer("magic", PlanTables.Int(cost, "Time", 600));
            RefreshTimers(c);
            c.Ok(society, c.Lord.Gold);
        }

        /// <summary>SendMakeNow(vnum, slot) → the society, the item made at once (the row's Gem price, paid in gold as the client counts it), the gold left.</summary>
        [Op("SendMakeNow")]
        static void MakeNow(Call c)
        {
            int vnum = c.Arg<int>(0);
            int slot = c.Arg<int>(1);
            SvrProductionMagicSociety society = c.Account.MagicSociety;
            if (society.UseMakeCount <= 0 && c.Account.Remain("magic") <= 0f && society.ItemVnum == 0)
            {
                c.Fail(ErrorCode.NotEnoughCount);
                return;
            }
            if (!c.Account.PayGold(PlanTables.Int(SpellCost(c, vnum), "Gem", 10)))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            if (society.ItemVnum == vnum)
                society.ItemVnum = 0;
            else if (society.UseMakeCount > 0)
                society.UseMakeCount--;
            c.Account.Ends.Remove("magic");
            society.SetUseMakeItemSlot(slot);
            SvrRewardItem reward = c.Grant(vnum, 1);
            RefreshTimers(c);
            c.Ok(society, reward, c.Lord.Gold);
        }

        /// <summary>SendMakeCancel(slot) → the society with the making stopped (nothing refunded).</summary>
        [Op("SendMakeCancel")]
        static void MakeCancel(Call c)
        {
            c.Account.MagicSociety.ItemVnum = 0;
            c.Account.Ends.Remove("magic");
            RefreshTimers(c);
            c.Ok(c.Account.MagicSociety);
        }

        /// <summary>SendMagicSocietyGetItem(slot) → the finished item and the society.</summary>
        [Op("SendMagicSocietyGetItem")]
        static void MagicGet(Call c)
        {
            SvrProductionMagicSociety society = c.Account.MagicSociety;
            if (society.ItemVnum == 0)
            {
                c.Fail(ErrorCode.NotProduction);
                return;
            }
            if (c.Account.Remain("magic") > 0f)
            {
                c.Fail(ErrorCode.PlayProduction);
                return;
            }
            SvrRewardItem reward = c.Grant(society.ItemVnum, 1);
            society.SetUseMakeItemSlot(c.Arg<int>(0));
            society.ItemVnum = 0;
            c.Account.Ends.Remove("magic");
            RefreshTimers(c);
            c.Ok(reward, society);
        }

        /// <summary>SendMagicSocietyTestReset (test) → the society with its five makes and slots given back.</summary>
        [Op("SendMagicSocietyTestReset")]
        static void MagicReset(Call c)
        {
            c.Account.MagicSociety = new SvrProductionMagicSociety(c.Lord.Id) { UseMakeItemSlot = 0x3F };
            c.Account.Ends.Remove("magic");
            RefreshTimers(c);
            c.Ok(c.Account.MagicSociety);
        }

        // ---- Fusion: soul stones become attribute points, points become soul stones ----

        static void EnsurePoints(SvrProductionFusion fusion)
        {
            while (fusion.Point.Count < 6)
                fusion.Point.Add(0);
        }

        /// <summary>sendProductionFusionExchangePoint([soul stone serials]) → fusion with point 0 raised by each stone's table value.</summary>
        [Op("sendProductionFusionExchangePoint")]
        static void FusionExchange(Call c)
        {
            List<long> serials = c.Arg<List<long>>(0) ?? new List<long>();
            SvrProductionFusion fusion = c.Account.Fusion;
            EnsurePoints(fusion);
            List<SvrSoulStone> stones = c.Account.SoulStones.Where(s => serials.Contains(s.SerNum)).ToList();
            if (stones.Count != serials.Distinct().Count() || stones.Any(s => s.HeroId != 0))
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            foreach (SvrSoulStone stone in stones)
            {
                int quality = PlanTables.Int(c.Tables.Row("soulStoneElementDic", stone.Vnum), "Quality", 1);
                List<int> values = PlanTables.IntList(c.Tables.Row("fusionExtractionDataElement", quality), "SoulStoneGradeDataList");
                fusion.Point[0] += values.Count >= stone.Grade && stone.Grade > 0 ? values[stone.Grade - 1] : 5;
                c.Account.SoulStones.Remove(stone);
            }
            c.Ok(fusion);
        }

        /// <summary>sendProductionFusionExtraction(index, count) → fusion, gold left, the soul stones made (ExtractionPoint and ExtractionGold each).</summary>
        [Op("sendProductionFusionExtraction")]
        static void FusionExtraction(Call c)
        {
            int index = c.Arg<int>(0);
            int count = Math.Max(1, c.Arg<int>(1));
            SvrProductionFusion fusion = c.Account.Fusion;
            EnsurePoints(fusion);
            JsonElement? row = c.Tables.Row("fusionElementDic", index);
            int points = PlanTables.Int(row, "ExtractionPoint", 20) * count;
            int gold = PlanTables.Int(row, "ExtractionGold", 1000) * count;
            if (index < 0 || index >= fusion.Point.Count || fusion.Point[index] < points)
            {
                c.Fail(ErrorCode.NoEnoughPoint);
                return;
            }
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            fusion.Point[index] -= points;
            List<int> kinds = c.Tables.Keys("soulStoneElementDic");
            List<SvrRewardItem> rewards = new List<SvrRewardItem>();
            for (int i = 0; i < count && kinds.Count > 0; i++)
                rewards.Add(c.Grant(kinds[c.World.Rng.Next(kinds.Count)], 1));
            c.Ok(fusion, c.Lord.Gold, rewards);
        }

        /// <summary>sendProductionFusionAddTest (test) → fusion with 100 points on every attribute; 10 of each crystal 63001-63005, as the client adds them.</summary>
        [Op("sendProductionFusionAddTest")]
        static void FusionAddTest(Call c)
        {
            EnsurePoints(c.Account.Fusion);
            for (int i = 0; i < c.Account.Fusion.Point.Count; i++)
                c.Account.Fusion.Point[i] += 100;
            for (int i = 1; i <= 5; i++)
                c.Account.AddItem(63000 + i, 10);
            c.Ok(c.Account.Fusion);
        }

        /// <summary>
        /// sendProductionFusionUpgrade(index) → fusion, gold left. Row index of fusionElementDic: its UpgradeNeedCrystal
        /// crystals (UpgradeNeedCrystalVnum), UpgradeNeedPoint points of attribute index and UpgradeGold gold raise those
        /// points to the next attribute (index + 1).
        /// </summary>
        [Op("sendProductionFusionUpgrade")]
        static void FusionUpgrade(Call c)
        {
            int index = c.Arg<int>(0);
            SvrProductionFusion fusion = c.Account.Fusion;
            EnsurePoints(fusion);
            JsonElement? row = c.Tables.Row("fusionElementDic", index);
            int points = PlanTables.Int(row, "UpgradeNeedPoint", 0);
            int crystal = PlanTables.Int(row, "UpgradeNeedCrystalVnum", 0);
            int crystals = PlanTables.Int(row, "UpgradeNeedCrystal", 0);
            if (row == null || index < 0 || index + 1 >= fusion.Point.Count || fusion.Point[index] < points)
            {
                c.Fail(ErrorCode.NoEnoughPoint);
                return;
            }
            if (c.Account.ItemCount(crystal) < crystals)
            {
                c.Fail(ErrorCode.NoEnoughItemCount);
                return;
            }
            if (!c.Account.PayGold(PlanTables.Int(row, "UpgradeGold", 0)))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            c.Account.AddItem(crystal, -crystals);
            fusion.Point[index] -= points;
            fusion.Point[index + 1] += points;
            c.Ok(fusion, c.Lord.Gold);
        }
    }
}
