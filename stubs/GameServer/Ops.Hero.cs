// Game-server stand-in (stubs/GameServer): hero growth (experience food, skills, grades, limit
// break, training, soul tower), equipment and materials, soul stones and selling. Prices and
// steps come from the game's tables where it has them; the client checks the conditions first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    static partial class Ops
    {
        static Hero OwnedHero(Call c, int heroId)
        {
            Hero hero = c.Account.FindHero(heroId);
            if (hero == null || hero.HeroGrade == 0)
            {
                c.Fail(ErrorCode.NoHeroInfo);
                return null;
            }
            return hero;
        }

        static int HeroRank(Call c, int heroId)
        {
            return Account.RankIndex(PlanTables.Str(c.Tables.Row("heroElementDic", heroId), "heroRank", "Rank_C"));
        }

        /// <summary>SendHeroExpUp(food, count, hero) → hero level, hero exp, food left; each food gives its item row's Exp.</summary>
        [Op("SendHeroExpUp")]
        static void HeroExpUp(Call c)
        {
            int food = c.Arg<int>(0);
            int count = Math.Max(1, c.Arg<int>(1));
            Hero hero = OwnedHero(c, c.Arg<int>(2));
            if (hero == null)
                return;
            if (c.Account.ItemCount(food) < count)
            {
                c.Fail(ErrorCode.NotEnoughFood);
                return;
            }
            c.Account.AddItem(food, -count);
            c.Account.AddHeroExp(hero, PlanTables.Int(c.Tables.Row("itemElementDic", food), "Exp", 100) * count, c.Tables);
            c.Ok(hero.HeroLevel, hero.HeroExp, c.Account.ItemCount(food));
        }

        /// <summary>SendLevelUpSkill(hero, slot) → skill level, gold left, skill points left, skill point time; costs one skill point and the skill table's gold.</summary>
        [Op("SendLevelUpSkill")]
        static void LevelUpSkill(Call c)
        {
            Hero hero = OwnedHero(c, c.Arg<int>(0));
            if (hero == null)
                return;
            int slot = c.Arg<int>(1);
            while (hero.HeroSkill.Count <= slot)
                hero.HeroSkill.Add(1);
            int level = hero.HeroSkill[slot];
            List<int> golds = PlanTables.IntList(c.Tables.Row("skillLevelElementDic", slot), "skillGold");
            // The client shows and checks skillGold[level + 1], the price of the next level.
            int gold = level + 1 < golds.Count ? golds[level + 1] : 200 * (level + 1);
            if (c.Lord.SkillGem <= 0)
            {
                c.Fail(ErrorCode.NotEnoughSkillGem);
                return;
            }
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            c.Lord.SkillGem--;
            hero.HeroSkill[slot] = (short)(level + 1);
            c.Ok(hero.HeroSkill[slot], c.Lord.Gold, c.Lord.SkillGem, 0f);
        }

        /// <summary>SendBuySkillGem → skill points (+10), gems left, purchases made; priced by skillGemBuyGem[purchases].</summary>
        [Op("SendBuySkillGem")]
        static void BuySkillGem(Call c)
        {
            List<int> prices = c.Tables.Rows("skillGemBuyGem").Select(e => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0).ToList();
            int price = prices.Count == 0 ? 10 : prices[Math.Min(prices.Count - 1, c.Lord.SkillGemExchangeCnt)];
            if (!c.Account.PayGem(price))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            c.Lord.SkillGem += 10;
            c.Lord.SkillGemExchangeCnt++;
            c.Ok(c.Lord.SkillGem, c.Lord.Gem, c.Lord.SkillGemExchangeCnt);
        }

        /// <summary>SendEvolStoneExchange(hero, seeds) → the evolution stones (the hero rank's stone, one per seed as the popup shows) and the seeds left.</summary>
        [Op("SendEvolStoneExchange")]
        static void EvolStoneExchange(Call c)
        {
            Hero hero = c.Account.GetHero(c.Arg<int>(0));
            int seeds = Math.Max(0, c.Arg<int>(1));
            if (hero.SoulStone < seeds || seeds == 0 || RankStoneVnum(c, HeroRank(c, hero.HeroId)) == 0)
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            hero.SoulStone -= seeds;
            SvrRewardItem stones = c.Grant(RankStoneVnum(c, HeroRank(c, hero.HeroId)), seeds);
            c.Ok(stones, hero.SoulStone);
        }

        /// <summary>The evolution stone item of a hero rank: the item table's EvolStone whose ItemUseRank is that rank.</summary>
        static int RankStoneVnum(Call c, int rank)
        {
            foreach (int vnum in c.Tables.Keys("itemElementDic"))
            {
                JsonElement? item = c.Tables.Row("itemElementDic", vnum);
                if (PlanTables.Str(item, "ItemType", string.Empty) == "EvolStone" && Account.RankIndex(PlanTables.Str(item, "ItemUseRank", string.Empty)) == rank)
                    return vnum;
            }
            return 0;
        }

        /// <summary>The rank evolution row (Seed, EvolStone, Gold) of a hero's rank at a grade.</summary>
        static JsonElement? Evolution(Call c, int heroId, int grade)
        {
            List<JsonElement> ranks = c.Tables.Rows("rankEvolutionList");
            int rank = HeroRank(c, heroId);
            JsonElement grades;
            if (rank < 0 || rank >= ranks.Count || !ranks[rank].TryGetProperty(grade.ToString(), out grades))
                return null;
            return grades;
        }

        /// <summary>SendHeroGradeUp(hero, useSeeds) → grade, gold left, seeds left (or stones spent), upgrade, level.</summary>
        [Op("SendHeroGradeUp")]
        static void HeroGradeUp(Call c)
        {
            Hero hero = c.Account.GetHero(c.Arg<int>(0));
            bool useSeeds = c.Arg<bool>(1);
            JsonElement? row = c.Tables.Row("heroElementDic", hero.HeroId);
            int endGrade = PlanTables.Int(row, "endGrade", 6);
            if (hero.HeroGrade >= endGrade)
            {
                c.Fail(ErrorCode.MaxHeroGrade);
                return;
            }
            int grade = hero.HeroGrade == 0 ? PlanTables.Int(row, "startGrade", 1) : hero.HeroGrade + 1;
            // Priced as the client shows it: the rank evolution row of the new grade.
            JsonElement? evolution = Evolution(c, hero.HeroId, grade);
            int gold = PlanTables.Int(evolution, "Gold", 1000 * grade);
            int need = useSeeds ? PlanTables.Int(evolution, "Seed", 10 * grade) : PlanTables.Int(evolution, "EvolStone", 5 * grade);
            if (useSeeds ? hero.SoulStone < need : c.Account.ItemCount(RankStoneVnum(c, HeroRank(c, hero.HeroId))) < need)
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            int spent;
            if (useSeeds)
            {
                hero.SoulStone -= need;
                spent = hero.SoulStone;
            }
            else
            {
                spent = need;
                c.Account.AddItem(RankStoneVnum(c, HeroRank(c, hero.HeroId)), -spent);
            }
            bool awaken = hero.HeroGrade == 0;
            hero.HeroGrade = (byte)grade;
            if (awaken)
            {
                hero.HeroLevel = 1;
                hero.HeroUpGrade = 1;
                c.World.GiveStartEquipment(c.Account, hero);
            }
            c.Ok(hero.HeroGrade, c.Lord.Gold, spent, hero.HeroUpGrade, hero.HeroLevel);
        }

        /// <summary>
        /// sendHeroUpgrade(hero) → upgrade step (+1, up to 6), gold left (the rank's rankUpgradeGold GoldList[step + 1]);
        /// the three worn pieces become their EquipParentID at reinforce step 0, as the client shows them.
        /// </summary>
        [Op("sendHeroUpgrade")]
        static void HeroUpgrade(Call c)
        {
            Hero hero = OwnedHero(c, c.Arg<int>(0));
            if (hero == null)
                return;
            if (hero.HeroUpGrade >= 6)
            {
                c.Fail(ErrorCode.MaxHeroUpgrade);
                return;
            }
            List<int> golds = PlanTables.IntList(c.Tables.Row("rankUpgradeGoldElementDic", HeroRank(c, hero.HeroId)), "GoldList");
            if (!c.Account.PayGold(hero.HeroUpGrade + 1 < golds.Count ? golds[hero.HeroUpGrade + 1] : 1000 * (hero.HeroUpGrade + 1)))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            hero.HeroUpGrade++;
            for (int slot = 0; slot < 3; slot++)
            {
                SvrEquipInven equip = EquipOf(c, hero.HeroId, slot, 0);
                int parent = PlanTables.Int(c.Tables.Row("equipElementDic", equip.Vnum), "EquipParentID", 0);
                if (parent > 0)
                    equip.Vnum = parent;
                equip.TotalGrade = 0;
            }
            c.Ok((short)hero.HeroUpGrade, c.Lord.Gold);
        }

        /// <summary>
        /// SendHeroCompose(heroA, heroB) → the hero made (Vnum, Cnt = its grade), big success, gold left, evolution stones
        /// spent. Two held heroes of one rank are given up (back to seeds only, out of every party) for the price of the
        /// rank's rankComposeSuccessElementDic row; ProbList weighs success against big success, the rank's
        /// rankComposeHeroSelectElementDic row draws the hero. It comes at the lower grade of the two (one more on a big
        /// success) and is given as the client gives a hero reward: a new card, a higher grade or its grade's seeds.
        /// </summary>
        [Op("SendHeroCompose")]
        static void HeroCompose(Call c)
        {
            Hero left = OwnedHero(c, c.Arg<int>(0));
            Hero right = left == null ? null : OwnedHero(c, c.Arg<int>(1));
            if (right == null)
                return;
            int rank = HeroRank(c, left.HeroId);
            JsonElement? cost = c.Tables.Row("rankComposeSuccessElementDic", rank);
            List<JsonElement> picks = new List<JsonElement>();
            JsonElement? select = c.Tables.Row("rankComposeHeroSelectElementDic", rank);
            JsonElement list;
            if (select != null && select.Value.TryGetProperty("composeHeroSelectDataList", out list))
                picks = list.EnumerateArray().ToList();
            if (left == right || rank != HeroRank(c, right.HeroId) || cost == null || picks.Count == 0 || c.Lord.LordIcon == left.HeroId || c.Lord.LordIcon == right.HeroId)
            {
                c.Fail(ErrorCode.MaterialError);
                return;
            }
            int stones = PlanTables.Int(cost, "EvolStone", 0);
            int stoneVnum = RankStoneVnum(c, rank);
            if (stones > 0 && c.Account.ItemCount(stoneVnum) < stones)
            {
                c.Fail(ErrorCode.NoMaterial);
                return;
            }
            if (!c.Account.PayGold(PlanTables.Int(cost, "Gold", 0)))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            if (stones > 0)
                c.Account.AddItem(stoneVnum, -stones);

            List<float> probs = PlanTables.FloatList(cost, "ProbList");
            bool big = probs.Count > 1 && c.World.Rng.NextDouble() * probs.Sum() >= probs[0];
            int grade = Math.Min(left.HeroGrade, right.HeroGrade) + (big ? 1 : 0);
            double roll = c.World.Rng.NextDouble() * picks.Sum(p => PlanTables.Float(p, "ItemProb", 0));
            int made = PlanTables.Int(picks[picks.Count - 1], "ItemID", 0);
            foreach (JsonElement pick in picks)
            {
                roll -= PlanTables.Float(pick, "ItemProb", 0);
                if (roll < 0)
                {
                    made = PlanTables.Int(pick, "ItemID", 0);
                    break;
                }
            }

            foreach (Hero used in new[] { left, right })
            {
                used.HeroGrade = 0;
                used.HeroLevel = 0;
                used.HeroUpGrade = 0;
                foreach (DicParty dic in c.Lord.partyInven.Values)
                    foreach (SvrParty party in dic.partyInfo.Values)
                        for (int i = 0; i < party.HeroId.Count; i++)
                            if (party.HeroId[i] == used.HeroId)
                                party.HeroId[i] = 0;
            }

            JsonElement? row = c.Tables.Row("heroElementDic", made);
            grade = Math.Max(PlanTables.Int(row, "startGrade", 1), Math.Min(PlanTables.Int(row, "endGrade", 6), grade));
            Hero hero = c.Account.GetHero(made);
            if (hero.HeroGrade == 0)
            {
                hero.HeroGrade = (byte)grade;
                hero.HeroLevel = 1;
                hero.HeroUpGrade = 1;
                c.World.GiveStartEquipment(c.Account, hero);
            }
            else if (hero.HeroGrade < grade)
            {
                hero.SoulStone += PlanTables.Int(Evolution(c, made, hero.HeroGrade), "Seed", 0);
                hero.HeroGrade = (byte)grade;
            }
            else
            {
                hero.SoulStone += PlanTables.Int(Evolution(c, made, grade), "Seed", 0);
            }
            c.Ok(new SvrRewardItem(made, grade), big, c.Lord.Gold, stones);
        }

        /// <summary>
        /// SendAvatarReincarnation(hero) → seeds left, gold left, grade: a hero known only by its seeds (grade 0) takes
        /// its start grade (a grade above 0 the next one); seeds by the rank evolution row of that grade, gold by the
        /// row of grade + 1, as the client checks them.
        /// </summary>
        [Op("SendAvatarReincarnation")]
        static void AvatarReincarnation(Call c)
        {
            Hero hero = c.Account.GetHero(c.Arg<int>(0));
            JsonElement? row = c.Tables.Row("heroElementDic", hero.HeroId);
            if (hero.HeroGrade >= PlanTables.Int(row, "endGrade", 6))
            {
                c.Fail(ErrorCode.MaxHeroGrade);
                return;
            }
            int grade = hero.HeroGrade <= 0 ? PlanTables.Int(row, "startGrade", 1) : hero.HeroGrade + 1;
            int seeds = PlanTables.Int(Evolution(c, hero.HeroId, grade), "Seed", 10 * grade);
            if (hero.SoulStone < seeds)
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            if (!c.Account.PayGold(PlanTables.Int(Evolution(c, hero.HeroId, hero.HeroGrade + 1), "Gold", 1000)))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            bool awaken = hero.HeroGrade == 0;
            hero.SoulStone -= seeds;
            hero.HeroGrade = (byte)grade;
            if (awaken)
            {
                hero.HeroLevel = 1;
                hero.HeroUpGrade = 1;
                c.World.GiveStartEquipment(c.Account, hero);
            }
            c.Ok(hero.SoulStone, c.Lord.Gold, hero.HeroGrade);
        }

        /// <summary>sendHeroRevivalOPR(hero) → the hero recruited at the soul tower: start grade, level 1 (seeds spent: 10 per start grade).</summary>
        [Op("sendHeroRevivalOPR")]
        static void HeroRevival(Call c)
        {
            Hero hero = c.Account.GetHero(c.Arg<int>(0));
            int start = PlanTables.Int(c.Tables.Row("heroElementDic", hero.HeroId), "startGrade", 1);
            if (hero.HeroGrade > 0)
            {
                c.Fail(ErrorCode.HaveHeroInfo);
                return;
            }
            hero.SoulStone = Math.Max(0, hero.SoulStone - 10 * start);
            hero.HeroGrade = (byte)start;
            hero.HeroLevel = 1;
            hero.HeroUpGrade = 1;
            c.World.GiveStartEquipment(c.Account, hero);
            c.Ok(hero);
        }

        /// <summary>sendHeroReincarnationOPR(hero) → the hero one grade up at the soul tower (seeds spent: 10 per grade).</summary>
        [Op("sendHeroReincarnationOPR")]
        static void HeroReincarnation(Call c)
        {
            Hero hero = OwnedHero(c, c.Arg<int>(0));
            if (hero == null)
                return;
            if (hero.HeroGrade >= PlanTables.Int(c.Tables.Row("heroElementDic", hero.HeroId), "endGrade", 6))
            {
                c.Fail(ErrorCode.MaxHeroGrade);
                return;
            }
            hero.SoulStone = Math.Max(0, hero.SoulStone - 10 * (hero.HeroGrade + 1));
            hero.HeroGrade++;
            c.Ok(hero);
        }

        /// <summary>SendAllHeroSoulStoneAddTest(hero) (test) → that hero's seeds after adding 100 to every hero.</summary>
        [Op("SendAllHeroSoulStoneAddTest")]
        static void AllSeedsTest(Call c)
        {
            foreach (int heroId in c.Tables.Keys("heroElementDic").Where(v => v > 10000 && v < 16000))
                c.Account.GetHero(heroId).SoulStone += 100;
            c.Ok(c.Account.GetHero(c.Arg<int>(0)).SoulStone);
        }

        /// <summary>sendLordIconVNum(icon) → the lord icon set.</summary>
        [Op("sendLordIconVNum")]
        static void LordIcon(Call c)
        {
            c.Lord.LordIcon = c.Arg<int>(0);
            c.Ok(c.Lord.LordIcon);
        }

        // ---- Equipment ----

        static SvrEquipInven EquipOf(Call c, int heroId, int slot, int vnum)
        {
            DicEquiped equiped;
            if (!c.Lord.equipedInven.TryGetValue((short)heroId, out equiped))
                c.Lord.equipedInven[(short)heroId] = equiped = new DicEquiped();
            SvrEquipInven equip;
            if (!equiped.equipInfo.TryGetValue((byte)slot, out equip))
                equiped.equipInfo[(byte)slot] = equip = new SvrEquipInven { EqSer = c.Account.NextSerial(), Vnum = vnum };
            if (vnum > 0 && equip.Vnum != vnum)
                equip.Vnum = vnum;
            return equip;
        }

        /// <summary>sendHeroEquipReinforce(equip, slot, hero) → reinforce step, gold left; pays the grade's reinforcement gold and the step's materials.</summary>
        [Op("sendHeroEquipReinforce")]
        static void EquipReinforce(Call c)
        {
            SvrEquipInven equip = EquipOf(c, c.Arg<int>(2), c.Arg<int>(1), c.Arg<int>(0));
            if (Reinforce(c, equip))
                c.Ok((short)equip.TotalGrade, c.Lord.Gold);
        }

        /// <summary>One reinforce step: pays the grade's reinforcement gold and the step's materials; false after answering a failure.</summary>
        static bool Reinforce(Call c, SvrEquipInven equip)
        {
            JsonElement? row = c.Tables.Row("equipElementDic", equip.Vnum);
            List<int> golds = PlanTables.IntList(c.Tables.Row("equipReinforcementGoldElementDic", PlanTables.Int(row, "EquipGrade", 1)), "reinforcementGold");
            int gold = equip.TotalGrade < golds.Count ? golds[equip.TotalGrade] : 100 * (equip.TotalGrade + 1);
            List<KeyValuePair<int, int>> materials = EquipMaterials(row, equip.TotalGrade);
            if (materials.Any(m => c.Account.ItemCount(m.Key) < m.Value))
            {
                c.Fail(ErrorCode.NoMaterial);
                return false;
            }
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return false;
            }
            foreach (KeyValuePair<int, int> material in materials)
                c.Account.AddItem(material.Key, -material.Value);
            equip.TotalGrade++;
            return true;
        }

        static List<KeyValuePair<int, int>> EquipMaterials(JsonElement? row, int step)
        {
            List<KeyValuePair<int, int>> materials = new List<KeyValuePair<int, int>>();
            List<JsonElement> steps = Elements(row, "EquipUpgradeInfoList");
            if (step < steps.Count)
            {
                foreach (JsonElement material in Elements(steps[step], "EquipUpgradeMaterialList"))
                    materials.Add(new KeyValuePair<int, int>(PlanTables.Int(material, "materialID", 0), PlanTables.Int(material, "quantity", 1)));
            }
            return materials;
        }

        /// <summary>sendHeroEquipGradeUp(equip, slot, hero) → the next equipment (EquipParentID), gold left (equipUpgradeElementDic gold of the next grade).</summary>
        [Op("sendHeroEquipGradeUp")]
        static void EquipGradeUp(Call c)
        {
            SvrEquipInven equip = EquipOf(c, c.Arg<int>(2), c.Arg<int>(1), c.Arg<int>(0));
            JsonElement? row = c.Tables.Row("equipElementDic", equip.Vnum);
            int next = PlanTables.Int(row, "EquipParentID", 0);
            if (next <= 0 || (c.Tables.Has("equipElementDic") && c.Tables.Row("equipElementDic", next) == null))
            {
                c.Fail(ErrorCode.NoGradeUp);
                return;
            }
            // The client prices a grade-up by the row of the next grade.
            int gold = PlanTables.Int(c.Tables.Row("equipUpgradeElementDic", PlanTables.Int(row, "EquipGrade", 1) + 1), "Gold", 1000);
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            equip.Vnum = next;
            equip.TotalGrade = 0;
            equip.Exp = 0;
            c.Ok(equip.Vnum, c.Lord.Gold);
        }

        /// <summary>
        /// SendAutoComposeReinforce(vnums, counts, equip, slot, hero) → the materials the composing used up and their counts
        /// (the client takes them from its bag), the reinforce step, gold left: makes counts[i] of vnums[i] (the client lists
        /// them last first), then reinforces the piece one step.
        /// </summary>
        [Op("SendAutoComposeReinforce")]
        static void AutoCompose(Call c)
        {
            List<int> vnums = c.Arg<List<int>>(0) ?? new List<int>();
            List<int> counts = c.Arg<List<int>>(1) ?? new List<int>();
            Dictionary<int, int> used = new Dictionary<int, int>();
            for (int i = 0; i < vnums.Count && i < counts.Count; i++)
            {
                for (int n = 0; n < counts[i]; n++)
                {
                    if (!Compose(c, vnums[i], used))
                        return;
                }
            }
            SvrEquipInven equip = EquipOf(c, c.Arg<int>(4), c.Arg<int>(3), c.Arg<int>(2));
            if (!Reinforce(c, equip))
                return;
            List<int> spent = used.Where(u => u.Value > 0).Select(u => u.Key).ToList();
            c.Ok(spent, spent.Select(v => used[v]).ToList(), (int)equip.TotalGrade, c.Lord.Gold);
        }

        /// <summary>
        /// Makes one item from its itemMakeInfoList materials for itemComposeGold[grade]; false after answering a failure.
        /// used (when given) counts each item's net use: materials up, the item made down.
        /// </summary>
        static bool Compose(Call c, int vnum, Dictionary<int, int> used = null)
        {
            JsonElement? row = c.Tables.Row("itemElementDic", vnum);
            List<KeyValuePair<int, int>> materials = Elements(row, "itemMakeInfoList").Select(m => new KeyValuePair<int, int>(PlanTables.Int(m, "materialID", 0), PlanTables.Int(m, "quantity", 1))).ToList();
            List<int> golds = c.Tables.Rows("itemComposeGold").Select(e => e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0).ToList();
            int grade = PlanTables.Int(row, "ItemGrade", 1);
            int gold = grade < golds.Count ? golds[grade] : 100;
            if (materials.Any(m => c.Account.ItemCount(m.Key) < m.Value))
            {
                c.Fail(ErrorCode.NoMaterial);
                return false;
            }
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return false;
            }
            foreach (KeyValuePair<int, int> material in materials)
            {
                c.Account.AddItem(material.Key, -material.Value);
                if (used != null)
                    used[material.Key] = (used.TryGetValue(material.Key, out int n) ? n : 0) + material.Value;
            }
            c.Account.AddItem(vnum, 1);
            if (used != null)
                used[vnum] = (used.TryGetValue(vnum, out int made) ? made : 0) - 1;
            return true;
        }

        /// <summary>SendMaterialCompose(item) → the item made, gold left.</summary>
        [Op("SendMaterialCompose")]
        static void MaterialCompose(Call c)
        {
            int vnum = c.Arg<int>(0);
            if (Compose(c, vnum))
                c.Ok(vnum, c.Lord.Gold);
        }

        /// <summary>sendHeroLegendEquip(hero, item) / sendHeroLegendEquipKeep → the item used, the equipment it becomes (the item's EquipId, worn in slot 3; kept in slot 4).</summary>
        [Op("sendHeroLegendEquip", "sendHeroLegendEquipKeep")]
        static void LegendEquip(Call c)
        {
            int heroId = c.Arg<int>(0);
            int item = c.Arg<int>(1);
            if (c.Account.ItemCount(item) <= 0)
            {
                c.Fail(ErrorCode.NoHaveInvenItem);
                return;
            }
            c.Account.AddItem(item, -1);
            SvrEquipInven equip = EquipOf(c, heroId, c.Op == "sendHeroLegendEquipKeep" ? 4 : 3, LegendEquipOf(c, item));
            equip.TotalGrade = 0;
            equip.Exp = 0;
            c.Ok(item, equip.Vnum);
        }

        /// <summary>The equipment a legend equipment item becomes (its EquipId; the vnum itself when it has none).</summary>
        static int LegendEquipOf(Call c, int item)
        {
            int equip = PlanTables.Int(c.Tables.Row("itemElementDic", item), "EquipId", 0);
            return equip > 0 ? equip : item;
        }

        /// <summary>
        /// sendHeroLegendEquipChange(hero, item) → the item used, the new equipment, the piece taken off given back: as its
        /// legend equipment item, or (a piece no item makes) as its sell gold.
        /// </summary>
        [Op("sendHeroLegendEquipChange")]
        static void LegendEquipChange(Call c)
        {
            int heroId = c.Arg<int>(0);
            int item = c.Arg<int>(1);
            if (c.Account.ItemCount(item) <= 0)
            {
                c.Fail(ErrorCode.NoHaveInvenItem);
                return;
            }
            SvrEquipInven equip = EquipOf(c, heroId, 3, 0);
            int old = equip.Vnum;
            c.Account.AddItem(item, -1);
            equip.Vnum = LegendEquipOf(c, item);
            equip.TotalGrade = 0;
            equip.Exp = 0;
            int oldItem = c.Tables.Keys("itemElementDic").FirstOrDefault(v => PlanTables.Int(c.Tables.Row("itemElementDic", v), "EquipId", 0) == old);
            c.Ok(item, equip.Vnum, oldItem > 0 ? c.Grant(oldItem, 1) : c.Grant(9999, PlanTables.Int(c.Tables.Row("equipElementDic", old), "EquipSellMoney", 0)));
        }

        /// <summary>sendLegendEquipCashBuy(count) → gems left, the legend equipment items made (legendEquipProductGoodsElement's gem price each), the table's LegendEquipItem items in turn.</summary>
        [Op("sendLegendEquipCashBuy")]
        static void LegendCashBuy(Call c)
        {
            int count = Math.Max(1, c.Arg<int>(0));
            int price = PlanTables.Int(c.Tables.Row("legendEquipProductGoodsElement", 0), "Gem", 0);
            List<JsonElement> goods = c.Tables.Rows("legendEquipProductGoodsElement");
            if (price == 0 && goods.Count > 1 && goods[1].ValueKind == JsonValueKind.Number)
                price = goods[1].GetInt32();
            if (price == 0)
                price = 100;
            if (!c.Account.PayGem(price * count))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            List<int> legends = c.Tables.Keys("itemElementDic").Where(v => PlanTables.Str(c.Tables.Row("itemElementDic", v), "ItemType", string.Empty) == "LegendEquipItem").ToList();
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            for (int i = 0; i < count && legends.Count > 0; i++)
                items.Add(c.Grant(legends[i % legends.Count], 1));
            c.Ok(c.Lord.Gem, items);
        }

        /// <summary>SellItem(slotKey, vnum, count) → gold after selling count at the item's (or equipment's) sell price.</summary>
        [Op("SellItem")]
        static void SellItem(Call c)
        {
            int vnum = c.Arg<int>(1);
            int count = Math.Max(1, c.Arg<int>(2));
            if (c.Account.ItemCount(vnum) < count)
            {
                c.Fail(ErrorCode.SellFail);
                return;
            }
            c.Account.AddItem(vnum, -count);
            c.Lord.Gold += SellPrice(c, vnum) * count;
            c.Ok(c.Lord.Gold);
        }

        static int SellPrice(Call c, int vnum)
        {
            JsonElement? item = c.Tables.Row("itemElementDic", vnum);
            if (item != null)
                return PlanTables.Int(item, "Sell", 10);
            return PlanTables.Int(c.Tables.Row("equipElementDic", vnum), "EquipSellMoney", 10);
        }

        /// <summary>SendGoldItemAllSell → gold after selling every bought item (item type "BuyItem", the ones the auto-sell popup lists).</summary>
        [Op("SendGoldItemAllSell")]
        static void SellGoldItems(Call c)
        {
            foreach (int vnum in c.Lord.itemInven.Keys.ToList())
            {
                if (PlanTables.Str(c.Tables.Row("itemElementDic", vnum), "ItemType", string.Empty) == "BuyItem")
                {
                    c.Lord.Gold += SellPrice(c, vnum) * c.Account.ItemCount(vnum);
                    c.Lord.itemInven.Remove(vnum);
                }
            }
            c.Ok(c.Lord.Gold);
        }

        /// <summary>SendTestAllAddMaterialItem (test) → 100, added to every equipment upgrade and experience material.</summary>
        [Op("SendTestAllAddMaterialItem")]
        static void AllMaterialsTest(Call c)
        {
            // The materials the client adds them to: equipment upgrade and experience materials.
            foreach (int vnum in c.Tables.Keys("itemElementDic"))
            {
                string type = PlanTables.Str(c.Tables.Row("itemElementDic", vnum), "ItemType", string.Empty);
                if (type == "EquipUpgradeMaterial" || type == "ExpMaterial")
                    c.Account.AddItem(vnum, 100);
            }
            c.Ok(100);
        }

        /// <summary>sendAddMtTest(item) (test) → the item's count after adding 10.</summary>
        [Op("sendAddMtTest")]
        static void AddMaterialTest(Call c)
        {
            int vnum = c.Arg<int>(0);
            c.Account.AddItem(vnum, 10);
            c.Ok(c.Account.ItemCount(vnum));
        }

        /// <summary>sendMinusReinforceTest(equip, slot, hero) (test) → the reinforce step one lower, the equipment.</summary>
        [Op("sendMinusReinforceTest")]
        static void MinusReinforceTest(Call c)
        {
            SvrEquipInven equip = EquipOf(c, c.Arg<int>(2), c.Arg<int>(1), c.Arg<int>(0));
            if (equip.TotalGrade > 0)
                equip.TotalGrade--;
            c.Ok((int)equip.TotalGrade, equip.Vnum);
        }

        // ---- Soul stones ----

        static int StoneSlot(Call c, SvrSoulStone stone)
        {
            return PlanTables.Int(c.Tables.Row("soulStoneElementDic", stone.Vnum), "SoulStoneSlot", 1);
        }

        /// <summary>SendEquipSoulStone(hero, serial) → true; the stone in the same slot (if any) goes back to the bag.</summary>
        [Op("SendEquipSoulStone")]
        static void EquipSoulStone(Call c)
        {
            int heroId = c.Arg<int>(0);
            long serial = c.Arg<long>(1);
            SvrSoulStone stone = c.Account.SoulStones.FirstOrDefault(s => s.SerNum == serial);
            if (stone == null || OwnedHero(c, heroId) == null)
            {
                if (!c.Code.HasValue)
                    c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            int slot = StoneSlot(c, stone);
            foreach (SvrSoulStone worn in c.Account.SoulStones.Where(s => s.HeroId == heroId && StoneSlot(c, s) == slot))
                worn.HeroId = 0;
            stone.HeroId = (short)heroId;
            c.Ok(true);
        }

        /// <summary>SendEquipOutSoulStone(hero, slot) → gold after paying the clear price (soulStoneClearGoldElementDic by quality and grade).</summary>
        [Op("SendEquipOutSoulStone")]
        static void UnequipSoulStone(Call c)
        {
            int heroId = c.Arg<int>(0);
            int slot = c.Arg<int>(1);
            SvrSoulStone stone = c.Account.SoulStones.FirstOrDefault(s => s.HeroId == heroId && StoneSlot(c, s) == slot);
            if (stone == null)
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            int quality = PlanTables.Int(c.Tables.Row("soulStoneElementDic", stone.Vnum), "Quality", 1);
            List<int> golds = PlanTables.IntList(c.Tables.Row("soulStoneClearGoldElementDic", quality), "GoldList");
            if (!c.Account.PayGold(stone.Grade < golds.Count ? golds[stone.Grade] : 300))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            stone.HeroId = 0;
            c.Ok(c.Lord.Gold);
        }

        /// <summary>SendSoulStoneSell(serial or [serials]) → gold after selling the stones at their table Sell price.</summary>
        [Op("SendSoulStoneSell")]
        static void SellSoulStones(Call c)
        {
            object arg = c.Count > 0 ? c.Request.Args[0] : null;
            List<long> serials = arg is System.Collections.IEnumerable && !(arg is string) ? c.Arg<List<long>>(0) : new List<long> { c.Arg<long>(0) };
            List<SvrSoulStone> stones = c.Account.SoulStones.Where(s => serials.Contains(s.SerNum) && s.HeroId == 0).ToList();
            if (stones.Count == 0)
            {
                c.Fail(ErrorCode.SellFail);
                return;
            }
            foreach (SvrSoulStone stone in stones)
            {
                c.Lord.Gold += PlanTables.Int(c.Tables.Row("soulStoneElementDic", stone.Vnum), "Sell", 100);
                c.Account.SoulStones.Remove(stone);
            }
            c.Ok(c.Lord.Gold);
        }

        /// <summary>
        /// SendSoulStoneReinforce(hero, serial) → the stone, gold left, success; the price and the chance
        /// are soulStoneReinforceElementDic[step + 1]'s GoldList/ProbList at the stone's grade.
        /// SendSoulStoneTestReinforce (test) always succeeds for free.
        /// </summary>
        [Op("SendSoulStoneReinforce", "SendSoulStoneTestReinforce")]
        static void ReinforceSoulStone(Call c)
        {
            long serial = c.Arg<long>(1);
            SvrSoulStone stone = c.Account.SoulStones.FirstOrDefault(s => s.SerNum == serial);
            if (stone == null)
            {
                c.Fail(ErrorCode.NotEnoughSoulStone);
                return;
            }
            JsonElement? row = c.Tables.Row("soulStoneReinforceElementDic", stone.Reinforce + 1);
            if (row == null && c.Tables.Has("soulStoneReinforceElementDic"))
            {
                c.Fail(ErrorCode.NowMaxSoulstone);
                return;
            }
            bool test = c.Op == "SendSoulStoneTestReinforce";
            List<int> golds = PlanTables.IntList(row, "GoldList");
            List<int> probs = PlanTables.IntList(row, "ProbList");
            int gold = test ? 0 : (stone.Grade < golds.Count ? golds[stone.Grade] : 500);
            int prob = test ? 100 : (stone.Grade < probs.Count ? probs[stone.Grade] : 90);
            if (!c.Account.PayGold(gold))
            {
                c.Fail(ErrorCode.NotEnoughGold);
                return;
            }
            bool success = c.World.Rng.Next(100) < prob;
            if (success)
                stone.Reinforce++;
            c.Ok(stone, c.Lord.Gold, success);
        }
    }
}
