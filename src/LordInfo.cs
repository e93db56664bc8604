/*
 * Holds one player's persistent profile on the server and keeps its time-regenerated resources
 * current. Gold and Gem are split into cash and free parts behind combined totals, and spending
 * draws from the cash part first. Each regenerating counter (BlackStone, SkillGem, AbyssTicket and
 * three dungeon counters) keeps a count, a maximum, a regen tick and leftover seconds. Its Refresh
 * method turns elapsed time into whole points, its Has method refreshes and then checks, and its
 * Use method calls Has before subtracting. The Sync methods copy profile fields into friend, arena
 * and guild records and report whether anything changed, and AddLordExp applies level-ups from the
 * shared level tables.
 */
using System;
using System.Collections.Generic;
using Locus.NetMessage;
using Common.Database.Vo;
using Common.Util;

using ArenaSystem;
using FriendSystem;
using GuildSystem;

/// <summary>
/// Player profile that also implements the arena, friend and guild user interfaces, through the
/// Sync methods and the ForExternalSystem methods below.
/// </summary>
public class LordInfo : BaseDBInfo, IArenaUser, IUser, IFriendUser, IGuildUser
{
	/// <summary>
	/// Sets every collection to an empty instance so callers can add to it without a null check.
	/// Gives each counter its starting maximum and regen state, while the counts themselves stay at
	/// their zero defaults.
	/// </summary>
	public LordInfo()
	{
        RewardItem = new List<SvrRewardItem>();
        AddRewardItem = new List<SvrRewardItem>();

		itemInven = new Dictionary<int, SvrItemInven>();

		equipedInven = new Dictionary<short, DicEquiped>();
		equipedMonster = new Dictionary<short, DicEquiped>();

		partyInven = new Dictionary<byte, DicParty>();

		// Default maximums. The parameterized constructor replaces MaxBlackStone with the
		// level-table value, and the other maximums keep these numbers.
		MaxBlackStone = 60;
		MaxSkillGem = 10;
		MaxAbyssTicket = 6;
		MaxDungeonGold = 3;
		MaxDungeonGiant = 3;
        MaxDungeonWeek = 3;

		BlackStoneTimePassed = 0;
		SkillGemTimePassed = 0;
		AbyssTimePassed = 0;
		DungeonGoldTimePassed = 0;
		DungeonGiantTimePassed = 0;
		DungeonWeekTimePassed = 0;

		// Every regen tick starts at construction time, so the first Refresh of each counter
		// measures elapsed time from object creation.
		BlackStoneRegenTick = DateTime.UtcNow.Ticks;
		SkillGemRegenTick = DateTime.UtcNow.Ticks;
		AbyssRegenTick = DateTime.UtcNow.Ticks;
		DungeonGoldRegenTick = DateTime.UtcNow.Ticks;
		DungeonGiantRegenTick = DateTime.UtcNow.Ticks;
		DungeonWeekRegenTick = DateTime.UtcNow.Ticks;

		CreateDate = DateTime.UtcNow; // 디폴트
		ConTime = DateTime.UtcNow;
		OutTime = DateTime.UtcNow;
		
		CoinExchangeCnt = 10;
		BlackStoneExchangeCnt = 10;
		SkillGemExchangeCnt = 0;
		AutoBattleTicket = 0;
		ArenaResetCnt = 0;
		HeroStoryResetCnt = 0;
		
		SummonBuyTime1 = 0;				// 서버 자체 시간(날짜 비교)
		SummonBuyTime5 = 0;				// 서버 자체 시간(날짜 비교)
		SummonBuyCount5 = 0;
		GoldBuyTime = 0;
		GoldBuyCount5 = 0;
		ShoesBuyTime = 0;
		ShoesBuyCount5 = 0;
		
		HeroStoryTicket = 1;
		HeroStoryPage = 0;
		HeroStorySubPage = 0;
		
		GemBagCount = 0;

		Tuto = 0;
		AbyssTuto = 0;
		HeroStoryTuto = 0;

		AttendReward = false;
		AttendCount = 0;
		AttendMonth = 0;

		BeginnerLoginReward = false;
		BeginnerLoginCount = 0;

		Cumulative = true;
		CumulativeCount = 1;

        AchievementScore = 0;

		// GName starts empty rather than null. SyncMyInfoToFriend also turns a null GName into an
		// empty string before comparing.
		GName = string.Empty;

		ShopMainHero = new List<int>();
		PackageShop = new SvrPackageShop();
		EventShop = new SvrEventShop();

		GemFirstBuy = 0;
		TrophyShopItem1Count = 0;

		TrophyBuyTime3 = 0;
		TrophyBuyTime4 = 0;
		
		TrophyShoesBagCount = 0;
		
		TrophyShopFirstBuy = 0;
		TrophyBuyTime5 = 0;
		
		AdventureHeroStep = 0;
		AdventureCrownRewardRecv1 = 0; // 08291403
		AdventureCrownRewardRecv2 = 0; // 08291403
		AdventureCrownRewardRecv3 = 0; // 08291403
		AdventureActCrownRewardRecv1 = 0; // 08291403
		AdventureActCrownRewardRecv2 = 0; // 08291403
		AdventureActCrownRewardRecv3 = 0; // 08291403

		BlueIslandTicket = 1;
		RedIslandTicket = 1;

        BringList = new List<long>();

        RecommandUserId = 0;

        PointUpRatio = 0;

		EventType = 0;

		ResetMarathon = false;

		QuestStep = 0;

		bNotifyGive = true;

		AgeType = 0;
		TotalPurchase = 0;
	}

	/// <summary>
	/// Chains to the parameterless constructor first, so all defaults above are in place before the
	/// given values overwrite some of them.
	/// </summary>
	public LordInfo(long id, string newPlayerName, int LordLevel, int LordExp, int LordFame, int Gold, int BlackStone, 
	                int Gem, int FriendShip, int SkillGem, int LordIcon, long Tuto) : this()
	{
		Id = id;
        PlayerName = newPlayerName;
		this.LordLevel = LordLevel;
		this.LordExp = LordExp;
		this.LordFame = LordFame;
		// Goes through the Gold setter. With GoldCash and GoldFree both still zero, the whole
		// amount lands in GoldFree: Gold 500 gives GoldFree 500 and GoldCash 0. The Gem assignment
		// below works the same way.
		this.Gold = Gold;
		this.BlackStone = BlackStone;
		// MaxBlackStone comes from row 1 of the level table, indexed by LordLevel, so LordLevel
		// must be a valid index there. BlackStone itself is not clamped to this maximum.
		MaxBlackStone = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[1].level[LordLevel];
		this.Gem = Gem;
		this.FriendShip = FriendShip;
		EventCoin = 0;
		ShoesTicket = 0;
		this.SkillGem = SkillGem;
		this.LordIcon = LordIcon;
		this.Tuto = Tuto;

		// These starting values equal the default maximums from the chained constructor.
		// AbyssTicket and the three dungeon counters therefore start full, and their Refresh
		// methods return at once until something is used.
		AbyssTicket = 6;
		DungeonGold = 3;
		DungeonGiant = 3;
		DungeonWeek = 3;

		bNotifyGive = true;
	}

	#region Basic Info
	
	[LidParam]
	public virtual long Id { get; set; }
    public virtual string GName { get; set; }
	[LidParam]
	public virtual DateTime CreateDate { get { return _CreateDate.CheckDate(false); } set { _CreateDate = value.CheckDate(false); } }
	public virtual DateTime _CreateDate { get; set; }
	[LidParam]
	public virtual DateTime ConTime { get { return _ConTime.CheckDate(false); } set { _ConTime = value.CheckDate(false); } }
	public virtual DateTime _ConTime { get; set; }
	[LidParam]
	public virtual DateTime OutTime { get { return _OutTime.CheckDate(false); } set { _OutTime = value.CheckDate(false); } }
	public virtual DateTime _OutTime { get; set; }
	[LidParam]
	public virtual string PlayerName { get; set; }
	[LidParam]
	public virtual int LordLevel { get; set; }
	[LidParam]
	public virtual int LordExp { get; set; }
	[LidParam]
	public virtual int LordFame { get; set; }
	[LidParam]
	public virtual int Gold { get { return GoldCash + GoldFree; } set { int c = value; int _c = GoldCash + GoldFree; GoldFree += c - _c; } }
	[LidParam]
	public virtual int BlackStone { get; set; }
	[LidParam]
	public virtual int MaxBlackStone { get; set; }
	[LidParam]
	public virtual float BlackStoneTimePassed { get; set; }
	/// <summary>
	/// Regen ticks are UTC DateTime ticks (100 ns units), which the Refresh methods divide by
	/// 10,000,000 to get seconds. The TimePassed fields hold the seconds already counted toward the
	/// next point.
	/// </summary>
	public virtual long BlackStoneRegenTick { get; set; }
	[LidParam]
	public virtual int SkillGem { get; set; }
	[LidParam]
	public virtual int MaxSkillGem { get; set; }
	[LidParam]
	public virtual float SkillGemTimePassed { get; set; }
	public virtual long SkillGemRegenTick { get; set; }
	[LidParam]
	public virtual byte AbyssTicket { get; set; }
	[LidParam]
	public virtual byte MaxAbyssTicket { get; set; }
	[LidParam]
	public virtual float AbyssTimePassed { get; set; }
	public virtual long AbyssRegenTick { get; set; }
	[LidParam]
	public virtual byte DungeonGold { get; set; }
	[LidParam]
	public virtual byte MaxDungeonGold { get; set; }
	[LidParam]
	public virtual float DungeonGoldTimePassed { get; set; }
	public virtual long DungeonGoldRegenTick { get; set; }
	[LidParam]
	public virtual byte DungeonGiant { get; set; }
	[LidParam]
	public virtual byte MaxDungeonGiant { get; set; }
	[LidParam]
	public virtual float DungeonGiantTimePassed { get; set; }
	public virtual long DungeonGiantRegenTick { get; set; }
	[LidParam]
	public virtual byte DungeonWeek { get; set; }
	[LidParam]
	public virtual byte MaxDungeonWeek { get; set; }
	[LidParam]
	public virtual float DungeonWeekTimePassed { get; set; }
	public virtual long DungeonWeekRegenTick { get; set; }
	[LidParam]
	public virtual int BlueIslandTicket { get; set; }
	[LidParam]
	public virtual int RedIslandTicket { get; set; }
	[LidParam]
	public virtual int Gem { get { return GemCash + GemFree; } set { int c = value; int _c = GemCash + GemFree; GemFree += c - _c; } }
	/// <summary>
	/// These are the cash and free parts behind Gem and Gold. AddGold, AddGem and AddGemPer spend
	/// the cash part before the free part, and AddGoldCash and AddGemCash credit the cash part
	/// directly.
	/// </summary>
	public virtual int GemCash { get; set; }
	public virtual int GemFree { get; set; }
	public virtual int GoldCash { get; set; }
	public virtual int GoldFree { get; set; }
	[LidParam]
	public virtual int FriendShip { get; set; }
	[LidParam]
	public virtual int EventCoin { get; set; }
	[LidParam]
	public virtual int ShoesTicket { get; set; }
	[LidParam]
	public virtual int LordIcon { get; set; }
	[LidParam]
	public virtual int CoinExchangeCnt { get; set; }
	[LidParam]
	public virtual int BlackStoneExchangeCnt { get; set; }
	[LidParam]
	public virtual int SkillGemExchangeCnt { get; set; }
	[LidParam]
	public virtual int AutoBattleTicket { get; set; }
	[LidParam]
	public virtual int HeroStoryTicket { get; set; }
	[LidParam]
	public virtual int HeroStoryPage { get; set; }
	[LidParam]
	public virtual byte HeroStorySubPage { get; set; }
	[LidParam]
	public virtual byte AdventureHeroStep { get; set; }
	[LidParam]
	public virtual long AdventureCrownRewardRecv1 { get; set; } // 08291403
	[LidParam]
	public virtual long AdventureCrownRewardRecv2 { get; set; } // 08291403
	[LidParam]
	public virtual long AdventureCrownRewardRecv3 { get; set; } // 08291403
	[LidParam]
	public virtual int AdventureActCrownRewardRecv1 { get; set; } // 08291403
	[LidParam]
	public virtual int AdventureActCrownRewardRecv2 { get; set; } // 08291403
	[LidParam]
	public virtual int AdventureActCrownRewardRecv3 { get; set; } // 08291403
	[LidParam]
	public virtual byte ArenaResetCnt { get; set; }
	[LidParam]
	public virtual byte HeroStoryResetCnt { get; set; }
	[LidParam]
	public virtual int RewardCnt { get; set; }
    [LidParam]
    public virtual List<SvrRewardItem> RewardItem { get; set; }
    [LidParam]
    public virtual List<SvrRewardItem> AddRewardItem { get; set; }
	[LidParam]
	public virtual Dictionary<byte, DicParty> partyInven { get; set; }
	[LidParam]
	public virtual Dictionary<int, SvrItemInven> itemInven { get; set; }
	[LidParam]
	public virtual Dictionary<short, DicEquiped> equipedInven { get; set; }
	[LidParam]
	public virtual Dictionary<short, DicEquiped> equipedMonster { get; set; }
	[LidParam]
	public virtual float SummonBuyTime1 { get; set; }
	[LidParam]
	public virtual float SummonBuyTime5 { get; set; }
	[LidParam]
	public virtual byte SummonBuyCount5 { get; set; }
	[LidParam]
	public virtual byte GoldBuyCount5 { get; set; }
	[LidParam]
	public virtual byte ShoesBuyCount5 { get; set; }
	[LidParam]
	public virtual float GoldBuyTime { get; set; }
	[LidParam]
	public virtual float ShoesBuyTime { get; set; }
	[LidParam]
	public virtual int GemBagCount { get; set; }
	[LidParam]
	public virtual long Tuto { get; set; }
	[LidParam]
	public virtual int AbyssTuto { get; set; }
	[LidParam]
	public virtual int HeroStoryTuto { get; set; }
	[LidParam]
	public virtual bool AttendReward { get; set; }
	[LidParam]
	public virtual byte AttendCount { get; set; }
	[LidParam]
	public virtual byte AttendMonth { get; set; }
	[LidParam]
	public virtual bool BeginnerLoginReward { get; set; }
	[LidParam]
	public virtual byte BeginnerLoginCount { get; set; }
	[LidParam]
	public virtual bool Cumulative { get; set; }
	[LidParam]
	public virtual int CumulativeCount { get; set; }
    [LidParam]
    public virtual int AchievementScore { get; set; }
    [LidParam]
    public virtual List<int> ShopMainHero { get; set; }
    [LidParam]
    public virtual SvrPackageShop PackageShop { get; set; }
    [LidParam]
    public virtual SvrEventShop EventShop { get; set; }
    [LidParam]
    public virtual int GemFirstBuy { get; set; }
    [LidParam]
    public virtual byte TrophyShopItem1Count { get; set; }
    [LidParam]
    public virtual float TrophyBuyTime3 { get; set; }
    [LidParam]
    public virtual float TrophyBuyTime4 { get; set; }
    [LidParam]
    public virtual int TrophyShoesBagCount { get; set; }
    [LidParam]
    public virtual int TrophyShopFirstBuy { get; set; }
    [LidParam]
    public virtual float TrophyBuyTime5 { get; set; }
	
	[LidParam]
	public virtual int EventType { get; set; }

	public virtual bool bNotifyGive { get; set; }

    public virtual List<long> BringList { get; set; }

    public virtual long RecommandUserId { get; set; }

    public virtual float PointUpRatio { get; set; }

	[LidParam]
	public virtual bool ResetMarathon { get; set; }
	[LidParam]
	public virtual int QuestStep { get; set; }

	[LidParam]
	public virtual byte AgeType { get; set; }
	[LidParam]
	public virtual int TotalPurchase { get; set; }

	/// <summary>
	/// External systems get their identity from Id and LordLevel. The language is the fixed value
	/// English, whatever the player data holds.
	/// </summary>
	public virtual long GetUserIdForExternalSystem() { return Id; }
	public virtual int GetLevelForExternalSystem() { return LordLevel; }
	public virtual eLanguage GetLanguageForExternalSystem() { return eLanguage.English; }

	/// <summary>
	/// Copies each differing field into the friend record. Returns true if any field was written or
	/// if the extra-info block counted as changed. It also changes this object, because a null
	/// GName becomes empty before the comparison.
	/// </summary>
	public virtual bool SyncMyInfoToFriend(FriendBase friend)
	{
		bool bChanged = false;

		if ( friend.fId != Id )
		{
			friend.fId = Id;
			bChanged = true;
		}

		if ( friend.level != LordLevel )
		{
			friend.level = LordLevel;
			bChanged = true;
		}

		if ( GName == null ) GName = string.Empty;
		if ( friend.GName != GName )
		{
			friend.GName = GName;
			bChanged = true;
		}

		if ( friend.fName != PlayerName )
		{
			friend.fName = PlayerName;
			bChanged = true;
		}

		if ( friend.conTime != ConTime )
		{
			friend.conTime = ConTime;
			bChanged = true;
		}

		if ( friend.LordIcon != LordIcon )
		{
			friend.LordIcon = LordIcon;
			bChanged = true;
		}

		// moreInfo is replaced on every call with a one-element array holding LordIcon; the checks
		// below only decide whether that replacement counts as a change. A missing block, null
		// data or a length other than one counts as changed, but a null first element does not.
		// The comparison is by string, so a stored value whose text matches the icon number counts
		// as unchanged.
		object[] newInfo = new object[1];
		
		if (friend.moreInfo == null || friend.moreInfo.data == null || friend.moreInfo.data.Length != 1)
		{
			bChanged = true;
		}
		else if ( friend.moreInfo.data[0] != null )
		{
			if ( friend.moreInfo.data[0].ToString() != LordIcon.ToString() )
			{
				bChanged = true;
			}
		}

		newInfo[0] = LordIcon;

		friend.moreInfo = new ObjectArrayParam(newInfo);
		
		return bChanged;
	}

	/// <summary>
	/// Unlike the other sync methods, this writes every field without comparing and reports
	/// nothing. Its extra-info slot carries LordFame rather than LordIcon.
	/// </summary>
	public virtual void SyncMyInfoToFriendGift(FriendGift friend)
	{
		friend.fId = Id;
		friend.fName = PlayerName;

		object[] giftInfo = new object[1];
		giftInfo[0] = LordFame;

		friend.moreInfo = new ObjectArrayParam(giftInfo);
	}

    // 08291403
    public virtual bool SyncMyInfoToArena(ArenaSystem.Arena user)
	{
		// Copies Id, PlayerName, LordLevel and LordIcon into the arena record where they differ,
		// and returns true if any of them was written.
		bool bChanged = false;

		if ( user.Id != Id )
		{
			user.Id = Id;
			bChanged = true;
		}

		if ( user.PlayerName != PlayerName )
		{
			user.PlayerName = PlayerName;
			bChanged = true;
		}

		if ( user.LordLevel != LordLevel )
		{
			user.LordLevel = LordLevel;
			bChanged = true;
		}

		if ( user.LordIcon != LordIcon )
		{
			user.LordIcon = LordIcon;
			bChanged = true;
		}

		return bChanged;
	}

	/// <summary>
	/// Same four fields and the same change rule as SyncMyInfoToArena, applied to the story arena
	/// record.
	/// </summary>
	public virtual bool SyncMyInfoToArenaStory(ArenaSystem.ArenaStoryBase user)
	{
		bool bChanged = false;
		
		if ( user.Id != Id )
		{
			user.Id = Id;
			bChanged = true;
		}
		
		if ( user.PlayerName != PlayerName )
		{
			user.PlayerName = PlayerName;
			bChanged = true;
		}
		
		if ( user.LordLevel != LordLevel )
		{
			user.LordLevel = LordLevel;
			bChanged = true;
		}
		
		if ( user.LordIcon != LordIcon )
		{
			user.LordIcon = LordIcon;
			bChanged = true;
		}
		
		return bChanged;
	}

    #endregion

    /// <summary>
    /// Pulls the guild name the other way, into this profile. The comparison reads a null guild
    /// name as empty, but the assignment takes user.GName as it is. So a null guild name replaces a
    /// non-empty GName with null and returns true, while null against an empty GName counts as no
    /// change.
    /// </summary>
    public virtual bool SyncGuildInfoToMyInfo(GuildSystem.GuildUserInfo user)
    {
        string sName = user.GName;
        if (sName == null) sName = string.Empty;
        if (GName != sName)
        {
            GName = user.GName;
            return true;
        }

        return false;
    }

    public virtual bool SyncMyInfoToGuild(GuildSystem.GuildUserInfo user)
    {
        bool bChanged = false;
        // Refreshes GName from the guild record first. Its result is discarded, so a guild-name
        // update alone does not make this method return true.
        SyncGuildInfoToMyInfo(user);

        if (user.Id != Id)
        {
            user.Id = Id;
            bChanged = true;
        }

        if (user.PlayerName != PlayerName)
        {
            user.PlayerName = PlayerName;
            bChanged = true;
        }

        if (user.LordLevel != LordLevel)
        {
            user.LordLevel = LordLevel;
            bChanged = true;
        }

        if (user.LordIcon != LordIcon)
        {
            user.LordIcon = LordIcon;
            bChanged = true;
        }

        if (user.ConTime != ConTime)
        {
            user.ConTime = ConTime;
            bChanged = true;
        }

        return bChanged;
    }
    
    /// <summary>
    /// Gold and Gem print as the combined cash-plus-free totals.
    /// </summary>
    public virtual void printLordInfo()
	{
		DBG.Log(" --- LordInfo --- ");
		DBG.Log("ID : " + Id );
		DBG.Log("LordLevel : " + LordLevel );
		DBG.Log("LordExp : " + LordExp );
		DBG.Log("LordFame : " + LordFame );
		DBG.Log("Gold : " + Gold );
		DBG.Log("BlackStone : " + BlackStone );
		DBG.Log("Gem : " + Gem );
		DBG.Log("FriendShip : " + FriendShip );
		DBG.Log("SkillGem : " + SkillGem );
		DBG.Log("LordIcon : " + LordIcon );
	}
	
	/// <summary>
	/// The payload is Id in its default string form.
	/// </summary>
	public virtual string GetPayload()
	{
		return string.Format("{0}", Id.ToString());
	}

    /// <summary>
    /// Adds experience and applies as many level-ups as it covers, returning true if at least one
    /// happened. A zero or negative amount returns false before anything changes. levelStep reports
    /// the milestone reached, from 1 at level 10 to 8 at level 80. When several milestones are
    /// passed in one call it keeps the last one, and it stays 0 if none was passed.
    /// </summary>
    public virtual bool AddLordExp(int AddExp, out int levelStep)    // 3군단 귀족 계급 보상 08251851
    {
        levelStep = 0;  // 08251851

        bool bLevelUP = false;
        int iAddExp = AddExp;
        if (iAddExp <= 0) return bLevelUP;

        int iNextExp = 0;

        LordExp += iAddExp;

        // Row 0 of the level table gives the experience needed per level: entry n is the amount to
        // go from level n-1 to n. It must have an entry at LordLevel + 1 for every level below the
        // maximum.
        List<int> lordEXPList = new List<int>(EpicTales.s_Instance.m_protoDataMgr.levelElementDic[0].level);

        while (true)
        {
            // At the maximum level, experience is set to zero, so any excess, including what was
            // just added, is dropped.
            if (LordLevel == Const.c_iMaxLordLevel)
            {
                LordExp = 0;
                break;
            }

            iNextExp = lordEXPList[LordLevel + 1];

            // Experience carries over between levels. At level 5 with 90 exp and thresholds of 100
            // for level 6 and 150 for level 7, adding 200 gives 290. That becomes level 6 with
            // 190, then level 7 with 40, and the loop stops if 40 is below the level-8 threshold.
            if (LordExp < iNextExp) break;

            LordLevel = (LordLevel + 1);
            if (LordLevel == 10) // 08251851
                levelStep = 1;
            else if (LordLevel == 20)    // 08251851
                levelStep = 2;
            else if (LordLevel == 30)    // 08251851
                levelStep = 3;
            else if (LordLevel == 40)    // 08251851
                levelStep = 4;
            else if (LordLevel == 50)    // 08251851
                levelStep = 5;
            else if (LordLevel == 60)    // 08251851
                levelStep = 6;
            else if (LordLevel == 70)    // 08251851
                levelStep = 7;
            else if (LordLevel == 80)    // 08251851
                levelStep = 8;

            LordExp -= iNextExp;
            bLevelUP = true;

            // Each level gained resets MaxBlackStone from row 1 and adds the row-2 amount through
            // AddShoes. AddShoes refreshes regeneration first and does not clamp to the new
            // maximum.
            MaxBlackStone = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[1].level[LordLevel];

            int iUpMovement = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[2].level[LordLevel];
            AddShoes(iUpMovement);
        }

        return bLevelUP;
    }

    /// <summary>
    /// Turns the time since BlackStoneRegenTick into whole points, one per 180 seconds. It does
    /// nothing while the count is at or above the maximum, so the tick is not advanced while full.
    /// </summary>
    public virtual void RefreshBlackStoneCount()
    {
        if (BlackStone >= MaxBlackStone) return;

        const int iMaxSec = 3 * 60;
        int decreaseCount = BlackStone;

        // Take 500 seconds elapsed with BlackStone at 10 of 60: two periods (360 s) are earned.
        // BlackStone becomes 12, TimePassed 140, and the tick moves forward 360 s so the remaining
        // 140 s still count next time.
        float iTimeDiff = (DateTime.UtcNow.Ticks - BlackStoneRegenTick) / 10000000.0f;
        int decreaseSend = (int)(iTimeDiff / iMaxSec);
        if (decreaseSend > MaxBlackStone) decreaseSend = MaxBlackStone;

        Int16 decrease = (Int16)decreaseSend;

        decreaseCount = (Int16)(BlackStone + decrease);
        // On reaching the cap, leftover seconds are discarded and the timer restarts from now.
        // Otherwise the tick advances only by the whole periods consumed.
        if (decreaseCount >= MaxBlackStone)
        {
            decreaseCount = MaxBlackStone;
            BlackStoneRegenTick = DateTime.UtcNow.Ticks;
            BlackStoneTimePassed = 0;
        }
        else
        {
            BlackStoneTimePassed = iTimeDiff - decrease * iMaxSec;
            BlackStoneRegenTick += decrease * iMaxSec * 10000000L;
        }
        BlackStone = decreaseCount;
    }

    // sCount 만큼 사용할수 있는지
    public virtual ErrorCode HasBlackStone(int useCount)
    {
        // Refreshes first so the check sees regenerated points. A call can therefore change
        // BlackStone and the regen tick even when it only reports.
        RefreshBlackStoneCount();
        if (BlackStone < useCount) return ErrorCode.NotEnoughBlackStone;
        return ErrorCode.Ok;
    }

    // sCount 만큼 값 차감, 체력회복 설정
    public virtual ErrorCode UseBlackStone(int useCount)
    {
        // Records whether the counter was full before spending. While full, Refresh leaves the
        // tick unchanged, so it may be far in the past. Restarting it below when the count drops
        // from full keeps the next Refresh from granting points for the time spent full.
        bool bCheck = false;
        if (BlackStone >= MaxBlackStone) bCheck = true;

        ErrorCode ret = HasBlackStone(useCount);
        // Any nonzero result from HasBlackStone is reported as NotEnoughBlackStone, and nothing is
        // subtracted.
        if (ret != 0) return ErrorCode.NotEnoughBlackStone; // error
        BlackStone -= (int)useCount;

        if (BlackStone < MaxBlackStone && bCheck)
        {
            BlackStoneRegenTick = DateTime.UtcNow.Ticks;
            BlackStoneTimePassed = 0;
        }

        return ErrorCode.Ok;
    }

    /// <summary>
    /// Same scheme as RefreshBlackStoneCount, at one point per hour (3600 s) up to MaxSkillGem. For
    /// example, 7200 s elapsed at 3 of 10 gives 5.
    /// </summary>
    public virtual void RefreshSkillGemCount()
    {
        if (SkillGem >= MaxSkillGem) return;

        const int iMaxSec = 60 * 60;
        int decreaseCount = SkillGem;

        float iTimeDiff = (DateTime.UtcNow.Ticks - SkillGemRegenTick) / 10000000.0f;
        int decreaseSend = (int)(iTimeDiff / iMaxSec);
        if (decreaseSend > MaxSkillGem) decreaseSend = MaxSkillGem;

        Int16 decrease = (Int16)decreaseSend;

        decreaseCount = (Int16)(SkillGem + decrease);
        if (decreaseCount >= MaxSkillGem)
        {
            decreaseCount = MaxSkillGem;
            SkillGemRegenTick = DateTime.UtcNow.Ticks;
            SkillGemTimePassed = 0;
        }
        else
        {
            SkillGemTimePassed = iTimeDiff - decrease * iMaxSec;
            SkillGemRegenTick += decrease * iMaxSec * 10000000L;
        }
        SkillGem = decreaseCount;
    }

    // sCount 만큼 사용할수 있는지
    public virtual ErrorCode HasSkillGem(int useCount)
    {
        RefreshSkillGemCount();
        if (SkillGem < useCount) return ErrorCode.NotEnoughSkillGem;
        return ErrorCode.Ok;
    }

    // sCount 만큼 값 차감, 체력회복 설정
    public virtual ErrorCode UseSkillGem(int useCount)
    {
        // Same full-before-use rule as UseBlackStone: the hour timer restarts only when this use
        // takes a full SkillGem counter below its maximum.
        bool bCheck = false;
        if (SkillGem >= MaxSkillGem) bCheck = true;

        ErrorCode ret = HasSkillGem(useCount);
        if (ret != 0) return ErrorCode.NotEnoughSkillGem; // error
        SkillGem -= (int)useCount;

        if (SkillGem < MaxSkillGem && bCheck)
        {
            SkillGemRegenTick = DateTime.UtcNow.Ticks;
            SkillGemTimePassed = 0;
        }

        return ErrorCode.Ok;
    }

    /// <summary>
    /// Same scheme at one ticket per 1800 s, using byte arithmetic. With the default maximum of 6,
    /// 4000 s elapsed at 2 tickets gives 4 and keeps 400 s as AbyssTimePassed.
    /// </summary>
    public virtual void RefreshAbyssTicketCount()
    {
        if (AbyssTicket >= MaxAbyssTicket) return;

        const int iMaxSec = 30 * 60;
        byte decreaseCount = AbyssTicket;

        float iTimeDiff = (DateTime.UtcNow.Ticks - AbyssRegenTick) / 10000000.0f;
        int decreaseSend = (int)(iTimeDiff / iMaxSec);
        if (decreaseSend > MaxAbyssTicket) decreaseSend = MaxAbyssTicket;

        byte decrease = (byte)decreaseSend;

        decreaseCount = (byte)(AbyssTicket + decrease);
        if (decreaseCount >= MaxAbyssTicket)
        {
            decreaseCount = MaxAbyssTicket;
            AbyssRegenTick = DateTime.UtcNow.Ticks;
            AbyssTimePassed = 0;
        }
        else
        {
            AbyssTimePassed = iTimeDiff - decrease * iMaxSec;
            AbyssRegenTick += decrease * iMaxSec * 10000000L;
        }
        AbyssTicket = decreaseCount;
    }

    // sCount 만큼 사용할수 있는지
    public virtual ErrorCode HasAbyssTicket(byte useCount)
    {
        RefreshAbyssTicketCount();
        // A shortage is reported as the generic NotEnoughCount, as it is for the three dungeon
        // counters.
        if (AbyssTicket < useCount) return ErrorCode.NotEnoughCount;
        return ErrorCode.Ok;
    }

    // sCount 만큼 값 차감, 체력회복 설정
    public virtual ErrorCode UseAbyssTicket(byte useCount)
    {
        // Same restart-on-leaving-full rule as UseBlackStone.
        bool bCheck = false;
        if (AbyssTicket >= MaxAbyssTicket) bCheck = true;

        ErrorCode ret = HasAbyssTicket(useCount);
        if (ret != 0) return ErrorCode.NotEnoughCount; // error
        AbyssTicket -= (byte)useCount;

        if (AbyssTicket < MaxAbyssTicket && bCheck)
        {
            AbyssRegenTick = DateTime.UtcNow.Ticks;
            AbyssTimePassed = 0;
        }

        return ErrorCode.Ok;
    }

    /// <summary>
    /// Same 1800 s scheme as RefreshAbyssTicketCount, for the gold dungeon counter. With the
    /// default maximum of 3, 5400 s or more at zero refills it fully and restarts the timer.
    /// </summary>
    public virtual void RefreshDungeonGoldCount()
    {
        if (DungeonGold >= MaxDungeonGold) return;

        const int iMaxSec = 30 * 60;
        byte decreaseCount = DungeonGold;

        float iTimeDiff = (DateTime.UtcNow.Ticks - DungeonGoldRegenTick) / 10000000.0f;
        int decreaseSend = (int)(iTimeDiff / iMaxSec);
        if (decreaseSend > MaxDungeonGold) decreaseSend = MaxDungeonGold;

        byte decrease = (byte)decreaseSend;

        decreaseCount = (byte)(DungeonGold + decrease);
        if (decreaseCount >= MaxDungeonGold)
        {
            decreaseCount = MaxDungeonGold;
            DungeonGoldRegenTick = DateTime.UtcNow.Ticks;
            DungeonGoldTimePassed = 0;
        }
        else
        {
            DungeonGoldTimePassed = iTimeDiff - decrease * iMaxSec;
            DungeonGoldRegenTick += decrease * iMaxSec * 10000000L;
        }
        DungeonGold = decreaseCount;
    }

    // sCount 만큼 사용할수 있는지
    public virtual ErrorCode HasDungeonGold(byte useCount)
    {
        RefreshDungeonGoldCount();
        if (DungeonGold < useCount) return ErrorCode.NotEnoughCount;
        return ErrorCode.Ok;
    }

    // sCount 만큼 값 차감, 체력회복 설정
    public virtual ErrorCode UseDungeonGold(byte useCount)
    {
        bool bCheck = false;
        if (DungeonGold >= MaxDungeonGold) bCheck = true;


        ErrorCode ret = HasDungeonGold(useCount);
        if (ret != 0) return ErrorCode.NotEnoughCount; // error
        DungeonGold -= (byte)useCount;

        if (DungeonGold < MaxDungeonGold && bCheck)
        {
            DungeonGoldRegenTick = DateTime.UtcNow.Ticks;
            DungeonGoldTimePassed = 0;
        }

        return ErrorCode.Ok;
    }

    /// <summary>
    /// Same 1800 s scheme, for the giant dungeon counter.
    /// </summary>
    public virtual void RefreshDungeonGiantCount()
    {
        if (DungeonGiant >= MaxDungeonGiant) return;

        const int iMaxSec = 30 * 60;
        byte decreaseCount = DungeonGiant;

        float iTimeDiff = (DateTime.UtcNow.Ticks - DungeonGiantRegenTick) / 10000000.0f;
        int decreaseSend = (int)(iTimeDiff / iMaxSec);
        if (decreaseSend > MaxDungeonGiant) decreaseSend = MaxDungeonGiant;

        byte decrease = (byte)decreaseSend;

        decreaseCount = (byte)(DungeonGiant + decrease);
        if (decreaseCount >= MaxDungeonGiant)
        {
            decreaseCount = MaxDungeonGiant;
            DungeonGiantRegenTick = DateTime.UtcNow.Ticks;
            DungeonGiantTimePassed = 0;
        }
        else
        {
            DungeonGiantTimePassed = iTimeDiff - decrease * iMaxSec;
            DungeonGiantRegenTick += decrease * iMaxSec * 10000000L;
        }
        DungeonGiant = decreaseCount;
    }

    // sCount 만큼 사용할수 있는지
    public virtual ErrorCode HasDungeonGiant(byte useCount)
    {
        RefreshDungeonGiantCount();
        if (DungeonGiant < useCount) return ErrorCode.NotEnoughCount;
        return ErrorCode.Ok;
    }

    // sCount 만큼 값 차감, 체력회복 설정
    public virtual ErrorCode UseDungeonGiant(byte useCount)
    {
        bool bCheck = false;
        if (DungeonGiant >= MaxDungeonGiant) bCheck = true;

        ErrorCode ret = HasDungeonGiant(useCount);
        if (ret != 0) return ErrorCode.NotEnoughCount; // error
        DungeonGiant -= (byte)useCount;

        if (DungeonGiant < MaxDungeonGiant && bCheck)
        {
            DungeonGiantRegenTick = DateTime.UtcNow.Ticks;
            DungeonGiantTimePassed = 0;
        }

        return ErrorCode.Ok;
    }

    /// <summary>
    /// Same 1800 s scheme, for the DungeonWeek counter.
    /// </summary>
    public virtual void RefreshDungeonWeekCount()
    {
        if (DungeonWeek >= MaxDungeonWeek) return;

        const int iMaxSec = 30 * 60;
        byte decreaseCount = DungeonWeek;

        float iTimeDiff = (DateTime.UtcNow.Ticks - DungeonWeekRegenTick) / 10000000.0f;
        int decreaseSend = (int)(iTimeDiff / iMaxSec);
        if (decreaseSend > MaxDungeonWeek) decreaseSend = MaxDungeonWeek;

        byte decrease = (byte)decreaseSend;

        decreaseCount = (byte)(DungeonWeek + decrease);
        if (decreaseCount >= MaxDungeonWeek)
        {
            decreaseCount = MaxDungeonWeek;
            DungeonWeekRegenTick = DateTime.UtcNow.Ticks;
            DungeonWeekTimePassed = 0;
        }
        else
        {
            DungeonWeekTimePassed = iTimeDiff - decrease * iMaxSec;
            DungeonWeekRegenTick += decrease * iMaxSec * 10000000L;
        }
        DungeonWeek = decreaseCount;
    }

    // sCount 만큼 사용할수 있는지
    public virtual ErrorCode HasDungeonWeek(byte useCount)
    {
        RefreshDungeonWeekCount();
        if (DungeonWeek < useCount) return ErrorCode.NotEnoughCount;
        return ErrorCode.Ok;
    }

    // sCount 만큼 값 차감, 체력회복 설정
    public virtual ErrorCode UseDungeonWeek(byte useCount)
    {
        bool bCheck = false;
        if (DungeonWeek >= MaxDungeonWeek) bCheck = true;

        ErrorCode ret = HasDungeonWeek(useCount);
        if (ret != 0) return ErrorCode.NotEnoughCount; // error
        DungeonWeek -= (byte)useCount;

        if (DungeonWeek < MaxDungeonWeek && bCheck)
        {
            DungeonWeekRegenTick = DateTime.UtcNow.Ticks;
            DungeonWeekTimePassed = 0;
        }

        return ErrorCode.Ok;
    }
    
    /// <summary>
    /// Credits GoldCash directly with no range check and reports success in every case. A negative
    /// amount lowers GoldCash and can take it below zero.
    /// </summary>
    public virtual bool AddGoldCash(int iGold)
    {
        int iValue = GoldCash + iGold;
        GoldCash = iValue;

        return true;
    }
    
    /// <summary>
    /// A spend (negative amount) is refused if the combined total would drop below zero. Otherwise
    /// it comes out of GoldCash first and any shortfall out of GoldFree: with GoldCash 30 and
    /// GoldFree 70, AddGold(-50) leaves GoldCash 0 and GoldFree 50. Gains and zero go to GoldFree.
    /// </summary>
    public virtual bool AddGold(int iGold)
	{
        if (iGold < 0)
        {
            int iValue = Gold + iGold;
            if (iValue < 0) return false;										// lack
			GoldCash += (int)iGold;
			if (GoldCash < 0)
			{
				GoldFree += GoldCash;
				GoldCash = 0;
			}
        }
        else
        {
            int iValue = GoldFree + iGold;
            GoldFree = iValue;
        }
		
		return true;
	}

    /// <summary>
    /// Cash-side credit for gems, with the same unchecked rule as AddGoldCash.
    /// </summary>
    public virtual bool AddGemCash(int iGem)
    {
        int iValue = GemCash + iGem;
        GemCash = iValue;

        return true;
    }

    /// <summary>
    /// Same cash-first spending as AddGold, applied to GemCash and GemFree.
    /// </summary>
    public virtual bool AddGem(int iGem)
	{
        if (iGem < 0)
        {
            int iValue = Gem + iGem;
            if (iValue < 0) return false;										// lack
			GemCash += (int)iGem;
			if (GemCash < 0)
			{
				GemFree += GemCash;
				GemCash = 0;
			}
        }
        else
        {
            int iValue = GemFree + iGem;
            GemFree = iValue;
        }
		
		return true;
	}
    
	/// <summary>
	/// Works like AddGem and also reports what share of a spend came from each part. With GemCash
	/// 30, GemFree 70 and an amount of -50, 20 of the 50 comes from free, so freePer is 0.4 and
	/// cashPer 0.6. If cash covers the whole spend, cashPer is 1. On a gain, zero or a refusal,
	/// both stay 0.
	/// </summary>
	public virtual bool AddGemPer(int iGem, out float freePer, out float cashPer)
	{
		freePer = 0;
		cashPer = 0;
		
        if (iGem < 0)
        {
            int iValue = Gem + iGem;
            if (iValue < 0) return false;										// lack
			GemCash += (int)iGem;
			if (GemCash < 0)
			{
				GemFree += GemCash;
				freePer = ((float)-GemCash) / ((float)-iGem);
				cashPer = 1 - freePer;
				GemCash = 0;
			}
			else
			{
				cashPer = 1;
			}
        }
        else
        {
            int iValue = GemFree + iGem;
            GemFree = iValue;
        }
		
		return true;
	}

    /// <summary>
    /// Refreshes regeneration first so the addition builds on the current count. The result may
    /// exceed MaxBlackStone, and once above it Refresh stops advancing the timer. A spend that
    /// would go below zero is refused without change.
    /// </summary>
    public virtual bool AddShoes(int iShoes)
    {
        RefreshBlackStoneCount();
        int iValue = BlackStone + iShoes;
        if (iValue < 0) return false;							// lack
        BlackStone = iValue;

        return true;
    }

    /// <summary>
    /// Same as AddShoes, for SkillGem.
    /// </summary>
    public virtual bool AddSkillGem(int iSkillGem)
    {
        RefreshSkillGemCount();
        int iValue = SkillGem + iSkillGem;
        if (iValue < 0) return false;								// lack
        SkillGem = iValue;

        return true;
    }

    /// <summary>
    /// Refreshes the chosen counter before adding. Any type other than Gold or Giant goes to
    /// DungeonWeek, and the result is not capped at the counter's maximum.
    /// </summary>
    public virtual bool AddDungeonCount(byte iDungeonCount, DungeonType eDungeonType)
    {
        if (eDungeonType == DungeonType.Gold)
        {
            RefreshDungeonGoldCount();
            int iValue = DungeonGold + iDungeonCount;
            if (iValue < 0) return false;							// lack
            DungeonGold = (byte)iValue;
        }
        else if (eDungeonType == DungeonType.Giant)
        {
            RefreshDungeonGiantCount();
            int iValue = DungeonGiant + iDungeonCount;
            if (iValue < 0) return false;							// lack
            DungeonGiant = (byte)iValue;
        }
        else
        {
            RefreshDungeonWeekCount();
            int iValue = DungeonWeek + iDungeonCount;
            if (iValue < 0) return false;							// lack
            DungeonWeek = (byte)iValue;
        }

        return true;
    }

    /// <summary>
    /// Gains are accepted only while FriendShip is below 500, and they are not trimmed, so 490 plus
    /// 20 stores 510. At 500 or more, a gain returns false. Zero or negative amounts are applied
    /// unless the result would go below zero.
    /// </summary>
    public virtual bool AddFriendShip(int iFriendShip)
    {
        if (iFriendShip > 0)
        {
            if (FriendShip < 500)
            {
                int iValue = FriendShip + iFriendShip;
                if (iValue < 0) return false;							// lack
                FriendShip = iValue;
                return true;
            }
        }
        else
        {
            int iValue = FriendShip + iFriendShip;
            if (iValue < 0) return false;							// lack
            FriendShip = iValue;
            return true;
        }

        return false;
    }

    // 우정포인트가 500이면 true, 없으면 false
    public virtual bool IsMaxFriendShip()
    {
        // Counts as full from 500 upward, matching the gain limit in AddFriendShip.
        if (FriendShip < 500)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Gains are added without limit, and spends are refused if they would go below zero. Zero
    /// falls to the spend branch and succeeds without change.
    /// </summary>
    public virtual bool AddEventCoin(int iEventCoin)
    {
        if (iEventCoin > 0)
        {
            EventCoin = EventCoin + iEventCoin;
            return true;
        }
        else
        {
            int iValue = EventCoin + iEventCoin;
            if (iValue < 0) return false;							// lack
            EventCoin = iValue;
        }

        return true;
    }

    /// <summary>
    /// Same rule as AddEventCoin, for ShoesTicket.
    /// </summary>
    public virtual bool AddShoesTicket(int iShoesTicket)
    {
        if (iShoesTicket > 0)
        {
            ShoesTicket = ShoesTicket + iShoesTicket;
            return true;
        }
        else
        {
            int iValue = ShoesTicket + iShoesTicket;
            if (iValue < 0) return false;							// lack
            ShoesTicket = iValue;
        }

        return true;
    }

    /// <summary>
    /// Tuto is a 64-bit set of finished tutorials, and this returns true while the bit for flag is
    /// still clear. With Tuto 5 (bits 0 and 2), IsTutorial(2) is false and IsTutorial(1) is true.
    /// Shifting a long uses only the low six bits of the count, so flag 64 tests bit 0.
    /// </summary>
    public virtual bool IsTutorial(int flag)
    {
        if ((Tuto & ((long)1 << flag)) == (long)1 << flag) return false;
        return true;
    }

    public virtual void SetTutorial(int flag)
    {
        // The explicit 0x3F mask matches the shift rule that applies in IsTutorial, so both
        // methods address the same bit for any flag.
        Tuto |= (long)1 << (flag & 0x3F);
    }

    /// <summary>
    /// Stepped tutorials store the last step reached for each stage type. Returns true while the
    /// stored step is below flag, and false for any stage type other than Abyss or HeroStory.
    /// </summary>
    public virtual bool IsStepTutorial(int flag, eStageType stageType)
    {
        if (stageType == eStageType.Abyss)
        {
            if (AbyssTuto < flag) return true;
        }
        else if (stageType == eStageType.HeroStory)
        {
            if (HeroStoryTuto < flag) return true;
        }

        return false;
    }

    /// <summary>
    /// Overwrites the stored step, so a lower flag moves it back. Other stage types are ignored.
    /// </summary>
    public virtual void SetStepTutorial(int flag, eStageType stageType)
    {
        if (stageType == eStageType.Abyss)
        {
            AbyssTuto = flag;
        }
        else if (stageType == eStageType.HeroStory)
        {
            HeroStoryTuto = flag;
        }
    }
}
