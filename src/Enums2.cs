/// <summary>
/// Declares the gameplay constants for stats, battle placement, buffs and debuffs, bullets, items,
/// chat, notices, build and locale. Each is a plain enum with no behaviour; values are implicit
/// from 0 unless set. Several pin numbers that later members skip past or that sit below zero
/// (eBuildType, eHeroClass, eHeroRace, eItemKind, eItemType, eLocalizationType, eInputStateType),
/// so arithmetic or ranges over them must respect those gaps. eChatType and eNoticeType are
/// byte-backed.
/// </summary>
public enum eAbilityType
{
    None,
    HitPoint,
    AttackDamage,
    AbilityPower,
    Armor,
    Resistance,
    CriticalChance,
    CriticalDamage,
    ArmorPenetration,
    ResistReduction,
    HPRecovery,
    MPRecovery,
    HPSteal,
    HPGrow,
    Dodge,
    Hit
}

public enum eAdventureClear
{
    None,
    NotClear,
    NotOpen,
    NotReqLv,
    AlreadyClear
}

public enum eBattlePosition
{
    None,
    Front,
    Center,
    Rear,
    Free
}

public enum eBattleType
{
    None,
    Short,
    Long,
    FRIEND
}

public enum eBuffKindType
{
    ATTACKSPEED,
    ATTACK,
    ARMOR,
    DEVILARMOR,
    ONLYCRITICALATTACK,
    RESISTANCE,
    HEAL,
    SILENCE,
    DAMAGE,
    SHIELD,
    WEAKCRITICAL,
    SOULGET,
    CHANGE,
    ABILITY,
    ARMORRESIST,
    ATTACKABILITYATTACKSPEED,
    PERIELSHIELD,
    REVIVAL,
    ARMORPENETRATION,
    HIT,
    HEAVENLYPROECT,
    ATTACKATTACKSPEED,
    PHYSICALDAMAGEACC,
    ABILITYDAMAGEACC,
    SPIRITDAMAGE,
    DAMAGESHIELD,
    BEASTRESISTANCE,
    LONGARMOR,
    CONTROLRESIST,
    ALLDAMAGE,
    CONTINUEDAMAGEDEC,
    CONTINUEDAMAGEINC,
    HEALDISTURB,
    STANDPOSITION,
    ADVMANA_RESSILENCE_RESDEFEASANCE,
    WARDRUMBUFF,
    BOUNCINGHEART,
    PHYSICALDAMAGE,
    ABILITYDAMAGE,
    ATTACKABILITY,
    HIDE,
    ADVMANA,
    ATTACKARMOR,
    RESISTANCERESISTLEVEL,
    CAPTIVATE,
    DAMAGEREFLECTION,
    CURSE,
    STIGMA,
    GHOSTCAPE,
    ATTACKSPEEDFIX,
    SHIELDROB,
    GHOSTSWORD,
    PHYSICALBLOCK,
    CRITICALCHANCE,
    EVADEDOTDAMAGE,
    SHORTDAMAGEPER,
    LONGDAMAGEPER
}

public enum eBuffLevelType
{
    None,
    Extinction,
    Stun,
    ArmorDec,
    AttackDec,
    Paralysis,
    Restriction,
    Silence,
    ManaDec,
    Defeasance,
    Sleep,
    Weak,
    NowKill,
    ShieldBreak,
    Tornado,
    HealDisturb,
    Wind,
    Freezing,
    Bleeding,
    Push,
    Shock,
    DispellBuff,
    Mark,
    Trap,
    ManaSteal,
    VineRestriction,
    Deportation,
    Captivate,
    Curse,
    Stigma,
    GoodClear,
    Snatch
}

public enum eBuffType
{
    None,
    Party,
    Control,
    ManaControl,
    Good,
    Bad,
    Survival,
    Continue,
    Region,
    Summon,
    Clear,
    Shield,
    Change,
    Move,
    Mark,
    HpSteal,
    Energy,
    Heal,
    Silence,
    Defeasance,
    Deportation,
    Captivate,
    Dedication
}

/// <summary>
/// The three test builds are negative (TestPC -99, TestMobile -88, QA -1), while Publish is 0 and
/// Live 1, so a value below 0 is a test build and the default is Publish.
/// </summary>
public enum eBuildType
{
    TestPC = -99,
    TestMobile = -88,
    QA = -1,
    Publish,
    Live
}

public enum eBulletBoundType
{
    BoundCircle,
    BoundRect
}

public enum eBulletInitPositionType
{
    ChracterBase,
    WorldBase,
    NOT,
    ShootBone
}

public enum eBulletType
{
    StuckBullet,
    PierceBullet,
    WaveBullet,
    ParabolaBullet,
    StrikeBullet,
    Boomerang,
    MultiShot,
    ContinualBullet
}

public enum eButtonSoundType
{
    DefaultClick,
    InventoryClick,
    MainButtonClick,
    MainButtonClick2
}

public enum eCharType
{
    None,
    Hero,
    Summon,
    Monster
}

/// <summary>
/// Backed by byte; Maintenance is 8, and the local kinds after it run from Etc at 9 to Notify at
/// 13.
/// </summary>
public enum eChatType : byte
{
    Normal,
    Guild,
    Shout,
    Tagged,
    NormalTagged,
    GuildTagged,
    GM,
    Notice,
    Maintenance,
    /// <summary>Local lines: Etc a connection log line, System a system notice, Universal and
    /// GuildUniversal the broadcast logs of the normal and guild channel, Notify a maintenance notice.
    /// </summary>
    Etc,
    System,
    Universal,
    GuildUniversal,
    Notify
}

public enum eDespawnKind
{
    eNone,
    eStart,
    eBreath,
    eDie,
    ePrologue
}

public enum eDialogueType
{
    eChar,
    eNarrator,
    eLordLine,
    eLine
}

public enum eDungeonState
{
    Open,
    Close,
    Wait,
    Finish,
    Limit,
    ContentsClose
}

public enum eEffectFirePos
{
    center,
    bottom,
    top,
    random,
    dynamicPos
}

public enum eEquipSlot
{
    /// <summary>
    /// Equip_1 to Equip_3 take 1 to 3, Equip_Legend 4 and Equip_LegendKeep 5; None (0) is the
    /// default.
    /// </summary>
    None,
    Equip_1,
    Equip_2,
    Equip_3,
    Equip_Legend,
    Equip_LegendKeep
}

public enum eExpType
{
    None,
    LevelUp,
    MaxLevel
}

public enum eFromType
{
    eLeft,
    eRight
}

public enum eGameState
{
    /// <summary>
    /// eNONE is declared last, at 8, so a default eGameState is eLOADING, not eNONE.
    /// </summary>
    eLOADING,
    eREADY,
    ePLAYING,
    ePAUSE,
    eGAMEOVER,
    eSTAGECLEAR,
    eGIVEUP,
    eROUNDCLEAR,
    eNONE
}

public enum eGaugeType
{
    None,
    /// <summary>
    /// Numbered 1 to 12 in groups of three, so the group is (value - 1) / 3 + 1; for example,
    /// Type2B is 5, and (5 - 1) / 3 + 1 gives 2.
    /// </summary>
    Type1A,
    Type1B,
    Type1C,
    Type2A,
    Type2B,
    Type2C,
    Type3A,
    Type3B,
    Type3C,
    Type4A,
    Type4B,
    Type4C
}

public enum eGetHeroType
{
    None,
    Stage,
    Mine,
    ExchangeTrophy,
    ExchangeHeroBattle,
    ExchangeGuild,
    ExchangeAbyss,
    ExchangeHeroStory,
    Shop,
    Port,
    MagicSociety
}

public enum eHeroClass
{
    None,
    Fight,
    Defense,
    Bombing,
    Support,
    Control,
    /// <summary>
    /// All is 99, apart from the 0 to 5 run, so a loop from None to Control never yields it;
    /// eHeroRace uses the same 99.
    /// </summary>
    All = 99
}

public enum eHeroRace
{
    None,
    Human,
    Spirit,
    Beast,
    Devil,
    All = 99
}

public enum eInOutType
{
    eIn,
    eOut
}

public enum eInputStateType
{
    /// <summary>
    /// Values run from 1 to 9, so 0 names no transition and a default value is unnamed.
    /// </summary>
    eSTAND_SEARCH = 1,
    eSEARCH_ATTACK,
    eSEARCH_SKILL,
    eSEARCH_CHASE,
    eCHASE_SEARCH,
    eCHASE_ATTACK,
    eCHASE_SKILL,
    eATTACK_CHASE,
    eATTACK_SEARCH
}

public enum eInvenSlot
{
    None,
    EquipMaterials,
    SpellMaterials,
    FunctionItem,
    ProductionItem,
    EquipItem
}

public enum eItemKind
{
    None,
    Hero,
    Seed,
    Monster,
    Equip,
    Item,
    SoulStone,
    Gold,
    Gem,
    Shoes,
    LordExp,
    SkillGem,
    FriendShip,
    EventCoin,
    BoostItem,
    ShoesTicket,
    /// <summary>
    /// Coin1 to Coin5 take 16 to 20, following ShoesTicket at 15.
    /// </summary>
    Coin1,
    Coin2,
    Coin3,
    Coin4,
    Coin5,
    /// <summary>
    /// InvenExpand follows Cash as 256, the first value that does not fit in a byte.
    /// </summary>
    Cash = 255,
    InvenExpand
}

public enum eItemType
{
    None,
    /// <summary>
    /// Equipment types are grouped by tens: weapons 1 to 5, armour 11 to 15, jewellery 21 to 24 and
    /// LegendEquip 31; for example, Ring is 22, and 22 / 10 gives 2, the jewellery group.
    /// </summary>
    Sword,
    Blunt,
    Bow,
    Wand,
    Stick,
    Helmet = 11,
    Armor,
    Bottom,
    Boots,
    Gloves,
    Necklace = 21,
    Ring,
    Belt,
    Earring,
    LegendEquip = 31,
    /// <summary>
    /// The non-equipment types step by 100, from ExpMaterial at 100 to EvolStone at 1300.
    /// </summary>
    ExpMaterial = 100,
    BookPiece = 200,
    EquipUpgradeMaterial = 300,
    Crystal = 400,
    AutoBattleTicket = 500,
    BuyItem = 600,
    RandomSoulStone = 700,
    RandomHero = 800,
    LegendEquipMaterial = 900,
    LegendEquipItem = 1000,
    LegendEquipUpgradeMaterial = 1100,
    RandomItem = 1200,
    EvolStone = 1300
}

public enum eLocalizationType
{
    /// <summary>
    /// Each language's trailing digit equals its value (for example, JAPANESE_JP_2 is 2), and eMAX
    /// is 5, the count of the five languages; NONE sits at -1, outside that range.
    /// </summary>
    NONE = -1,
    KOREAN_0,
    ENGLISH_1,
    JAPANESE_JP_2,
    CHINESE_GAN_3,
    CHINESE_BUN_4,
    eMAX
}

public enum eMarketType
{
    Editor,
    PlayStore,
    AppStore
}

public enum eMaximizationType
{
    NONE,
    DAMAGE,
    STAT,
    SHIELD,
    HEAL,
    HPSTEAL,
    EFFTIME,
    SUMMON,
    MANACONTROL
}

public enum eNoticeType : byte
{
    Summon,
    HeroPromotion,
    HeroWakeUp,
    HeroEvolution,
    HeroReincarnation,
    SoulStoneUpgrade,
    GuildNotice,
    GuildMeeting,
    GuildCheck,
    GuildDispatch
}
