/*
 * Declares concrete dictionary types, each a subclass of UnityDictionary fixed to one key type and
 * one value type. Every class is marked [Serializable] and declares no members of its own, so all
 * behaviour comes from UnityDictionary. A named non-generic class gives fields a concrete type to
 * declare in place of a generic instantiation. Keys are int except in the two soul stone
 * collections keyed by long and short, and several classes reuse one value type under different
 * names.
 */
using System;

// Container classes.
[Serializable]
public class IntHeroElementDic : UnityDictionary<int, HeroElement> { }
[Serializable]
public class IntMonsterElementDic : UnityDictionary<int, MonsterElement> { }
[Serializable]
public class IntEquipElementDic : UnityDictionary<int, EquipElement> { }
[Serializable]
public class IntEquipOptionElementDic : UnityDictionary<int, EquipOptionElement> { }
[Serializable]
public class IntEquipOptionPackageElementDic : UnityDictionary<int, EquipOptionPackageElement> { }
[Serializable]
public class IntEquipUpgradeElementDic : UnityDictionary<int, EquipUpgradeElement> { }
[Serializable]
public class IntEquipReinforcementGoldElementDic : UnityDictionary<int, EquipReinforcementGoldElement> { }
[Serializable]
public class IntLegendEquipProductMaterialElementDic : UnityDictionary<int, LegendEquipProductMaterialElement> { }
[Serializable]
public class IntLegendEquipProductProbElementDic : UnityDictionary<int, LegendEquipProductProbElement> { }
[Serializable]
public class IntLegendEquipUpgradeExpElementDic : UnityDictionary<int, LegendEquipUpgradeExpElement> { }
[Serializable]
public class IntLegendEquipUpgradeGoldElementDic : UnityDictionary<int, LegendEquipUpgradeGoldElement> { }
[Serializable]
public class IntItemElementDic : UnityDictionary<int, ItemElement> { }
[Serializable]
public class IntSkillLevelElementDic : UnityDictionary<int, SkillLevelElement> { }
[Serializable]
public class IntSkillTableElementDic : UnityDictionary<int, SkillTableElement> { }

[Serializable]
public class IntLevelElementDic : UnityDictionary<int, LevelElement> { }

[Serializable]
public class IntHeroStoryElementDic : UnityDictionary<int, HeroStoryElement>
{
}

[Serializable]
public class IntHeroStoryRewardGoldElementDic : UnityDictionary<int, HeroStoryRewardGoldElement>
{
}

/// <summary>
/// The value type is HeroStoryRoundMonsterElement, even though the class name leaves out "Round".
/// </summary>
[Serializable]
public class IntHeroStoryMonsterElementDic : UnityDictionary<int, HeroStoryRoundMonsterElement>
{
}

[Serializable]
public class IntAdventureElementDic : UnityDictionary<int, AdventureElement>
{
}

/// <summary>
/// Tutorial entries use AdventureElement, the same value type as IntAdventureElementDic, so code
/// that reads one kind of entry can read the other; only the dictionary type differs.
/// </summary>
[Serializable]
public class IntTutorialElementDic : UnityDictionary<int, AdventureElement>
{
}

[Serializable]
public class IntDungeonElementDic : UnityDictionary<int, DungeonElement>
{
}

/// <summary>
/// Rank event entries use DungeonElement, the same value type as IntDungeonElementDic.
/// </summary>
[Serializable]
public class IntRankEventElementDic : UnityDictionary<int, DungeonElement>
{
}

[Serializable]
public class IntAbyssElementDic : UnityDictionary<int, AbyssElement>
{
}

/// <summary>
/// Treasure entries also use AdventureElement, like the adventure and tutorial dictionaries.
/// </summary>
[Serializable]
public class IntTreasureElementDic : UnityDictionary<int, AdventureElement>
{
}

[Serializable]
public class IntAchievementElementDic : UnityDictionary<int, AchievementElement>
{
}

[Serializable]
public class IntSummonDropElementDic : UnityDictionary<int, SummonDropElement>
{
}

/// <summary>
/// Random box drops share SummonDropElement with IntSummonDropElementDic, as do the fusion and
/// event summon drop dictionaries further down.
/// </summary>
[Serializable]
public class IntRandomBoxDropElementDic : UnityDictionary<int, SummonDropElement>
{
}

[Serializable]
public class IntCoinExchangeDropElementDic : UnityDictionary<int, CoinExchangeDropElement>
{
}

/// <summary>
/// The values are plain ints, not an element class, so each key maps straight to a number.
/// </summary>
[Serializable]
public class IntCoinExchangeAmountElementDic : UnityDictionary<int, int>
{
}

[Serializable]
public class IntRequestElementDic : UnityDictionary<int, RequestElement>
{
}

/// <summary>
/// BaseElementDic and SummonElementDic below have the same shape, int to BaseObj, but they are
/// distinct types and one cannot be assigned to the other.
/// </summary>
[Serializable]
public class BaseElementDic : UnityDictionary<int, BaseObj>
{
}

[Serializable]
public class SummonElementDic : UnityDictionary<int, BaseObj> { }

[Serializable]
public class MyStateSkillDic : UnityDictionary<int, StateSkillData>
{
}

/// <summary>
/// This maps int to ProtoItem, unlike IntItemElementDic, which maps int to ItemElement despite the
/// similar name.
/// </summary>
[Serializable]
public class ItemElementDic : UnityDictionary<int, ProtoItem>
{
}

/// <summary>
/// Keyed by long, not int, with ProtoSoulStone values.
/// </summary>
[Serializable]
public class SoulStoneElementDic : UnityDictionary<long, ProtoSoulStone>
{
}


/// <summary>
/// Keyed by short, and each value is a whole SoulStoneElementDic, so a lookup goes two levels:
/// first the short key, then the long key inside the returned dictionary.
/// </summary>
[Serializable]
public class EquipedSoulStoneElementDic : UnityDictionary<short, SoulStoneElementDic>
{
}

[Serializable]
public class IntDialogueElementDic : UnityDictionary<int, DialogueElement>
{
}

[Serializable]
public class IntLordMemoryElementDic : UnityDictionary<int, MemoryElement>
{
}

[Serializable]
public class IntArenaTopRankRewardDic : UnityDictionary<int, ArenaTopRankRewardElement>
{
}

[Serializable]
public class IntArenaDailyRewardDic : UnityDictionary<int, ArenaDailyRewardElement> { }

/// <summary>
/// The solo and guild weekly reward dictionaries both hold SteelIslandWeekRewardElement; only the
/// type name tells them apart.
/// </summary>
[Serializable]
public class IntSteelIslandWeekAloneRewardDic : UnityDictionary<int, SteelIslandWeekRewardElement> { }
[Serializable]
public class IntSteelIslandWeekGuildRewardDic : UnityDictionary<int, SteelIslandWeekRewardElement> { }

[Serializable]
public class IntBossRaidRewardDic : UnityDictionary<int, BossRaidRewardElement> { }
[Serializable]
public class IntSoundListDic : UnityDictionary<int, SoundElement> { }

[Serializable]
public class IntFormListElementDic : UnityDictionary<int, FormElement>
{
}

[Serializable]
public class IntProductionTownElementDic : UnityDictionary<int, ProductionTownElement>
{
}

[Serializable]
public class IntProductionMineElementDic : UnityDictionary<int, ProductionMineElement>
{
}

/// <summary>
/// Port production entries use CoinExchangeDropElement, the same value type as
/// IntCoinExchangeDropElementDic, not a production-specific element.
/// </summary>
[Serializable]
public class IntProductionPortElementDic : UnityDictionary<int, CoinExchangeDropElement>
{
}

[Serializable]
public class IntProductionSpellElementDic : UnityDictionary<int, ProductionSpellElement>
{
}

[Serializable]
public class IntSoulStoneMainOptionElementDic : UnityDictionary<int, SoulStoneMainOptionElement>
{
}

/// <summary>
/// Main-option and sub-option data both use SoulStoneOptionDataElement, while their option
/// definitions use separate element types.
/// </summary>
[Serializable]
public class IntSoulStoneMainOptionDataElementDic : UnityDictionary<int, SoulStoneOptionDataElement>
{
}

[Serializable]
public class IntSoulStoneSubOptionElementDic : UnityDictionary<int, SoulStoneSubOptionElement>
{
}

[Serializable]
public class IntSoulStoneSubOptionDataElementDic : UnityDictionary<int, SoulStoneOptionDataElement>
{
}

[Serializable]
public class IntSoulStoneAffiliationElementDic : UnityDictionary<int, SoulStoneAffiliationElement>
{
}

[Serializable]
public class IntSoulStoneReinforceElementDic : UnityDictionary<int, SoulStoneReinforceElement>
{
}

[Serializable]
public class IntSoulStoneClearGoldElementDic : UnityDictionary<int, SoulStoneClearGoldElement> { }

[Serializable]
public class IntSoulStoneGetStageElementDic : UnityDictionary<int, SoulStoneGetStageElement> { }

/// <summary>
/// Maps int to SoulStoneElement, a different pairing from SoulStoneElementDic's long to
/// ProtoSoulStone.
/// </summary>
[Serializable]
public class IntSoulStoneElementDic : UnityDictionary<int, SoulStoneElement> { }

[Serializable]
public class IntAttendRewardElementDic : UnityDictionary<int, AttendRewardElement> { }

[Serializable]
public class IntAbyssAttrElementDic : UnityDictionary<int, AbyssAttrElement>
{
}

[Serializable]
public class IntFusionExtractionDataElementDic : UnityDictionary<int, FusionExtractionElement>
{
}

[Serializable]
public class IntFusionElementDic : UnityDictionary<int, FusionElement>
{
}

[Serializable]
public class IntFusionDropElementDic : UnityDictionary<int, SummonDropElement>
{
}

[Serializable]
public class IntGoldenIslandElementDic : UnityDictionary<int, GoldenIslandElement>
{
}

[Serializable]
public class IntAdventureHeroActRewardElementDic : UnityDictionary<int, AdventureHeroActRewardElement>
{
}

[Serializable]
public class IntAdventureHeroCrownRewardElementDic : UnityDictionary<int, AdventureHeroCrownRewardElement>
{
}

/// <summary>
/// Hunting island entries use AdventureElement as well.
/// </summary>
[Serializable]
public class IntHuntingIslandElementDic : UnityDictionary<int, AdventureElement> { }

[Serializable]
public class IntBossRaidElementDic : UnityDictionary<int, BossRaidElement>
{
}

[Serializable]
public class IntRankUpgradeGoldElementDic : UnityDictionary<int, RankUpgradeGoldElement>
{
}

[Serializable]
public class IntRankEvolutionElementDic : UnityDictionary<int, RankEvolutionElement>
{
}

[Serializable]
public class IntRankHeroComposeElementDic : UnityDictionary<int, RankHeroComposeElement> 
{
}

[Serializable]
public class IntRankComposeSuccessElementDic : UnityDictionary<int, RankComposeSuccessElement>
{
}

[Serializable]
public class IntRankComposeHeroSelectElementDic : UnityDictionary<int, RankComposeHeroSelectElement>
{
}

/// <summary>
/// Holds RankHeroComposeElement, the same value type as IntRankHeroComposeElementDic.
/// </summary>
[Serializable]
public class IntRatioListDic : UnityDictionary<int, RankHeroComposeElement>
{
}

[Serializable]
public class IntResetMarathonElementDic : UnityDictionary<int, ResetMarathonElement>
{

}

[Serializable]
public class IntQuestElementDic : UnityDictionary<int, QuestElement>
{

}

/// <summary>
/// Rank rewards and point rewards of the rank event share RankEventRewardElement.
/// </summary>
[Serializable]
public class IntRankEventRankRewardElementDic : UnityDictionary<int, RankEventRewardElement>
{

}

[Serializable]
public class IntRankEventPointRewardElementDic : UnityDictionary<int, RankEventRewardElement>
{

}

/// <summary>
/// The value is a type nested in EventBossRaidElement; the encounter-rate dictionary below uses
/// another of its nested types.
/// </summary>
[Serializable]
public class IntEventBossRaidClearRewardDic : UnityDictionary<int, EventBossRaidElement.ClearReward>
{

}

[Serializable]
public class IntEventBossRaidRewardElementDic : UnityDictionary<int, EventBossRaidRewardElement>
{

}

[Serializable]
public class IntEventBossRaidEncounterRateDic : UnityDictionary<int, EventBossRaidElement.EncounterRate>
{

}

[Serializable]
public class IntEventSummonDropElementDic : UnityDictionary<int, SummonDropElement>
{

}

[Serializable]
public class IntBonusGachaElementDic : UnityDictionary<int, BonusGachaElement>
{

}

[Serializable]
public class IntEventGachaGemElementDic : UnityDictionary<int, EventGachaElement>
{

}
