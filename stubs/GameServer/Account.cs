// Game-server stand-in (stubs/GameServer): one player's account as the stand-in keeps it in
// memory, with the plain bookkeeping every operation shares (rewards, costs, experience).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ArenaSystem;
using FriendSystem;
using LeagueSystem;
using PostSystem;

namespace GameServer
{
    /// <summary>
    /// An account: the lord, heroes, inventories and the progress records the data steps send,
    /// plus the social records (friends, mail, arena, league). Keyed by the login id the client
    /// connects with (its device token).
    /// </summary>
    public class Account
    {
        public string Key;
        public bool Npc;
        public UserInfo User = new UserInfo();
        public byte Push = 1;
        public Lord Lord = new Lord();
        public List<Hero> Heroes = new List<Hero>();
        public List<SvrSoulStone> SoulStones = new List<SvrSoulStone>();
        /// <summary>Adventure progress by map, then stage (what sendAdventureInfoOPR sends).</summary>
        public Dictionary<int, DicAdventure> Adventure = new Dictionary<int, DicAdventure>();
        public Dictionary<int, SvrDungeon> Dungeons = new Dictionary<int, SvrDungeon>();
        public Dictionary<int, SvrAchievement> Achievements = new Dictionary<int, SvrAchievement>();
        public Dictionary<int, SvrQuest> Quests = new Dictionary<int, SvrQuest>();
        public Dictionary<int, SvrCoinExchange> CoinExchange = new Dictionary<int, SvrCoinExchange>();
        /// <summary>Hero story stages by stage number (1-based).</summary>
        public Dictionary<int, SvrHeroStory> HeroStory = new Dictionary<int, SvrHeroStory>();
        public Dictionary<int, SvrAbyss> Abyss = new Dictionary<int, SvrAbyss>();
        public SvrProductionTown Town = new SvrProductionTown();
        public SvrProductionMine Mine = new SvrProductionMine(0);
        public SvrProductionMagicSociety MagicSociety = new SvrProductionMagicSociety(0);
        public SvrProductionPort Port = new SvrProductionPort(0);
        public List<SvrProductionTraining> Training = new List<SvrProductionTraining>();
        public SvrProductionFusion Fusion = new SvrProductionFusion(0);
        /// <summary>Treasure and point-exchange event stages by map, then stage.</summary>
        public Dictionary<int, Dictionary<int, SvrTreasure>> Treasure = new Dictionary<int, Dictionary<int, SvrTreasure>>();
        public Dictionary<int, Dictionary<int, SvrPointExchange>> PointExchange = new Dictionary<int, Dictionary<int, SvrPointExchange>>();

        public Arena Arena;
        /// <summary>Hunting-island stars by stage; damage dealt to island bosses by boss number; bosses claimed.</summary>
        public Dictionary<int, int> IslandStars = new Dictionary<int, int>();
        public Dictionary<long, long> BossDamage = new Dictionary<long, long>();
        public HashSet<long> BossClaimed = new HashSet<long>();
        public long EventBossDamage;
        public int EventBossKills;
        public LeagueRankNow League;
        public RankEventSystem.RankEventRecord RankEvent;
        public int GuildId;
        /// <summary>Guild point of the member (island refills use it).</summary>
        public int GuildPoint;

        public List<long> Friends = new List<long>();
        public Dictionary<long, DateTime> FriendSendTime = new Dictionary<long, DateTime>();
        public List<long> FriendRequestsToMe = new List<long>();
        public List<FriendGift> Gifts = new List<FriendGift>();
        public short FriendDeleteCount;

        public List<Post> Posts = new List<Post>();
        public List<long> DeletedPosts = new List<long>();
        public bool PostsChanged = true;
        /// <summary>Coupon codes this lord has used.</summary>
        public HashSet<string> UsedCoupons = new HashSet<string>();

        /// <summary>The battle started last (stage type, map, stage, party), checked by its end.</summary>
        public BattleState Battle;
        public string OtpCode;
        public string OtpPassword;
        /// <summary>End times of running timers (town dispatches, magic society, training), by name.</summary>
        public Dictionary<string, DateTime> Ends = new Dictionary<string, DateTime>();
        /// <summary>The UTC day of the last daily reset.</summary>
        public DateTime LastDay = DateTime.UtcNow.Date;
        public int PurchaseCount;
        public int PurchaseGem;

        long m_nextSerial = 1;

        public long Id { get { return Lord.Id; } }
        public bool Registered { get { return Lord.Id != 0; } }

        /// <summary>Seconds left on a timer (0 when done or not running).</summary>
        public float Remain(string timer)
        {
            DateTime end;
            if (!Ends.TryGetValue(timer, out end))
                return 0f;
            return (float)Math.Max(0.0, (end - DateTime.UtcNow).TotalSeconds);
        }

        public void SetTimer(string timer, float seconds)
        {
            Ends[timer] = DateTime.UtcNow.AddSeconds(Math.Max(0f, seconds));
        }

        public long NextSerial()
        {
            return (Lord.Id << 20) + m_nextSerial++;
        }

        public Hero FindHero(int heroId)
        {
            return Heroes.FirstOrDefault(h => h.HeroId == heroId);
        }

        /// <summary>The hero record, created (not owned: grade 0) when the account has none yet.</summary>
        public Hero GetHero(int heroId)
        {
            Hero hero = FindHero(heroId);
            if (hero == null)
            {
                hero = new Hero { Id = Lord.Id, HeroId = (short)heroId, HeroGrade = 0, HeroLevel = 0 };
                Heroes.Add(hero);
            }
            return hero;
        }

        public int ItemCount(int vnum)
        {
            SvrItemInven item;
            return Lord.itemInven.TryGetValue(vnum, out item) ? item.Cnt : 0;
        }

        public void AddItem(int vnum, int count)
        {
            SvrItemInven item;
            if (!Lord.itemInven.TryGetValue(vnum, out item))
            {
                item = new SvrItemInven(0);
                Lord.itemInven[vnum] = item;
            }
            item.Cnt = Math.Max(0, item.Cnt + count);
            if (item.Cnt == 0)
                Lord.itemInven.Remove(vnum);
        }

        public SvrCoinExchange GetCoinExchange(int type)
        {
            SvrCoinExchange exchange;
            if (!CoinExchange.TryGetValue(type, out exchange))
            {
                exchange = new SvrCoinExchange { ExchangeType = type };
                CoinExchange[type] = exchange;
            }
            return exchange;
        }

        public SvrAdventure GetAdventure(int map, int stage)
        {
            DicAdventure dic;
            if (!Adventure.TryGetValue(map, out dic))
            {
                dic = new DicAdventure();
                Adventure[map] = dic;
            }
            SvrAdventure info;
            if (!dic.stageInfo.TryGetValue(stage, out info))
            {
                info = new SvrAdventure { Id = Lord.Id, Map = map, Stage = stage };
                dic.stageInfo[stage] = info;
            }
            return info;
        }

        public SvrSoulStone AddSoulStone(int vnum, int grade, PlanTables tables)
        {
            SvrSoulStone stone = new SvrSoulStone();
            stone.SerNum = NextSerial();
            stone.Vnum = vnum;
            stone.Grade = (byte)Math.Max(1, grade > 0 ? grade : PlanTables.Int(tables.Row("soulStoneElementDic", vnum), "Quality", 1));
            List<int> mains = tables.Keys("soulStoneMainOptionDataElementDic");
            stone.MainOptionID = (short)(mains.Count > 0 ? mains[0] : 0);
            SoulStones.Add(stone);
            return stone;
        }

        /// <summary>
        /// Credits what a reward vnum names (the game's convention, see TYPE_COMMON): 9999 gold,
        /// 9998 gem, 9997 stamina, 9996 lord exp, 9995-9991 exchange coins 1-5, 9990 skill points,
        /// 9989 friendship, 9988 event coin, 9986 shoe tickets, a negative hero vnum that hero's
        /// seeds, 10000-16000 a hero, a soul stone vnum a new soul stone, anything else an item.
        /// Returns the reward as the client lists it.
        /// </summary>
        public SvrRewardItem Grant(int vnum, int count, World world)
        {
            SvrRewardItem reward = new SvrRewardItem(vnum, count);
            switch (vnum)
            {
                case 9999: Lord.Gold += count; return reward;
                case 9998: Lord.Gem += count; return reward;
                case 9997: Lord.BlackStone += count; return reward;
                case 9996: AddLordExp(count, world.Tables); return reward;
                case 9995: case 9994: case 9993: case 9992: case 9991:
                    GetCoinExchange(9996 - vnum).ExchangeCoin += count;
                    return reward;
                case 9990: Lord.SkillGem += count; return reward;
                case 9989: Lord.FriendShip += count; return reward;
                case 9988: Lord.EventCoin += count; return reward;
                case 9986: Lord.ShoesTicket += count; return reward;
            }
            if (vnum < 0)
            {
                GetHero(-vnum).SoulStone += count;
                return reward;
            }
            if (vnum > 10000 && vnum < 16000)
            {
                Hero hero = GetHero(vnum);
                if (hero.HeroGrade == 0)
                {
                    hero.HeroGrade = (byte)Math.Max(1, PlanTables.Int(world.Tables.Row("heroElementDic", vnum), "startGrade", 1));
                    hero.HeroLevel = 1;
                    world.GiveStartEquipment(this, hero);
                }
                return reward;
            }
            if (world.Tables.Row("soulStoneElementDic", vnum) != null)
            {
                for (int i = 0; i < Math.Max(1, count); i++)
                    reward.SoulStoneInfo = AddSoulStone(vnum, 0, world.Tables);
                return reward;
            }
            AddItem(vnum, count);
            return reward;
        }

        /// <summary>Takes gold if there is enough; false (and no change) otherwise.</summary>
        public bool PayGold(int amount)
        {
            if (amount < 0 || Lord.Gold < amount)
                return false;
            Lord.Gold -= amount;
            return true;
        }

        public bool PayGem(int amount)
        {
            if (amount < 0 || Lord.Gem < amount)
                return false;
            Lord.Gem -= amount;
            return true;
        }

        /// <summary>Stamina is spent down to 0: the stand-in refills nothing by time, so it never refuses.</summary>
        public void SpendStamina(int amount)
        {
            Lord.BlackStone = Math.Max(0, Lord.BlackStone - Math.Max(0, amount));
        }

        /// <summary>Lord experience with level-ups by row 0 of the game's level table (as the client counts them).</summary>
        public void AddLordExp(int exp, PlanTables tables)
        {
            if (exp <= 0)
                return;
            Lord.LordExp += exp;
            int count = tables.LevelCount(0);
            while (count > 0)
            {
                if (Lord.LordLevel >= Const.c_iMaxLordLevel || Lord.LordLevel + 1 >= count)
                {
                    if (Lord.LordLevel >= Const.c_iMaxLordLevel)
                        Lord.LordExp = 0;
                    break;
                }
                int need = tables.Level(0, Lord.LordLevel + 1, int.MaxValue);
                if (Lord.LordExp < need)
                    break;
                Lord.LordExp -= need;
                Lord.LordLevel++;
                Lord.MaxBlackStone = tables.Level(1, Lord.LordLevel, Lord.MaxBlackStone);
            }
        }

        /// <summary>Hero experience with level-ups by the hero's rank row of the level table, capped at grade*10+10.</summary>
        public void AddHeroExp(Hero hero, int exp, PlanTables tables)
        {
            if (hero == null || exp <= 0)
                return;
            hero.HeroExp += exp;
            int row = RankIndex(PlanTables.Str(tables.Row("heroElementDic", hero.HeroId), "heroRank", "Rank_C")) + 2;
            int count = tables.LevelCount(row);
            while (true)
            {
                if (hero.HeroLevel >= hero.HeroGrade * 10 + 10)
                {
                    hero.HeroExp = 0;
                    return;
                }
                if (count == 0 || hero.HeroLevel + 1 >= count)
                    return;
                int need = tables.Level(row, hero.HeroLevel + 1, int.MaxValue);
                if (hero.HeroExp < need)
                    return;
                hero.HeroExp -= need;
                hero.HeroLevel++;
            }
        }

        /// <summary>Numeric value of an eRankType name.</summary>
        public static int RankIndex(string rank)
        {
            eRankType value;
            if (Enum.TryParse(rank, out value))
                return (int)value;
            return 0;
        }

        /// <summary>The main party (stage type NONE, slot 0) hero vnums.</summary>
        public List<short> MainParty()
        {
            DicParty dic;
            SvrParty party;
            if (Lord.partyInven.TryGetValue(0, out dic) && dic.partyInfo.TryGetValue(0, out party))
                return party.HeroId;
            return new List<short>();
        }

        public void SetParty(SvrParty party)
        {
            if (party == null)
                return;
            DicParty dic;
            if (!Lord.partyInven.TryGetValue(party.StageType, out dic))
            {
                dic = new DicParty();
                Lord.partyInven[party.StageType] = dic;
            }
            SvrParty stored = new SvrParty { Id = Lord.Id, StageType = party.StageType, Slot = party.Slot, Leader = party.Leader };
            stored.HeroId = new List<short>(party.HeroId ?? new List<short>());
            dic.partyInfo[party.Slot] = stored;
        }

        /// <summary>Battle power shown to other players: a plain sum of hero levels and grades.</summary>
        public int BattlePower()
        {
            return Heroes.Where(h => h.HeroGrade > 0).Sum(h => h.HeroLevel * 10 + h.HeroGrade * 100);
        }
    }

    /// <summary>The battle an account started last, for its end operation.</summary>
    public class BattleState
    {
        public eStageType StageType;
        public int Map;
        public int Stage;
        public List<short> Heroes = new List<short>();
        /// <summary>Item drops drawn at the start (vnum, count), credited at a clear.</summary>
        public List<KeyValuePair<int, int>> Drops = new List<KeyValuePair<int, int>>();
        /// <summary>Opponent id, boss number or boost count, by battle kind.</summary>
        public long Target;
        public DateTime Started = DateTime.UtcNow;
    }
}
