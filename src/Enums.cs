/*
 * Declares the client's shared named constants: result codes for game requests (ErrorCode), in-app
 * purchases (IAPErrorCode), Kakao login (KakaoErrorCode) and OTP checks (OtpErrorCode), plus the
 * states, tabs, menus, popups and shop kinds that screens switch on. Most enums take implicit
 * values counting up from 0, so inserting or reordering a member renumbers every later member and
 * any value already stored or sent for it. The result enums instead pin their numbers and use
 * narrow underlying types (sbyte, short, byte), so each value must fit that type. Many enums end
 * in a Max or MAX member that serves as a bound just past the last real member, and members
 * declared after it fall outside that bound.
 */
using System;

/// <summary>
/// Backed by sbyte, so every value must stay within -128 to 127; the codes run 0 to 125 with gaps,
/// and values are matched by number, not by position.
/// </summary>
public enum ErrorCode : sbyte
{
    Ok = 0,
    NotAuthorized = 1,
    IdisEmpty = 2,
    NotEnoughReward = 3,
    NotEnoughRune = 4,
    MaxHeroStamp = 5,
    MaxHeroUpgrade = 6,
    NotHeroUpgrade = 7,
    NotEnoughGold = 8,
    NotEnoughGem = 9,
    NotEnoughBlackStone = 10,
    NotEnoughSkillGem = 11,
    NotEnoughSoulStone = 12,
    NoStageInfo = 13,
    NoHeroInfo = 14,
    MaxHeroGrade = 15,
    HaveHeroInfo = 16,
    NotEnoughCount = 17,
    NotEnoughTime = 18,
    NotEnoughFood = 19,
    NotEnoughRepeatCount = 20,
    NotEnoughAbyssInitTicket = 21,
    NotEnoughWork = 22,
    AlreadyExistName = 23,
    PlayerNameLength = 24,
    PlayerNameInvalid = 25,
    PlayerNameSlang = 26,
    NoTargetEquipItem = 27,
    NoMaterial = 28,
    NoGradeUp = 29,
    NoStageEnter = 30,
    IsLowGrade = 31,
    SellFail = 32,
    NoAdvanceMapInfo = 33,
    ExceedHaveGem = 34,
    ExceedHaveGold = 35,
    ExceedHaveBlackStone = 36,
    NotEnoughHeroGrade = 37,
    SkillLevelUpFail = 38,
    NotMatchStageInfo = 39,
    ItemComposeFail = 40,
    NoMaxUpgrade = 41,
    UpgradeFail = 42,
    GradeUpFail = 43,
    NoTarget = 44,
    IsLowLevel = 45,
    MaterialError = 46,
    TargetError = 47,
    ReincarnationFail = 48,
    NowMaxSoulstone = 49,
    MaxGem = 50,
    MaxGold = 51,
    MaxBlackStone = 52,
    TrainingFail = 53,
    MaxSoldierInven = 54,
    EquipFail = 55,
    AchievementFail = 56,
    AchievementFinish = 57,
    NullParty = 58,
    CoinExchangeFail = 59,
    NotEnoughLordLevel = 60,
    NotEnoughFriendShip = 61,
    NotProduction = 62,
    PlayProduction = 63,
    RewardProduction = 64,
    NoHaveInvenItem = 65,
    NoEnoughPoint = 66,
    NoEnoughItemCount = 67,
    LockOpenFail = 68,
    OverCount = 69,
    NotEnoughBlueIslandTicket = 70,
    NotEnoughRedIslandTicket = 71,
    NotSameRank = 72,
    NoChanged = 89,
    PurchaseDuplicate = 94,
    /// <summary>
    /// PurchaseServerMismatch through PurchaseCancel (95 to 99) share their numbers with the
    /// IAPErrorCode members of the same names, so casting one of these five from one enum to the
    /// other keeps its meaning; 100 does not carry over, since it is NeedRestart here but
    /// ServiceBusy there.
    /// </summary>
    PurchaseServerMismatch = 95,
    PurchasePayloadInvalid = 96,
    PurchaseValidationFail = 97,
    PurchaseConnectionFail = 98,
    PurchaseCancel = 99,
    NeedRestart = 100,
    NotExist = 101,
    DBError = 102,
    AlreadyExist = 103,
    InitRestart = 104,
    NotExistFirst = 105,
    KickedAll = 109,
    Kicked = 110,
    SwitchAccountFail = 111,
    SwitchAccountAlreadyExist = 112,
    Blocked = 113,
    CantCreate = 114,
    NoEnoughEvolStone = 115,
    /// <summary>
    /// Codes the client checks that had no number here; they take the free numbers (73 to 88,
    /// 90 to 93, 106 to 108, then from 116), since sbyte ends at 127.
    /// </summary>
    Unregistered = 73,
    InvalideUserInfo = 74,
    NotEnoughMoney = 75,
    MaxSoulStone = 76,
    AdenturaRankHighSoulSsoneInven = 77,
    EliteCountNot = 78,
    NotMatchRepeatDungeonRule = 79,
    Delay = 80,
    FatigueEdge = 81,
    NoEvent = 82,
    TreasureHuntShoesCountZero = 83,
    CannotArenaBattle = 84,
    IsDifferentStageType = 85,
    RequestPackage = 86,
    IslandBossBattleTimeout = 87,
    InvincibleDenied = 88,
    CairnPointChallengeCount = 90,
    CairnPointKiller = 91,
    NoChairBattleResult = 92,
    NoAreaBattle = 93,
    EnemyCamp = 106,
    AlreadyOccupied = 107,
    AlreadyCompleteBossRaidStage = 108,
    AlreadyTimeoutBoss = 116,
    AlreadyFinishedBossRaid = 117,
    EventBossRaidNotStarted = 118,
    NoEventBossRaidTerm = 119,
    EventBossRaidTimeOver = 120,
    EventBossRaidDie = 121,
    EventBossRaidEnd = 122,
    STORAGE_DISABLEDITEM_CANT_GEN = 123,
    FRIEND_ALREADY_REQUEST = 124,
    /// <summary>
    /// Highest code at 125; only 126 and 127 remain free above it, and a member set to 128 would
    /// not compile against the sbyte base.
    /// </summary>
    FRIEND_ALREADY_FRIEND = 125
}

public enum EventGachaType
{
    /// <summary>
    /// None is 0, so an unset EventGachaType field reads as None.
    /// </summary>
    None,
    Pick1,
    Pick2,
    Prob,
    Box,
    Bonus
}

public enum FadeInOutState_E
{
    InStart,
    ShowStart,
    OutStart,
    End
}

public enum FirstEquipCanvasSubMenu_E
{
    EquipInven,
    EquipInfo
}

public enum ForgeSubMenu_E
{
    Make,
    Synthesis,
    EquipDic
}

public enum FriendListType_E
{
    None,
    Recommend,
    ReceiveFriend,
    FriendList
}

public enum FriendPopupBtnKind_E
{
    FriendList,
    SupportStateList,
    AddFriendList,
    KakaotalkList,
    InviteFriendList
}

public enum GameStoryStep
{
    Story,
    MagicBook,
    Movie,
    OtherStory
}

public enum GoodsKind_E
{
    BlackStone,
    FriendShip,
    Abyss
}

public enum GuildNotiKind_E
{
    None,
    Show,
    ModifiShow
}

/// <summary>
/// Max is 2, equal to the count of the two real views before it.
/// </summary>
public enum HeroDataViewMenuKind_E
{
    HeroSelect,
    HeroInfo,
    Max
}

public enum HeroDataViewSubMenu_E
{
    Equip,
    Skill,
    Hero
}

public enum HeroHolyPlaceCellState_E
{
    Promotion,
    Equip
}

public enum HeroHolyPlaceLeftSubMenu_E
{
    Cells,
    EquipInfo
}

public enum HeroHolyPlaceRightSubMenu_E
{
    Info,
    Skill,
    EquipInven,
    EquipInvenItemInfo,
    Reinforcement
}

public enum HeroPlaceHeroSelectCell_E
{
    Have,
    Avatar,
    NotHave,
    AvatarTab,
    NoHaveTab,
    NoWakeUpTab,
    WakeUpTab,
    Hide
}

public enum HeroPlaceLeftMenu_E
{
    EquipInven,
    InvenItemInfoPopup
}

public enum HeroPlaceRightEquipMenu_E
{
    EquipInfo,
    GetItem
}

/// <summary>
/// Equip and Solidarity share the value 2, so ToString or Enum.GetName on that value gives only one
/// of the two names, and a switch cannot list both as case labels because they are the same
/// constant.
/// </summary>
public enum HeroPlaceRightMenu_E
{
    HeroInfo,
    Skill,
    Solidarity,
    HeroUpgrade,
    Reincarnation,
    /// <summary>The right-menu slot ClickEquipMenu shows (index 2, shared with Solidarity).</summary>
    Equip = 2
}

public enum HeroPositionFilter_E
{
    /// <summary>
    /// Short, Middle and Long take 0, 1 and 2 and Max takes 3, so the three ranges can index a
    /// three-slot array while All, at -1, falls outside it.
    /// </summary>
    All = -1,
    Short,
    Middle,
    Long,
    Max
}

public enum HeroSelectTabKind_e
{
    Position,
    Race
}

public enum HeroSimulatorDoItBtn_E
{
    Summon,
    Grow,
    Evolution,
    /// <summary>
    /// Max is 3, the count of the three buttons before it.
    /// </summary>
    Max
}

public enum HeroStoryResetKind_E
{
    Reset,
    ResetNotYetReward,
    NextPage,
    NextPageNotYetReward
}

public enum HeroStoryStageCellType_E
{
    Ready,
    Reward,
    Clear
}

public enum HeroSystemSubMenu_E
{
    Weapon,
    Hero,
    Skill,
    Max
}

public enum IAPErrorCode : sbyte
{
    Ok = 0,
    NotAvailableInEditor = 1,
    NotRefresh = 2,
    NotExistProduct = 3,
    UserCancel = 10,
    PurchaseFail = 11,
    CantConsumeWithError = 20,
    ConsumeFail = 21,
    PurchaseServerMismatch = 95,
    PurchasePayloadInvalid = 96,
    PurchaseValidationFail = 97,
    PurchaseConnectionFail = 98,
    PurchaseCancel = 99,
    ServiceBusy = 100,
    CantInitStore = 101,
    /// <summary>
    /// Unknown follows with the next implicit value, 103; setting it explicitly would be needed to
    /// keep it fixed if a code is added above.
    /// </summary>
    CantRefresh = 102,
    /// <summary>No step has set a code yet.</summary>
    Unknown
}

public enum ImageFontKind_E
{
    NormalNum,
    StageNum,
    BigNum,
    MulPointNum
}

public enum InventoryMenu_E
{
    Weapon,
    Defense,
    Jewellery,
    Artifact,
    Catalyst,
    Material,
    Function,
    Max
}

public enum InventorySubMenu_E
{
    Equip,
    UseItem
}

/// <summary>
/// Backed by byte; Success is 0, so a default value reads as success.
/// </summary>
public enum JoinRoomResult : byte
{
    Success,
    CantCreateRoom,
    CantJoin,
    MaxChannel
}

public enum KakaoErrorCode : short
{
    InternalErrorException = -1,
    IllegalParamException = -2,
    BlockedException = -4,
    NotRegisteredUserException = -101,
    NotExistKakaoAccountException = -103,
    NotExistAppException = -301,
    InvalidTokenException = -401,
    /// <summary>
    /// StatusOk (200) is the only positive member and every failure is negative, so the sign alone
    /// separates success from failure; the short base holds the lowest value, -4406.
    /// </summary>
    StatusOk = 200,
    BadRequestError = -4400,
    ForbiddenError = -4403,
    ApiNotFoundError = -4404,
    NotSupportedFormatError = -4406
}

/// <summary>
/// Steps count up from Logo (0) to ConsumeInfo (19), so Max is 20, the number of steps; inserting a
/// step shifts every later step's number.
/// </summary>
public enum LogoSceneProcessStep_E
{
    Logo,
    Patch,
    ClientData,
    Login,
    ServerSelect,
    ServerData,
    SoulStoneInfo,
    AdventureInfo,
    DungeonInfo,
    AchievementInfo,
    QuestInfo,
    CoinExchangeInfo,
    HeroStoryInfo,
    AbyssInfo,
    ProductionInfo,
    ProductionFusionInfo,
    GuildInfo,
    ArenaInfo,
    GoldenIslandInfo,
    ConsumeInfo,
    Max
}

public enum LogoTimeState_E
{
    FadeIn,
    Stay,
    FadeOut,
    Max
}

public enum LordLevelUpKind_E
{
    LevelUp,
    Func,
    All
}

/// <summary>
/// NONE is 0 and MAX is 37, so the 36 named menus take 1 to 36.
/// </summary>
public enum MENUNAME_E
{
    NONE,
    SoulTowerMenu,
    InventoryMenu,
    HeroPlaceMenu,
    HeroSelectCanvas,
    HeroStoryMenu,
    SummonerHouseMenu,
    DungeonMenu,
    ProductionRequestMenu,
    ArenaMenu,
    ForgeMenu,
    WizardTowerMenu,
    AllianceMenu,
    MarchingMapMenu,
    CooperativeMenu,
    HeroEquipMenu,
    AdventureMenu,
    ShopMenu,
    AchievementMenu,
    MailMenu,
    CoinExchangeMenu,
    ProductionMenu,
    AbyssMenu,
    AbyssReadyMenu,
    WorldMapMenu,
    DungeonLobbyMenu,
    FusionMenu,
    BlueIslandMenu,
    RedIslandMenu,
    LegendEquipMakeMenu,
    LegendEquipKeepMenu,
    AdmissionAdventureMenu,
    ChallengeMenu,
    VolcanoIslandMenu,
    TreasureEventMenu,
    EventBossMenu,
    EventBossDetailMenu,
    MAX
}

public enum MailType_E
{
    Mail,
    GM,
    Notice
}

public enum MainMenuBtnKind_E
{
    Bless,
    Herocollection,
    Hero,
    Inven,
    StageSelect,
    StageReady,
    Barracks,
    Shop,
    StoneMix,
    Castle,
    Abyss,
    Dungeon,
    ChallengerFlag,
    Port,
    Arena,
    Production,
    FlyShip,
    CanineMountain,
    Bar,
    DevilSeal,
    Door,
    GuildList,
    CommandPost,
    SoulTower
}

/// <summary>
/// None is 0, then Base 1, Second 2 and Third 3, and Max is 4.
/// </summary>
public enum MainMenuState_E
{
    None,
    Base,
    Second,
    Third,
    Max
}

public enum NineUnitChooseKind_E
{
    None,
    PartyGuide,
    FriendShip
}

public enum NoticePopupBtnKind_E
{
    OnlyOk,
    OkCancel,
    Max
}

public enum NotifyType_e
{
    HeroUpgrade,
    HeroGradeUp,
    EquipUpgrade,
    EquipGradeUp,
    GetMaterialUpgrade,
    SkillLevelUp,
    /// <summary>
    /// Max is 6; EquipClac, SkillLv_0 and SkillLvUpRest take 7, 8 and 9, so a range from 0 below
    /// Max holds only the six kinds above.
    /// </summary>
    Max,
    /// <summary>Kinds the badge loops skip; they lie past Max, so the loops never reach them.</summary>
    EquipClac,
    SkillLv_0,
    SkillLvUpRest
}

public enum OptionChooseKind_E
{
    LogOut,
    Withdrawal,
    ServerChange,
    LocalPush
}

public enum OtpErrorCode : sbyte
{
    Ok = 0,
    InvaliedUser = 1,
    newUserOtp = 2,
    InvaliedInput = 3,
    OtpNotExist = 4,
    OtpFailed = 5,
    TargetNotExist = 101,
    DBError = 102,
    /// <summary>
    /// PasswordWrong, InvalidOTP and NetworkError continue from DBError's 102 as 103, 104 and 105;
    /// inserting a member before them moves those numbers.
    /// </summary>
    PasswordWrong,
    InvalidOTP,
    /// <summary>The request did not reach the board service (set by the client).</summary>
    NetworkError
}

public enum POPUPNAME_E
{
    NONE,
    NoticePopup,
    UserInfoPopup,
    EquipUpgradePopup,
    DayRewardPopup,
    OptionPopup,
    HeroSummonPopup,
    HeroBoardPopup,
    AdvanceRewardPopup,
    AdvanceBattleSettingPopup,
    UseFoodHeroPopup,
    ArenaHeroSelectPopup,
    RankingListPopup,
    NineUnitSelectPopup,
    HeroEquipReinforcePopup,
    HeroUpgradePopup,
    HeroGradeUpPopup,
    LordLevelUpPopup,
    ShopBuyResultPopup,
    TermsNotSatisfyPopup,
    AutoBattleRewardPopup,
    MailDetailPopup,
    AchievementRewardPopup,
    ChangePortraitPopup,
    SkillGemBuyPopup,
    HeroPlaceFoodPopup,
    HeroPlaceEquipGradeUpPopup,
    CharacterGetStagePopup,
    HeroViewPopup,
    ArenaLogListPopup,
    ChoosePopup,
    CoinExchangeResultPopup,
    SelectGuildMarkPopup,
    GuildDinnerPopup,
    GiveGuildReaderPopup,
    GuildBreakPopup,
    SoulStoneEquipOutPopup,
    SoulStoneReinforcePopup,
    SoulStoneChangePopup,
    GuildWithdrawalPopup,
    MagicsocietyPopup,
    MinePopup,
    PortPopup,
    TownPopup,
    InventoryAutoSellPopup,
    AbyssRewardListPopup,
    ItemSellPopup,
    HelpPopup,
    HeroStoryLastRewardPopup,
    HeroStoryGiveUpPopup,
    HeroEquipGardeUpAskPopup,
    HeroUpGradeAskPopup,
    AskWakeUpReincarnationPopup,
    TrainingSchoolPopup,
    TrainingAskPopup,
    ArenaResetPopup,
    CustomerCenterPopup,
    GameTermsPopup,
    FusionExchangePopup,
    FusionExtractionPopup,
    FusionExtractionCompletePopup,
    FusionSoulStoneInvenPopup,
    GuildJoinStateChangePopup,
    GuildChangeLevelPopup,
    ChangeUserNamePopup,
    NotificationPopup,
    LordMemoryPopup,
    EventPopup,
    GuildKickPopup,
    GoldenIslandReadyPopup,
    LegendEquipCashMakeAskPopup,
    LegendEquipItemGetPopup,
    LegendEquipInvenPopup,
    LegendEquipChangePopup,
    GoldenIslandBeforeRankingPopup,
    GoldenIslandLeagueRewardInfoPopup,
    LegendEquipReinforcePopup,
    SoulStoneSellPopup,
    TutorialEndPopup,
    SelectHeroSummonPopup,
    AdventureCrownRewardPopup,
    ActCrownRewardPopup,
    TutorialRewardPopup,
    IslandTicketBuyPopup,
    HeroComposePopup,
    RedIslandRewardInfoPopup,
    BossRaidClaimPopup,
    EvolutionPopup,
    EvolStoneExchangePopup,
    GuildSkillAskPopup,
    WebPopup,
    VolcanoIslandRankPopup,
    TreasureEventRewardPopup,
    BeginnerLoginRewardPopup,
    EventBossMissionRewardPopup,
    EventBossRankingPopup,
    EventBossGotoMailPopup,
    EventBossHelpReqPopup,
    SetUpBuyAgePopup,
    /// <summary>
    /// MAX is 99; NoticePopup_ios follows it as 100, outside the range from NONE to MAX.
    /// </summary>
    MAX,
    /// <summary>The notice popup of builds other than Android (ChatCanvas).</summary>
    NoticePopup_ios
}

public enum PackageType
{
    Special,
    Package
}

/// <summary>
/// Backed by byte: Normal 0, PreOne 1, PreTwo 2, PreAll 3 and PreTest 4; Normal is the default.
/// </summary>
public enum PreSetSetting : byte
{
    Normal,
    PreOne,
    PreTwo,
    PreAll,
    PreTest
}

public enum PrefabKind_E
{
    StageCell,
    UserHeroCell,
    SoulTowerHeroCell,
    HeroHolyPlaceCell,
    ItemCell,
    ReinforcementItemCell,
    Max
}

public enum ProductionItemKind_E
{
    Item,
    Hero,
    Gold
}

public enum ProductionPopupSubMenu_E
{
    ItemChoice,
    HeroSelect
}

public enum ProductionSubMenuKind_E
{
    Town,
    Mine,
    MagicSociety,
    Port,
    TrainingSchool,
    Fusion,
    Max
}

/// <summary>
/// Handlers receive the object that raised the change and the changed property's name as a string.
/// </summary>
public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public enum ScrollDir_E
{
    Horizontal,
    Vertical
}

public enum ScrollTarget_E
{
    Mid,
    Bot
}

public enum ServerOtherState_E
{
    None,
    New,
    Recommend,
    EventOnly,
    JoinBan,
    End
}

/// <summary>
/// Check starts at 1, so a default ServerState_E value of 0 names no member; the rest run Cool 2,
/// Normal 3, Busy 4, Max 5 and End 6.
/// </summary>
public enum ServerState_E
{
    Check = 1,
    Cool,
    Normal,
    Busy,
    Max,
    End
}

/// <summary>
/// NONE is declared last, at 8, so default(ShopType) is Summon (0), not NONE.
/// </summary>
public enum ShopType
{
    Summon,
    Gold,
    Shoes,
    Gem,
    Package,
    Trophy,
    Event,
    Friend,
    NONE
}

public enum SoulStonePopup_E
{
    SoulStoneInvenPopup,
    EquipSoulStonePopup
}

/// <summary>
/// Max is 9, the count of the nine sets before it.
/// </summary>
public enum SoulStoneSet_E
{
    Spirit,
    Ice,
    Fire,
    Lightning,
    Soil,
    Metal,
    Wind,
    Dark,
    Light,
    Max
}

public enum StageCellState_E
{
    Flag,
    Special,
    Lock
}

/// <summary>
/// Normal is 1 and Special 2, so a default value of 0 names no cell type.
/// </summary>
public enum StageCellType_E
{
    Normal = 1,
    Special
}

public enum StageClearType_E
{
    None,
    Normal,
    Perfect
}

public enum StageLevel_E
{
    Normal,
    Hard,
    Hell
}

/// <summary>
/// Max is 13, the count of the stage entries before it.
/// </summary>
public enum Stage_E
{
    Beach_1,
    Beach_2,
    CurseForest_1,
    CurseForest_2,
    Desert_1,
    Forest_1,
    Volcano_1,
    Volcano_2,
    Wilderness_1,
    Jungle_1,
    Jungle_2,
    Jungle_3,
    Jungle_4,
    Max
}

public enum SwitchState_E
{
    On,
    Off
}

public enum TermsNotSatisfyKind_E
{
    None,
    Gem,
    Shoes,
    Gold,
    SoulStoneInven
}

public enum TrainingState_E
{
    HavePoint,
    NoPoint,
    DoTraining,
    NowTraining,
    ProductionComplete
}

public enum TutorialRewardKind_E
{
    LevelUp,
    Tranning,
    Port,
    MagicSociey,
    SoulStone
}

public enum UIAnimationState_E
{
    None,
    Loop,
    PingPong,
    OneShot,
    Max
}

public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}

public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right
}

/// <summary>
/// registered is 1 and unregistered 2; a default value of 0 names neither state.
/// </summary>
public enum UserInfoState
{
    registered = 1,
    unregistered
}

public enum UserInfoSubMenuState_E
{
    None,
    Icon,
    Protrait,
    Frame,
    Title
}

public enum ViewType_e
{
    Avatar,
    Hero,
    Max
}

public enum WizardTowerSubMenu_E
{
    Absorption,
    OptionStoneUpgrade
}
