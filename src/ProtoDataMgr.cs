using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every game table as serialized fields. It lives on the prefab PlanData/ProtoDataMgr, which
/// EpicTales.LoadMgrData instantiates once; all screens reach it through
/// EpicTales.s_Instance.m_protoDataMgr. The tables are filled by the prefab data and only read at
/// run time, except for the few progress values (ClearStep, ClearCount...) that the server
/// answers write back into the rows.
/// </summary>
public class ProtoDataMgr : MonoBehaviour
{
    /// <summary>
    /// Folder of the hero prefabs. A hero's prefab is named "{heroID}_{heroName}".
    /// </summary>
    public const string c_sCharObjPath = "WorldObj/Player/";

    // Heroes, monsters and their growth.
    public IntHeroElementDic heroElementDic = new IntHeroElementDic();
    public IntMonsterElementDic monsterElementDic = new IntMonsterElementDic();
    public IntLevelElementDic levelElementDic = new IntLevelElementDic();
    public IntSkillLevelElementDic skillLevelElementDic = new IntSkillLevelElementDic();
    public IntSkillTableElementDic skillTableElementDic = new IntSkillTableElementDic();
    public IntSoundListDic soundListDic = new IntSoundListDic();
    /// <summary>Hero level at which each skill slot opens, indexed by slot.</summary>
    public List<int> skillOpenLevel = new List<int>();
    /// <summary>Gem price of the n-th skill point purchase of the day.</summary>
    public List<int> skillGemBuyGem = new List<int>();
    /// <summary>Percent of reinforcementMaxData added per hero upgrade step.</summary>
    public List<int> heroUpgradeRatio = new List<int>();
    /// <summary>Training steps in blocks of five; Level is the stat points of a step, Time its length.</summary>
    public List<ProductionTrainingData> trainingList = new List<ProductionTrainingData>();
    public IntRankUpgradeGoldElementDic rankUpgradeGoldElementDic = new IntRankUpgradeGoldElementDic();
    /// <summary>Awakening and evolution costs per hero rank (index eRankType), keyed by the grade reached.</summary>
    public List<IntRankEvolutionElementDic> rankEvolutionList = new List<IntRankEvolutionElementDic>();
    /// <summary>Hero compose per rank (eRankType) of the two heroes given: success and big-success weights, gold and evolution stones.</summary>
    public IntRankComposeSuccessElementDic rankComposeSuccessElementDic = new IntRankComposeSuccessElementDic();
    /// <summary>Hero compose per rank of the two heroes given: the heroes it can make, with their weights.</summary>
    public IntRankComposeHeroSelectElementDic rankComposeHeroSelectElementDic = new IntRankComposeHeroSelectElementDic();

    // Items and equipment.
    public IntItemElementDic itemElementDic = new IntItemElementDic();
    public IntEquipElementDic equipElementDic = new IntEquipElementDic();
    /// <summary>Random equipment options by option id (ProtoEquip.optionEquipInfo).</summary>
    public IntEquipOptionElementDic equipOptionElementDic = new IntEquipOptionElementDic();
    public IntEquipUpgradeElementDic equipUpgradeElementDic = new IntEquipUpgradeElementDic();
    public IntEquipReinforcementGoldElementDic equipReinforcementGoldElementDic = new IntEquipReinforcementGoldElementDic();
    public IntLegendEquipUpgradeExpElementDic legendEquipUpgradeExpElementDic = new IntLegendEquipUpgradeExpElementDic();
    public LegendEquipProductGoodsElement legendEquipProductGoodsElement = new LegendEquipProductGoodsElement();
    /// <summary>Gold to compose a material, indexed by the material's ItemGrade.</summary>
    public List<int> itemComposeGold = new List<int>();

    // Stages.
    public IntAdventureElementDic adventureElementDic = new IntAdventureElementDic();
    public IntTutorialElementDic tutorialElementDic = new IntTutorialElementDic();
    public IntDungeonElementDic dungeonElementDic = new IntDungeonElementDic();
    public IntAbyssElementDic abyssElementDic = new IntAbyssElementDic();
    public IntHeroStoryElementDic heroStoryElementDic = new IntHeroStoryElementDic();
    public IntHeroStoryMonsterElementDic heroStoryMonsterElementDic = new IntHeroStoryMonsterElementDic();
    public IntTreasureElementDic treasureElementDic = new IntTreasureElementDic();
    /// <summary>Point-exchange event maps; same shape as the treasure maps.</summary>
    public IntTreasureElementDic pointExchangeElementDic = new IntTreasureElementDic();
    public IntHuntingIslandElementDic huntingIslandElementDic = new IntHuntingIslandElementDic();
    public IntGoldenIslandElementDic goldenIslandElementDic = new IntGoldenIslandElementDic();
    public IntBossRaidElementDic BossRaidElementDic = new IntBossRaidElementDic();
    public IntRankEventElementDic rankEventElementDic = new IntRankEventElementDic();
    public IntRankEventRankRewardElementDic rankEventRankRewardElementDic = new IntRankEventRankRewardElementDic();
    public IntRankEventPointRewardElementDic rankEventPointRewardElementDic = new IntRankEventPointRewardElementDic();
    public List<EventBossRaidElement> eventBossRaidList = new List<EventBossRaidElement>();
    public IntSteelIslandWeekAloneRewardDic steelIslandWeekAloneRewardElementDic = new IntSteelIslandWeekAloneRewardDic();
    public IntSteelIslandWeekGuildRewardDic steelIslandWeekGuildRewardElementDic = new IntSteelIslandWeekGuildRewardDic();

    // Missions, rewards and mail.
    public IntAchievementElementDic achievementElementDic = new IntAchievementElementDic();
    public IntQuestElementDic questElementDic = new IntQuestElementDic();
    public IntAttendRewardElementDic attendRewardElementDic = new IntAttendRewardElementDic();
    /// <summary>Beginner login rewards, one entry per login day.</summary>
    public List<AttendRewardData> beginnerLoginList = new List<AttendRewardData>();
    public IntFormListElementDic formListElementDic = new IntFormListElementDic();
    public GuildAttendRewardElement guildAttendRewardElement = new GuildAttendRewardElement();
    public List<GuildMeetingRewardElement> guildMeetingRewardList = new List<GuildMeetingRewardElement>();

    // Shops and exchanges.
    /// <summary>Gold shop: the n-th purchase of the day gives amount gold for count gems.</summary>
    public List<ShopLimitData> goldShopLimit = new List<ShopLimitData>();
    /// <summary>Stamina shop: the n-th purchase of the day gives amount stamina for count gems.</summary>
    public List<ShopLimitData> shoesShopLimit = new List<ShopLimitData>();
    /// <summary>Translation ids of the summon descriptions, indexed by summon kind.</summary>
    public List<int> shopSummonDescList = new List<int>();
    public List<BoxProbData> boxGachaDataList = new List<BoxProbData>();
    public IntBonusGachaElementDic bonusGachaElementDic = new IntBonusGachaElementDic();
    public IntEventGachaGemElementDic eventGachaGemElementDic = new IntEventGachaGemElementDic();
    /// <summary>Coins needed to refresh an exchange slot, keyed by exchange type.</summary>
    public IntCoinExchangeAmountElementDic coinExchangeAmountElementDic = new IntCoinExchangeAmountElementDic();

    // Soul stones and fusion.
    public IntSoulStoneElementDic soulStoneElementDic = new IntSoulStoneElementDic();
    public IntSoulStoneAffiliationElementDic soulStoneAffiliationElementDic = new IntSoulStoneAffiliationElementDic();
    public IntSoulStoneMainOptionElementDic soulStoneMainOptionElementDic = new IntSoulStoneMainOptionElementDic();
    public IntSoulStoneMainOptionDataElementDic soulStoneMainOptionDataElementDic = new IntSoulStoneMainOptionDataElementDic();
    public IntSoulStoneSubOptionDataElementDic soulStoneSubOptionDataElementDic = new IntSoulStoneSubOptionDataElementDic();
    public IntSoulStoneReinforceElementDic soulStoneReinforceElementDic = new IntSoulStoneReinforceElementDic();
    public IntSoulStoneClearGoldElementDic soulStoneClearGoldElementDic = new IntSoulStoneClearGoldElementDic();
    public IntSoulStoneGetStageElementDic soulStoneGetStageElementDic = new IntSoulStoneGetStageElementDic();
    public IntFusionElementDic fusionElementDic = new IntFusionElementDic();
    public IntFusionExtractionDataElementDic fusionExtractionDataElement = new IntFusionExtractionDataElementDic();

    // Production.
    public IntProductionTownElementDic productionTownElementDic = new IntProductionTownElementDic();
    public IntProductionMineElementDic productionMineElementDic = new IntProductionMineElementDic();
    public IntProductionPortElementDic productionPortElementDic = new IntProductionPortElementDic();
    public IntProductionSpellElementDic productionSpellElementDic = new IntProductionSpellElementDic();
    public PortElement portDataElement = new PortElement();
    public SpellAcademyElement SpellAcademyDataElement = new SpellAcademyElement();

    /// <summary>
    /// Prefabs already loaded, by resource path, so each hero model is read from disk once.
    /// </summary>
    private Dictionary<string, CharObj> m_CharObjCache = new Dictionary<string, CharObj>();

    /// <summary>
    /// Returns the prefab's CharObj of a hero or monster (not an instance: callers Instantiate
    /// its gameObject). Null when the vnum is not in heroElementDic or has no prefab.
    /// </summary>
    public CharObj GetCharObj(int vnum)
    {
        HeroElement heroElement;
        if (!heroElementDic.TryGetValue(vnum, out heroElement) || heroElement == null)
        {
            DBG.LogWarning("GetCharObj: no hero " + vnum);
            return null;
        }

        return GetCharObj(c_sCharObjPath + heroElement.heroID + "_" + heroElement.heroName);
    }

    /// <summary>
    /// Returns the CharObj of the prefab at a resource path such as "WorldObj/Player/1207_Emily",
    /// or null when there is no such prefab or it holds no CharObj.
    /// </summary>
    public CharObj GetCharObj(string path)
    {
        CharObj charObj;
        if (m_CharObjCache.TryGetValue(path, out charObj) && charObj != null)
        {
            return charObj;
        }

        GameObject prefab = BundleResources.Load(path) as GameObject;
        if (prefab == null)
        {
            DBG.LogWarning("GetCharObj: no prefab " + path);
            return null;
        }

        charObj = prefab.GetComponent<CharObj>();
        if (charObj != null)
        {
            m_CharObjCache[path] = charObj;
        }
        return charObj;
    }
}
