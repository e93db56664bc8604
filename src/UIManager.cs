using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using Locus.NetMessage;

public partial class UIManager : MonoBehaviour
{
    public Camera 		m_UIPopupEff;
	public Camera 		m_UIMemuEff;
	public GameObject mg_PopupBackGround;
	public Transform mt_PopupGrid;
	public Transform mt_MenuGrid;
    
    [HideInInspector]
    public SoulTowerMenu                m_SoulTowerMenu;                // 나침반 메뉴

    [HideInInspector]
    public HeroPlaceMenuManager         m_HeroPlaceMenu;                // 영웅의 안식처 메뉴

    [HideInInspector]
    public GameObject                   mg_HeroPlaceBg;                 // 영웅의 안식처 배경

    [HideInInspector]
    public InventoryMenu                m_InventoryMenu;                // 인벤토리 메뉴

    [HideInInspector]
    public HeroStoryMenu                m_HeroStoryMenu;                // 영웅들의전설 메뉴

    [HideInInspector]
    public DungeonMenu                  m_DungeonMenu;                  // 모험 메뉴

    [HideInInspector]
    public DungeonLobbyMenu             m_DungeonLobbyMenu;             // 던전 로비 메뉴

    [HideInInspector]
    public ProductionRequestMenu        m_ProductionRequestMenu;        // 생산 의뢰 메뉴

    [HideInInspector]
    public SummonerHouseMenu            m_SummonerHouseMenu;            // 소환사의 집 메뉴

    [HideInInspector]
    public ArenaMenu                    m_ArenaMenu;                    // 투기장 메뉴

    [HideInInspector]
    public ForgeMenu                    m_ForgeMenu;                    // 연금술사의 모루 메뉴

    [HideInInspector]
    public WizardTowerMenu              m_WizardTowerMenu;              // 혈의 전당 메뉴

    [HideInInspector]
    public AllianceMenu                 m_AllianceMenu;                 // 연합 메뉴

    [HideInInspector]
    public HeroSelectCanvas             m_HeroSelectCanvas;             // 영웅 선택 메뉴

    [HideInInspector]
    public CooperativeMenu              m_CooperativeMenu;              // 협동모드 메뉴

    [HideInInspector]
    public HeroEquipMenu                m_HeroEquipMenu;                // 장수 장비 메뉴

    [HideInInspector]
    public AdventureMenu                m_AdventureMenu;                // 모험 메뉴

    [HideInInspector]
    public ShopMenu                     m_ShopMenu;                     // 상점 메뉴

    [HideInInspector]
    public AchievementMenu              m_AchievementMenu;              // 업적 메뉴

    [HideInInspector]
    public MailMenu                     m_MailMenu;                     // 우편함 메뉴

    [HideInInspector]
    public CoinExchangeMenu             m_CoinExchangeMenu;             // 금화 상점 메뉴

    [HideInInspector]
    public ProductionMenuManager        m_ProductionMenuManager;        // 생산 메뉴

    [HideInInspector]
    public AbyssMenu                    m_AbyssMenu;                    // 심연 메뉴

    [HideInInspector]
    public AbyssReadyMenu               m_AbyssReadyMenu;               // 심연 Ready 메뉴

    [HideInInspector]
    public WorldMapMenu                 m_WorldMapMenu;                 // 지상으로 메뉴

    [HideInInspector]
    public FusionMenuManager            m_FusionMenuManager;            // 용합 메뉴

    [HideInInspector]
    public BlueIslandMenu               m_BlueIslandMenu;               // 푸른 무덤 메뉴

    [HideInInspector]
    public RedIslandMenu                m_RedIslandMenu;                // 붉은 무덤 메뉴

    [HideInInspector]
    public LegendEquipMakeMenu          m_LegendEquipMakeMenu;          // 전설장비 제작 메뉴

    [HideInInspector]
    public LegendEquipKeepMenu          m_LegendEquipKeepMenu;          // 전설장비 보관 메뉴

    [HideInInspector]
    public AdmissionAdventureMenu       m_AdmissionAdventureMenu;       // 입장권 모험 메뉴

    [HideInInspector]
    public ChallengeMenu                m_ChallengeMenu;                // 도전 메뉴

    [HideInInspector]
    public VolcanoIslandMenu            m_VolcanoIslandMenu;            // 화산섬 메뉴

    [HideInInspector]
    public TreasureEventMenu            m_TreasureEventMenu;            // 보물섬 이벤트 메뉴

    [HideInInspector]
    public EventBossMenu                m_EventBossMenu;                // 대륙 요리볶음밥 이벤트 메뉴

    [HideInInspector]
    public EventBossDetailMenu          m_EventBossDetailMenu;          // 대륙 요리볶음밥 세부정보 메뉴

    [HideInInspector]
    public NoticePopup                  m_NoticePopup;                  // 공지 팝업

    [HideInInspector]
    public NoticePopup                  m_NoticePopup_ios;              // 공지 팝업 (Android 외)

    [HideInInspector]
    public UserInfoPopup                m_UserInfoPopup;                // 유저 정보 팝업

    [HideInInspector]
    public EquipUpgradePopup            m_EquipUpgradePopup;            // 장비 업그레이드 팝업

    [HideInInspector]
    public DayRewardPopup               m_DayRewardPopup;               // 일일 보상 팝업

    [HideInInspector]
    public OptionPopup                  m_OptionPopup;                  // 옵션 팝업

    [HideInInspector]
    public HeroSummonPopup              m_HeroSummonPopup;              // 영웅 소환 팝업

    [HideInInspector]
    public HeroBoardPopup               m_HeroBoardPopup;               // 영웅 승급 광고판 팝업

    [HideInInspector]
    public InventoryUseFoodHeroPopup    m_UseFoodHeroPopup;             // 음식 영웅 선택 팝업

    [HideInInspector]
    public RankingListPopup             m_RankingListPoup;              // 랭킹 팝업

    [HideInInspector]
    public NineUnitSelectPopup          m_NineUnitSelectPopup;          // 9 유닛 선택기 팝업

    [HideInInspector]
    public HeroEquipReinforcePopup      m_HeroEquipReinforcePopup;      // 장수 장비 강화 팝업

    [HideInInspector]
    public HeroUpgradePopup             m_HeroUpgradePopup;             // 영웅 업그레이드 팝업

    [HideInInspector]
    public HeroGradeUpPopup             m_HeroGradeUpPopup;             // 영웅 승급 팝업

    [HideInInspector]
    public LordLevelUpPopup             m_LordLevelUpPopup;             // 군주 레벨업 팝업

    [HideInInspector]
    public ShopBuyResultPopup           m_ShopBuyResultPopup;           // 구매 결과 팝업

    [HideInInspector]
    public TermsNotSatisfyPopup         m_TermsNotSatisfyPopup;         // 조건 불충분 팝업

    [HideInInspector]
    public AutoBattleRewardPopup        m_AutoBattleRewardPopup;        // 자동 전투 보상 팝업

    [HideInInspector]
    public MailDetailPopup              m_MailDetailPopup;              // 우편함 세부정보 팝업

    [HideInInspector]
    public AchievementRewardPopup       m_AchievementRewardPopup;       // 업적 보상 팝업

    [HideInInspector]
    public ChangePortraitPopup          m_ChangePortraitPopup;          // 초상화 변경

    [HideInInspector]
    public SkillGemBuyPopup             m_SkillGemBuyPopup;             // 스킬의 파편 구매 팝업

    [HideInInspector]
    public HeroPlaceFoodPopup           m_HeroPlaceFoodPopup;           // 영웅의 안식처 음식 팝업

    [HideInInspector]
    public HeroPlaceEquipGradeUpPopup   m_HeroPlaceEquipGradeUpPopup;   // 장비 승급 팝업

    [HideInInspector]
    public CharacterGetStagePopup       m_CharacterGetStagePopup;      // 캐릭터 효과 단계 팝업

    [HideInInspector]
    public HeroViewPopup                m_HeroViewPopup;                // 영웅 미리보기 팝업

    [HideInInspector]
    public ChoosePopup                  m_ChoosePopup;                  // 보상 선택 팝업

    [HideInInspector]
    public ArenaLogListPopup            m_ArenaLogListPopup;            // 투기장 전월 기록 팝업

    [HideInInspector]
    public CoinExchangeResultPopup      m_CoinExchangeResultPopup;      // 금화 상점 결과 팝업

    [HideInInspector]
    public SelectGuildMarkPopup         m_SelectGuildMarkPopup;         // 연합 마크 변경 팝업

    [HideInInspector]
    public GuildDinnerPopup             m_GuildDinnerPopup;             // 연합 만찬 팝업

    [HideInInspector]
    public GiveGuildReaderPopup         m_GiveGuildReaderPopup;         // 연합 지원 팝업

    [HideInInspector]
    public GuildBreakPopup              m_GuildBreakPopup;              // 연합 해체 팝업

    [HideInInspector]
    public SoulStoneEquipOutPopup       m_SoulStoneEquipOutPopup;       // 혼석 해제 팝업

    [HideInInspector]
    public SoulStoneReinforcePopup      m_SoulStoneReinforcePopup;      // 혼석 강화 팝업

    [HideInInspector]
    public SoulStoneChangePopup         m_SoulStoneChangePopup;         // 혼석 교체 팝업

    [HideInInspector]
    public GuildWithdrawalPopup         m_GuildWithdrawalPopup;         // 연합 탈퇴 팝업

    [HideInInspector]
    public MagicsocietyPopup            m_MagicsocietyPopup;            // 마법결사 제작 팝업

    [HideInInspector]
    public MinePopup                    m_MinePopup;                    // 광산 팝업

    [HideInInspector]
    public PortPopup                    m_PortPopup;                    // 항구 팝업

    [HideInInspector]
    public TownPopup                    m_TownPopup;                    // 마을 팝업

    [HideInInspector]
    public InventoryAutoSellPopup       m_InventoryAutoSellPopup;       // 인벤토리 자동 판매 팝업

    [HideInInspector]
    public AbyssRewardListPopup         m_AbyssRewardListPopup;         // 심연 보상 목록 팝업

    [HideInInspector]
    public ItemSellPopup                m_ItemSellPopup;                // 아이탬 판매 팝업

    [HideInInspector]
    public HelpPopup                    m_HelpPopup;                    // 도움말 팝업

    [HideInInspector]
    public HeroStoryLastRewardPopup     m_HeroStoryLastRewardPopup;     // 영웅들의 이야기 마지막 보상 팝업

    [HideInInspector]
    public HeroStoryGiveUpPopup         m_HeroStoryGiveUpPopup;         // 영웅들의 이야기 포기 팝업

    [HideInInspector]
    public HeroUpGradeAskPopup          m_HeroUpGradeAskPopup;          // 영웅 승급 요청 팝업

    [HideInInspector]
    public HeroEquipGradeUpAskPopup     m_HeroEquipGradeUpAskPopup;     // 장비 승급 요청 팝업

    [HideInInspector]
    public AskWakeUpReincarnationPopup  m_AskWakeUpReincarnationPopup;  // 각성 환생 물어보는 창

    [HideInInspector]
    public TrainingSchoolPopup          m_TrainingShcoolPopup;          // 훈련소 팝업

    [HideInInspector]
    public TrainingAskPopup             m_TrainingAskPopup;             // 훈련 시작 체크하는 팝업

    [HideInInspector]
    public ArenaResetPopup              m_ArenaResetPopup;              // 새로고침 비용 팝업

    [HideInInspector]
    public CustomerCenterPopup          m_CustomerCenterPopup;          // 고객센터 팝업

    [HideInInspector]
    public GameTermsPopup               m_GameTermsPopup;               // 게임 약관 팝업

    [HideInInspector]
    public HeroPlaceRaceInfoPopup       m_HeroPlaceRaceInfoPopup;       // 장수 종족 정보 팝업

    [HideInInspector]
    public FusionExtractionPopup        m_FusionExtractionPopup;        // 혼석 추출 팝업

    [HideInInspector]
    public FusionExchangePopup          m_FusionExchangePopup;          // 혼석 교환 팝업

    [HideInInspector]
    public FusionExtractionCompletePopup m_FusionExtractionCompletePopup; // 혼석 추출 완료 팝업

    [HideInInspector]
    public FusionSoulStoneInvenPopup    m_FusionSoulStoneInvenPopup;    // 혼석 인벤토리 팝업

    [HideInInspector]
    public GuildJoinStateChangePopup    m_GuildJoinStateChangePopup;    // 연합 가입 방식 변경 팝업

    [HideInInspector]
    public GuildChangeLevelPopup        m_GuildChangeLevelPopup;        // 연합 등급 변경 팝업

    [HideInInspector]
    public ChangeUserNamePopup          m_ChangeUserNamePopup;          // 유저 이름 변경 팝업

    [HideInInspector]
    public NotificationPopup            m_NotificationPopup;            // 알림 팝업

    [HideInInspector]
    public LordMemoryPopup              m_LordMemoryPopup;              // 군주 기억 팝업

    [HideInInspector]
    public EventPopup                   m_EventPopup;                   // 이벤트 팝업

    [HideInInspector]
    public GuildKickPopup               m_GuildKickPopup;               // 연합 추방 팝업

    [HideInInspector]
    public GoldenIslandReadyPopup       m_GoldenIslandReadyPopup;       // 황금 섬 대기 팝업

    [HideInInspector]
    public LegendEquipCashMakeAskPopup  m_LegendEquipCashMakeAskPopup;  // 전설장비 유료 제작 질문 팝업

    [HideInInspector]
    public LegendEquipItemGetPopup      m_LegendEquipItemGetPopup;      // 전설장비 획득 팝업

    [HideInInspector]
    public LegendEquipInvenPopup        m_LegendEquipInvenPopup;        // 전설장비 인벤토리 팝업

    [HideInInspector]
    public LegendEquipChangePopup       m_LegendEquipChangePopup;       // 전설장비 변경 팝업

    [HideInInspector]
    public GoldenIslandBeforeRankingPopup   m_GoldenIslandBeforeRankingPopup;   // 황금 섬 지난 리그 팝업
    
    [HideInInspector]
    public GoldenIslandLeagueRewardInfoPopup  m_GoldenIslandLeagueRewardInfoPopup;  // 황금 섬 보상 정보 팝업
    
    [HideInInspector]
    public LegendEquipReinforcePopup        m_LegendEquipReinforcePopup;    //전설장비 강화 팝업

    [HideInInspector]
    public SoulStoneSellPopup           m_SoulStoneSellPopup;           // 혼석 판매 팝업

    [HideInInspector]
    public TutorialEndPopup             m_TutorialEndPopup;             // 튜토리얼 완료 후 팝업

    [HideInInspector]
    public SelectHeroSummonPopup        m_SelectHeroSummonPopup;        // 선택 영웅 소환권 사용 가능한 영웅 리스트 팝업

    [HideInInspector]
    public AdventureCrownRewardPopup    m_AdventureCrownRewardPopup;    // 핵심 업적 보상 팝업

    [HideInInspector]
    public ActCrownRewardPopup          m_ActCrownRewardPopup;          // 막별 핵심 업적 보상 팝업

    [HideInInspector]
    public TutorialRewardPopup          m_TutorialRewardPopup;          // 튜토리얼 완료 보상 팝업

    [HideInInspector]
    public IslandTicketBuyPopup         m_IslandTicketBuyPopup;         // 금빛 섬 입장권 구매 팝업

    [HideInInspector]
    public HeroComposePopup             m_HeroComposePopup;             // 혼석 버튼 조각 합성 가능한 영웅 팝업

    [HideInInspector]
    public RedIslandRewardInfoPopup     m_RedIslandRewardPopup;         // 붉은 무덤 보상 정보 팝업

    [HideInInspector]
    public BossRaidClaimPopup           m_BossRaidClaimPopup;           // 보스 공략 보상 받는 팝업

    [HideInInspector]
    public EvolutionPopup               m_EvolutionPopup;               // 진화 팝업

    [HideInInspector]
    public EvolStoneExchangePopup       m_EvolStoneExchangePopup;       // 진화석 교환 팝업

    [HideInInspector]
    public GuildSkillAskPopup           m_GuildSkillAskPopup;           // 연합 스킬 질문 팝업

    [HideInInspector]
    public WebPopup                     m_WebPopup;                     // 웹뷰 팝업

    [HideInInspector]
    public VolcanoIslandRankPopup       m_VolcanoIslandRankPopup;       // 화산섬 랭크 팝업

    [HideInInspector]
    public TreasureEventRewardPopup     m_TreasureEventRewardPopup;     // 보물섬 이벤트 리워드 팝업

    [HideInInspector]
    public BeginnerLoginRewardPopup     m_BeginnerLoginRewardPopup;     // 뉴비 버프 로그인 보상 팝업 

    [HideInInspector]
    public EventBossMissionPopup        m_EventBossMissionPopup;        // 이벤트 보스 미션 팝업

    [HideInInspector]
    public EventBossRankingPopup        m_EventBossRankingPopup;        // 이벤트 보스 랭킹 팝업

    [HideInInspector]
    public EventBossGotoMailPopup       m_EventBossGotoMailPopup;       // 이벤트 보스 받은 아이템 우편함 보내기 팝업

    [HideInInspector]
    public EventBossHelpReqPopup        m_EventBossHelpReqPopup;        // 이벤트 보스 도움 요청 팝업

    [HideInInspector]
    public SetUpBuyAgePopup             m_SetUpBuyAgePopup;             // 청약철회 연령 고지 체크 팝업

    private POPUPNAME_E         m_isShowPopup;
	private MENUNAME_E			m_isShowMenu;

	private List<PopupInfo> mlst_BeforePopupInfo = new List<PopupInfo>();
	        
	public List<MENUNAME_E> mlst_BeforeMenu = new List<MENUNAME_E>();  

	private string		ms_PopupRoot = "Prefabs/UI/Popup/";

	private string		ms_MenuRoot = "Prefabs/UI/Menu/";

	private string		ms_CellRoot = "Prefabs/UI/Cell/";
	
	private Vector3		mv3_UICreatePos = new Vector3(0.0f, 700.0f, 0.0f);

	private List<UIPopup> mlst_Popup = new List<UIPopup>();

	private bool		bAbyssMenu = true;

    private bool        bAbyssReadyMenu;

    public GameObject   currentShowingCanvas;
    
    private GameObject mg_ComposeAndEquipReinforceEff;
    public GameObject mg_EquipComposeEffPrefab;
    public GameObject mg_ComposeAndEquipReinforceEffPrefab;
    public GameObject tutoBg;

    private bool mb_Conceal;

    public static UIManager s_Instance = null;
    public ProtoDataMgr ProtoDataMgr { get { return m_ProtoDataMgr; } set { m_ProtoDataMgr = value; } }

    /// <summary>
    /// Other scripts reach this controller through s_Instance, so it is set in Awake, before any
    /// Start coroutine runs, and cleared in OnDestroy so callers never keep a destroyed instance.
    /// </summary>
    void Awake()
    {
        s_Instance = this;
    }

    void OnDestroy()
    {
        s_Instance = null;
    }

    /// <summary>
    /// The steps run in a fixed order. The tutorial intro must finish before the canvases exist,
    /// the canvases must exist before BgmStart syncs server data into them, and banner popups open
    /// only after that sync.
    /// </summary>
    IEnumerator Start()
    {
        // A quit-confirm popup can still be showing when the main screen loads, so it is hidden
        // first.
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.gameQuitPopup != null && EpicTales.s_Instance.gameQuitPopup.activeSelf)
        {
            EpicTales.s_Instance.gameQuitPopup.SetActive(false);
        }



        // 튜토리얼 세팅
        if (EpicTales.IsTutorial(0) && EpicTales.s_Instance.isResetMarathon == false)
        {

            if (EpicTales.s_Instance != null)
            {
                // The splash stays up for half a second on the first tutorial entry before it is
                // hidden.
                yield return new WaitForSeconds(0.5f);

                EpicTales.s_Instance.splashScreen.HideSplash();

            }

            // Background music is stopped so that tutorial dialogue 10 plays without it.
            if (EpicTales.s_Instance.m_bBgmSoundPaly)
            {
                EpicTales.s_Instance.m_audioBoxMgr.StopBgmSound();
            }
            EpicTales.s_Instance.tutorialMgr.SetDialogueData(10);
            // The coroutine stalls here until the tutorial manager deactivates its own object,
            // which is how the dialogue signals it is done.
            while (EpicTales.s_Instance.tutorialMgr.gameObject.activeSelf)
            {
                yield return null;
            }

            // One extra frame passes after the dialogue closes and before the tutorial background
            // is hidden and the canvases are built.
            yield return null;
        }

        tutoBg.SetActive(false);

        GameObject CanvasPrefab;

        // Each canvas is created only if its field is still null, so a reused canvas is kept
        // rather than duplicated. The prefab is loaded either way.
        CanvasPrefab = BundleResources.Load("Prefabs/UICanvas/MenuBackBtnCanvas") as GameObject;
        if (mg_MenuBackBtnCanvas == null)
        {
            mg_MenuBackBtnCanvas = Instantiate(CanvasPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        MenuBackBtnCanvas.s_Instance.Show(false);

        CanvasPrefab = BundleResources.Load("Prefabs/UICanvas/MainMenuCanvas") as GameObject;
        if (mg_MainMenuCanvas == null)
        {
            mg_MainMenuCanvas = Instantiate(CanvasPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        // Parenting under this object ties the canvas to the controller's lifetime. The
        // back-button canvas is not parented here.
        mg_MainMenuCanvas.transform.SetParent(this.transform);
        
        m_MainMenuManager = mg_MainMenuCanvas.GetComponent<MainMenuManager>();

        CanvasPrefab = BundleResources.Load("Prefabs/UICanvas/MainMenuBtnCanvas") as GameObject;
        if (mg_MainMenuBtnCanvas == null)
        {
            mg_MainMenuBtnCanvas = Instantiate(CanvasPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        mg_MainMenuBtnCanvas.transform.SetParent(this.transform);

        
        // Cleared before CoCommonDataInfo adds one entry per event type. If that request fails,
        // the set stays empty for this session.
        EpicTales.s_Instance.boostEvent.Clear();
        CanvasPrefab = BundleResources.Load("Prefabs/UICanvas/MainMenuLowBtnCanvas") as GameObject;
        if (mg_MainMenuLowBtnCanvas == null)
        {
            mg_MainMenuLowBtnCanvas = Instantiate(CanvasPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        }
        
        mg_MainMenuLowBtnCanvas.transform.SetParent(this.transform);


        CanvasPrefab = BundleResources.Load("Prefabs/UICanvas/GoodsCanvas") as GameObject;
        // Unlike the other canvases, the goods canvas is instantiated on every Start with no null
        // check, and it is refreshed through its static instance.
        GameObject goodsObj = Instantiate(CanvasPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        GoodsCanvas.s_Instance.RefreshMain();

        // The production menu is made with the main screen, hidden: the guides in EpicTales.CoTutoEnd
        // open its buildings (the training school) before the player has opened the menu.
        if (m_ProductionMenuManager == null)
        {
            GameObject production = (GameObject)Instantiate(BundleResources.Load(ms_MenuRoot + MENUNAME_E.ProductionMenu.ToString()), mv3_UICreatePos, Quaternion.identity);
            production.transform.SetParent(mt_MenuGrid);
            m_ProductionMenuManager = production.GetComponent<ProductionMenuManager>();
            m_ProductionMenuManager.Init();
            production.SetActive(false);
        }

        // The chat canvas is created only once and parented to the EpicTales object, so it
        // outlives this controller. When it already exists, only the chat count is copied onto the
        // new goods canvas.
        if (EpicTales.s_Instance.chatCanvas == null)
        {
            string sChatPath = "Prefabs/UICanvas/ChattingCanvas";
            // In JP mode the guild chat prefab is used in place of the general chat prefab.
            if (NetworkMgr.isJpMode == true)
            {
                sChatPath = "Prefabs/UICanvas/GuildChatCanvas";
            }

            GameObject chatObj = Instantiate(BundleResources.Load(sChatPath)) as GameObject;

            chatObj.transform.SetParent(EpicTales.s_Instance.transform);

            EpicTales.s_Instance.chatCanvas = chatObj.GetComponent<ChatCanvas>();
        }
        else
        {
            if(GoodsCanvas.s_Instance != null)
                GoodsCanvas.s_Instance.SettingChatCnt(EpicTales.s_Instance.chatCanvas.chatConn.totalChatCnt);
        }
        EpicTales.s_Instance.m_InfoNotifyData.setNotify();
        EpicTales.s_Instance.m_InfoNotifyData.setAchievementNotify();

        // Only the first matching tutorial step starts a dialogue. Steps 3, 4, 5, 7, 8 and 9 are
        // skipped while m_tutoIng is true, so no second dialogue is started over one already
        // running.
        if (EpicTales.IsTutorial(0) == true)
        {
            // Step 0 with isResetMarathon set does not replay dialogue 11; it goes to dialogue 91.
            if (EpicTales.s_Instance.isResetMarathon == false)
                EpicTales.s_Instance.TutoDialogue(11);
            else
                EpicTales.s_Instance.TutoDialogue(91);  // 길드지원
        }
        else if (EpicTales.IsTutorial(1) == true)
        {
            EpicTales.s_Instance.TutoDialogue(90);
        }
        else if (EpicTales.IsTutorial(2) == true)
        {
            EpicTales.s_Instance.TutoDialogue(21);
        }
        else if (EpicTales.IsTutorial(3) == true && EpicTales.s_Instance.m_tutoIng == false)
        {
            EpicTales.s_Instance.TutoDialogue(91);  // 길드지원
        }
        else if (EpicTales.IsTutorial(4) == true && EpicTales.s_Instance.m_tutoIng == false)
        {
            EpicTales.s_Instance.TutoDialogue(91);  // 길드지원
        }
        else if (EpicTales.IsTutorial(5) == true && EpicTales.s_Instance.m_tutoIng == false)
        {
            EpicTales.s_Instance.TutoDialogue(90);
        }
        else if (EpicTales.IsTutorial(6) == true)
        {
            EpicTales.s_Instance.TutoDialogue(27);
        }
        else if (EpicTales.IsTutorial(7) == true && EpicTales.s_Instance.m_tutoIng == false)
        {
            EpicTales.s_Instance.TutoDialogue(91);  // 길드지원
        }
        else if (EpicTales.IsTutorial(8) == true && EpicTales.s_Instance.m_tutoIng == false)
        {
            EpicTales.s_Instance.TutoDialogue(91);  // 길드지원
        }
        else if(EpicTales.IsTutorial(9) == true && EpicTales.s_Instance.m_tutoIng == false)
        {
            EpicTales.s_Instance.TutoDialogue(91);  // 길드지원
        }

        // 모험 => 심연 반복 관련 초기화
        EpicTales.s_Instance.m_iRepeatCnt       = 0;
        EpicTales.s_Instance.m_iNowRepeatCnt    = 0;


        // Banners and the day reward wait for BgmStart, which includes the server sync that fills
        // the rolling banner and event data.
        yield return StartCoroutine(BgmStart());

		// While tutorial step 9 is pending, no banner or day reward popup is opened.
		if (EpicTales.IsTutorial(9) == false)
        {
            OpenBannerPopup();

            OpenLoseBannerPopup();
            StartCoroutine(CoOpenDayRewardPopup());
        }
	}


    /// <summary>
    /// This does more than start music. It sets the guild notify icon, syncs common data, friends
    /// and mail, and hides the splash.
    /// </summary>
    IEnumerator BgmStart()
    {
        yield return new WaitForSeconds(0.5f);
        if (EpicTales.s_Instance != null) {
			// Track 1 is played on loop unless the most recent entry in mlst_BeforeMenu is
			// AbyssMenu. An empty history always plays it.
			if (UIManager.s_Instance.mlst_BeforeMenu.Count == 0 || UIManager.s_Instance.mlst_BeforeMenu [UIManager.s_Instance.mlst_BeforeMenu.Count - 1] != MENUNAME_E.AbyssMenu) {
				EpicTales.s_Instance.m_audioBoxMgr.PlayBgm (1, true);
			}
        }

        if (EpicTales.s_Instance != null)
        {
            // The guild notify icon is shown only when myGuildReqMember is above zero and hidden
            // otherwise, so a stale icon is cleared.
            if (EpicTales.s_Instance.myGuildReqMember > 0)
            {
                if (MainMenuLowBtnManager.sInstance != null)
                {
                    MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(true);
                }
            }
            else
            {
                if (MainMenuLowBtnManager.sInstance != null)
                {
                    MainMenuLowBtnManager.sInstance.mg_GuildNotifyIcon.SetActive(false);
                }
            }

            // The three syncs run one after another and only while connected. Common data comes
            // first, then friends, then mail.
            if (NetworkMgr.IsConnected() == true)
            {
                //  공통정보 받아오기
                yield return StartCoroutine(CoCommonDataInfo());

                yield return StartCoroutine(FriendMgr.s_Instance.getSyncInfoOPR(getSyncInfoOPRDelegate));

                yield return StartCoroutine(PostMgr.s_Instance.getSyncInfoPostOPR(getSyncInfoPostOPRDelegate));
            }

            // The splash is hidden whether or not the syncs ran.
            EpicTales.s_Instance.splashScreen.HideSplash();
        }    
    }

    /// <summary>
    /// One encrypted request returns five results: the tokko map, a list of boost values, the event
    /// gacha map, the rolling banners and a boss raid flag.
    /// </summary>
    public IEnumerator CoCommonDataInfo()
    {
        var response = NetConnectionExtension.SendOPREncrypted<Dictionary<int, SvrTokko>, List<float>, Dictionary<int, SvrEventGacha>,
             List<SvrRollingBanner>, bool>
            (NetworkMgr.GameServer, "sendCommonDataInfoOPR");
        // The coroutine waits here while a loading bar is shown, until the request finishes.
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.tokkoDic = response.Result1;

            // Boost values are matched to event types by position, starting at type 1. With three
            // values, index 0 goes to type 1, index 1 to type 2 and index 2 to type 3. The
            // server's list order must match the eServerEventType numbering.
            for (int i = 1; i <= response.Result2.Count; i++)
            {
                EpicTales.s_Instance.boostEvent.Add((eServerEventType)i, response.Result2[i - 1]);
            }

            EpicTales.s_Instance.eventGachaDic = response.Result3;
            EpicTales.s_Instance.rollingBanner = response.Result4;
            // The banner manager is refreshed only after rollingBanner has been replaced, so it
            // reads the new list.
            mg_MainMenuBtnCanvas.GetComponent<MainMenuBtnManager>().rollingBannerMgr.SettingBanner();
            MainMenuLowBtnManager.sInstance.RefreshBoostIcon();
            // The boss raid flag counts only while one of the two boss raid events is playing.
            // This code only ever turns the object on, never off.
            if (EpicTales.s_Instance.IsEventPlaying(PointEventType.EVENT_TYPE_BOSS_INDIVIDUAL) || EpicTales.s_Instance.IsEventPlaying(PointEventType.EVENT_TYPE_BOSS_RANKING))
            {
                if (response.Result5) { MainMenuLowBtnManager.sInstance.SetEventBossRaidObj(true); }
            }
        }
        else
        {
            // On failure no fields are assigned, so tokkoDic, eventGachaDic and rollingBanner keep
            // their previous values.
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
            yield break;
        }
    }

	// 시스템 오픈 체크 해재 한다.
	public void CheckFuncOpen()
    {
		// 1막 모험 3스테이지 
        if (EpicTales.s_Instance.GetNormalAdventureClear(1001, 100103) == true && EpicTales.IsTutorial(40))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage3;
        }
        else if (EpicTales.s_Instance.GetNormalAdventureClear(1001, 100104) == true && EpicTales.IsTutorial(14))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage4;
        }
        else if (EpicTales.s_Instance.GetNormalAdventureClear(1002, 100212) == true && EpicTales.IsTutorial(15))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act2Stage12;
        }
        else if (EpicTales.s_Instance.m_contentOpenMgr.isBeadFusion == true && EpicTales.s_Instance.GetNormalAdventureClear(1004, 100403) == true && EpicTales.IsTutorial(39))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act4Stage3;
        }
        else if (EpicTales.s_Instance.GetNormalAdventureClear(1004, 100412) == true && EpicTales.IsTutorial(17))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act4Stage12;
        }
        else if (EpicTales.s_Instance.GetNormalAdventureClear(1001, 100106) == true && EpicTales.IsTutorial(18))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act1Stage6;
        }
        else if (EpicTales.s_Instance.GetNormalAdventureClear(1007, 100712) == true && EpicTales.IsTutorial(16))
        {
            EpicTales.s_Instance.m_eSystemOpen = eSystemOpenType.Act7Stage12;
        }
    }

    #region Notify
    /// <summary>Dungeon tries are left today (gold, giant or weekly dungeon).</summary>
    public bool getDungeonNotify()
    {
        EpicTales tales = EpicTales.s_Instance;
        return tales.m_iDungeonGold > 0 || tales.m_iDungeonGiant > 0 || tales.m_iDungeonWeek > 0;
    }

    /// <summary>Abyss tickets are left.</summary>
    public bool getAbyssNotify()
    {
        return EpicTales.s_Instance.m_iAbyssTicket > 0;
    }

    /// <summary>The arena season runs and arena challenges are left today.</summary>
    public bool getAreanNotify()
    {
        return EpicTales.s_Instance.IsEventPlaying((int)RPGEnum.eEvent.ARENA) && EpicTales.s_Instance.m_ArenaChallengeCount > 0;
    }

    /// <summary>The golden island league is open (its act 6 stage cleared) and challenges are left today.</summary>
    public bool getGoldenIslandsNotify()
    {
        return EpicTales.s_Instance.GetNormalAdventureClear(1006, 100606) && EpicTales.s_Instance.m_GoldenIslandChallengeCount > 0;
    }

    /// <summary>A town dispatch has ended and its reward waits.</summary>
    public bool getTownNotify()
    {
        foreach (ProductionTown town in EpicTales.s_Instance.townProductionDic.Values)
        {
            if (town.HeroID > 0 && town.Reward && town.RemainTime <= TimeManager.realtimeSinceStartup)
                return true;
        }
        return false;
    }

    /// <summary>Rocks are left to open in the mine and its wait is over.</summary>
    public bool getMineNotify()
    {
        ProductionMine mine = EpicTales.s_Instance.m_ProductionMine;
        return mine.mi_OpenCount > 0 && mine.mf_DelayTime <= TimeManager.realtimeSinceStartup;
    }

    /// <summary>The magic society has finished making its item.</summary>
    public bool getMagicSocietyNotify()
    {
        ProductionMagicSociety society = EpicTales.s_Instance.m_ProductionMagicSociety;
        return society.mi_Vnum != 0 && society.mf_ProductionTime <= TimeManager.realtimeSinceStartup;
    }

    /// <summary>A training slot holds a hero whose training has ended (status 2 is an empty slot).</summary>
    public bool getTrainingNotify()
    {
        foreach (ProductionTraining training in EpicTales.s_Instance.trainingProductionDic.Values)
        {
            if (training.HeroID > 0 && training.Status != 2 && training.RemainTime <= TimeManager.realtimeSinceStartup)
                return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Seconds left to buy a package of the package list (its endtime, local time as the list
    /// gives it, e.g. "2018-03-31 23:59:59"); 0 or less once over, or when the time can't be read.
    /// </summary>
    public float IsPackageBuyPeriod(ProtoPackageList package)
    {
        System.DateTime endTime;
        if (package == null || !System.DateTime.TryParse(package.EndTime, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out endTime))
            return 0f;
        return (float)(endTime - System.DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Seconds left to buy an event summon: 0 before its start date, and 0 or less after its end
    /// date (local time, as the tokko and banner dates are read).
    /// </summary>
    public float IsEventBuyPeriod(SvrEventGacha eventGacha)
    {
        System.DateTime now = System.DateTime.Now;
        if (eventGacha == null || now < eventGacha.startDate)
            return 0f;
        return (float)(eventGacha.endDate - now).TotalSeconds;
    }

    /// <summary>
    /// A colour from 0-255 channel values (x red, y green, z blue), fully opaque.
    /// </summary>
    public Color getRGB255ValueChange(Vector3 rgb)
    {
        return new Color(rgb.x / 255f, rgb.y / 255f, rgb.z / 255f, 1f);
    }

    /// <summary>
    /// How a hero of heroRace fares against the race of a stage or island: Superiority when the
    /// hero beats it, Inferiority when it beats the hero (RaceRelations).
    /// </summary>
    public eSuperiorityType GetSuperiorityType(eHeroRace stageRace, eHeroRace heroRace)
    {
        return RaceRelations.GetSuperiority(heroRace, stageRace);
    }

    /// <summary>
    /// Descriptions of a hero's party skills (PARTY and PARTY2) whose slot is open at its level:
    /// the skill name and its value text, the values grown to the slot's level.
    /// </summary>
    public List<string> GetCharPartySkillInfo(PartySkillinfo info)
    {
        List<string> descList = new List<string>();
        ProtoDataMgr data = EpicTales.s_Instance.m_protoDataMgr;
        if (!data.skillTableElementDic.ContainsKey(info.vNum))
            return descList;

        List<SkillElement> skills = data.skillTableElementDic[info.vNum].skillElement;
        for (int slot = 0; slot < skills.Count; slot++)
        {
            SkillElement skill = skills[slot];
            if (skill.skillType != (int)eSkillType.PARTY && skill.skillType != (int)eSkillType.PARTY2)
                continue;
            if (slot < data.skillOpenLevel.Count && data.skillOpenLevel[slot] > info.heroLevel)
                continue;

            int level = Mathf.Max(1, slot < info.skillLevelList.Count ? info.skillLevelList[slot] : 1);
            object[] values = new object[5];
            for (int i = 0; i < values.Length; i++)
            {
                float value = i < skill.skillData.Count ? skill.skillData[i].initData + skill.skillData[i].growData * (level - 1) : 0f;
                values[i] = value.ToString("0.#");
            }
            descList.Add(Translation.GetStr(skill.skillNameID) + " : " + string.Format(Translation.GetStr(skill.skillValueDescID), values));
        }
        return descList;
    }

    /// <summary>
    /// This sets m_bNotiPopup and then waits until other code clears it. Only then is the notice
    /// popup opened, and if the flag is never cleared the popup never opens.
    /// </summary>
    IEnumerator CoNotiPopup()
    {
        m_bNotiPopup = true;

        while (m_bNotiPopup)
        {
            yield return null;
        }

        OpenNotiPopup();
    }

    private GameObject         mg_ServerListCellPrefab;
    private GameObject       mg_StageCellPrefab;
    private GameObject       mg_UserHeroCellPrefab;
    private GameObject       mg_SoulTowerHeroCellPrefab;
    private GameObject       mg_HeroHolyPlacePrefab;
    private GameObject       mg_ItemCellPrefab;
    private GameObject       mg_ReinforcementItemCellPrefab;
    private GameObject       mg_ReincarnationEffPrefab;
    private GameObject       mg_GradeUpEffPrefab;
    private GameObject       mg_ShopSummonEffPrefab00;
    private GameObject       mg_ShopSummonEffPrefab01;
    private GameObject       mg_ShopSummonEffPrefab02;
    private GameObject       mg_ShopSummonEffPrefab03;
    private GameObject       LevelUp01EffPrefab;
    private GameObject       LevelUp02EffPrefab;
    private GameObject       mg_EffPrefab;

    private GameObject       mg_ItemGetEffPrefab;
    private GameObject       mg_HeroGetEffPrefab;
    private GameObject       mg_CardCompose;
    private GameObject       mg_CardComposeFail;
    private GameObject       mg_ShopHeroGetEffPrefab;
    private GameObject       mg_ShopHeroSummonGoldEffPrefab01;                       // 2성 확정 합성 연출
    private GameObject       mg_ShopHeroSummonSilverEffPrefab01;                     // 3성 합성 연출
    private GameObject       mg_ShopHeroSummonEffPrefab11;                           // 4성 합성 연출
    private GameObject       mg_ShopItemSummonEffPrefab01;                           // 아이템 합성 연출
    private GameObject       mg_ShopItemSummonEffPrefab11;                           // 아이템 합성 연출
    private EquipComposeEff m_EquipComposeEff = null;

    [HideInInspector]
    public GameObject       mg_MainMenuCanvas;
    
    [HideInInspector]
    public MainMenuManager  m_MainMenuManager;

    [HideInInspector]
    public GameObject       mg_MainMenuBGCanvas;        // 메인 메뉴 씬 BG 캔버스 오브젝트

    [HideInInspector]
    public GameObject       mg_MainMenuBtnCanvas;       // 메인 메뉴 씬 버튼 캔버스 오브젝트
    
    [HideInInspector]
    public GameObject       mg_MainMenuLowBtnCanvas;    // 메인 메뉴 씬 낮은 버튼 캔버스 오브젝트
    
    [HideInInspector]
    public GameObject       mg_MenuBackBtnCanvas;

    [HideInInspector]
    public GameObject       mg_Npc3DObject;

    bool mb_SellState;

    public bool         m_bNotiPopup;

    ProtoDataMgr m_ProtoDataMgr;

    
    [HideInInspector]
    public int mi_SelectHeroCanvasVnum;                         // 영웅 선텍 메뉴, 현재 선택된 영웅 이니셜 아이탬 비번

    [HideInInspector]
    public HeroSelectTabKind_e m_SelectHeroCanvasTab;           // 영웅 선택 메뉴, 현재 선택된 TAB 종류

    [HideInInspector]
    public float mf_SelectHeroCanvasGridYPos;                   // 영웅 선택 메뉴, 선택했던 줄의 YPOS 값
}
