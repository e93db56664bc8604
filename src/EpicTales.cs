using UnityEngine;
using UnityEngine.UI; 
using System;
using System.Collections.Generic;
using ArenaSystem;

public partial class EpicTales : MonoBehaviour
{
	#region Private Variable

	public BaseElementDic baseObjDic = new BaseElementDic(); 							// 우리 캐릭터 정보
	public List<BaseObj> mlst_BaseObj = new List<BaseObj>(); 					 
	public List<BaseObj> adventureBaseObjList = new List<BaseObj>();					// 모험 모드에서 필요한 부관 캐릭터 정보

	public InfoNotifyData m_InfoNotifyData = new InfoNotifyData();						// 메뉴 방울 표시에 필요한 정보
	public UserInfo m_UserInfo = new UserInfo();										// 유저 정보
	public StageInfo stageInfo = new StageInfo();										// 모험 모드 진행 정보
	public ItemElementDic itemInven = new ItemElementDic();								// 아이템 인벤 정보
	public SoulStoneElementDic soulStoneInven = new SoulStoneElementDic();				// 영석 인벤 정보
	public List<ProtoSoulStone> mlst_SoulStoneInven = new List<ProtoSoulStone>();		
	public EquipedSoulStoneElementDic equipedSoulStone = new EquipedSoulStoneElementDic();// 장착된 영석 인벤 정보

	public SlangFilter slang = new SlangFilter();
	public SlangFilter slangName = new SlangFilter();

	public List<RewardItem> m_rewardItemInfo = new List<RewardItem>();					// 보상 관련 정보
	public List<RewardItem> m_addRewardItemInfo = new List<RewardItem>(); 				// 보상 관련 추가 정보

	public List<Arena> m_ArenaPartner = new List<Arena>(); 								// 투기장 경쟁 상대 정보
	public List<ArenaStoryDTO> m_ArenaStoryPartner = new List<ArenaStoryDTO>();			// 영웅 투기장 경쟁 상대 정보
	public ArenaStory m_ArenaHeroStory = new ArenaStory(); 

    // 캐릭터 타입 아이콘 보유
    private Dictionary<eBattleType, Sprite> m_HeroBattleTypeIconDic = new Dictionary<eBattleType, Sprite>();
	private Dictionary<eBattleType, Sprite> m_HeroHexagonBattleTypeIconDic = new Dictionary<eBattleType, Sprite> ();
	// 캐릭터 직업 아이콘 보유
	private Dictionary<eHeroClass, Sprite> m_HeroPlaceClassIconDic = new Dictionary<eHeroClass, Sprite>();
	private Dictionary<eHeroClass, Sprite> m_HeroPlaceHexagonClassIconDic = new Dictionary<eHeroClass, Sprite>();
	private Dictionary<eHeroClass, Sprite> m_HeroClassIconDic = new Dictionary<eHeroClass, Sprite>();
	private Dictionary<eHeroClass, Sprite> m_HeroClassFilterIconDic = new Dictionary<eHeroClass, Sprite>();
	
	// 캐릭터 종족 아이콘 보유
	private Dictionary<eHeroRace, Sprite> m_HeroRaceIconDic = new Dictionary<eHeroRace, Sprite>();
    private Dictionary<eRankType, Sprite> m_HeroRankIconDic = new Dictionary<eRankType, Sprite>();
    private Dictionary<eRankType, Sprite> m_HeroRankBIconDic = new Dictionary<eRankType, Sprite>();
    private Dictionary<eRankType, Sprite> m_HeroRankStoneIconDic = new Dictionary<eRankType, Sprite>();
    private Dictionary<eHeroRace, Sprite> m_HeroHexagonRaceIconDic = new Dictionary<eHeroRace, Sprite>();
	private Dictionary<eHeroRace, Sprite> m_HeroFrameRaceIconDic = new Dictionary<eHeroRace, Sprite>();

	private Dictionary<eHeroRace, Sprite> m_HeroRaceSingleIconDic = new Dictionary<eHeroRace, Sprite>();
	private Dictionary<eHeroRace, Sprite> m_HeroRaceSmallIconDic = new Dictionary<eHeroRace, Sprite>();
	private Dictionary<eHeroRace, Sprite> m_HeroRaceSoulTowerBGDic = new Dictionary<eHeroRace, Sprite> ();

    // 스킬 타입 아이콘 보유
    private Dictionary<int, Sprite> m_SkillTargetIconDic = new Dictionary<int, Sprite>();

    // 캐릭터 아이콘 보유
    private Dictionary<int, Sprite> m_HeroIconDic = new Dictionary<int, Sprite>();
	// 캐릭터 아이콘 보유
	private Dictionary<int, Sprite> m_HeroPicDic = new Dictionary<int, Sprite>();
	// 스탬프뒤 등급별 바탕 스프라이트
	private Dictionary<int, Sprite> m_HeroStampFrameBGDic = new Dictionary<int, Sprite>();
	private Dictionary<eRankType, Sprite> m_HeroRankFrameBGDic = new Dictionary<eRankType, Sprite>();
	// 캐릭터 등급 아이콘
	private Dictionary<int, Sprite> m_HeroGradeIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_HeroRankGradeIconDic = new Dictionary<int, Sprite>();
	//영웅 진화에서 사용하는 등급 별 한개 아이콘
	private Dictionary<int, Sprite> m_HeroGradeOneStarIconDic = new Dictionary<int, Sprite>();
	// 캐릭터 스탬프 뒤 등급별 바탕 스프라이트
	private Dictionary<int, Sprite> m_BottomStampFrameBGDic = new Dictionary<int, Sprite> ();
	// 스킬 슬롯 뒷편
	private Dictionary<int, Sprite> m_SkillGradeFrameBGDic = new Dictionary<int, Sprite>();
	////아이템 스프라이트
	private Dictionary<int, Sprite> m_EquipItemIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_ItemIconDic = new Dictionary<int, Sprite>();
	// 스킬 아이콘
	private Dictionary<string, Sprite> m_SkillIconDic = new Dictionary<string, Sprite>();
    private Dictionary<string, Sprite> m_BuffIconDic = new Dictionary<string, Sprite>();
    // 미션 아이콘
    private Dictionary<int, Sprite> m_MissionIconDic = new Dictionary<int, Sprite>();
	// 던전 아이콘
	private Dictionary<int, Sprite> m_DungeonIconDic = new Dictionary<int, Sprite>();
	// 편지 아이콘
	private Dictionary<int, Sprite> m_MailIconDic = new Dictionary<int, Sprite>();
    // 모험모드 레벨별 아이콘
    private Dictionary<string, Sprite> m_AdventureStageIconDic = new Dictionary<string, Sprite>();

    // 전투 캐릭터 베이스
    private Dictionary<int, Sprite> m_HeroBGDic = new Dictionary<int, Sprite>();
	// 몬스터 뒷 프레임
	private Dictionary<int, Sprite> m_MonsterFrameDic = new Dictionary<int, Sprite>();
	// 몬스터 등급
	private Dictionary<int, Sprite> m_MonsterGradeDic = new Dictionary<int, Sprite>();
	// 캐릭터 한정 레벨 뒷 스프라이트
	private Dictionary<int, Sprite> m_HeroUpgradeNameBGDic = new Dictionary<int, Sprite>();
	// 영웅 진화에서 사용하는 Act(1.2.3.4.5막) 별 아이콘
	private Dictionary<int, Sprite> m_ActIconDic = new Dictionary<int, Sprite>();
	////장신구
	private Dictionary<int, Sprite> m_ItemFrameDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_SoulStoneIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_SoulStoneFrameDic = new Dictionary<int, Sprite>();
	// 포진
	private Dictionary<eBattlePosition, Sprite> m_BattlePositionDic = new Dictionary<eBattlePosition, Sprite>();
	private Dictionary<eBattlePosition, Sprite> m_HexagonBattlePositionDic = new Dictionary<eBattlePosition, Sprite>();

	// 등급 프레임에 붙은 Ribbon 이미지
	private Dictionary<int, Sprite> m_GradeRibbonDic = new Dictionary<int, Sprite>();
	// 등급 없을 때의 배경
	private Dictionary<int, Sprite> m_GradeNonFrameDic = new Dictionary<int, Sprite>();
	// 투기장 랭킹배지
	private Dictionary<int, Sprite> m_ArenaRankerBadgeDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_SoulStoneAffiliationIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_ProductionSpeelLvBGDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_SlotAmuletIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_CrystalIconDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_AttributeCrystalIconDic = new Dictionary<int, Sprite>();

	private Dictionary<int, Sprite> m_GuildMarkDic = new Dictionary<int, Sprite>();
	private Dictionary<int, Sprite> m_BossIconDic = new Dictionary<int, Sprite>();

	public Dictionary<int, ProtoAbility> heroStatDic = new Dictionary<int, ProtoAbility>(); // 영웅 스테이터스
	public Dictionary<int, List<ProtoAbility>> monsterStatDic = new Dictionary<int, List<ProtoAbility>>(); // 몬스터 스테이터스

	public Dictionary<Byte, DicParty> partyDic = new Dictionary<Byte, DicParty>(); // 파티정보

	public Dictionary<int, CoinExchangeElement> coinExchangeDic = new Dictionary<int, CoinExchangeElement>(); // 코인 교환소
	public Dictionary<int, ProductionTown> townProductionDic = new Dictionary<int, ProductionTown>(); // 마을 생산소
	public ProductionMine m_ProductionMine = new ProductionMine();
	public ProductionMagicSociety m_ProductionMagicSociety = new ProductionMagicSociety ();
	public ProductionPort m_ProductionPort = new ProductionPort ();
	public ProductionFusion m_ProductionFusion = new ProductionFusion();
	public Dictionary<int, ProductionTraining> trainingProductionDic = new Dictionary<int, ProductionTraining>(); // 마을 생산소

	public PackageShopElement m_PackageShop = new PackageShopElement(); // 패키지
	public EventShopElement m_EventShop = new EventShopElement();
	public Dictionary<int, SvrTokko> tokkoDic = new Dictionary<int, SvrTokko>();

	public Dictionary<int, SvrEventGacha> eventGachaDic = new Dictionary<int, SvrEventGacha>(); // 이벤트 뽑기
	public List<SvrRollingBanner> rollingBanner = new List<SvrRollingBanner>(); // 이벤트 뽑기(배너)

	public Dictionary<eServerEventType, float> boostEvent = new Dictionary<eServerEventType, float>(); // 부스트 이벤트(00,00)

	public SaveMenuInfo m_SaveMenuInfo = new SaveMenuInfo();

	#endregion

	#region Public Variable
	// 오디오 리스너
	public AudioListener audioListener;

	// 네트워크 상태창
	public GameObject mg_NetWorkCircleLoading;
	// 스플래쉬 스크린 매니져
	public SplashScreenMgr splashScreen;
	// 경고창 매니져
	public ConnectWarningPopup warningPopup;
	// 업적 경고창 매니져
	public AchievementDirectPopupManager achievementManager;
	// 튜토리얼
	public GameObject tutorialCanvas;
	// 튜토리얼 패널 매니져
	public TutorialPanelMgr tutorialMgr;
	// 튜토리얼 터치 매니져
	public TutorialTouchMgr tutorialTouchMgr;
	// 채팅창
	public ChatCanvas chatCanvas;
	// 전투 디스플레이
	public DisplayMgr displayMgr;
	// 종료창
	public GameObject gameQuitPopup;
	// 홈에서 사용하는 아홉칸 진영 선택
	public GameObject nineUnitSelectPopup;
	// 영웅 부대 정보
	public GameObject HeroPlaceMenu;
	// 영웅 장착 정보
	public GameObject HeroEquipMenu;
	// 영웅 스토리 코멘트 캐릭터 정보
	public GameObject HeroStorySecondStepMenu;
	// 아이템 정보
	public GameObject ItemInfo;
    // 돈보스 오디오 관리 
    public AudioBoxMgr m_audioBoxMgr;
    // 우리 캐릭터 리스트
    public int[] m_heroVnum;
	// 몬스터 리스트
	public int[] m_monsterVnum;
	// 주인공 리스트
	public int[] m_mainCharVnum;

	// 수비영웅 (투기장 아바타에서 사용)
	public int[] m_ArenaDefenceCharVnum;

	// 포인트 매치 몬스터
	public int[] m_PointMonsterVnum;

	// 용병영웅
	public int[] m_mercernaryHeroVnum;

	// 고유 ID
	public long m_Id;
	// 플레이어 닉네임
	public string m_playerName;
	// 명예 경험치
	public int m_iLordExp;
	// 명예 레벨
	private int mi_LordLevel;
	// 금화 캐시
	private int mi_Gold;
	// 원석 캐시
	private int mi_Gem;
	// 흑석
	private int mi_BlackStone;
    // 우정 포인트
    private int mi_FriendShip;
    // 이벤트코인
    private int mi_EventCoin;
	// 보물 상자 조각
	private int mi_ShoesTicket;
    // 슬롯 조각
    private int mi_SkillPoint;

	// 명예 레벨 아이콘
	public int m_iLordIcon;
	// 코인 교환소 교환 횟수
	public int m_iCoinExchangeCnt;
	// 흑석 교환소 교환 횟수
	public int m_iBlackStoneExchangeCnt;
	// 슬롯 조각 교환소 교환 횟수
	public int m_iSkillGemExchangeCnt;

    // 보물 소환소 시작 시간
    public float m_fSummonBuyTime1;
    // 10회 보물 소환소 시간 
    public float m_fSummonBuyTime5;
    // 10회 보물 구매 횟수
    public int m_iSummonBuyCount5;
    // 10회 보물 구매 횟수
    public int m_iGoldBuyCount5;
    // 10회 보물 구매 횟수
    public int m_iShoesBuyCount5;
    // 크리스탈 첫구매 유무
    public int m_iGemFirstBuy;
    // 보물 상자 판매 횟수
    public int m_iTrophyShopItem1Count;
    // 보물 상자 판매 시간
    public float m_fTrophyBuyTime3;
    // 5회 보물 상자 시간
    public float m_fTrophyBuyTime4;
    // 5회 첫보물 상자 구매 유무
    public int m_iTrophyShopFirstBuy;
    // 5회 보물 상자 시간
    public float m_fTrophyBuyTime5;

    // 영웅 스토리 페이지
    public int m_iHeroStoryPage;
    public int m_iHeroStorySubPage;
    // 영웅 스토리 초기화 횟수
    public int m_iHeroStoryResetCnt;
	//어비스 티켓
	public int m_iAbyssTicket;
    // 모험 섬 영웅 스텝
    public int m_iAdventureHeroStep;
    // 모험 섬 왕관 보상
    public long m_iAdventureCrownRewardRecv1;
	public long m_iAdventureCrownRewardRecv2;
	public long m_iAdventureCrownRewardRecv3;

	// 모험 섬 막 보상
	public int m_iAdventureActCrownRewardRecv1;
	public int m_iAdventureActCrownRewardRecv2;
	public int m_iAdventureActCrownRewardRecv3;

	//파랑섬 빨간섬 티켓
	public int m_iBlueIslandTicket;
	public int m_iRedIslandTicket;
    // 원석 보상함
    public int m_iGemBagCount;
    // 태초의 신발주머니
    public int m_iTrophyShoesBagCount;

	//랭킹이벤트 부스트 사용 여부
	public int m_iRankEventBoostUse;

    // 던전 티켓 획득 + 시간  
    public int m_iDungeonGold;
    public int m_iDungeonGiant;
    public int m_iDungeonWeek;
    public float m_fBlackStoneTime;
    public float m_fSkillPointTime;
    /// <summary>
    /// Base ticket amounts, paired with the regen times and timestamps below.
    /// </summary>
    public int m_iBasicBlackStone = 60;
    public int m_iBasicAbyss = 6;
    public int m_iBasicSkillPoint = 10;
    public int m_iHeroStoryTicket = 1;
    public float m_fAbyssTime;
    public float m_fDungeonGoldTime;
    public float m_fDungeonGiantTime;
    public float m_fDungeonWeekTime;

	public int m_iEventType;
	/// <summary>
	/// Starts at -1.
	/// </summary>
	public int m_iRankEventStageIdx = -1; 

    private float m_fBlackStoneTimeStamp;
    private float m_fSkillPointTimeStamp;
    private float m_fAbyssTimeStamp;
    private float m_fDungeonGoldTimeStamp;
    private float m_fDungeonGiantTimeStamp;
    private float m_fDungeonWeekTimeStamp;
    public int m_iBasicDungeonGold = 3;
    public int m_iBasicDungeonGiant = 3;
    public int m_iBasicDungeonWeek = 3;

    /// <summary>
    /// Regeneration intervals in seconds: black stone every 3 minutes, skill point every hour,
    /// abyss and dungeon tickets every 30 minutes.
    /// </summary>
    private float m_fBlackStoneRegenTime = 180f;
    private float m_fSkillPointRegenTime = 3600f;
    private float m_fAbyssRegenTime = 1800f;
    private float m_fDungeonRegenTime = 1800f;
    public long m_CurrentRaidBossHp;
	public long m_MaxRaidBossHP;

	[HideInInspector]
	public HeroSelectSort_E m_HeroSelectSortKind;
    [HideInInspector]
    public HeroPlaceHeroSelectCell_E m_HeroTabSortKind;
    // 알림 띠 배너
    public BannerPopupMgr m_BannerPopupMgr;

	// 전투 영웅, 몬스터 정보
	public BaseObj[] m_battleHeroInfo;
	public BaseObj[] m_battleEnemyInfo;

	// 프로토 데이터 관리
	public ProtoDataMgr m_protoDataMgr;
	public ProtoSlangMgr m_protoSlangMgr;
	public ProtoDialogueMgr m_protoDialogueMgr;
	public ProtoLordMemoryMgr m_protoLordMemoryMgr;

	// 임시로 만들어놓은 비굴한 변수
	public int m_iRCnt;
	// 명예 레벨업 했을 때 플래그 기능
	public bool m_bLordLevelUp;
	// 개방 시스템
	public eSystemOpenType m_eSystemOpen;
	// 공성 전 
	public byte m_IntervalWeek;
	// 투기장 진입을 잠시 막아둠
	[HideInInspector]
	public bool m_ArenaLock;
	// 투기장 보상을 위해 로비로 돌아온 이후 Refresh해준다.
	public int m_MyBeforeRank;
	public bool m_ShowArenaReward;
	public int m_iArenaBattlePower;

	public bool bMyFriend;
	public bool bReqFriend;
	public bool bFriendGift;
	public bool bPost;

	public int mainMenuScrollIndex;

	public int m_ArenaChallengeCount;
	public int m_GoldenIslandChallengeCount = 3;
	public List<int> m_ShopMainHero = new List<int> ();
	public long m_goldenIslandTodayPoint;
	public long m_goldenIslandTotalPoint;
	public int m_goldenIslandLeagueRank;
	
	public float m_ArenaExtraTime;
	public int m_ArenaResetCnt;
	public bool onShowChatwindow;
	public bool isTutorial;
	public bool isBannerOpen;

	public bool m_FirstStart = true;
	public bool m_BannerFirstStart = true;
	public bool m_FirstNotiStart = true;
	public bool m_bBgmSoundPaly = true;
	public bool m_bEnvSoundPaly = true;
	public bool m_bDisplay = true;
	public bool m_bLocalPush = true;
	public bool m_bCameraShake = true;
	public bool m_bDamageEff = true;

	public bool m_AttendReward;
	public int m_AttendCount;
	public int m_AttendMonth;
    
	public bool m_BeginnerLoginReward;
	public int m_BeginnerLoginCount;
	public bool isBeginnerLoginReward;

	public bool isQuestDialogue;

	private int m_iAchievementScore;
	public List<int> achievementNoticeList = new List<int>();
	public bool bAchievementNotice = true;
	public List<string> notificationList = new List<string>();

	public bool m_BattleLose;
	public bool m_LordLevelUpPack;

	public Arena m_MyArena;

	public bool m_bVibrate;
	// 보물 소환소 구매자 콘텐츠 가리기 유무
	public bool bShopSummon = false;
	// 한방 상점 정보 초기화 
    // 코인 구매 , 조화의 톨, 여로의 신발을 1회 이상 구매헀을 경우 true 설정
	public bool bShopTouch = false;
	// 강철섬 보물소환 유무;
	public bool bSteelIslandSummon = false;
	private int iLordLevelUpStep;

	public float m_fDailyInitTime;
	public float testTime;

	public int myGuildId;
	public long myGuildMasterId;
	public int myGuildReqMember;
	public int m_iRepeatCnt;
	public int m_iNowRepeatCnt;

	public bool m_bMaxSoulStoneInven;
	public bool m_bRankEventBoss;

    public float m_fTokkoUp = 0;

    // 전역 값 보관
	public int m_iCurrentTreasureLevelIdx;
    public int m_iCurrentPointEventLevelIdx = 0;
	#endregion

	public string myGuildName = string.Empty;

	public FriendSystem.CompanionHero m_FriendInfo = new FriendSystem.CompanionHero();

	/// <summary>
	/// Single shared instance used by AchievementUpdate and others.
	/// </summary>
	public static EpicTales s_Instance = null;
	public static long m_tutoClear;
	public static long m_tutoStep;
   
    public bool m_tutoIng = false;
    public int m_tutoGuideIdx = 0;
	public bool m_contentOpen = false;
    public static int m_heroStoryTutoClear;
    public static int m_abyssTutoClear;
	public bool isResetMarathon;

    public int m_iQuestStep;

    public int m_iAgeType;

    //현재 보물 상자 구매중인가?
    private bool _blockLearnSkill = false;
	private int totGoldenIslandPoint;
	public int m_goldenIslandSoloLeague;
	public int m_goldenIslandGuildLeague;
	public eHeroRace m_goldenIslandSoloRaceType = eHeroRace.Devil;
	public eHeroRace m_goldenIslandGuildRaceType = eHeroRace.Beast;

    public int m_iTotalPurchase;
    public PaidBuff PaidBuff;

	public long tryBossRaidNo;
    public ContentOpenMgr m_contentOpenMgr = null;

	private bool bLoadMgrDate;

	#region Public Properties
	//명예레벨 (캐시용)
	public int m_iLordLevel
	{
		get { return mi_LordLevel; }
		set
		{
			// Passes the difference from the old level, so a rise from 5 to 8 reports 3. Equal or
			// lower values report zero or less, and AchievementUpdate ignores those. This must run
			// before mi_LordLevel is overwritten, or the difference is always zero.
			AchievementUpdate(AchievementType.LordLevel, value - mi_LordLevel);
			// Lord-level quest progress is only counted while the quest step has not yet passed
			// QuestType.LordLevel.
			if (m_iQuestStep < QuestType.LordLevel)
			{
				// Same old-to-new difference as the achievement call. QuestUpdate also drops
				// values of zero or less, and drops everything during the hero-story tutorial.
				QuestUpdate(QuestType.LordLevel, value - mi_LordLevel);
			}
			// Assigned last because both updates above read the previous value.
			mi_LordLevel = value;
		}
	}

	//금화 (캐시용)
	public int m_iGold
	{
		get { return mi_Gold; }
		set
		{
			mi_Gold = value;
			// GoodsCanvas may not exist yet, for example while loading, so the display refresh is
			// skipped when it is null. The value is still stored.
			if (GoodsCanvas.s_Instance != null)
				GoodsCanvas.s_Instance.RefreshMain(false);
		}
	}

	//원석 (캐시용)
	public int m_iGem
	{
		get { return mi_Gem; }
		set
		{
			// The difference here is old minus new, the reverse of the lord level, so only a
			// decrease counts. Spending 30 gems (100 to 70) reports 30, and gaining gems reports a
			// negative value that AchievementUpdate ignores.
			AchievementUpdate(AchievementType.MyGemCollect, mi_Gem - value);
			// Stored after the achievement call so the subtraction above still sees the previous
			// gem count.
			mi_Gem = value;
			if (GoodsCanvas.s_Instance != null)
				GoodsCanvas.s_Instance.RefreshMain(false);
		}
	}

    // 흑석 (캐시용)
    public int m_iBlackStone
	{
		get { return mi_BlackStone; }
		set
		{
			mi_BlackStone = value;
			if ( GoodsCanvas.s_Instance != null )
				GoodsCanvas.s_Instance.RefreshMain(false);
		}
	}

    // 우정 포인트 (캐시용)
    public int m_iFriendShip
    {
        get { return mi_FriendShip; }
        set
        {
            mi_FriendShip = value;
            if (GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.RefreshMain(false);
        }
    }

	// 이벤트 코인 (캐시용)
	public int mi_iEventCoin
    {
        get { return mi_EventCoin; }
        set
        {
            mi_EventCoin = value;
            if (GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.RefreshMain(false);
        }
    }

    //보물 상자 조각 (캐시용)
    public int mi_iShoesTicket
	{
		get { return mi_ShoesTicket; }
		set
		{
			mi_ShoesTicket = value;
			if ( GoodsCanvas.s_Instance != null )
				GoodsCanvas.s_Instance.RefreshMain(false);
		}
	}

    // 슬롯 조각 (캐시용)
    public int m_iSkillPoint
    {
        get { return mi_SkillPoint; }
        set
        {
            mi_SkillPoint = value;
            // Skill points only refresh the menu notification markers, not the currency display
            // like the other currency setters.
            m_InfoNotifyData.setNotify();
        }
    }

    // 투기장과 관련된 정보 
    public int m_MyArenaRank
    {
        get
        {
            // Without arena data the rank reads as 0, and a rank written while m_MyArena is null
            // is dropped.
            if( m_MyArena != null )
            {
                return m_MyArena.Rank;
            }

             return 0;
        }
        set
        {
            if( m_MyArena != null )
            {
                m_MyArena.Rank = value;
            }
        }
    }

    public double m_MyArenaBattleCooltime
    {
        get
        {
            double ArenaBattleTime = 0;

            return ArenaBattleTime;
        }
    }

	public bool BlockLearnSkill { 
		get 
		{ 
			// While connected the flag always reads false. It is only held while disconnected.
			if( NetworkMgr.IsConnected() )
			{
				return false;
			}

			return _blockLearnSkill;
		}
		set
		{			
			// Writes made while connected reset the flag to false instead of storing the given
			// value.
			if( NetworkMgr.IsConnected() )
			{
				_blockLearnSkill = false;
			}
			else
			{
				_blockLearnSkill = value;
			}
		}
	}

    /// <summary>
    /// Gem cost by grade, from 1 (10) to 6 (100). Any other grade returns 0.
    /// </summary>
    public int GetNeedMonterOutGem(int Grade)
    {
        switch (Grade)
        {
            case 1: return 10;
            case 2: return 20;
            case 3: return 40;
            case 4: return 60;
            case 5: return 80;
            case 6: return 100;
            default: return 0;
        }
    }
    /// <summary>
    /// Level that unlocks each equip slot, from slot 1 (16) to slot 4 (34). Any other slot returns
    /// 0.
    /// </summary>
    public int GetMonsterEquipSlotLevel(int Slot)
    {
        switch (Slot )
        {
            case 1: return 16;
            case 2: return 22;
            case 3: return 28;
            case 4: return 34;
            default: return 0;
        }
    }

    public EventBossMenu.eventType EventBossRaidType
    {
        get
        {
            // The individual boss event is checked first, so when both boss events are playing,
            // Individual wins.
            if(IsEventPlaying(PointEventType.EVENT_TYPE_BOSS_INDIVIDUAL) )
            {
                return EventBossMenu.eventType.Individual;
            }
            else  if (IsEventPlaying(PointEventType.EVENT_TYPE_BOSS_RANKING))
            {
                return EventBossMenu.eventType.Ranking;
            }
           
            return EventBossMenu.eventType.None;
        }
    }

    /// <summary>
    /// m_iEventType (the lord's EventType from the server) holds one bit per running event:
    /// 0 arena, 1 volcano island, 2 and 3 the individual and ranking event boss, 4 treasure
    /// hunt, 5 point exchange.
    /// </summary>
    public bool IsEventPlaying(int iEvent)
    {
        return iEvent >= 0 && iEvent < 32 && (m_iEventType & (1 << iEvent)) != 0;
    }
    #endregion
    #region Sprite

    private string ms_SpritePath = "Texture/UI/CommonUI/NumOrg_";
	public List<Sprite> mlst_Font = new List<Sprite>();

	private string ms_SpriteStagePath = "Texture/UI/AdventureUI/StageNum_";
	public List<Sprite> mlst_StageFont = new List<Sprite>();

	private string ms_SpriteBigPath = "Texture/UI/CommonUI/Num_Big_";
	public List<Sprite> mlst_BigFont = new List<Sprite>();

	private string ms_SpritePlusSignPath = "Texture/UI/CommonUI/NumOrg_P";
	public List<Sprite> mlst_MulPointFont = new List<Sprite>();
	private string ms_SpriteMulPointFontPath = "Texture/Battle/MulScore_0";

	// 폰트 
	private void GetFontSprite()
	{
		// Each list is indexed by the digit 0-9, so mlst_Font[7] is the sprite for 7. This only
		// holds if the lists are empty before this call, because Add appends.
		for (int i = 0; i < 10; ++i)
		{
			Sprite sprite = BundleResources.Load<Sprite>(ms_SpritePath + i.ToString());
			mlst_Font.Add(sprite);

			Sprite stageSprite = BundleResources.Load<Sprite>(ms_SpriteStagePath + i.ToString());
			mlst_StageFont.Add(stageSprite);

			Sprite bigSprite = BundleResources.Load<Sprite>(ms_SpriteBigPath + i.ToString());
			mlst_BigFont.Add(bigSprite);

			// The multiplier font has no 0 sprite, so mlst_MulPointFont[0] is digit 1. Its indices
			// are shifted down by one.
			if (i != 0)
			{
				Sprite MulpointSprite = BundleResources.Load<Sprite>(ms_SpriteMulPointFontPath + i.ToString());
				mlst_MulPointFont.Add(MulpointSprite);
			}
		}

		// The plus sign is appended after the ten digits, so it sits at index 10 of mlst_BigFont.
		Sprite bigSpriteH = BundleResources.Load<Sprite>(ms_SpritePlusSignPath);
		mlst_BigFont.Add(bigSpriteH);
	}

	private void GetHeroIconSprite()
	{
		// The keys are copied to a list so the proto dictionary can be indexed by position.
		List<int> keyList= new List<int>(m_protoDataMgr.heroElementDic.Keys);
		for( int i = 0; i < keyList.Count; ++i )
		{
			int Ticon = m_protoDataMgr.heroElementDic[ keyList[i] ].heroIcon;
			// Icon ids of 0 or less are skipped. Heroes that share an icon id load it once, and
			// that one sprite is reused.
			if( Ticon > 0 && m_HeroIconDic.ContainsKey( Ticon ) == false )
			{
				m_HeroIconDic.Add( Ticon, BundleResources.Load<Sprite>( "Texture/HeroIcon/" + Ticon ) );
			}
		}
	}

	private void GetEquipIconSprite()
	{
		List<int> keyList= new List<int>(m_protoDataMgr.equipElementDic.Keys);
		for( int i = 0; i < keyList.Count; ++i )
		{
			int Ticon = m_protoDataMgr.equipElementDic[ keyList[i] ].EquipIcon;
			// Same rule as hero icons: positive ids only, and each id is loaded once.
			if( Ticon > 0 && m_EquipItemIconDic.ContainsKey( Ticon ) == false )
			{
				m_EquipItemIconDic.Add( Ticon, BundleResources.Load<Sprite>( "Texture/EquipIcon/" + Ticon ) );
			}
		}
	}
	
	#endregion
    /// <summary>
    /// Only positive gains change progress. An unknown achievement type is ignored.
    /// </summary>
    public void AchievementUpdate( int achievementType, int iValue = 1 )
    {
		if (iValue > 0)
		{
			if (m_protoDataMgr.achievementElementDic.ContainsKey(achievementType))
			{
				// The value before the gain is kept to find which reward thresholds this gain
				// crossed.
				int before = m_protoDataMgr.achievementElementDic [achievementType].iValue;

				m_protoDataMgr.achievementElementDic [achievementType].iValue += iValue;
				// Progress is capped at MaxValue, so any gain beyond the cap is lost.
				if (m_protoDataMgr.achievementElementDic [achievementType].iValue > m_protoDataMgr.achievementElementDic [achievementType].MaxValue)
					m_protoDataMgr.achievementElementDic [achievementType].iValue = m_protoDataMgr.achievementElementDic [achievementType].MaxValue;
				
				// Thresholds are multiples of GiveValue up to Step. With GiveValue 10 and Step 5,
				// moving from 8 to 23 crosses 10 and 20.
				for (int i = 1; i <= m_protoDataMgr.achievementElementDic [achievementType].Step; i++)
				{
					if (m_protoDataMgr.achievementElementDic [achievementType].GiveValue*i > before
					    && m_protoDataMgr.achievementElementDic [achievementType].GiveValue*i <= m_protoDataMgr.achievementElementDic [achievementType].iValue)
					{
						// Only one notice is queued per call, even when the gain crosses several
						// thresholds. The same type can be added again by later calls.
						achievementNoticeList.Add(achievementType);
						// Goes through s_Instance rather than this object, so s_Instance must
						// already be set.
						s_Instance.m_InfoNotifyData.setAchievementNotify();
						break;
					}
				}
			}
		}
    }

    public void QuestUpdate(int questType,int iValue = 1)
    {
        // Quest progress made during the hero-story tutorial is discarded, not deferred.
        if (IsTutorial(TutoType.heroStory))
            return;

        if (iValue > 0)
        {
            if (m_protoDataMgr.questElementDic.ContainsKey(questType))
            {
                m_protoDataMgr.questElementDic[questType].iValue += iValue;
                // Quest progress is capped at MaxValue, as achievement progress is.
                if (m_protoDataMgr.questElementDic[questType].iValue > m_protoDataMgr.questElementDic[questType].MaxValue)
                    m_protoDataMgr.questElementDic[questType].iValue = m_protoDataMgr.questElementDic[questType].MaxValue;
            }
        }
    }

    /// <summary>
    /// Analytics hook: the caller names a tracked event by its token. No analytics service is
    /// wired into this build, so the event is only logged.
    /// </summary>
    public void SetTrackEvent(string token)
    {
        DBG.Log("[TrackEvent] " + token);
    }

    /// <summary>
    /// Hero vnums lie between 10000 and 16000 (their seeds are the same numbers negated);
    /// monsters, summons and items use other ranges.
    /// </summary>
    public bool IsHero(int vnum)
    {
        return vnum > 10000 && vnum < 16000;
    }

    /// <summary>
    /// True when the skill in skillSlot[iSlot] of baseObj is learned; heroes whose summon comes
    /// from that skill load the summon prefab only then. Slot 1 holds the AUTO1 skill.
    /// </summary>
    public bool IsSkillSummon(BaseObj baseObj, int iSlot = 1)
    {
        if (baseObj == null || iSlot < 0 || iSlot >= baseObj.skillSlot.Length || baseObj.skillSlot[iSlot] == null)
            return false;
        return baseObj.skillSlot[iSlot].learnSkill;
    }

    /// <summary>
    /// Frees what a closed screen left behind: unloads unused assets, then collects.
    /// </summary>
    public System.Collections.IEnumerator CleanUp()
    {
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
