// Game-server stand-in (stubs/GameServer): the stand-in's own data file (NewLord.json): what a new
// lord starts with, and the made-up players and guilds that populate the world (arena opponents,
// friend suggestions, guilds to join). Values are made up; hero and item vnums are the game's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    public class StartData
    {
        public StartLord lord = new StartLord();
        /// <summary>LordInfo.Tuto for a lord created with the tutorial skipped.</summary>
        public long tutorialDoneFlags = -1;
        public List<StartHero> heroes = new List<StartHero>();
        public Dictionary<string, int> items = new Dictionary<string, int>();
        public List<StartSoulStone> soulStones = new List<StartSoulStone>();
        public List<int> mainParty = new List<int>();
        /// <summary>Server events running (eServerEventType numbers): boosts and the boss-raid flag.</summary>
        public List<int> events = new List<int>();
        /// <summary>
        /// Events the lord's EventType shows as running, by EpicTales.IsEventPlaying's bit numbers (0 arena,
        /// 1 volcano island, 2/3 individual/ranking event boss, 4 treasure hunt, 5 point exchange).
        /// </summary>
        public List<int> eventBits = new List<int>();
        public List<StartPost> posts = new List<StartPost>();
        /// <summary>Coupon codes (sendCouponOPR): each gives its mail once per lord.</summary>
        public List<StartCoupon> coupons = new List<StartCoupon>();
        /// <summary>Rolling banners of the main screen (sendCommonDataInfoOPR), shown from yesterday for a month.</summary>
        public List<StartBanner> banners = new List<StartBanner>();
        public List<StartPlayer> others = new List<StartPlayer>();
        public List<StartGuild> guilds = new List<StartGuild>();
        /// <summary>Gems the shop prices a gold/stamina/summon buy at when the caller names no price.</summary>
        public int summonGem = 300;
        public int summonFriendShip = 100;
        /// <summary>Event summons of the shop's event tab (sendCommonDataInfoOPR), sold from yesterday for a month.</summary>
        public List<StartEventGacha> eventGachas = new List<StartEventGacha>();

        public static StartData Load(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new StartData();
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            return JsonSerializer.Deserialize<StartData>(File.ReadAllText(path), options) ?? new StartData();
        }
    }

    public class StartLord
    {
        public int LordLevel = 1;
        public int LordIcon;
        public int Gold;
        public int Gem;
        public int BlackStone;
        public int MaxBlackStone;
        public int SkillGem;
        public int MaxSkillGem = 10;
        public int FriendShip;
        public int AbyssTicket = 6;
        public int DungeonTicket = 3;
        public int HeroStoryTicket = 1;
        public int AutoBattleTicket;
        public int IslandTicket = 1;
        public int CoinExchangeCnt = 10;
        public int BlackStoneExchangeCnt = 10;

        public void ApplyTo(Lord lord)
        {
            lord.LordLevel = Math.Max(1, LordLevel);
            lord.LordIcon = LordIcon;
            lord.Gold = Gold;
            lord.Gem = Gem;
            lord.BlackStone = BlackStone;
            lord.MaxBlackStone = MaxBlackStone;
            lord.SkillGem = SkillGem;
            lord.MaxSkillGem = MaxSkillGem;
            lord.FriendShip = FriendShip;
            lord.AbyssTicket = (byte)AbyssTicket;
            lord.MaxAbyssTicket = (byte)AbyssTicket;
            lord.DungeonGold = lord.MaxDungeonGold = (byte)DungeonTicket;
            lord.DungeonGiant = lord.MaxDungeonGiant = (byte)DungeonTicket;
            lord.DungeonWeek = lord.MaxDungeonWeek = (byte)DungeonTicket;
            lord.HeroStoryTicket = HeroStoryTicket;
            lord.AutoBattleTicket = AutoBattleTicket;
            lord.BlueIslandTicket = IslandTicket;
            lord.RedIslandTicket = IslandTicket;
            lord.CoinExchangeCnt = CoinExchangeCnt;
            lord.BlackStoneExchangeCnt = BlackStoneExchangeCnt;
        }
    }

    public class StartHero
    {
        public int HeroId;
        public int HeroGrade;
        public int HeroLevel = 1;
        public int SoulStone;
        /// <summary>Only the hero's soul stones (not owned yet): grade 0.</summary>
        public bool Seed;
        /// <summary>Reinforcement of the hero's start equipment.</summary>
        public int EquipGrade;
    }

    public class StartSoulStone
    {
        public int Vnum;
        public int Grade;
    }

    public class StartEventGacha
    {
        /// <summary>The event tab's button index (1, 2 pick-up, 3 rate-up, 4 with the box gacha, 5 with the bonus count).</summary>
        public int idx;
        public int gem;
        /// <summary>Heroes drawn per summon.</summary>
        public int draws = 1;
        /// <summary>Hero vnums it draws from (empty: every hero of the table).</summary>
        public List<int> heroes = new List<int>();
    }

    public class StartPost
    {
        public string sender = string.Empty;
        public string title = string.Empty;
        public string body = string.Empty;
        /// <summary>Attachments as [vnum, count] pairs.</summary>
        public List<List<int>> attach = new List<List<int>>();
    }

    public class StartCoupon : StartPost
    {
        public string code = string.Empty;
    }

    public class StartBanner
    {
        /// <summary>Sprite under Texture/RollingBanner/.</summary>
        public string imageName = string.Empty;
        /// <summary>eRollingBannerType: the menu a tap on the banner opens.</summary>
        public int rollingType;
    }

    public class StartPlayer
    {
        public string PlayerName = string.Empty;
        public int LordLevel = 1;
        public int LordIcon;
        public int hoursAway;
        public long leagueScore;
        public bool friendRequest;
        public List<StartHero> heroes = new List<StartHero>();
    }

    public class StartGuild
    {
        public string GName = string.Empty;
        public int GMark = 1;
        public int GLevel = 1;
        public bool AutoJoin = true;
        public int JoinLevel = 1;
        public string Notice = string.Empty;
        public string Introduction = string.Empty;
        public string master = string.Empty;
        public List<string> members = new List<string>();
        /// <summary>Hours left of a guild dinner running when the server starts (0: none).</summary>
        public int meetingHours;
    }
}
