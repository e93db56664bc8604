// Game-server stand-in (stubs/GameServer): battles. The client simulates every battle and reports
// its outcome; the stand-in takes the entry cost at the start (stamina, tickets, play counts) and
// at a clear credits what the stage's row of the game's stage table lists (gold, lord and hero
// experience, the item drops drawn at the start). Stat dictionaries are answered empty, so the
// client computes its heroes' and monsters' stats from its own tables; opponents made of other
// players' heroes, and the golden island's supporters (the client has no table fallback for them),
// carry stats from the hero table (init + growth per level, as BaseObj counts).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ArenaSystem;
using LeagueSystem;
using PersonalBossSystem;
using RankEventSystem;

namespace GameServer
{
    static partial class Ops
    {
        static Dictionary<int, ProtoAbility> NoHeroStats() { return new Dictionary<int, ProtoAbility>(); }
        static Dictionary<int, List<ProtoAbility>> NoMonsterStats() { return new Dictionary<int, List<ProtoAbility>>(); }

        static string StageTable(eStageType type)
        {
            switch (type)
            {
                case eStageType.Adventure: return "adventureElementDic";
                case eStageType.Dungeon: return "dungeonElementDic";
                case eStageType.HeroStory: return "heroStoryElementDic";
                case eStageType.Abyss: return "abyssElementDic";
                case eStageType.GoldenIslands: return "goldenIslandElementDic";
                case eStageType.HuntingIsland: return "huntingIslandElementDic";
                case eStageType.BossRaid: return "BossRaidElementDic";
                case eStageType.VolcanoIsland: return "rankEventElementDic";
                case eStageType.TreasureHunting: return "treasureElementDic";
                case eStageType.PointExchange: return "pointExchangeElementDic";
            }
            return null;
        }

        /// <summary>The Reward block of a stage's table row (null when the table or row is not there).</summary>
        static JsonElement? StageReward(Call c, eStageType type, int map, int stage)
        {
            string table = StageTable(type);
            return table == null ? null : PlanTables.Child(c.Tables.Stage(table, map, stage), "Reward");
        }

        /// <summary>Starts a battle: remembers it, spends the stage's stamina (ReqStone) and draws the item drops.</summary>
        static BattleState BeginBattle(Call c, eStageType type, SvrParty party, int map, int stage, bool spendStamina)
        {
            BattleState battle = new BattleState { StageType = type, Map = map, Stage = stage };
            if (party != null && party.HeroId != null)
                battle.Heroes = party.HeroId.Where(h => h != 0).ToList();
            if (battle.Heroes.Count == 0)
                battle.Heroes = c.Account.MainParty().Where(h => h != 0).ToList();
            JsonElement? reward = StageReward(c, type, map, stage);
            if (spendStamina)
                c.Account.SpendStamina(PlanTables.Int(reward, "ReqStone", 6));
            List<int> ids = PlanTables.IntList(reward, "ItemIDList");
            List<float> chances = PlanTables.FloatList(reward, "ItemChanceList");
            List<int> counts = PlanTables.IntList(reward, "ItemCntList");
            for (int i = 0; i < ids.Count; i++)
            {
                float chance = i < chances.Count ? chances[i] : 1f;
                if (c.World.Rng.NextDouble() < chance)
                    battle.Drops.Add(new KeyValuePair<int, int>(ids[i], i < counts.Count ? Math.Max(1, counts[i]) : 1));
            }
            c.Account.Battle = battle;
            return battle;
        }

        /// <summary>
        /// Credits a clear: the drops drawn at the start as items, and the row's gold and hero/lord
        /// experience (the client adds the same gold and experience on its side). Returns the items.
        /// </summary>
        static List<SvrRewardItem> ClearRewards(Call c, eStageType type, int map, int stage, out int gold, out int heroExp)
        {
            JsonElement? reward = StageReward(c, type, map, stage);
            gold = PlanTables.Int(reward, "RewardGold", 100);
            heroExp = PlanTables.Int(reward, "RewardHeroExp", 10);
            int lordExp = PlanTables.Int(reward, "RewardLordExp", 5);
            BattleState battle = c.Account.Battle;
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            if (battle != null && battle.Map == map && battle.Stage == stage)
            {
                foreach (KeyValuePair<int, int> drop in battle.Drops)
                    items.Add(c.Grant(drop.Key, drop.Value));
            }
            c.Lord.Gold += gold;
            c.Account.AddLordExp(lordExp, c.Tables);
            foreach (short heroId in battle != null ? battle.Heroes : c.Account.MainParty())
                c.Account.AddHeroExp(c.Account.FindHero(heroId), heroExp, c.Tables);
            c.Account.Battle = null;
            return items;
        }

        static List<SvrRewardItem> ClearRewards(Call c, eStageType type, int map, int stage)
        {
            int gold, heroExp;
            return ClearRewards(c, type, map, stage, out gold, out heroExp);
        }

        /// <summary>
        /// A won battle with a companion (friendId, 0 for none) earns the lord 10 friendship points, up to the client's
        /// cap of 500; they go into the answer's items as a FriendShip reward, which the client credits on its side.
        /// </summary>
        static void CompanionFriendship(Call c, long friendId, List<SvrRewardItem> items)
        {
            int points = Math.Min(10, 500 - c.Lord.FriendShip);
            if (friendId != 0 && points > 0)
                items.Add(c.Grant(9989, points));
        }

        static int DropCount(Call c)
        {
            return c.Account.Battle != null ? c.Account.Battle.Drops.Count : 0;
        }

        /// <summary>Stats of a hero at a grade and level from the hero table: heroInitData + heroGrowData[grade] * (level - 1).</summary>
        public static ProtoAbility HeroStats(PlanTables tables, int heroId, int grade, int level)
        {
            ProtoAbility stats = new ProtoAbility();
            JsonElement? row = tables.Row("heroElementDic", heroId);
            JsonElement? init = PlanTables.Child(row, "heroInitData");
            JsonElement? grows = PlanTables.Child(row, "heroGrowData");
            JsonElement? grow = null;
            if (grows != null && grows.Value.ValueKind == JsonValueKind.Array && grows.Value.GetArrayLength() > 0)
                grow = grows.Value[Math.Max(0, Math.Min(grows.Value.GetArrayLength() - 1, grade))];
            int steps = Math.Max(0, level - 1);
            foreach (System.Reflection.FieldInfo field in typeof(ProtoAbility).GetFields())
            {
                if (field.FieldType != typeof(float))
                    continue;
                float value = PlanTables.Float(init, field.Name, field.Name == "HitPoint" ? 500f : 0f) + PlanTables.Float(grow, field.Name, 0f) * steps;
                field.SetValue(stats, value);
            }
            return stats;
        }

        static void CopyStats(ProtoAbility stats, object target)
        {
            foreach (System.Reflection.FieldInfo field in typeof(ProtoAbility).GetFields())
            {
                System.Reflection.PropertyInfo property = target.GetType().GetProperty(field.Name);
                if (property != null && property.CanWrite && property.PropertyType == typeof(float))
                    property.SetValue(target, field.GetValue(stats));
            }
        }

        // ---- Party ----

        /// <summary>sendPartyOPR(SvrParty) → true; the party is stored under its stage type and slot.</summary>
        [Op("sendPartyOPR")]
        static void Party(Call c)
        {
            SvrParty party = c.Arg<SvrParty>(0);
            if (party == null || party.HeroId == null || party.HeroId.All(h => h == 0))
            {
                c.Fail(ErrorCode.NullParty);
                return;
            }
            c.Account.SetParty(party);
            c.Ok(true);
        }

        /// <summary>sendChangeMainHeroVNumOPR(List&lt;short&gt;) → true; the list becomes the main party and the shop's hero line-up.</summary>
        [Op("sendChangeMainHeroVNumOPR")]
        static void MainHeroes(Call c)
        {
            List<short> heroes = c.Arg<List<short>>(0) ?? new List<short>();
            SvrParty party = new SvrParty { StageType = 0, Slot = 0, HeroId = new List<short>(heroes) };
            c.Account.SetParty(party);
            c.Lord.ShopMainHero = heroes.Where(h => h != 0).Select(h => (int)h).ToList();
            c.Ok(true);
        }

        // ---- Adventure ----

        /// <summary>
        /// sendStartAdventureOPR(auto, stageType, party, map, stage) → drop count, stamina left, stamina
        /// time passed, hero stats, monster stats. An auto battle (sweep) also uses an auto-battle ticket.
        /// A start ends the first tutorial (bit 0 of LordInfo.Tuto), as the client marks it on this answer.
        /// </summary>
        [Op("sendStartAdventureOPR")]
        static void StartAdventure(Call c)
        {
            bool auto = c.Arg<bool>(0);
            int map = c.Arg<int>(3);
            int stage = c.Arg<int>(4);
            if (c.Tables.Has("adventureElementDic") && c.Tables.Stage("adventureElementDic", map, stage) == null)
            {
                c.Fail(ErrorCode.NoStageInfo);
                return;
            }
            if (auto)
            {
                if (c.Lord.AutoBattleTicket > 0)
                    c.Lord.AutoBattleTicket--;
                else if (c.Account.ItemCount((int)eITEM_ID.GOLD_KEY) > 0)
                    c.Account.AddItem((int)eITEM_ID.GOLD_KEY, -1);
            }
            BeginBattle(c, eStageType.Adventure, c.Arg<SvrParty>(2), map, stage, true);
            c.Lord.Tuto |= 1L;
            c.Ok(DropCount(c), c.Lord.BlackStone, 0f, NoHeroStats(), NoMonsterStats());
        }

        /// <summary>The guided quest a won adventure stage counts for while the lord's quest step is below it (as BattleMgr counts them).</summary>
        static readonly Dictionary<int, int> StageQuests = new Dictionary<int, int>
        {
            { 100103, 1 }, { 100106, 5 }, { 100109, 7 }, { 100112, 9 }, { 100203, 15 }, { 100206, 16 }, { 100212, 17 },
            { 100303, 21 }, { 100306, 23 }, { 100309, 26 }, { 100312, 28 }, { 110101, 12 }, { 110106, 13 }, { 110206, 19 },
        };

        /// <summary>
        /// sendEndAdventureOPR(stageType, gameOver, map, stage, star, slot, friendId, damageLog) → items,
        /// [stamina, hero exp, gold, adventure hero step], [seconds to reset, stamina time passed], bonus
        /// items (none), boss met (false). A clear counts on the stage record and keeps its best star
        /// (255 = a sweep, which keeps the star); a clear of a quest's stage counts for the quest; a clear with a
        /// companion earns friendship points.
        /// </summary>
        [Op("sendEndAdventureOPR")]
        static void EndAdventure(Call c)
        {
            bool gameOver = c.Arg<bool>(1);
            int map = c.Arg<int>(2);
            int stage = c.Arg<int>(3);
            int star = c.Arg<int>(4);
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            int gold = 0, heroExp = 0;
            if (!gameOver)
            {
                SvrAdventure record = c.Account.GetAdventure(map, stage);
                record.TotalCount++;
                record.Count++;
                record.ClearCount++;
                if (star != 255 && star > record.Star)
                    record.Star = (byte)Math.Min(3, star);
                items = ClearRewards(c, eStageType.Adventure, map, stage, out gold, out heroExp);
                CompanionFriendship(c, c.Arg<long>(6), items);
                int quest;
                if (StageQuests.TryGetValue(stage, out quest) && c.Lord.QuestStep < quest)
                    c.Account.CountQuest(quest, PlanTables.Int(c.Tables.Row("questElementDic", quest), "MaxValue", 1));
                // A win ends the first-battle guide (1), else the second (5), as the client marks it on this answer.
                c.Lord.Tuto |= (c.Lord.Tuto & (1L << 1)) == 0 ? 1L << 1 : 1L << 5;
            }
            else
            {
                c.Account.GetAdventure(map, stage).TotalCount++;
                c.Account.Battle = null;
            }
            c.Ok(items, new List<int> { c.Lord.BlackStone, heroExp, gold, c.Lord.AdventureHeroStep }, new List<float> { DailyResetSeconds(), 0f }, new List<SvrRewardItem>(), false);
        }

        /// <summary>sendResetChallengeCntOPR(map, stage) → gems left; the stage's entries are given back for 100/300/500 gems.</summary>
        [Op("sendResetChallengeCntOPR")]
        static void ResetChallenge(Call c)
        {
            SvrAdventure record = c.Account.GetAdventure(c.Arg<int>(0), c.Arg<int>(1));
            if (record.ChargeCount >= 3)
            {
                c.Fail(ErrorCode.NotEnoughRepeatCount);
                return;
            }
            if (!c.Account.PayGem(100 + 200 * record.ChargeCount))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            record.ChargeCount++;
            record.Count = 0;
            c.Ok(c.Lord.Gem);
        }

        // ---- Dungeon ----

        static DungeonType DungeonOf(int map)
        {
            return map == 2001 ? DungeonType.Gold : map == 2002 ? DungeonType.Giant : DungeonType.Week;
        }

        static byte DungeonTickets(Lord lord, DungeonType type)
        {
            return type == DungeonType.Gold ? lord.DungeonGold : type == DungeonType.Giant ? lord.DungeonGiant : lord.DungeonWeek;
        }

        static void SetDungeonTickets(Lord lord, DungeonType type, int value)
        {
            byte count = (byte)Math.Max(0, Math.Min(255, value));
            if (type == DungeonType.Gold) lord.DungeonGold = count;
            else if (type == DungeonType.Giant) lord.DungeonGiant = count;
            else lord.DungeonWeek = count;
        }

        /// <summary>sendStartDungeonOPR(stageType, party, map, stage, week) → [drops, stamina, tickets left], stamina time, stats, stats, ticket time.</summary>
        [Op("sendStartDungeonOPR")]
        static void StartDungeon(Call c)
        {
            int map = c.Arg<int>(2);
            DungeonType type = DungeonOf(map);
            if (DungeonTickets(c.Lord, type) == 0)
            {
                c.Fail(ErrorCode.NotEnoughCount);
                return;
            }
            SetDungeonTickets(c.Lord, type, DungeonTickets(c.Lord, type) - 1);
            BeginBattle(c, eStageType.Dungeon, c.Arg<SvrParty>(1), map, c.Arg<int>(3), true);
            c.Ok(new List<int> { DropCount(c), c.Lord.BlackStone, DungeonTickets(c.Lord, type) }, 0f, NoHeroStats(), NoMonsterStats(), 0f);
        }

        /// <summary>sendEndDungeonOPR(stageType, gameOver, map, stage, ...) → items, seconds to reset, stamina, stamina time.</summary>
        [Op("sendEndDungeonOPR")]
        static void EndDungeon(Call c)
        {
            List<SvrRewardItem> items = c.Arg<bool>(1) ? new List<SvrRewardItem>() : ClearRewards(c, eStageType.Dungeon, c.Arg<int>(2), c.Arg<int>(3));
            c.Ok(items, DailyResetSeconds(), c.Lord.BlackStone, 0f);
        }

        /// <summary>SendBuyDungeonCount(DungeonType) → that dungeon's tickets (+1) and gems left (30 a ticket).</summary>
        [Op("SendBuyDungeonCount")]
        static void BuyDungeonCount(Call c)
        {
            DungeonType type = c.Arg<DungeonType>(0);
            if (!c.Account.PayGem(30))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            SetDungeonTickets(c.Lord, type, DungeonTickets(c.Lord, type) + 1);
            c.Ok(DungeonTickets(c.Lord, type), c.Lord.Gem);
        }

        // ---- Arena ----

        public static Arena ArenaWithStats(Call c, Account owner)
        {
            if (owner.Arena == null)
                owner.Arena = c.World.NewArena(owner);
            Arena arena = owner.Arena;
            c.World.RefreshArena(owner, arena);
            foreach (ArenaHero hero in arena.heroList)
            {
                Hero source = owner.FindHero(hero.HeroId);
                if (source != null)
                {
                    hero.HeroLevel = source.HeroLevel;
                    hero.HeroGrade = source.HeroGrade;
                    hero.HeroUpGrade = source.HeroUpGrade;
                }
                CopyStats(HeroStats(c.Tables, hero.HeroId, hero.HeroGrade, hero.HeroLevel), hero);
            }
            arena.BattlePower = owner.BattlePower();
            return arena;
        }

        /// <summary>sendStartArenaBattleOPR(partnerId, myRank, party) → true, hero stats, the opponent's record with stats, plays today, seconds to extra time.</summary>
        [Op("sendStartArenaBattleOPR")]
        static void StartArena(Call c)
        {
            Account partner = c.World.Find(c.Arg<long>(0));
            if (partner == null || partner == c.Account)
            {
                c.Fail((sbyte)ArenaErrorCode.Expired);
                return;
            }
            Arena mine = MyArena(c);
            if (mine.PlayCount >= 5)
            {
                c.Fail((sbyte)ArenaErrorCode.MaxPlayCount);
                return;
            }
            mine.PlayCount++;
            BattleState battle = BeginBattle(c, eStageType.Arena, c.Arg<SvrParty>(2), 0, 0, false);
            battle.Target = partner.Id;
            c.Ok(true, NoHeroStats(), ArenaWithStats(c, partner), mine.PlayCount, DailyResetSeconds());
        }

        /// <summary>
        /// sendEndArenaBattleOPR(partnerId, won, damageLog) → result (rank, rewards, plays), cool time
        /// ticks, rank before, arena coins. A win over a better-ranked player swaps the two ranks; an
        /// unranked winner takes the opponent's rank (or the next free one). A win pays 1000 gold and 10
        /// arena coins (exchange coin 2).
        /// </summary>
        [Op("sendEndArenaBattleOPR")]
        static void EndArena(Call c)
        {
            Account partner = c.World.Find(c.Arg<long>(0));
            bool won = c.Arg<bool>(1);
            Arena mine = MyArena(c);
            int before = mine.Rank;
            int gold = 0, coin = 0;
            if (won && partner != null)
            {
                Arena theirs = partner.Arena ?? (partner.Arena = c.World.NewArena(partner));
                if (theirs.bNotRanked)
                {
                    theirs.Rank = c.World.NextArenaRank();
                    theirs.bNotRanked = false;
                }
                if (mine.bNotRanked || theirs.Rank < mine.Rank)
                {
                    int myOld = mine.bNotRanked ? c.World.NextArenaRank() : mine.Rank;
                    mine.Rank = theirs.Rank;
                    theirs.Rank = myOld;
                }
                mine.bNotRanked = false;
                gold = 1000;
                coin = 10;
                c.Lord.Gold += gold;
                c.Account.GetCoinExchange(2).ExchangeCoin += coin;
            }
            c.Account.Battle = null;
            ArenaResultInfo result = new ArenaResultInfo(mine.Rank, before, 0, gold, mine.PlayCount, 0);
            c.Ok(result, DateTime.UtcNow.Ticks, before, coin);
        }

        // ---- Hero story ----

        /// <summary>
        /// sendHeroStoryRefresh(topPower, subPage) → stages, rivals, tickets left, the sub page, seconds to reset. From the
        /// first page (sub page 0) a new run: a ticket is spent (NotEnoughCount without one), the stages start fresh and the
        /// heroes' HP are restored; from a stage page, the next page (two stages a page; NoStageInfo past the last).
        /// </summary>
        [Op("sendHeroStoryRefresh")]
        static void HeroStoryRefresh(Call c)
        {
            byte subPage = c.Arg<byte>(1);
            if (c.Lord.HeroStorySubPage == 0)
            {
                if (c.Lord.HeroStoryTicket <= 0)
                {
                    c.Fail(ErrorCode.NotEnoughCount);
                    return;
                }
                c.Lord.HeroStoryTicket--;
                c.Account.HeroStory.Clear();
                foreach (Hero hero in c.Account.Heroes)
                {
                    hero.HeroHp = 100;
                    hero.HeroMp = 0;
                }
            }
            List<SvrHeroStory> stories = HeroStories(c);
            if (subPage < 1 || (subPage - 1) * 2 >= stories.Count)
            {
                c.Fail(ErrorCode.NoStageInfo);
                return;
            }
            c.Lord.HeroStorySubPage = subPage;
            c.Ok(stories, StoryRivals(c), c.Lord.HeroStoryTicket, subPage, DailyResetSeconds());
        }

        /// <summary>sendStartHeroStoryOPR(stageType, party, map, stage, index) → stats, stats, the rival team with stats.</summary>
        [Op("sendStartHeroStoryOPR")]
        static void StartHeroStory(Call c)
        {
            int stage = c.Arg<int>(3);
            BeginBattle(c, eStageType.HeroStory, c.Arg<SvrParty>(1), c.Arg<int>(2), stage, true);
            ArenaStory story = new ArenaStory();
            story.OwnerId = c.Lord.Id;
            story.heroList = new List<ArenaStoryHeroBase>();
            List<Account> rivals = c.World.Accounts.Where(a => a.Npc).ToList();
            if (rivals.Count > 0)
            {
                Account rival = rivals[Math.Abs(stage) % rivals.Count];
                story.Id = rival.Id;
                byte loc = 0;
                foreach (Hero hero in rival.Heroes.Where(h => h.HeroGrade > 0).Take(6))
                {
                    ArenaStoryHeroBase heroBase = new ArenaStoryHeroBase();
                    heroBase.Id = rival.Id;
                    heroBase.HeroId = hero.HeroId;
                    heroBase.HeroGrade = hero.HeroGrade;
                    heroBase.HeroUpGrade = hero.HeroUpGrade;
                    heroBase.HeroLevel = hero.HeroLevel;
                    heroBase.LocNo = loc++;
                    heroBase.HeroSkill = new List<short>(hero.HeroSkill);
                    CopyStats(HeroStats(c.Tables, hero.HeroId, hero.HeroGrade, hero.HeroLevel), heroBase);
                    story.heroList.Add(heroBase);
                }
            }
            c.Ok(NoHeroStats(), NoMonsterStats(), story);
        }

        /// <summary>
        /// sendEndHeroStoryOPR(stageType, heroHp, heroMp, monsterHp, gameOver, giveUp, stageIndex, log)
        /// → seconds to reset. Hero HP/MP carry over to the party heroes, monster HP to the stage; a clear
        /// counts and leaves the stage's reward to be taken.
        /// </summary>
        [Op("sendEndHeroStoryOPR")]
        static void EndHeroStory(Call c)
        {
            List<short> heroHp = c.Arg<List<short>>(1) ?? new List<short>();
            List<short> heroMp = c.Arg<List<short>>(2) ?? new List<short>();
            List<short> monHp = c.Arg<List<short>>(3) ?? new List<short>();
            bool gameOver = c.Arg<bool>(4);
            int index = c.Arg<int>(6);
            BattleState battle = c.Account.Battle;
            List<short> heroes = battle != null ? battle.Heroes : c.Account.MainParty().Where(h => h != 0).ToList();
            for (int i = 0; i < heroes.Count && i < heroHp.Count; i++)
            {
                Hero hero = c.Account.FindHero(heroes[i]);
                if (hero != null)
                {
                    hero.HeroHp = heroHp[i];
                    hero.HeroMp = i < heroMp.Count ? heroMp[i] : (short)0;
                }
            }
            HeroStories(c);
            SvrHeroStory story;
            int stageNo = index > 0 ? index : (battle != null ? battle.Stage % 100 : 1);
            if (c.Account.HeroStory.TryGetValue(stageNo, out story))
            {
                story.MonHp = new List<short>(monHp);
                if (!gameOver)
                {
                    story.ClearCount++;
                    story.Reward = true;
                }
            }
            // No gold or experience here: the client shows none; the stage's reward is taken with sendRewardHeroStoryOPR.
            c.Account.Battle = null;
            c.Ok(DailyResetSeconds());
        }

        /// <summary>sendRewardHeroStoryOPR(stage) → the stage's reward (its gold as 9999 plus listed items), page, sub page.</summary>
        [Op("sendRewardHeroStoryOPR")]
        static void RewardHeroStory(Call c)
        {
            int stage = c.Arg<int>(0);
            HeroStories(c);
            SvrHeroStory story;
            if (!c.Account.HeroStory.TryGetValue(stage, out story) || !story.Reward)
            {
                c.Fail(ErrorCode.NotEnoughReward);
                return;
            }
            story.Reward = false;
            System.Text.Json.JsonElement? map = c.Tables.Row("heroStoryElementDic", 4001);
            System.Text.Json.JsonElement? stages = PlanTables.Child(map, "stageElement");
            System.Text.Json.JsonElement? reward = null;
            if (stages != null && stages.Value.ValueKind == JsonValueKind.Array && stage - 1 < stages.Value.GetArrayLength() && stage >= 1)
                reward = PlanTables.Child(stages.Value[stage - 1], "Reward");
            List<SvrRewardItem> items = new List<SvrRewardItem> { c.Grant(9999, PlanTables.Int(reward, "RewardGold", 100)) };
            List<int> ids = PlanTables.IntList(reward, "ItemIDList");
            List<int> counts = PlanTables.IntList(reward, "ItemCntList");
            for (int i = 0; i < ids.Count; i++)
                items.Add(c.Grant(ids[i], i < counts.Count ? counts[i] : 1));
            c.Lord.HeroStoryPage = Math.Max(c.Lord.HeroStoryPage, stage);
            c.Ok(items, c.Lord.HeroStoryPage, c.Lord.HeroStorySubPage);
        }

        /// <summary>sendGiveUpHeroStoryOPR → sub page 0; the stages start over and the heroes' HP are restored.</summary>
        [Op("sendGiveUpHeroStoryOPR")]
        static void GiveUpHeroStory(Call c)
        {
            c.Account.HeroStory.Clear();
            foreach (Hero hero in c.Account.Heroes)
            {
                hero.HeroHp = 100;
                hero.HeroMp = 0;
            }
            c.Lord.HeroStorySubPage = 0;
            c.Ok(c.Lord.HeroStorySubPage);
        }

        // ---- Abyss ----

        /// <summary>sendStartAbyssOPR(stageType, party, map, stage) → the abyss record, stats, stats, tickets left, ticket time.</summary>
        [Op("sendStartAbyssOPR")]
        static void StartAbyss(Call c)
        {
            int map = c.Arg<int>(2);
            if (c.Lord.AbyssTicket == 0)
            {
                c.Fail(ErrorCode.NotEnoughCount);
                return;
            }
            c.Lord.AbyssTicket--;
            BeginBattle(c, eStageType.Abyss, c.Arg<SvrParty>(1), map, c.Arg<int>(3), false);
            SvrAbyss abyss;
            if (!c.Account.Abyss.TryGetValue(map, out abyss))
                c.Account.Abyss[map] = abyss = new SvrAbyss { Map = map };
            abyss.AbyssRemainTime = DailyResetSeconds();
            c.Ok(abyss, NoHeroStats(), NoMonsterStats(), c.Lord.AbyssTicket, 0f);
        }

        /// <summary>sendEndAbyssOPR(stageType, gameOver, map, stage, openAbyss, log) → items, seconds to reset, the clear step reached.</summary>
        [Op("sendEndAbyssOPR")]
        static void EndAbyss(Call c)
        {
            int map = c.Arg<int>(2);
            int stage = c.Arg<int>(3);
            SvrAbyss abyss;
            if (!c.Account.Abyss.TryGetValue(map, out abyss))
                c.Account.Abyss[map] = abyss = new SvrAbyss { Map = map };
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            if (!c.Arg<bool>(1))
            {
                abyss.ClearStep = Math.Max(abyss.ClearStep, stage % 10000);
                int gold, heroExp;
                items = ClearRewards(c, eStageType.Abyss, map, stage, out gold, out heroExp);
                // The abyss result shows (and the client applies) only the listed rewards: the gold goes in the list.
                items.Add(new SvrRewardItem(9999, gold));
            }
            c.Ok(items, DailyResetSeconds(), (short)abyss.ClearStep);
        }

        // ---- Red island: golden-island league ----

        /// <summary>
        /// sendStartGoldenIslandBattleOPR(stageType, party, map, mercenaries, 0) → hero stats (the
        /// supporters': the client takes a fallen hero's stand-in from this dictionary and has no
        /// table fallback for it), monster stats (none), mercenaries granted (none), plays today.
        /// </summary>
        [Op("sendStartGoldenIslandBattleOPR")]
        static void StartGoldenIsland(Call c)
        {
            LeagueRankNow league = MyLeague(c);
            if (league.PlayCount >= 3)
            {
                c.Fail((sbyte)LeagueErrorCode.Invalidinput);
                return;
            }
            league.PlayCount++;
            BeginBattle(c, eStageType.GoldenIslands, c.Arg<SvrParty>(1), c.Arg<int>(2), 0, false);
            Dictionary<int, ProtoAbility> supporters = NoHeroStats();
            foreach (int vnum in c.Arg<List<int>>(3) ?? new List<int>())
            {
                Hero hero = c.Account.FindHero(vnum);
                if (hero != null && hero.HeroGrade > 0)
                    supporters[vnum] = HeroStats(c.Tables, vnum, hero.HeroGrade, hero.HeroLevel);
            }
            c.Ok(supporters, NoMonsterStats(), new List<short>(), (int)league.PlayCount);
        }

        /// <summary>
        /// sendEndGoldenIslandBattleOPR(stageType, gameOver, clear, score, log) → gold; the score adds to
        /// today's and the best score, and as much gold (the result screen shows the points as the gold gained).
        /// </summary>
        [Op("sendEndGoldenIslandBattleOPR")]
        static void EndGoldenIsland(Call c)
        {
            long score = Math.Max(0, c.Arg<long>(3));
            c.Lord.Gold += (int)score;
            LeagueRankNow league = MyLeague(c);
            league.TodayScore += score;
            if (league.TodayScore > league.TopScore)
            {
                league.TopScore = league.TodayScore;
                league.TopRecordDate = DateTime.UtcNow;
            }
            c.Account.Battle = null;
            c.Ok(c.Lord.Gold);
        }

        static List<LeagueRankNow> LeagueTable(Call c)
        {
            MyLeague(c);
            return c.World.Accounts.Where(a => a.League != null).Select(a => a.League).OrderByDescending(l => l.TopScore).ToList();
        }

        static long GuildScore(Call c, int guildId)
        {
            return guildId == 0 ? 0 : c.World.Accounts.Where(a => a.GuildId == guildId && a.League != null).Sum(a => a.League.TopScore);
        }

        /// <summary>
        /// sendNearRankAndTopRankOPR(league) → top players, own record, own rank, own guild's points, own
        /// guild's rank. (GoldenIslandReadyPopup reads another shape under the same name; see the report.)
        /// </summary>
        [Op("sendNearRankAndTopRankOPR")]
        static void NearRank(Call c)
        {
            List<LeagueRankNow> table = LeagueTable(c);
            LeagueRankNow mine = MyLeague(c);
            c.Ok(table.Take(50).ToList(), mine, table.IndexOf(mine) + 1, GuildScore(c, c.Account.GuildId), GuildRankOf(c));
        }

        static List<LeagueGuildRankNow> GuildTable(Call c)
        {
            List<LeagueGuildRankNow> guilds = new List<LeagueGuildRankNow>();
            foreach (GuildSystem.Guild guild in c.World.Guilds.Values)
            {
                LeagueGuildRankNow row = new LeagueGuildRankNow(0, guild.GId, guild.GName, guild.GMark);
                row.GTopScore = GuildScore(c, guild.GId);
                row.GTodayScore = c.World.Accounts.Where(a => a.GuildId == guild.GId && a.League != null).Sum(a => a.League.TodayScore);
                row.GTopRecordDate = DateTime.UtcNow;
                guilds.Add(row);
            }
            return guilds.OrderByDescending(g => g.GTopScore).ToList();
        }

        static int GuildRankOf(Call c)
        {
            if (c.Account.GuildId == 0)
                return 0;
            return GuildTable(c).FindIndex(g => g.GId == c.Account.GuildId) + 1;
        }

        /// <summary>sendNearRankAndTopGuildRankOPR(league) → top guilds, own record, own rank, own guild's points, own guild's rank.</summary>
        [Op("sendNearRankAndTopGuildRankOPR")]
        static void NearGuildRank(Call c)
        {
            List<LeagueRankNow> table = LeagueTable(c);
            LeagueRankNow mine = MyLeague(c);
            c.Ok(GuildTable(c), mine, table.IndexOf(mine) + 1, GuildScore(c, c.Account.GuildId), GuildRankOf(c));
        }

        // ---- Blue island: hunting island and the guild's island boss ----

        static IslandBoss GuildBoss(Call c)
        {
            GuildSystem.Guild guild = c.World.GuildOf(c.Account);
            return guild == null ? null : c.World.Bosses.FirstOrDefault(b => b.gId == guild.GId && b.bossHP > 0 && b.bossTimeoutDate > DateTime.UtcNow);
        }

        /// <summary>sendBlueIslandCurrentInfo → the guild's live boss (empty record when none), stars per island stage, rewards to claim, guild points, buff seconds left.</summary>
        [Op("sendBlueIslandCurrentInfo")]
        static void BlueIslandInfo(Call c)
        {
            IslandBoss boss = GuildBoss(c) ?? new IslandBoss();
            // One entry per island stage in table order: its best star once cleared, 0 for the next one to play, -1 past it.
            List<int> stars = new List<int>();
            foreach (int map in c.Tables.Keys("huntingIslandElementDic").OrderBy(k => k))
            {
                JsonElement? list = PlanTables.Child(c.Tables.Row("huntingIslandElementDic", map), "stageElement");
                if (list == null || list.Value.ValueKind != JsonValueKind.Array)
                    continue;
                foreach (JsonElement stage in list.Value.EnumerateArray())
                {
                    int star;
                    c.Account.IslandStars.TryGetValue(PlanTables.Int(stage, "StageNum", 0), out star);
                    stars.Add(star > 0 ? star : stars.Count == 0 || stars[stars.Count - 1] > 0 ? 0 : -1);
                }
            }
            int claims = c.World.Bosses.Count(b => b.bossHP <= 0 && c.Account.BossDamage.ContainsKey(b.bossNo) && !c.Account.BossClaimed.Contains(b.bossNo));
            GuildSystem.Guild guild = c.World.GuildOf(c.Account);
            int buff = guild != null && guild.IslandBossSkill ? (int)Math.Max(0, (guild.IslandBossSkillEndDate - DateTime.UtcNow).TotalSeconds) : 0;
            c.Ok(boss, stars, claims, c.Account.GuildPoint, buff);
        }

        /// <summary>sendForceEncounterOPR → the number of a new boss for the caller's guild (10000 HP, 24 hours).</summary>
        [Op("sendForceEncounterOPR")]
        static void ForceEncounter(Call c)
        {
            GuildSystem.Guild guild = c.World.GuildOf(c.Account);
            if (guild == null)
            {
                c.Fail((sbyte)IslandErrorCode.NotExistGuild);
                return;
            }
            IslandBoss boss = GuildBoss(c);
            if (boss == null)
            {
                boss = new IslandBoss(1, 1, guild.GId, 10000, 10000, DateTime.UtcNow.AddHours(24));
                boss.bossNo = c.World.Bosses.Count + 1;
                boss.timeOutSecound = 24 * 3600;
                c.World.Bosses.Add(boss);
            }
            c.Ok(boss.bossNo);
        }

        /// <summary>sendStartHuntingIslandOPR(stageType, party, map, stage) → drops, island tickets left, stats, stats.</summary>
        [Op("sendStartHuntingIslandOPR")]
        static void StartHunting(Call c)
        {
            if (c.Lord.BlueIslandTicket <= 0)
            {
                c.Fail((sbyte)IslandErrorCode.NotEnoughTicket);
                return;
            }
            c.Lord.BlueIslandTicket--;
            BeginBattle(c, eStageType.HuntingIsland, c.Arg<SvrParty>(1), c.Arg<int>(2), c.Arg<int>(3), false);
            c.Ok(DropCount(c), c.Lord.BlueIslandTicket, NoHeroStats(), NoMonsterStats());
        }

        /// <summary>sendEndHuntingIslandOPR(gameOver, map, stage, star, log) → items, seconds to reset, island tickets; a clear keeps the stage's best star.</summary>
        [Op("sendEndHuntingIslandOPR")]
        static void EndHunting(Call c)
        {
            int map = c.Arg<int>(1);
            int stage = c.Arg<int>(2);
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            if (!c.Arg<bool>(0))
            {
                int star;
                c.Account.IslandStars.TryGetValue(stage, out star);
                c.Account.IslandStars[stage] = Math.Max(star, c.Arg<int>(3));
                items = ClearRewards(c, eStageType.HuntingIsland, map, stage);
            }
            c.Account.Battle = null;
            c.Ok(items, DailyResetSeconds(), c.Lord.BlueIslandTicket);
        }

        /// <summary>sendStartBossRaidOPR(stageType, party, map, stage) → stats, stats; the guild's boss must be alive; a raid takes a red-island ticket.</summary>
        [Op("sendStartBossRaidOPR")]
        static void StartBossRaid(Call c)
        {
            if (GuildBoss(c) == null)
            {
                c.Fail((sbyte)IslandErrorCode.NotExistIslandBoss);
                return;
            }
            if (c.Lord.RedIslandTicket <= 0)
            {
                c.Fail(ErrorCode.NotEnoughCount);
                return;
            }
            c.Lord.RedIslandTicket--;
            BeginBattle(c, eStageType.BossRaid, c.Arg<SvrParty>(1), c.Arg<int>(2), c.Arg<int>(3), false);
            c.Ok(NoHeroStats(), NoMonsterStats());
        }

        /// <summary>sendEndBossRaidOPR(bossNo, heroes' HP changes dealt (negative), log) → red-island tickets, the boss's HP left, its full HP.</summary>
        [Op("sendEndBossRaidOPR")]
        static void EndBossRaid(Call c)
        {
            long bossNo = c.Arg<long>(0);
            List<float> damages = c.Arg<List<float>>(1) ?? new List<float>();
            long damage = (long)damages.Sum(d => Math.Abs(d));
            IslandBoss boss = c.World.Bosses.FirstOrDefault(b => b.bossNo == bossNo);
            if (boss == null)
            {
                c.Fail((sbyte)IslandErrorCode.NotExistIslandBoss);
                return;
            }
            boss.bossHP = Math.Max(0, boss.bossHP - damage);
            if (damage > boss.highDamge)
            {
                boss.highDamge = damage;
                boss.highDamgeUserId = c.Lord.Id;
            }
            if (boss.bossHP == 0)
                boss.bossFinishDate = DateTime.UtcNow;
            long total;
            c.Account.BossDamage.TryGetValue(bossNo, out total);
            c.Account.BossDamage[bossNo] = total + damage;
            c.Account.Battle = null;
            c.Ok((byte)c.Lord.RedIslandTicket, boss.bossHP, boss.bossFullHP);
        }

        /// <summary>sendDetailCompleteRaidList → the defeated bosses the caller fought and has not claimed (claiming marks them and mails the raid stage's reward).</summary>
        [Op("sendDetailCompleteRaidList")]
        static void CompleteRaids(Call c)
        {
            List<IslandBoss> done = c.World.Bosses.Where(b => b.bossHP <= 0 && c.Account.BossDamage.ContainsKey(b.bossNo) && !c.Account.BossClaimed.Contains(b.bossNo)).ToList();
            foreach (IslandBoss boss in done)
            {
                c.Account.BossClaimed.Add(boss.bossNo);
                // The raid stage follows the boss' type and rank as the blue island menu starts it.
                int raid = 8001 + boss.bossType;
                JsonElement? reward = PlanTables.Child(PlanTables.Child(c.Tables.Row("BossRaidElementDic", raid), "rewardDic"), (raid * 100 + boss.bossRank + 1).ToString());
                List<int> item = reward == null ? new List<int> { 9999, 5000 } : new List<int> { PlanTables.Int(reward, "itemID", 9999), PlanTables.Int(reward, "itemCount", 1) };
                c.World.SendPost(c.Account, "Island boss", "Reward for defeating the island boss.", "Guild", new List<List<int>> { item });
            }
            c.Ok(done);
        }

        /// <summary>sendDetailBossRaidInfo(bossNo) → every guild member's damage record on that boss.</summary>
        [Op("sendDetailBossRaidInfo")]
        static void BossRaidDetail(Call c)
        {
            long bossNo = c.Arg<long>(0);
            List<IslandUserBossRecord> records = new List<IslandUserBossRecord>();
            foreach (Account member in c.World.Accounts.Where(a => a.BossDamage.ContainsKey(bossNo)))
            {
                IslandUserBossRecord record = new IslandUserBossRecord(bossNo, member.GuildId, member.Id, c.World.ShareOf(member));
                record.damage = member.BossDamage[bossNo];
                record.attackCnt = 1;
                records.Add(record);
            }
            c.Ok(records);
        }

        /// <summary>sendFillGuildPt(amount) → the caller's guild points after adding amount.</summary>
        [Op("sendFillGuildPt")]
        static void FillGuildPoint(Call c)
        {
            c.Account.GuildPoint += Math.Max(0, c.Arg<int>(0));
            c.Ok(c.Account.GuildPoint);
        }

        /// <summary>sendBuyIslandTicket(ticket type) → that island's tickets (+1) and gems left (the popup's TicketGemCost a ticket).</summary>
        [Op("sendBuyIslandTicket")]
        static void BuyIslandTicket(Call c)
        {
            bool blue = c.Arg<IslandTicketBuyPopup.TICKET_TYPE>(0) == IslandTicketBuyPopup.TICKET_TYPE.BLUE_TICKET;
            if (!c.Account.PayGem(IslandTicketBuyPopup.TicketGemCost))
            {
                c.Fail(ErrorCode.NotEnoughGem);
                return;
            }
            if (blue)
                c.Lord.BlueIslandTicket++;
            else
                c.Lord.RedIslandTicket++;
            c.Ok(blue ? c.Lord.BlueIslandTicket : c.Lord.RedIslandTicket, c.Lord.Gem);
        }

        /// <summary>sendActivateGuildBuff → for 10 of the caller's guild points the guild's island attack buff runs for 24 hours; answers the points left.</summary>
        [Op("sendActivateGuildBuff")]
        static void GuildBuff(Call c)
        {
            GuildSystem.Guild guild = c.World.GuildOf(c.Account);
            if (guild == null)
            {
                c.Fail((sbyte)GuildSystem.GuildErrorCode.NoMyGuild);
                return;
            }
            // The price GuildSkillAskPopup shows and checks: 10 of the caller's guild points.
            if (c.Account.GuildPoint < 10)
            {
                c.Fail((sbyte)GuildSystem.GuildErrorCode.NotEnoughGuildPoint);
                return;
            }
            c.Account.GuildPoint -= 10;
            guild.IslandBossSkill = true;
            guild.IslandBossSkillEndDate = DateTime.UtcNow.AddHours(24);
            c.Ok(c.Account.GuildPoint);
        }

        // ---- Volcano island (ranking event), treasure hunt, point exchange ----


        static RankEventRecord MyRankEvent(Call c)
        {
            if (c.Account.RankEvent == null)
                c.Account.RankEvent = new RankEventRecord(c.Lord.Id);
            RankEventRecord record = c.Account.RankEvent;
            record.shareData = c.World.ShareOf(c.Account);
            record.gName = c.World.GuildName(c.Account);
            return record;
        }

        /// <summary>sendStartRankEventOPR(stageType, party, map, stage, boosts, stageIndex) → [drops, stamina, boost items left], stamina time, stats, stats, bonus rate (0).</summary>
        [Op("sendStartRankEventOPR")]
        static void StartRankEvent(Call c)
        {
            int boosts = Math.Max(0, c.Arg<int>(4));
            RankEventRecord record = MyRankEvent(c);
            int have = c.Account.ItemCount(9987);
            int used = Math.Min(boosts, have);
            c.Account.AddItem(9987, -used);
            BeginBattle(c, eStageType.VolcanoIsland, c.Arg<SvrParty>(1), c.Arg<int>(2), c.Arg<int>(3), true).Target = used;
            c.Ok(new List<int> { DropCount(c), c.Lord.BlackStone, c.Account.ItemCount(9987) }, 0f, NoHeroStats(), NoMonsterStats(), 0f);
        }

        /// <summary>
        /// sendEndRankEventOPR(stageType, gameOver, map, stage, slot, killPoint, stageIndex, log) → items,
        /// own ranking record (score += kill points), whether it reached the next step, [boost items used,
        /// stamina], stamina time.
        /// </summary>
        [Op("sendEndRankEventOPR")]
        static void EndRankEvent(Call c)
        {
            bool gameOver = c.Arg<bool>(1);
            long points = Math.Max(0, c.Arg<long>(5));
            int stageIndex = c.Arg<int>(6);
            RankEventRecord record = MyRankEvent(c);
            int boosts = c.Account.Battle != null ? (int)c.Account.Battle.Target : 0;
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            bool reached = false;
            if (!gameOver)
            {
                record.rankOldScore = record.rankScore;
                record.rankScore += points * (1 + boosts);
                record.recentlyDate = DateTime.UtcNow;
                if (stageIndex >= record.stageStep)
                {
                    record.stageStep = stageIndex + 1;
                    reached = true;
                }
                items = ClearRewards(c, eStageType.VolcanoIsland, c.Arg<int>(2), c.Arg<int>(3));
            }
            c.Account.Battle = null;
            List<RankEventRecord> table = RankEventTable(c);
            record.rankVal = table.IndexOf(record) + 1;
            c.Ok(items, record, reached, new List<int> { boosts, c.Lord.BlackStone }, 0f);
        }

        static List<RankEventRecord> RankEventTable(Call c)
        {
            MyRankEvent(c);
            List<RankEventRecord> table = c.World.Accounts.Where(a => a.RankEvent != null).Select(a => a.RankEvent).OrderByDescending(r => r.rankScore).ToList();
            for (int i = 0; i < table.Count; i++)
                table[i].rankVal = i + 1;
            return table;
        }

        /// <summary>sendRankEventTop100List → the best 100 ranking-event records.</summary>
        [Op("sendRankEventTop100List")]
        static void RankEventTop(Call c)
        {
            c.Ok(RankEventTable(c).Take(100).ToList());
        }

        /// <summary>sendStartTreasureOPR(stageType, party, map, stage) → drops, stamina, stamina time, stats, stats.</summary>
        [Op("sendStartTreasureOPR")]
        static void StartTreasure(Call c)
        {
            BeginBattle(c, eStageType.TreasureHunting, c.Arg<SvrParty>(1), c.Arg<int>(2), c.Arg<int>(3), true);
            c.Ok(DropCount(c), c.Lord.BlackStone, 0f, NoHeroStats(), NoMonsterStats());
        }

        /// <summary>sendEndTreasureOPR(stageType, gameOver, map, stage, star, slot, friendId, ...) → items (with a companion's friendship points), seconds to reset, stamina, stamina time, the boxes opened (the drops).</summary>
        [Op("sendEndTreasureOPR")]
        static void EndTreasure(Call c)
        {
            int map = c.Arg<int>(2);
            int stage = c.Arg<int>(3);
            List<SvrRewardItem> items = new List<SvrRewardItem>(), boxes = new List<SvrRewardItem>();
            if (!c.Arg<bool>(1))
            {
                Dictionary<int, SvrTreasure> stages;
                if (!c.Account.Treasure.TryGetValue(map, out stages))
                    c.Account.Treasure[map] = stages = new Dictionary<int, SvrTreasure>();
                SvrTreasure record;
                if (!stages.TryGetValue(stage, out record))
                    stages[stage] = record = new SvrTreasure { Id = c.Lord.Id, Map = map, Stage = stage };
                record.TotalCount++;
                record.ClearCount++;
                record.Star = (byte)Math.Max(record.Star, Math.Min(3, c.Arg<int>(4)));
                items = ClearRewards(c, eStageType.TreasureHunting, map, stage);
                boxes.AddRange(items);
                CompanionFriendship(c, c.Arg<long>(6), items);
            }
            c.Account.Battle = null;
            c.Ok(items, DailyResetSeconds(), c.Lord.BlackStone, 0f, boxes);
        }

        /// <summary>sendTreasureInfoOPR → one DicTreasure per treasure map played (its stage records by stage).</summary>
        [Op("sendTreasureInfoOPR")]
        static void TreasureInfo(Call c)
        {
            c.Ok(c.Account.Treasure.Values.Select(stages => new DicTreasure { stageInfo = stages }).ToList());
        }

        /// <summary>sendStartPointExchangeOPR(stageType, party, map, stage) → [drops, stamina], stamina time, stats, stats, bonus rate (0).</summary>
        [Op("sendStartPointExchangeOPR")]
        static void StartPointExchange(Call c)
        {
            BeginBattle(c, eStageType.PointExchange, c.Arg<SvrParty>(1), c.Arg<int>(2), c.Arg<int>(3), true);
            c.Ok(new List<int> { DropCount(c), c.Lord.BlackStone }, 0f, NoHeroStats(), NoMonsterStats(), 0f);
        }

        /// <summary>sendEndPointExchangeOPR(stageType, gameOver, map, stage, star, slot, friendId, ...) → items (with a companion's friendship points), seconds to reset, stamina, stamina time.</summary>
        [Op("sendEndPointExchangeOPR")]
        static void EndPointExchange(Call c)
        {
            int map = c.Arg<int>(2);
            int stage = c.Arg<int>(3);
            List<SvrRewardItem> items = new List<SvrRewardItem>();
            if (!c.Arg<bool>(1))
            {
                Dictionary<int, SvrPointExchange> stages;
                if (!c.Account.PointExchange.TryGetValue(map, out stages))
                    c.Account.PointExchange[map] = stages = new Dictionary<int, SvrPointExchange>();
                SvrPointExchange record;
                if (!stages.TryGetValue(stage, out record))
                    stages[stage] = record = new SvrPointExchange(c.Lord.Id, map, stage);
                record.TotalCount++;
                record.ClearCount++;
                record.Star = (byte)Math.Max(record.Star, Math.Min(3, c.Arg<int>(4)));
                items = ClearRewards(c, eStageType.PointExchange, map, stage);
                items.Add(c.Grant(9988, 10));
                CompanionFriendship(c, c.Arg<long>(6), items);
            }
            c.Account.Battle = null;
            c.Ok(items, DailyResetSeconds(), c.Lord.BlackStone, 0f);
        }

        /// <summary>sendPointExchangeInfoOPR → one DicPointExchange per point-exchange map played (its stage records by stage).</summary>
        [Op("sendPointExchangeInfoOPR")]
        static void PointExchangeInfo(Call c)
        {
            c.Ok(c.Account.PointExchange.Values.Select(stages => new DicPointExchange { stageInfo = stages }).ToList());
        }

        // ---- Event boss raid ----

        static PersonalBoss EventBoss(Call c, long bossNo)
        {
            PersonalBoss boss = c.World.EventBosses.FirstOrDefault(b => b.bossNo == bossNo);
            if (boss == null && (bossNo > 0 || c.World.EventBosses.Count == 0))
            {
                boss = new PersonalBoss();
                boss.bossNo = bossNo > 0 ? bossNo : c.World.EventBosses.Count + 1;
                boss.finderId = c.Lord.Id;
                boss.bossRank = 1;
                boss.bossType = 1;
                boss.bossFullHP = 20000;   // the event table's boss HitPoint
                boss.bossHP = boss.bossFullHP;
                boss.bossEndDate = DateTime.UtcNow.AddHours(24);
                boss.finderData = c.World.ShareOf(c.Account);
                c.World.EventBosses.Add(boss);
            }
            return boss ?? c.World.EventBosses[0];
        }

        /// <summary>sendStartEventBossRaidBattle(stageType, party, bossNo, stage) → stats, stats, [boss HP, boss full HP], stamina, stamina time.</summary>
        [Op("sendStartEventBossRaidBattle")]
        static void StartEventBoss(Call c)
        {
            PersonalBoss boss = EventBoss(c, c.Arg<long>(2));
            BeginBattle(c, eStageType.EventBossRaid, c.Arg<SvrParty>(1), 0, c.Arg<int>(3), true).Target = boss.bossNo;
            c.Ok(NoHeroStats(), NoMonsterStats(), new List<long> { boss.bossHP, boss.bossFullHP }, c.Lord.BlackStone, 0f);
        }

        /// <summary>sendEndEventBossRaidBattle(bossNo, hpChange, log, giveUp) → this fight's damage, own total damage, own kills; hpChange is the boss' HP at the end minus at the start (negative by the damage).</summary>
        [Op("sendEndEventBossRaidBattle")]
        static void EndEventBoss(Call c)
        {
            PersonalBoss boss = EventBoss(c, c.Arg<long>(0));
            long damage = Math.Max(0, Math.Min(boss.bossHP, -c.Arg<long>(1)));
            boss.bossHP -= damage;
            c.Account.EventBossDamage += damage;
            if (boss.bossHP == 0 && damage > 0)
            {
                boss.bossFinishedDate = DateTime.UtcNow;
                c.Account.EventBossKills++;
                c.World.EventBosses.Remove(boss);
            }
            c.Account.Battle = null;
            c.Ok(damage, c.Account.EventBossDamage, c.Account.EventBossKills);
        }

        /// <summary>sendEventBossRaidDmgRank → own rank, own total damage, the damage ranking with each player's card and guild name.</summary>
        [Op("sendEventBossRaidDmgRank")]
        static void EventBossDamageRank(Call c)
        {
            List<Account> ranked = c.World.Accounts.Where(a => a.EventBossDamage > 0 || a == c.Account).OrderByDescending(a => a.EventBossDamage).ToList();
            List<PersonalBossDamageRanking> rows = ranked.Select(a => new PersonalBossDamageRanking { userId = a.Id, totalDamage = a.EventBossDamage, lastDate = DateTime.UtcNow }).ToList();
            c.Ok(ranked.IndexOf(c.Account) + 1, c.Account.EventBossDamage, rows, ranked.Select(a => c.World.ShareOf(a)).ToList(), ranked.Select(a => c.World.GuildName(a)).ToList());
        }

        /// <summary>sendEventBossRaidKillingRank → own rank, [own kills, kills for the next reward], the kill ranking with cards and guild names.</summary>
        [Op("sendEventBossRaidKillingRank")]
        static void EventBossKillRank(Call c)
        {
            List<Account> ranked = c.World.Accounts.Where(a => a.EventBossKills > 0 || a == c.Account).OrderByDescending(a => a.EventBossKills).ToList();
            List<PersonalBossFinishCnt> rows = ranked.Select(a => new PersonalBossFinishCnt(a.Id) { finishCnt = a.EventBossKills }).ToList();
            c.Ok(ranked.IndexOf(c.Account) + 1, new List<int> { c.Account.EventBossKills, (c.Account.EventBossKills / 5 + 1) * 5 }, rows, ranked.Select(a => c.World.ShareOf(a)).ToList(), ranked.Select(a => c.World.GuildName(a)).ToList());
        }
    }
}
