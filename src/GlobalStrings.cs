/*
 * Serializable data classes holding game table rows for stages, raids, dungeons, drop tables,
 * rewards, sounds, mail forms, soul stones and gacha entries, mostly as public fields and lists
 * that Unity's serializer can fill. Behaviour is limited to a few helpers. Five stage containers
 * find a StageElement by StageNum with a linear scan. EventBossRaidElement.ClearReward keeps five
 * named reward lists beside an ordered list of them. GoldenIslandElement derives a league type
 * from its map number. FormElement chooses text by the localization type it reads from the global
 * Translation.s_Instance, the only state these classes share.
 */
using UnityEngine;

[System.Serializable]
public class RewardDropData
{
	/// <summary>
	/// Stored separately from the ItemProb of each entry in boxProbDataList; nothing in this class
	/// computes it from them or checks it against them.
	/// </summary>
	public float TotalProb;

	/// <summary>
	/// Starts empty, so a row whose data supplies no entries still gives callers a non-null list to
	/// iterate.
	/// </summary>
	public System.Collections.Generic.List<BoxProbData> boxProbDataList = new System.Collections.Generic.List<BoxProbData>();
}

[System.Serializable]
public class LevelElement
{
	public System.Collections.Generic.List<int> level = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class BossRaidElement
{
	public int RaidNum;

	public int RaidNameID;

	public int RaidDescID;

	public int RaidIcon;

	/// <summary>
	/// Holds "None" until data assigns a name, so an unfilled row still shows a non-empty string.
	/// </summary>
	public string RaidName = "None";

	/// <summary>
	/// Starts empty; its length is whatever the filling data supplies, so callers indexing it need
	/// to check Count first.
	/// </summary>
	public System.Collections.Generic.List<bool> OpenDay = new System.Collections.Generic.List<bool>();

	/// <summary>
	/// The list GetStageElement searches; stage order here follows the data, not StageNum.
	/// </summary>
	public System.Collections.Generic.List<StageElement> stageElement = new System.Collections.Generic.List<StageElement>();

	public IntAbyssAttrElementDic abyssAttrElement = new IntAbyssAttrElementDic();

	public IntBossRaidRewardDic rewardDic = new IntBossRaidRewardDic();

	public short ClearStep;

	public float enterTime;

	public float remainTime;

	/// <summary>
	/// Scans stageElement from the front and returns the first entry whose StageNum equals
	/// stageIdx, or null when none matches or the list is empty. With duplicate StageNum values,
	/// the earlier entry wins. For example, with StageNum values 3, 5, 5, a call with 5 returns the
	/// entry at index 1 and stops there.
	/// </summary>
	public StageElement GetStageElement(int stageIdx)
	{
		StageElement stageElement = null;
		int i = 0;
		// Count is read once before the loop, so the list must not be resized while the scan runs.
		for (int count = this.stageElement.Count; i < count; i++)
		{
			if (this.stageElement[i].StageNum == stageIdx)
			{
				stageElement = this.stageElement[i];
				break;
			}
		}
		return stageElement;
	}
}

[System.Serializable]
public class EventBossRaidElement
{
	/// <summary>
	/// Holds up to five reward lists, indexed 0 to 4, plus a separate founders' list that is not
	/// part of that indexed set.
	/// </summary>
	[System.Serializable]
	public class ClearReward
	{
		public System.Collections.Generic.List<EventBossRaidRewardData> Reward_1 = new System.Collections.Generic.List<EventBossRaidRewardData>();

		public System.Collections.Generic.List<EventBossRaidRewardData> Reward_2 = new System.Collections.Generic.List<EventBossRaidRewardData>();

		public System.Collections.Generic.List<EventBossRaidRewardData> Reward_3 = new System.Collections.Generic.List<EventBossRaidRewardData>();

		public System.Collections.Generic.List<EventBossRaidRewardData> Reward_4 = new System.Collections.Generic.List<EventBossRaidRewardData>();

		public System.Collections.Generic.List<EventBossRaidRewardData> Reward_5 = new System.Collections.Generic.List<EventBossRaidRewardData>();

		/// <summary>
		/// Private and without SerializeField, so Unity does not serialize it; it is rebuilt at
		/// runtime by Add or lazily by rewardList.
		/// </summary>
		private System.Collections.Generic.List<System.Collections.Generic.List<EventBossRaidRewardData>> rewards = new System.Collections.Generic.List<System.Collections.Generic.List<EventBossRaidRewardData>>();

		public System.Collections.Generic.List<EventBossRaidRewardData> foundersReward = new System.Collections.Generic.List<EventBossRaidRewardData>();

		/// <summary>
		/// Stores arg in the named field matching index, for 0 to 4, then inserts it into rewards
		/// at that position. Any other index skips the switch but still reaches Insert. Insert
		/// requires index to be no larger than the current count, so calls must run in ascending
		/// order from an empty list. Add(0, a) followed by Add(1, b) gives [a, b], but a first call
		/// of Add(2, c) throws ArgumentOutOfRangeException.
		/// </summary>
		public void Add(int index, System.Collections.Generic.List<EventBossRaidRewardData> arg)
		{
			switch (index)
			{
			case 0:
				Reward_1 = arg;
				break;
			case 1:
				Reward_2 = arg;
				break;
			case 2:
				Reward_3 = arg;
				break;
			case 3:
				Reward_4 = arg;
				break;
			case 4:
				Reward_5 = arg;
				break;
			}
			// Insert shifts later entries rather than replacing them. After rewardList has filled
			// the list with five entries, Add(0, x) leaves six entries with x first.
			rewards.Insert(index, arg);
		}

		/// <summary>
		/// Returns the live private list, so changes made by callers persist. The five named fields
		/// are copied in only while the list is empty. After a single Add(0, x), the getter returns
		/// just [x] and never appends Reward_2 to Reward_5.
		/// </summary>
		public System.Collections.Generic.List<System.Collections.Generic.List<EventBossRaidRewardData>> rewardList
		{
			get
			{
				if (rewards.Count == 0)
				{
					rewards.Add(Reward_1);
					rewards.Add(Reward_2);
					rewards.Add(Reward_3);
					rewards.Add(Reward_4);
					rewards.Add(Reward_5);
				}
				return rewards;
			}
		}
	}

	[System.Serializable]
	public class EncounterRate
	{
		public int bossNo;

		public float ratio;
	}

	public int EventID;

	public string EventName;

	public string EventDesc;

	public IntEventBossRaidEncounterRateDic encounterRatio = new IntEventBossRaidEncounterRateDic();

	public float remainTime;

	/// <summary>
	/// Unlike the other stage lists in this file it has no initializer, so a newly constructed
	/// instance holds null here until assigned or deserialized. GetStageElement reads its Count
	/// directly.
	/// </summary>
	public System.Collections.Generic.List<StageElement> stageElement;

	public IntAbyssAttrElementDic abyssAttrElement = new IntAbyssAttrElementDic();

	public IntEventBossRaidRewardElementDic repeatRewardElement = new IntEventBossRaidRewardElementDic();

	public IntEventBossRaidRewardElementDic dmgRankingRewardElement = new IntEventBossRaidRewardElementDic();

	public IntEventBossRaidRewardElementDic cntRankingRewardElement = new IntEventBossRaidRewardElementDic();

	public IntEventBossRaidClearRewardDic clearReward = new IntEventBossRaidClearRewardDic();

	public System.Collections.Generic.List<float> bossTimeList = new System.Collections.Generic.List<float>();

	/// <summary>
	/// Same first-match linear search as in BossRaidElement, returning null when no StageNum equals
	/// stageIdx.
	/// </summary>
	public StageElement GetStageElement(int stageIdx)
	{
		StageElement stageElement = null;
		int i = 0;
		for (int count = this.stageElement.Count; i < count; i++)
		{
			if (this.stageElement[i].StageNum == stageIdx)
			{
				stageElement = this.stageElement[i];
				break;
			}
		}
		return stageElement;
	}
}

[System.Serializable]
public class RequestElement
{
	public int RequestNum;

	public int LordLevel;

	public int Lorddfdf;

	public string RequestName = "None";

	public System.Collections.Generic.List<StageElement> stageElement = new System.Collections.Generic.List<StageElement>();

	public int RequestFinish;

	/// <summary>
	/// ItemId1 and ItemCnt1, and likewise ItemId2 and ItemCnt2, are fixed pairs rather than a list,
	/// so a request can name at most two item entries.
	/// </summary>
	public int ItemId1;

	public int ItemCnt1;

	public int ItemId2;

	public int ItemCnt2;

	public int ReqGem;

	public int FinishReward;

	public bool GemFinish;

	/// <summary>
	/// Returns the first entry whose StageNum equals stageIdx, or null.
	/// </summary>
	public StageElement GetStageElement(int stageIdx)
	{
		StageElement stageElement = null;
		int i = 0;
		for (int count = this.stageElement.Count; i < count; i++)
		{
			if (this.stageElement[i].StageNum == stageIdx)
			{
				stageElement = this.stageElement[i];
				break;
			}
		}
		return stageElement;
	}
}

[System.Serializable]
public class HeroStoryElement
{
	public int ActNumber;

	public System.Collections.Generic.List<StageElement> stageElement = new System.Collections.Generic.List<StageElement>();

	/// <summary>
	/// Same first-match search over this act's stage list, returning null on no match.
	/// </summary>
	public StageElement GetStageElement(int stageIdx)
	{
		StageElement stageElement = null;
		int i = 0;
		for (int count = this.stageElement.Count; i < count; i++)
		{
			if (this.stageElement[i].StageNum == stageIdx)
			{
				stageElement = this.stageElement[i];
				break;
			}
		}
		return stageElement;
	}
}

[System.Serializable]
public class DungeonElement
{
	public int MapNum;

	public int MapNameID;

	public int MapDescID;

	public int MapIcon;

	public int RepeatCnt;

	public string MapName = "None";

	public System.Collections.Generic.List<bool> OpenDay = new System.Collections.Generic.List<bool>();

	public System.Collections.Generic.List<StageElement> stageElement = new System.Collections.Generic.List<StageElement>();

	public float enterTime;

	public float remainTime;

	public int enterCount;

	public int maxCount;

	/// <summary>
	/// Linear first-match lookup by StageNum, returning null when no stage matches or the list is
	/// empty.
	/// </summary>
	public StageElement GetStageElement(int stageIdx)
	{
		StageElement stageElement = null;
		int i = 0;
		for (int count = this.stageElement.Count; i < count; i++)
		{
			if (this.stageElement[i].StageNum == stageIdx)
			{
				stageElement = this.stageElement[i];
				break;
			}
		}
		return stageElement;
	}
}

[System.Serializable]
public class GoldenIslandElement
{
	public int MapNum;

	public int MapNameID;

	public int MapDescID;

	public int MapIcon;

	public int RepeatCnt;

	public string MapName = "None";

	/// <summary>
	/// A single stage instead of a list, so this class has no StageNum lookup.
	/// </summary>
	public StageElement stageElement = new StageElement();

	public RoundElement pointMonsterData = new RoundElement();

	/// <summary>
	/// Splits rows on MapNum alone. Any value below 7100 gives 0, including zero and negatives, and
	/// 7100 or above gives 1. For example, 7099 yields 0 and 7100 yields 1.
	/// </summary>
	public int GetLeagueType
	{
		get
		{
			if (MapNum < 7100)
			{
				return 0;
			}
			return 1;
		}
	}

	public System.Collections.Generic.List<int> GradeList = new System.Collections.Generic.List<int>();

	public System.Collections.Generic.List<int> StartLvList = new System.Collections.Generic.List<int>();

	public System.Collections.Generic.List<int> PointMobGradeList = new System.Collections.Generic.List<int>();

	public System.Collections.Generic.List<int> PointMobStartLvList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class QuestElement
{
	public int Vnum;

	public int QuestNameID;

	/// <summary>
	/// Defaults to an empty string rather than null, so callers can use it without a null check.
	/// </summary>
	public string QuestName = string.Empty;

	public AchievementReward rewardList = new AchievementReward();

	public int MaxValue;

	/// <summary>
	/// Nothing here keeps iValue within MaxValue; any limit has to be applied by whoever updates
	/// it.
	/// </summary>
	public int iValue;
}

[System.Serializable]
public class BoxProbData
{
	public int ItemID;

	public int ItemCnt;

	/// <summary>
	/// Kept per item, while the owning container's TotalProb is stored on its own and not derived
	/// from these values.
	/// </summary>
	public float ItemProb;
}

[System.Serializable]
public class SummonDropData
{
	/// <summary>
	/// Stored beside TotalProb and the entry list; this class does not use it to pick entries.
	/// </summary>
	public int DropCnt;

	public float TotalProb;

	public System.Collections.Generic.List<BoxProbData> boxProbDataList = new System.Collections.Generic.List<BoxProbData>();
}

[System.Serializable]
public class SummonDropElement
{
	public System.Collections.Generic.List<SummonDropData> summonDropDataList = new System.Collections.Generic.List<SummonDropData>();
}

[System.Serializable]
public class ExchangeProbData
{
	public int ItemID;

	public int ItemCnt;

	public float ItemProb;

	/// <summary>
	/// An extra per-entry cost field that BoxProbData lacks; otherwise it has the same item, count
	/// and probability shape.
	/// </summary>
	public int ItemCoin;
}

[System.Serializable]
public class CoinExchangeDropData
{
	public int DropCnt;

	public float TotalProb;

	public System.Collections.Generic.List<ExchangeProbData> coinProbDataList = new System.Collections.Generic.List<ExchangeProbData>();
}

[System.Serializable]
public class CoinExchangeDropElement
{
	public System.Collections.Generic.List<CoinExchangeDropData> coinExchangeDataList = new System.Collections.Generic.List<CoinExchangeDropData>();
}

[System.Serializable]
public class ProductionTownData
{
	public int ItemID;

	public int ItemCnt;
}

[System.Serializable]
public class ProductionTownElement
{
	public System.Collections.Generic.List<ProductionTownData> productionTownDataList = new System.Collections.Generic.List<ProductionTownData>();
}

[System.Serializable]
public class ProductionSpellElement
{
	public System.Collections.Generic.List<int> productionSpellDataList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class ProductionProbData
{
	public int ItemID;

	public int ItemCnt;

	public float ItemProb;

	public int Point;
}

[System.Serializable]
public class ProductionMineElement
{
	/// <summary>
	/// The mine and port elements have the same shape and both use ProductionProbData entries with
	/// a Point value.
	/// </summary>
	public float TotalProb;

	public System.Collections.Generic.List<ProductionProbData> productionProbDataList = new System.Collections.Generic.List<ProductionProbData>();
}

[System.Serializable]
public class ProductionPortElement
{
	public float TotalProb;

	public System.Collections.Generic.List<ProductionProbData> productionProbDataList = new System.Collections.Generic.List<ProductionProbData>();
}

[System.Serializable]
public class PortData
{
	public int Gem;

	public int Gold;
}

[System.Serializable]
public class PortElement
{
	public System.Collections.Generic.List<PortData> portDataList = new System.Collections.Generic.List<PortData>();
}

[System.Serializable]
public class SpellAcademyData
{
	/// <summary>
	/// Time is a float while Gem and Gold are ints, so fractional durations survive serialization.
	/// </summary>
	public float Time;

	public int Gem;

	public int Gold;
}

[System.Serializable]
public class SpellAcademyElement
{
	public System.Collections.Generic.List<SpellAcademyData> spellAcademyDataList = new System.Collections.Generic.List<SpellAcademyData>();
}

[System.Serializable]
public class FusionElement
{
	public int AttributeGrade;

	public int UpgradeNeedCrystalVnum;

	public int UpgradeNeedCrystal;

	public int UpgradeNeedPoint;

	public int ExtractionPoint;

	public int UpgradeGold;

	public int ExtractionGold;
}

[System.Serializable]
public class FusionExtractionElement
{
	public System.Collections.Generic.List<int> SoulStoneGradeDataList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class ProductionTrainingData
{
	public float Time;

	public int Gem;

	public int Level;
}

[System.Serializable]
public class FriendShipProbData
{
	public int ItemID;

	public int ItemCnt;

	public float ItemProb;
}

[System.Serializable]
public class FriendShipDropElement
{
	public float TotalProb;

	public System.Collections.Generic.List<FriendShipProbData> friendShipDropDataList = new System.Collections.Generic.List<FriendShipProbData>();
}

[System.Serializable]
public class EvolutionMaterialElement
{
	public int Low;

	public int Medium;

	public int Upper;
}

[System.Serializable]
public class EvolutionMaterialComposeElement
{
	public int Count;

	public int Gold;
}

[System.Serializable]
public class ArenaTopRankRewardElement
{
	/// <summary>
	/// Float rewards, unlike the int rewards of ArenaDailyRewardElement, so values read from here
	/// may need rounding before use as counts.
	/// </summary>
	public float GemReward;

	public float GoldReward;
}

[System.Serializable]
public class ArenaDailyRewardElement
{
	public int GemReward;

	public int GoldReward;

	public int tokenReward;

	public int itemID;

	public int itemCount;
}

[System.Serializable]
public class SteelIslandWeekRewardElement
{
	public int Step;

	public int Type;

	public int itemID;

	public int itemCount;
}

[System.Serializable]
public class BossRaidRewardElement
{
	public int itemID;

	public int itemCount;

	public int itemDescId;

	/// <summary>
	/// Defaults to 100 when the data leaves it unset; this class does not define the unit.
	/// </summary>
	public float itemRatio = 100f;
}

[System.Serializable]
public class EventBossRaidRewardData
{
	public int itemID;

	public int itemCount;

	/// <summary>
	/// Same default of 100 as in BossRaidRewardElement.
	/// </summary>
	public float itemRatio = 100f;
}

[System.Serializable]
public class EventBossRaidRewardElement
{
	public System.Collections.Generic.List<EventBossRaidRewardData> eventBossRaidRewardDataList = new System.Collections.Generic.List<EventBossRaidRewardData>();
}

[System.Serializable]
public class SoundData
{
	/// <summary>
	/// Starts at -1 rather than 0, so an entry never given a skill number can be told apart from
	/// one given 0.
	/// </summary>
	public int skillVnum = -1;

	public string AttackSound = string.Empty;

	public string HitSound = string.Empty;
}

[System.Serializable]
public class SoundElement
{
	public int heroID;

	public string VictorySound = string.Empty;

	public string DieSound = string.Empty;

	public System.Collections.Generic.List<SoundData> soundDataList = new System.Collections.Generic.List<SoundData>();

	/// <summary>
	/// Separate from soundDataList and starts empty; nothing in this class fills it.
	/// </summary>
	public System.Collections.Generic.List<string> playSoundList = new System.Collections.Generic.List<string>();
}

[System.Serializable]
public class FormElement
{
	public int formID;

	public string SenderName = string.Empty;

	/// <summary>
	/// Only GetSenderName reads this field, and only for the Japanese localization type.
	/// </summary>
	public string SenderNameJP = string.Empty;

	public string Title = string.Empty;

	public string TitleJP = string.Empty;

	public string Body = string.Empty;

	public string BodyJP = string.Empty;

	/// <summary>
	/// Korean and English both return SenderName and Japanese returns SenderNameJP. Any other
	/// localization type falls through to string.Empty, never null. Translation.s_Instance must
	/// already exist, since every comparison dereferences it.
	/// </summary>
	public string GetSenderName()
	{
		string result = string.Empty;
		if (Translation.s_Instance.m_LocalizationType == eLocalizationType.KOREAN_0)
		{
			result = SenderName;
		}
		else if (Translation.s_Instance.m_LocalizationType == eLocalizationType.ENGLISH_1)
		{
			result = SenderName;
		}
		else if (Translation.s_Instance.m_LocalizationType == eLocalizationType.JAPANESE_JP_2)
		{
			result = SenderNameJP;
		}
		return result;
	}

	/// <summary>
	/// Uses the same branching as GetSenderName, returning Title, TitleJP or string.Empty for an
	/// unlisted localization type.
	/// </summary>
	public string GetTitle()
	{
		string result = string.Empty;
		if (Translation.s_Instance.m_LocalizationType == eLocalizationType.KOREAN_0)
		{
			result = Title;
		}
		else if (Translation.s_Instance.m_LocalizationType == eLocalizationType.ENGLISH_1)
		{
			result = Title;
		}
		else if (Translation.s_Instance.m_LocalizationType == eLocalizationType.JAPANESE_JP_2)
		{
			result = TitleJP;
		}
		return result;
	}

	/// <summary>
	/// Uses the same branching again: Body for Korean and English, BodyJP for Japanese, and
	/// string.Empty otherwise.
	/// </summary>
	public string GetBody()
	{
		string result = string.Empty;
		if (Translation.s_Instance.m_LocalizationType == eLocalizationType.KOREAN_0)
		{
			result = Body;
		}
		else if (Translation.s_Instance.m_LocalizationType == eLocalizationType.ENGLISH_1)
		{
			result = Body;
		}
		else if (Translation.s_Instance.m_LocalizationType == eLocalizationType.JAPANESE_JP_2)
		{
			result = BodyJP;
		}
		return result;
	}
}

[System.Serializable]
public class SoulStoneMainOption
{
	public int OptionID;

	public float InitValue;

	public float ReinforceValue;

	public float FinishReinforceValue;
}

[System.Serializable]
public class SoulStoneMainOptionElement
{
	public int Quality;

	public System.Collections.Generic.List<SoulStoneMainOption> soulStoneMainOptionList = new System.Collections.Generic.List<SoulStoneMainOption>();
}

[System.Serializable]
public class SoulStoneSubOption
{
	public int OptionID;

	/// <summary>
	/// Integer bounds, unlike the float values of SoulStoneMainOption. Nothing here orders MinValue
	/// against MaxValue.
	/// </summary>
	public int MinValue;

	public int MaxValue;
}

[System.Serializable]
public class SoulStoneSubOptionElement
{
	public int Quality;

	public System.Collections.Generic.List<SoulStoneSubOption> soulStoneSubOptionList = new System.Collections.Generic.List<SoulStoneSubOption>();
}

[System.Serializable]
public class SoulStoneOptionDataElement
{
	public int OptionID;

	public eAbilityType AbilityType;

	public int ValueType;
}

[System.Serializable]
public class SoulStoneAffiliationElement
{
	public int AffiliationID;

	public eAbilityType AffiliationType;

	public int AffiliationValue;

	public int AffiliationValueType;

	public string AffiliationName = string.Empty;
}

[System.Serializable]
public class SoulStoneReinforceElement
{
	public int Reinforce;

	public System.Collections.Generic.List<int> GoldList = new System.Collections.Generic.List<int>();

	/// <summary>
	/// Kept beside GoldList with no check that the two lists have matching lengths.
	/// </summary>
	public System.Collections.Generic.List<float> ProbList = new System.Collections.Generic.List<float>();
}

[System.Serializable]
public class SoulStoneClearGoldElement
{
	public System.Collections.Generic.List<int> GoldList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class SoulStoneGetStageElement
{
	public System.Collections.Generic.List<ItemGetInfo> ItemGetInfo = new System.Collections.Generic.List<ItemGetInfo>();
}

[System.Serializable]
public class SoulStoneElement
{
	public int SoulStoneID;

	public int SoulStoneNameID;

	public string SoulStoneName = string.Empty;

	public int SoulStoneIcon;

	public int SoulStoneSlot;

	public int Quality;

	/// <summary>
	/// A string, unlike the integer OptionID fields elsewhere in this file; its format is not
	/// parsed here.
	/// </summary>
	public string OptionDataID = string.Empty;

	public int Affiliation1;

	public int Affiliation2;

	public int Sell;
}

[System.Serializable]
public class AttendRewardData
{
	public int ItemId;

	public int ItemCnt;
}

[System.Serializable]
public class AttendRewardElement
{
	public System.Collections.Generic.List<AttendRewardData> attendRewardDataList = new System.Collections.Generic.List<AttendRewardData>();
}

[System.Serializable]
public class GuildAttendRewardElement
{
	/// <summary>
	/// ItemIDList and ItemCntList are separate lists, so pairing relies on matching positions and
	/// equal lengths that nothing here enforces.
	/// </summary>
	public System.Collections.Generic.List<int> ItemIDList = new System.Collections.Generic.List<int>();

	public System.Collections.Generic.List<int> ItemCntList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class GuildMeetingRewardElement
{
	public int ItemId;

	public int Min;

	public int Max;
}

[System.Serializable]
public class ShopLimitData
{
	public int amount;

	public int count;
}

[System.Serializable]
public class LegendEquipProductMaterialData
{
	public int ItemId;

	public int ItemCnt;
}

[System.Serializable]
public class LegendEquipProductMaterialElement
{
	public System.Collections.Generic.List<LegendEquipProductMaterialData> legendEquipProductMaterialDataList = new System.Collections.Generic.List<LegendEquipProductMaterialData>();
}

[System.Serializable]
public class LegendEquipProductProbElement
{
	public System.Collections.Generic.List<float> legendEquipProductProbList = new System.Collections.Generic.List<float>();
}

[System.Serializable]
public class LegendEquipUpgradeExpElement
{
	public System.Collections.Generic.List<int> legendEquipUpgradeExpList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class LegendEquipUpgradeGoldElement
{
	public System.Collections.Generic.List<int> legendEquipUpgradeGoldList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class LegendEquipProductGoodsElement
{
	public int Gold;

	public int Gem;
}

[System.Serializable]
public class AdventureHeroActRewardElement
{
	/// <summary>
	/// Same pair of parallel lists as GuildAttendRewardElement, with no length check between them.
	/// </summary>
	public System.Collections.Generic.List<int> ItemIDList = new System.Collections.Generic.List<int>();

	public System.Collections.Generic.List<int> ItemCntList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class AdventureHeroCrownRewardElement
{
	public System.Collections.Generic.List<AdventureHeroCrownRewardData> HeroCrownDataList = new System.Collections.Generic.List<AdventureHeroCrownRewardData>();
}

[System.Serializable]
public class SummonSkillElement
{
	public System.Collections.Generic.List<int> skillSlot = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class RankEvolutionElement
{
	public int Seed;

	public int EvolStone;

	public int Gold;
}

[System.Serializable]
public class RankUpgradeGoldElement
{
	public System.Collections.Generic.List<int> GoldList = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class RankHeroComposeElement
{
	public System.Collections.Generic.List<float> GradeList = new System.Collections.Generic.List<float>();
}

[System.Serializable]
public class RankComposeSuccessElement
{
	public float TotalProb;

	/// <summary>
	/// Stored beside TotalProb, which is kept as a separate field and not summed from this list
	/// here.
	/// </summary>
	public System.Collections.Generic.List<float> ProbList = new System.Collections.Generic.List<float>();

	public int Gold;

	public int EvolStone;
}

[System.Serializable]
public class RankComposeHeroSelectData
{
	public int ItemID;

	public float ItemProb;
}

[System.Serializable]
public class RankComposeHeroSelectElement
{
	public float TotalProb;

	public System.Collections.Generic.List<RankComposeHeroSelectData> composeHeroSelectDataList = new System.Collections.Generic.List<RankComposeHeroSelectData>();
}

[System.Serializable]
public class ResetMarathonElement
{
	public float TotalProb;

	public System.Collections.Generic.List<BoxProbData> resetMarathonDataList = new System.Collections.Generic.List<BoxProbData>();
}

[System.Serializable]
public class RankEventRewardElement
{
	public System.Collections.Generic.List<AttendRewardData> rankRewardDataList = new System.Collections.Generic.List<AttendRewardData>();
}

[System.Serializable]
public class BonusGachaElement
{
	public System.Collections.Generic.List<ProductionTownData> bonusGachaDataList = new System.Collections.Generic.List<ProductionTownData>();
}

[System.Serializable]
public class EventGachaElement
{
	/// <summary>
	/// A plain flag with no logic attached in this class; whoever sets it decides what it means.
	/// </summary>
	public bool Used;

	public int BoxId;

	public int Gem;

	public int DescID;

	/// <summary>
	/// StartDate and EndDate are raw strings with no parsing or validation here; both default to
	/// string.Empty.
	/// </summary>
	public string StartDate = string.Empty;

	public string EndDate = string.Empty;
}
