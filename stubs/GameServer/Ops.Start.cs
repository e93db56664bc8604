// Game-server stand-in (stubs/GameServer): login, lord creation and the data steps of the start
// (LogoSceneManager's steps, then MainScene's common data, friend/post sync and push setting).
using System;
using System.Collections.Generic;
using System.Linq;
using ArenaSystem;
using LeagueSystem;

namespace GameServer
{
    static partial class Ops
    {
        /// <summary>Seconds until the next daily reset (UTC midnight).</summary>
        public static float DailyResetSeconds()
        {
            DateTime now = DateTime.UtcNow;
            return (float)(now.Date.AddDays(1) - now).TotalSeconds;
        }

        /// <summary>Day-of-week number the client sends back with dungeon starts (m_IntervalWeek).</summary>
        public static byte IntervalWeek()
        {
            return (byte)DateTime.UtcNow.DayOfWeek;
        }

        /// <summary>
        /// Once a day (UTC) the daily counters start over: attendance and beginner rewards can be taken
        /// again, shop and exchange counts, arena and league plays, dungeon, abyss and island tickets,
        /// hero story ticket, mine rounds and magic society makes.
        /// </summary>
        static void DailyReset(Call c)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (c.Account.LastDay == today)
                return;
            c.Account.LastDay = today;
            Lord lord = c.Lord;
            if (lord.AttendReward)
            {
                lord.AttendReward = false;
                if (lord.AttendMonth != (byte)today.Month)
                {
                    lord.AttendMonth = (byte)today.Month;
                    lord.AttendCount = 0;
                }
            }
            lord.BeginnerLoginReward = false;
            lord.GoldBuyCount5 = 0;
            lord.ShoesBuyCount5 = 0;
            lord.CoinExchangeCnt = Math.Max(lord.CoinExchangeCnt, 10);
            lord.SkillGemExchangeCnt = 0;
            lord.DungeonGold = Math.Max(lord.DungeonGold, lord.MaxDungeonGold);
            lord.DungeonGiant = Math.Max(lord.DungeonGiant, lord.MaxDungeonGiant);
            lord.DungeonWeek = Math.Max(lord.DungeonWeek, lord.MaxDungeonWeek);
            lord.AbyssTicket = Math.Max(lord.AbyssTicket, lord.MaxAbyssTicket);
            lord.HeroStoryTicket = Math.Max(lord.HeroStoryTicket, 1);
            lord.BlueIslandTicket = Math.Max(lord.BlueIslandTicket, 1);
            lord.RedIslandTicket = Math.Max(lord.RedIslandTicket, 1);
            if (c.Account.Arena != null)
                c.Account.Arena.PlayCount = 0;
            if (c.Account.League != null)
            {
                c.Account.League.PlayCount = 0;
                c.Account.League.TodayScore = 0;
            }
            c.Account.Mine.UseMineCount = 0;
            c.Account.MagicSociety.UseMakeCount = 5;
            foreach (DicAdventure map in c.Account.Adventure.Values)
            {
                foreach (SvrAdventure stage in map.stageInfo.Values)
                {
                    stage.Count = 0;
                    stage.ChargeCount = 0;
                }
            }
        }

        static void ReplyLogin(Call c)
        {
            DailyReset(c);
            c.Lord.ConTime = DateTime.UtcNow;
            c.Lord.EventType = c.World.EventBits();
            c.Ok(c.Lord, c.World.NewSig(c.Account), DailyResetSeconds(), IntervalWeek(), c.Account.Push);
        }

        /// <summary>
        /// sendLordInfoOPR(UserInfo, bool reconnect[, byte tutoSkip]) → LordInfo, board sig, seconds to the
        /// daily reset, week interval, push flag. A device without a lord gets a lord of Id 0 whose
        /// PlayerName is its login id, which opens lord creation; on a reconnect it gets NotExist.
        /// </summary>
        [Op("sendLordInfoOPR", Anonymous = true)]
        static void LordInfo(Call c)
        {
            UserInfo user = c.Arg<UserInfo>(0);
            bool reconnect = c.Arg<bool>(1);
            if (user != null)
            {
                c.Account.User = user;
                if (user.Push != 0 && !c.Account.Registered)
                    c.Account.Push = user.Push;
            }
            if (!c.Account.Registered)
            {
                if (reconnect)
                {
                    c.Fail(ErrorCode.NotExist);
                    return;
                }
                Lord nobody = new Lord();
                nobody.Id = 0;
                nobody.PlayerName = c.Account.Key;
                c.Ok(nobody, string.Empty, DailyResetSeconds(), IntervalWeek(), c.Account.Push);
                return;
            }
            ReplyLogin(c);
        }

        /// <summary>createLordInfoOPR(UserInfo, name, byte tutoSkip) → as sendLordInfoOPR; a taken name gets AlreadyExistName.</summary>
        [Op("createLordInfoOPR", Anonymous = true)]
        static void CreateLord(Call c)
        {
            string name = (c.Arg<string>(1) ?? string.Empty).Trim();
            if (!CreateLordChecked(c, name, c.Arg<int>(2) > 0))
                return;
            ReplyLogin(c);
        }

        /// <summary>createPresetLordInfoOPR(UserInfo, name, preset) → UserInfo with the new Id, sig, reset seconds, week, push.</summary>
        [Op("createPresetLordInfoOPR", Anonymous = true)]
        static void CreatePresetLord(Call c)
        {
            string name = (c.Arg<string>(1) ?? string.Empty).Trim();
            if (!CreateLordChecked(c, name, true))
                return;
            UserInfo user = c.Account.User ?? new UserInfo();
            user.Id = c.Lord.Id;
            user.Push = c.Account.Push;
            c.Ok(user, c.World.NewSig(c.Account), DailyResetSeconds(), IntervalWeek(), c.Account.Push);
        }

        static bool CreateLordChecked(Call c, string name, bool tutorialDone)
        {
            UserInfo user = c.Arg<UserInfo>(0);
            if (user != null)
                c.Account.User = user;
            if (c.Account.Registered)
            {
                c.Fail(ErrorCode.AlreadyExist);
                return false;
            }
            if (name.Length == 0)
            {
                c.Fail(ErrorCode.PlayerNameLength);
                return false;
            }
            if (c.World.FindByName(name) != null)
            {
                c.Fail(ErrorCode.AlreadyExistName);
                return false;
            }
            c.World.CreateLord(c.Account, name, tutorialDone);
            foreach (long requester in c.World.pendingRequests)
                c.Account.FriendRequestsToMe.Add(requester);
            Console.WriteLine("[game] lord " + c.Lord.Id + " '" + name + "' created for " + c.Account.Key);
            return true;
        }

        /// <summary>sendHeroInfoOPR → every hero record (owned or with seeds) the game's hero table knows.</summary>
        [Op("sendHeroInfoOPR")]
        static void HeroInfo(Call c)
        {
            c.Ok(c.Account.Heroes.Where(h => !c.Tables.Has("heroElementDic") || c.Tables.Row("heroElementDic", h.HeroId) != null).ToList());
        }

        [Op("sendSoulStoneInfoOPR")]
        static void SoulStoneInfo(Call c)
        {
            c.Ok(c.Account.SoulStones);
        }

        /// <summary>sendAdventureInfoOPR → one DicAdventure per map played (maps the adventure table knows).</summary>
        [Op("sendAdventureInfoOPR")]
        static void AdventureInfo(Call c)
        {
            c.Ok(c.Account.Adventure.Where(p => !c.Tables.Has("adventureElementDic") || c.Tables.Row("adventureElementDic", p.Key) != null).Select(p => p.Value).ToList());
        }

        /// <summary>sendDungeonInfoOPR → one SvrDungeon per dungeon map, open until the daily reset.</summary>
        [Op("sendDungeonInfoOPR")]
        static void DungeonInfo(Call c)
        {
            foreach (int map in c.Tables.Keys("dungeonElementDic"))
            {
                if (!c.Account.Dungeons.ContainsKey(map))
                    c.Account.Dungeons[map] = new SvrDungeon { Map = map };
            }
            foreach (SvrDungeon dungeon in c.Account.Dungeons.Values)
                dungeon.DungeonRemainTime = DailyResetSeconds();
            c.Ok(c.Account.Dungeons.Values.ToList());
        }

        [Op("sendAchievementInfoOPR")]
        static void AchievementInfo(Call c)
        {
            c.Ok(c.Account.Achievements.Values.ToList());
        }

        [Op("sendQuestInfoOPR")]
        static void QuestInfo(Call c)
        {
            c.Ok(c.Account.Quests.Values.ToList());
        }

        [Op("sendCoinExchangeInfoOPR")]
        static void CoinExchangeInfo(Call c)
        {
            for (int type = 1; type <= 7; type++)
            {
                SvrCoinExchange exchange = c.Account.GetCoinExchange(type);
                if (exchange.Vnum.Count == 0)
                    FillExchange(c, exchange);
            }
            c.Ok(c.Account.CoinExchange.Values.OrderBy(e => e.ExchangeType).ToList());
        }

        /// <summary>sendHeroStoryInfoOPR → one SvrHeroStory per stage of the hero story table, and the rival teams.</summary>
        [Op("sendHeroStoryInfoOPR")]
        static void HeroStoryInfo(Call c)
        {
            c.Ok(HeroStories(c), StoryRivals(c));
        }

        /// <summary>The account's hero story stages, one per stage of map 4001 of the table (made when missing).</summary>
        public static List<SvrHeroStory> HeroStories(Call c)
        {
            int stages = 0;
            System.Text.Json.JsonElement? map = c.Tables.Row("heroStoryElementDic", 4001);
            System.Text.Json.JsonElement? list = PlanTables.Child(map, "stageElement");
            if (list != null && list.Value.ValueKind == System.Text.Json.JsonValueKind.Array)
                stages = list.Value.GetArrayLength();
            List<int> groups = c.Tables.Keys("heroStoryMonsterElementDic");
            for (int stage = 1; stage <= stages; stage++)
            {
                SvrHeroStory story;
                if (!c.Account.HeroStory.TryGetValue(stage, out story))
                {
                    story = new SvrHeroStory { Stage = stage, MonHp = Enumerable.Repeat((short)100, 9).ToList() };   // monster HP in percent, per slot
                    story.GroupNo = groups.Count > 0 ? groups[(stage - 1) % groups.Count] : 0;
                    c.Account.HeroStory[stage] = story;
                }
                story.LordLevel = c.Lord.LordLevel;
            }
            return c.Account.HeroStory.Values.OrderBy(s => s.Stage).ToList();
        }

        /// <summary>Hero story rivals: the made-up players' teams.</summary>
        static List<ArenaStoryDTO> StoryRivals(Call c)
        {
            List<ArenaStoryDTO> rivals = new List<ArenaStoryDTO>();
            foreach (Account other in c.World.Accounts.Where(a => a.Npc))
            {
                ArenaStoryDTO dto = new ArenaStoryDTO();
                dto.Id = other.Id;
                dto.PlayerName = other.Lord.PlayerName;
                dto.BattlePower = other.BattlePower();
                dto.heroList = new List<ArenaStoryHeroDTO>();
                byte loc = 0;
                foreach (Hero hero in other.Heroes.Where(h => h.HeroGrade > 0).Take(6))
                {
                    ArenaStoryHeroDTO heroDto = new ArenaStoryHeroDTO();
                    heroDto.HeroId = hero.HeroId;
                    heroDto.HeroGrade = hero.HeroGrade;
                    heroDto.HeroUpGrade = hero.HeroUpGrade;
                    heroDto.HeroLevel = hero.HeroLevel;
                    heroDto.LocNo = loc++;
                    heroDto.HeroSkill = new List<short>(hero.HeroSkill);
                    dto.heroList.Add(heroDto);
                }
                rivals.Add(dto);
            }
            return rivals;
        }

        /// <summary>sendAbyssInfoOPR → one SvrAbyss per abyss map, with the clear step reached.</summary>
        [Op("sendAbyssInfoOPR")]
        static void AbyssInfo(Call c)
        {
            foreach (int map in c.Tables.Keys("abyssElementDic"))
            {
                if (!c.Account.Abyss.ContainsKey(map))
                    c.Account.Abyss[map] = new SvrAbyss { Map = map };
            }
            foreach (SvrAbyss abyss in c.Account.Abyss.Values)
                abyss.AbyssRemainTime = DailyResetSeconds();
            c.Ok(c.Account.Abyss.Values.ToList());
        }

        /// <summary>sendProductionInfoOPR → town, mine, magic society, port and the training slots.</summary>
        [Op("sendProductionInfoOPR")]
        static void ProductionInfo(Call c)
        {
            RefreshTimers(c);
            c.Ok(c.Account.Town, c.Account.Mine, c.Account.MagicSociety, c.Account.Port, c.Account.Training);
        }

        [Op("sendProductionFusionInfoOPR")]
        static void FusionInfo(Call c)
        {
            c.Ok(c.Account.Fusion);
        }

        /// <summary>sendMyArenaInfo → (registered, own arena record).</summary>
        [Op("sendMyArenaInfo")]
        static void MyArenaInfo(Call c)
        {
            Arena arena = MyArena(c);
            c.Ok(!arena.bNotRanked, arena);
        }

        public static Arena MyArena(Call c)
        {
            if (c.Account.Arena == null)
                c.Account.Arena = c.World.NewArena(c.Account);
            c.World.RefreshArena(c.Account, c.Account.Arena);
            c.Account.Arena.BattlePower = c.Account.BattlePower();
            return c.Account.Arena;
        }

        /// <summary>sendGetCurrentMyInfo(league) → own golden-island league record, rank, weekly race.</summary>
        [Op("sendGetCurrentMyInfo")]
        static void GoldenIslandInfo(Call c)
        {
            LeagueRankNow mine = MyLeague(c);
            c.Ok(mine, LeagueRank(c, mine), WeeklyRace());
        }

        public static LeagueRankNow MyLeague(Call c)
        {
            if (c.Account.League == null)
                c.Account.League = c.World.NewLeague(c.Account);
            LeagueRankNow league = c.Account.League;
            league.GId = c.Account.GuildId;
            league.PlayerName = c.Lord.PlayerName;
            league.LordLevel = c.Lord.LordLevel;
            league.LordIcon = c.Lord.LordIcon;
            league.BattlePower = c.Account.BattlePower();
            return league;
        }

        public static int LeagueRank(Call c, LeagueRankNow league)
        {
            return c.World.Accounts.Count(a => a.League != null && a.League.TopScore > league.TopScore) + 1;
        }

        /// <summary>The race of the week (eHeroRace numbering from 1), turning with the week of the year.</summary>
        public static int WeeklyRace()
        {
            return DateTime.UtcNow.DayOfYear / 7 % 4 + 1;
        }

        /// <summary>
        /// sendCommonDataInfoOPR → tokko bonuses (none), boost multipliers per eServerEventType (1 = no
        /// boost), event gachas (the start data's), rolling banners (the start data's), boss-raid flag.
        /// </summary>
        [Op("sendCommonDataInfoOPR")]
        static void CommonDataInfo(Call c)
        {
            List<float> boosts = new List<float>();
            for (int i = 1; i < (int)eServerEventType.End; i++)
                boosts.Add(1f);
            List<SvrRollingBanner> banners = new List<SvrRollingBanner>();
            foreach (StartBanner start in c.World.Start.banners)
            {
                SvrRollingBanner banner = new SvrRollingBanner();
                banner.imageName = start.imageName;
                banner.rollingType = start.rollingType;
                banner.used = true;
                banner.startDate = DateTime.Now.Date.AddDays(-1);
                banner.endDate = DateTime.Now.Date.AddDays(30);
                banners.Add(banner);
            }
            Dictionary<int, SvrEventGacha> gachas = new Dictionary<int, SvrEventGacha>();
            foreach (StartEventGacha start in c.World.Start.eventGachas)
                gachas[start.idx] = new SvrEventGacha { gem = start.gem, startDate = DateTime.Now.Date.AddDays(-1), endDate = DateTime.Now.Date.AddDays(30) };
            c.Ok(new Dictionary<int, SvrTokko>(), boosts, gachas, banners, c.World.EventOn(eServerEventType.RaidBossEvent));
        }

        /// <summary>sendEndTutorial(flag) → gold, rewards (none), package shop, event shop; the tutorial's bit is set in LordInfo.Tuto.</summary>
        [Op("sendEndTutorial")]
        static void EndTutorial(Call c)
        {
            int flag = c.Arg<int>(0);
            c.Lord.Tuto |= 1L << (flag & 63);
            c.Ok(c.Lord.Gold, new List<SvrRewardItem>(), c.Lord.PackageShop, c.Lord.EventShop);
        }

        /// <summary>sendStepTutorial(step, stageType) → true; the abyss or hero story tutorial step is stored.</summary>
        [Op("sendStepTutorial")]
        static void StepTutorial(Call c)
        {
            int step = c.Arg<int>(0);
            eStageType type = c.Arg<eStageType>(1);
            if (type == eStageType.Abyss)
                c.Lord.AbyssTuto = Math.Max(c.Lord.AbyssTuto, step);
            else if (type == eStageType.HeroStory)
                c.Lord.HeroStoryTuto = Math.Max(c.Lord.HeroStoryTuto, step);
            c.Ok(true);
        }

        /// <summary>updatePushOPR(byte) → the push flag is stored; true.</summary>
        [Op("updatePushOPR")]
        static void UpdatePush(Call c)
        {
            c.Account.Push = c.Arg<byte>(0);
            c.Ok(true);
        }
    }
}
