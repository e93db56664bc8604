// Game-server stand-in (stubs/GameServer): the shapes of LordInfo and HeroInfo as they travel.
// LordInfo.cs and HeroInfo.cs cannot be built into Game.dll on their own (their constructors and
// level helpers read EpicTales' tables), so the stand-in keeps records with the same wire members
// (the [LidParam] members, same names and types). The codec sends them as member maps, which the
// client turns into its LordInfo/HeroInfo by member name.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>The lord record of an account: LordInfo's wire members and nothing else.</summary>
    public class Lord
    {
        public Lord()
        {
            CreateDate = DateTime.UtcNow;
            ConTime = DateTime.UtcNow;
            OutTime = DateTime.UtcNow;
            PlayerName = string.Empty;
            RewardItem = new List<SvrRewardItem>();
            AddRewardItem = new List<SvrRewardItem>();
            partyInven = new Dictionary<byte, DicParty>();
            itemInven = new Dictionary<int, SvrItemInven>();
            equipedInven = new Dictionary<short, DicEquiped>();
            equipedMonster = new Dictionary<short, DicEquiped>();
            ShopMainHero = new List<int>();
            PackageShop = new SvrPackageShop(0);
            EventShop = new SvrEventShop();
            Cumulative = true;
            CumulativeCount = 1;
        }

        public long Id { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ConTime { get; set; }
        public DateTime OutTime { get; set; }
        public string PlayerName { get; set; }
        public int LordLevel { get; set; }
        public int LordExp { get; set; }
        public int LordFame { get; set; }
        public int Gold { get; set; }
        public int BlackStone { get; set; }
        public int MaxBlackStone { get; set; }
        public float BlackStoneTimePassed { get; set; }
        public int SkillGem { get; set; }
        public int MaxSkillGem { get; set; }
        public float SkillGemTimePassed { get; set; }
        public byte AbyssTicket { get; set; }
        public byte MaxAbyssTicket { get; set; }
        public float AbyssTimePassed { get; set; }
        public byte DungeonGold { get; set; }
        public byte MaxDungeonGold { get; set; }
        public float DungeonGoldTimePassed { get; set; }
        public byte DungeonGiant { get; set; }
        public byte MaxDungeonGiant { get; set; }
        public float DungeonGiantTimePassed { get; set; }
        public byte DungeonWeek { get; set; }
        public byte MaxDungeonWeek { get; set; }
        public float DungeonWeekTimePassed { get; set; }
        public int BlueIslandTicket { get; set; }
        public int RedIslandTicket { get; set; }
        public int Gem { get; set; }
        public int FriendShip { get; set; }
        public int EventCoin { get; set; }
        public int ShoesTicket { get; set; }
        public int LordIcon { get; set; }
        public int CoinExchangeCnt { get; set; }
        public int BlackStoneExchangeCnt { get; set; }
        public int SkillGemExchangeCnt { get; set; }
        public int AutoBattleTicket { get; set; }
        public int HeroStoryTicket { get; set; }
        public int HeroStoryPage { get; set; }
        public byte HeroStorySubPage { get; set; }
        public byte AdventureHeroStep { get; set; }
        public long AdventureCrownRewardRecv1 { get; set; }
        public long AdventureCrownRewardRecv2 { get; set; }
        public long AdventureCrownRewardRecv3 { get; set; }
        public int AdventureActCrownRewardRecv1 { get; set; }
        public int AdventureActCrownRewardRecv2 { get; set; }
        public int AdventureActCrownRewardRecv3 { get; set; }
        public byte ArenaResetCnt { get; set; }
        public byte HeroStoryResetCnt { get; set; }
        public int RewardCnt { get; set; }
        public List<SvrRewardItem> RewardItem { get; set; }
        public List<SvrRewardItem> AddRewardItem { get; set; }
        public Dictionary<byte, DicParty> partyInven { get; set; }
        public Dictionary<int, SvrItemInven> itemInven { get; set; }
        public Dictionary<short, DicEquiped> equipedInven { get; set; }
        public Dictionary<short, DicEquiped> equipedMonster { get; set; }
        public float SummonBuyTime1 { get; set; }
        public float SummonBuyTime5 { get; set; }
        public byte SummonBuyCount5 { get; set; }
        public byte GoldBuyCount5 { get; set; }
        public byte ShoesBuyCount5 { get; set; }
        public float GoldBuyTime { get; set; }
        public float ShoesBuyTime { get; set; }
        public int GemBagCount { get; set; }
        public long Tuto { get; set; }
        public int AbyssTuto { get; set; }
        public int HeroStoryTuto { get; set; }
        public bool AttendReward { get; set; }
        public byte AttendCount { get; set; }
        public byte AttendMonth { get; set; }
        public bool BeginnerLoginReward { get; set; }
        public byte BeginnerLoginCount { get; set; }
        public bool Cumulative { get; set; }
        public int CumulativeCount { get; set; }
        public int AchievementScore { get; set; }
        public List<int> ShopMainHero { get; set; }
        public SvrPackageShop PackageShop { get; set; }
        public SvrEventShop EventShop { get; set; }
        public int GemFirstBuy { get; set; }
        public byte TrophyShopItem1Count { get; set; }
        public float TrophyBuyTime3 { get; set; }
        public float TrophyBuyTime4 { get; set; }
        public int TrophyShoesBagCount { get; set; }
        public int TrophyShopFirstBuy { get; set; }
        public float TrophyBuyTime5 { get; set; }
        public int EventType { get; set; }
        public bool ResetMarathon { get; set; }
        public int QuestStep { get; set; }
        public byte AgeType { get; set; }
        public int TotalPurchase { get; set; }
    }

    /// <summary>One hero of an account: HeroInfo's wire members.</summary>
    public class Hero
    {
        public Hero()
        {
            HeroSkill = new List<short> { 1, 1, 1, 1, 1 };
            HeroHp = 100;
        }

        public long Id { get; set; }
        public short HeroId { get; set; }
        public byte HeroGrade { get; set; }
        public byte HeroUpGrade { get; set; }
        public short HeroLevel { get; set; }
        public int HeroExp { get; set; }
        public byte Absorption { get; set; }
        public byte Transcendence { get; set; }
        public List<short> HeroSkill { get; set; }
        public short HeroHp { get; set; }
        public short HeroMp { get; set; }
        public int SoulStone { get; set; }
        public int TranscendenceStone { get; set; }
        public short HeroTraining { get; set; }
        public short TrainingPt { get; set; }
        public bool UseGoldenIsland { get; set; }
    }
}
