// Game-server stand-in (stubs/GameServer): everything the stand-in keeps in memory — accounts by
// login id, guilds, the made-up players of the start data (arena opponents, friend suggestions,
// guild members) — and the records other players see of an account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ArenaSystem;
using FriendSystem;
using GuildSystem;
using Locus.NetMessage;
using PostSystem;

namespace GameServer
{
    /// <summary>The stand-in's whole state. Handlers run one at a time (NetServer's lock), HTTP takes the same lock.</summary>
    public class World
    {
        public readonly object Lock = new object();
        public readonly PlanTables Tables;
        public readonly StartData Start;
        public readonly Random Rng = new Random();

        readonly Dictionary<string, Account> m_byKey = new Dictionary<string, Account>();
        readonly Dictionary<long, Account> m_byId = new Dictionary<long, Account>();
        public readonly Dictionary<int, Guild> Guilds = new Dictionary<int, Guild>();
        public readonly List<LeagueSystem.IslandBoss> Bosses = new List<LeagueSystem.IslandBoss>();
        public readonly List<PersonalBossSystem.PersonalBoss> EventBosses = new List<PersonalBossSystem.PersonalBoss>();
        /// <summary>Board posts by board key ("type/target"), newest last.</summary>
        public readonly Dictionary<string, List<BoardPost>> Boards = new Dictionary<string, List<BoardPost>>();

        /// <summary>Board-service signatures handed out at login, by signature.</summary>
        public readonly Dictionary<string, long> Sigs = new Dictionary<string, long>();

        long m_nextLordId = 1001;
        long m_nextPostNo = 1;
        int m_nextGuildId = 1;
        long m_nextBoardSerNo = 1;

        public World(PlanTables tables, StartData start)
        {
            Tables = tables;
            Start = start ?? new StartData();
            foreach (StartPlayer player in Start.others)
                AddNpc(player);
            foreach (StartGuild guild in Start.guilds)
                AddNpcGuild(guild);
        }

        public IEnumerable<Account> Accounts { get { return m_byId.Values; } }

        public bool EventOn(eServerEventType type)
        {
            return Start.events.Contains((int)type);
        }

        /// <summary>LordInfo.EventType: one bit per running event.</summary>
        public int EventBits()
        {
            int bits = 0;
            foreach (int bit in Start.eventBits)
            {
                if (bit >= 0 && bit < 32)
                    bits |= 1 << bit;
            }
            return bits;
        }

        public Account Find(string key)
        {
            Account account;
            return key != null && m_byKey.TryGetValue(key, out account) ? account : null;
        }

        public Account Find(long id)
        {
            Account account;
            return m_byId.TryGetValue(id, out account) ? account : null;
        }

        public Account FindByName(string name)
        {
            return m_byId.Values.FirstOrDefault(a => string.Equals(a.Lord.PlayerName, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The account of a login id; an unknown id gets an unregistered one (Lord.Id 0).</summary>
        public Account GetOrAdd(string key)
        {
            Account account = Find(key);
            if (account == null)
            {
                account = new Account { Key = key };
                m_byKey[key] = account;
            }
            return account;
        }

        /// <summary>Moves an account to another login id (account switch, device transfer).</summary>
        public void Rekey(Account account, string newKey)
        {
            if (account.Key != null && m_byKey.TryGetValue(account.Key, out Account current) && current == account)
                m_byKey.Remove(account.Key);
            account.Key = newKey;
            m_byKey[newKey] = account;
        }

        public void Delete(Account account)
        {
            if (account.Key != null)
                m_byKey.Remove(account.Key);
            m_byId.Remove(account.Id);
            if (account.GuildId != 0 && Guilds.TryGetValue(account.GuildId, out Guild guild))
                guild.MemberDic.Remove(account.Id);
            foreach (Account other in m_byId.Values)
            {
                other.Friends.Remove(account.Id);
                other.FriendRequestsToMe.Remove(account.Id);
                other.Gifts.RemoveAll(g => g.fId == account.Id);
            }
        }

        /// <summary>A new board signature for an account's session.</summary>
        public string NewSig(Account account)
        {
            string sig = Guid.NewGuid().ToString("N");
            Sigs[sig] = account.Id;
            return sig;
        }

        public long NextPostNo() { return m_nextPostNo++; }
        public long NextBoardSerNo() { return m_nextBoardSerNo++; }
        public int NextGuildId() { return m_nextGuildId++; }

        /// <summary>Makes a registered lord of the start data on an account (lord creation).</summary>
        public void CreateLord(Account account, string name, bool tutorialDone)
        {
            Lord lord = new Lord();
            Start.lord.ApplyTo(lord);
            lord.Id = m_nextLordId++;
            lord.PlayerName = name;
            lord.PackageShop = new SvrPackageShop(lord.Id);
            Ops.FillBox(lord.EventShop, Tables);
            lord.AttendMonth = (byte)DateTime.UtcNow.Month;
            lord.EventType = EventBits();
            if (lord.MaxBlackStone == 0)
                lord.MaxBlackStone = Tables.Level(1, lord.LordLevel, 60);
            if (tutorialDone)
                lord.Tuto = Start.tutorialDoneFlags;
            account.Lord = lord;
            account.Heroes.Clear();
            foreach (StartHero start in Start.heroes)
            {
                Hero hero = account.GetHero(start.HeroId);
                hero.Id = lord.Id;
                hero.HeroGrade = (byte)(start.Seed ? 0 : start.HeroGrade > 0 ? start.HeroGrade : Math.Max(1, PlanTables.Int(Tables.Row("heroElementDic", start.HeroId), "startGrade", 1)));
                hero.HeroLevel = (short)Math.Max(1, start.HeroLevel);
                hero.HeroUpGrade = 1;
                hero.SoulStone = start.SoulStone;
                GiveStartEquipment(account, hero);
                DicEquiped startEquip;
                if (account.Lord.equipedInven.TryGetValue(hero.HeroId, out startEquip))
                    foreach (SvrEquipInven equip in startEquip.equipInfo.Values)
                        equip.TotalGrade = (byte)start.EquipGrade;
            }
            foreach (KeyValuePair<string, int> item in Start.items)
            {
                int vnum;
                if (int.TryParse(item.Key, out vnum))
                    account.AddItem(vnum, item.Value);
            }
            foreach (StartSoulStone stone in Start.soulStones)
                account.AddSoulStone(stone.Vnum, stone.Grade, Tables);
            if (Start.mainParty.Count > 0)
            {
                SvrParty party = new SvrParty { StageType = 0, Slot = 0 };
                party.HeroId = Start.mainParty.Select(v => (short)v).ToList();
                while (party.HeroId.Count < 9)
                    party.HeroId.Add(0);
                account.SetParty(party);
                lord.ShopMainHero = new List<int>(Start.mainParty);
            }
            for (int type = 1; type <= 5; type++)
                account.GetCoinExchange(type);
            account.Town = new SvrProductionTown();
            account.Mine = new SvrProductionMine(lord.Id);
            // The magic society's first row (slots 0-5) is open to make from the start: MakeItemCell lets only open slots be chosen.
            account.MagicSociety = new SvrProductionMagicSociety(lord.Id) { UseMakeItemSlot = 0x3F };
            account.Port = new SvrProductionPort(lord.Id) { OpenCount = 1 };
            account.Fusion = new SvrProductionFusion(lord.Id);
            account.Training = new List<SvrProductionTraining>();
            for (int slot = 0; slot < 3; slot++)
                account.Training.Add(new SvrProductionTraining { Slot = slot, LockOpen = slot == 0 });
            m_byId[lord.Id] = account;
            foreach (StartPost post in Start.posts)
                SendPost(account, post.title, post.body, post.sender, post.attach);
        }

        /// <summary>A hero's start equipment: the equipSlot1-4 items its table row names, unreinforced.</summary>
        public void GiveStartEquipment(Account account, Hero hero)
        {
            JsonElement? row = Tables.Row("heroElementDic", hero.HeroId);
            if (row == null || account.Lord.equipedInven.ContainsKey(hero.HeroId))
                return;
            DicEquiped equiped = new DicEquiped();
            for (byte slot = 0; slot < 4; slot++)
            {
                int vnum = PlanTables.Int(row, "equipSlot" + (slot + 1), 0);
                if (vnum > 0)
                    equiped.equipInfo[slot] = new SvrEquipInven { EqSer = account.NextSerial(), Vnum = vnum };
            }
            account.Lord.equipedInven[hero.HeroId] = equiped;
        }

        /// <summary>Puts a mail with attachments (vnum, count pairs) into an account's mailbox.</summary>
        public Post SendPost(Account account, string title, string body, string sender, List<List<int>> attach, int formNo = 0, int formParam = 0)
        {
            Post post = new Post();
            post.postNo = NextPostNo();
            post.formNo = formNo;
            post.formParam1 = formParam;
            post.sName = sender ?? string.Empty;
            post.title = title ?? string.Empty;
            post.body = body ?? string.Empty;
            post.regTime = DateTime.UtcNow;
            post.expireTime = DateTime.UtcNow.AddDays(30);
            post.sync = eSyncFlagData.Added;
            if (attach != null)
            {
                foreach (List<int> pair in attach)
                {
                    if (pair != null && pair.Count >= 2)
                        post.postAttachList.Add(new PostAttach(pair[0], pair[1]));
                }
            }
            account.Posts.Add(post);
            account.PostsChanged = true;
            return post;
        }

        void AddNpc(StartPlayer player)
        {
            Account account = new Account { Key = "npc:" + player.PlayerName, Npc = true };
            m_byKey[account.Key] = account;
            CreateLord(account, player.PlayerName, true);
            account.Posts.Clear();
            account.Lord.LordLevel = Math.Max(1, player.LordLevel);
            account.Lord.LordIcon = player.LordIcon;
            account.Lord.ConTime = DateTime.UtcNow.AddHours(-player.hoursAway);
            if (player.heroes.Count > 0)
            {
                account.Heroes.Clear();
                account.Lord.equipedInven.Clear();
                foreach (StartHero start in player.heroes)
                {
                    Hero hero = account.GetHero(start.HeroId);
                    hero.HeroGrade = (byte)Math.Max(1, start.HeroGrade);
                    hero.HeroLevel = (short)Math.Max(1, start.HeroLevel);
                    hero.HeroUpGrade = 1;
                    GiveStartEquipment(account, hero);
                }
            }
            account.Arena = NewArena(account);
            account.Arena.bNotRanked = false;
            account.Arena.Rank = NextArenaRank();
            for (int i = 0; i < account.Heroes.Count && i < 6; i++)
                account.Arena.heroList.Add(ArenaHeroOf(account, account.Heroes[i], (byte)i));
            account.Arena.BattlePower = account.BattlePower();
            account.League = NewLeague(account);
            account.League.TopScore = player.leagueScore;
            account.League.TodayScore = player.leagueScore;
            if (player.friendRequest)
                pendingRequests.Add(account.Id);
        }

        /// <summary>Made-up players that send a friend request to every new lord.</summary>
        public readonly List<long> pendingRequests = new List<long>();

        void AddNpcGuild(StartGuild start)
        {
            Account master = FindByName(start.master);
            if (master == null)
                return;
            Guild guild = new Guild(start.GName, (short)start.GMark, start.AutoJoin, start.JoinLevel, master.Id);
            guild.GId = NextGuildId();
            guild.Notice = start.Notice ?? string.Empty;
            guild.Introduction = start.Introduction ?? string.Empty;
            guild.GLevel = (short)Math.Max(1, start.GLevel);
            if (start.meetingHours > 0)
                guild.MeetingTime = DateTime.UtcNow.AddHours(start.meetingHours);
            Guilds[guild.GId] = guild;
            JoinGuild(master, guild);
            foreach (string name in start.members)
            {
                Account member = FindByName(name);
                if (member != null && member.GuildId == 0)
                    JoinGuild(member, guild);
            }
        }

        public void JoinGuild(Account account, Guild guild)
        {
            guild.ReqMemberDic.Remove(account.Id);
            guild.MemberDic[account.Id] = GuildUserOf(account, guild);
            guild.serialUpdateGuildMember++;
            account.GuildId = guild.GId;
            foreach (Guild other in Guilds.Values)
            {
                if (other.ReqMemberDic.Remove(account.Id))
                    other.serialUpdateReqGuildMember++;
            }
        }

        public void LeaveGuild(Account account)
        {
            Guild guild;
            if (account.GuildId != 0 && Guilds.TryGetValue(account.GuildId, out guild))
            {
                guild.MemberDic.Remove(account.Id);
                guild.serialUpdateGuildMember++;
                guild.LeaveMemberTickDic[account.Id] = DateTime.UtcNow.Ticks;
            }
            account.GuildId = 0;
        }

        public Guild GuildOf(Account account)
        {
            Guild guild;
            return account.GuildId != 0 && Guilds.TryGetValue(account.GuildId, out guild) ? guild : null;
        }

        public string GuildName(Account account)
        {
            Guild guild = GuildOf(account);
            return guild != null ? guild.GName : string.Empty;
        }

        // ---- Records of an account as other players see them ----

        public GuildUserInfo GuildUserOf(Account account, Guild guild)
        {
            GuildUserInfo user = new GuildUserInfo();
            user.Id = account.Id;
            user.GId = guild != null ? guild.GId : 0;
            user.GName = guild != null ? guild.GName : string.Empty;
            user.PlayerName = account.Lord.PlayerName;
            user.LordLevel = account.Lord.LordLevel;
            user.LordIcon = account.Lord.LordIcon;
            user.ConTime = account.Lord.ConTime;
            return user;
        }

        public GuildUserInfoDTO GuildUserDtoOf(Account account)
        {
            GuildUserInfoDTO dto = new GuildUserInfoDTO();
            dto.Id = account.Id;
            dto.PlayerName = account.Lord.PlayerName;
            dto.LordLevel = account.Lord.LordLevel;
            dto.LordIcon = account.Lord.LordIcon;
            return dto;
        }

        /// <summary>Fills a friend record the way LordInfo.SyncMyInfoToFriend does.</summary>
        public T FriendOf<T>(Account account) where T : FriendBase, new()
        {
            T friend = new T();
            friend.Id = account.Id;
            friend.fId = account.Id;
            friend.GName = GuildName(account);
            friend.fName = account.Lord.PlayerName;
            friend.level = account.Lord.LordLevel;
            friend.conTime = account.Lord.ConTime;
            friend.LordIcon = account.Lord.LordIcon;
            friend.moreInfo = new ObjectArrayParam(new object[] { account.Lord.LordIcon });
            return friend;
        }

        public MyFriend MyFriendOf(Account owner, Account friendAccount)
        {
            MyFriend friend = FriendOf<MyFriend>(friendAccount);
            DateTime sent;
            friend.sendTime = owner.FriendSendTime.TryGetValue(friendAccount.Id, out sent) ? sent : DateTime.UtcNow.AddDays(-1);
            friend.useTime = DateTime.UtcNow.AddDays(-1);
            return friend;
        }

        public Arena NewArena(Account account)
        {
            Arena arena = new Arena();
            arena.Id = account.Id;
            arena.heroList = new List<ArenaHero>();
            arena.bNotRanked = true;
            arena.CoolTime = DateTime.UtcNow;
            arena.LockTime = DateTime.UtcNow.AddSeconds(-1);
            RefreshArena(account, arena);
            return arena;
        }

        public void RefreshArena(Account account, Arena arena)
        {
            arena.PlayerName = account.Lord.PlayerName;
            arena.LordLevel = account.Lord.LordLevel;
            arena.LordIcon = account.Lord.LordIcon;
        }

        public ArenaHero ArenaHeroOf(Account account, Hero hero, byte loc)
        {
            ArenaHero arenaHero = new ArenaHero();
            arenaHero.Id = account.Id;
            arenaHero.HeroId = hero.HeroId;
            arenaHero.HeroGrade = hero.HeroGrade;
            arenaHero.HeroUpGrade = hero.HeroUpGrade;
            arenaHero.HeroLevel = hero.HeroLevel;
            arenaHero.LocNo = loc;
            arenaHero.HeroSkill = new List<short>(hero.HeroSkill);
            arenaHero.BattlePower = hero.HeroLevel * 10 + hero.HeroGrade * 100;
            return arenaHero;
        }

        /// <summary>Arena ranks: registered records ordered by their rank, unranked ones last.</summary>
        public List<Arena> ArenaRanking()
        {
            return m_byId.Values.Where(a => a.Arena != null && !a.Arena.bNotRanked).Select(a => a.Arena).OrderBy(a => a.Rank).ToList();
        }

        public int NextArenaRank()
        {
            List<Arena> ranked = ArenaRanking();
            return ranked.Count == 0 ? 1 : ranked.Max(a => a.Rank) + 1;
        }

        public LeagueSystem.LeagueRankNow NewLeague(Account account)
        {
            LeagueSystem.LeagueRankNow league = new LeagueSystem.LeagueRankNow(0, account.Id);
            league.GId = account.GuildId;
            league.PlayerName = account.Lord.PlayerName;
            league.LordLevel = account.Lord.LordLevel;
            league.LordIcon = account.Lord.LordIcon;
            league.BattlePower = account.BattlePower();
            league.TopRecordDate = DateTime.UtcNow;
            return league;
        }

        public ShareData ShareOf(Account account)
        {
            return new ShareData(account.Lord.PlayerName, account.Lord.LordLevel, account.Lord.LordIcon);
        }
    }

    /// <summary>One post of the board service.</summary>
    public class BoardPost
    {
        public long id;
        public long serNo;
        public string userName;
        public int recom;
        public string body;
        public DateTime regTime;
        public HashSet<long> recommenders = new HashSet<long>();
    }
}
