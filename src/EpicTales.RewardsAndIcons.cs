/*
 * Turns reward grants into changes to player state, and loads UI sprites on demand.
 * SetAddRewardItem queues rewards and merges repeated stackable vnums; SetApplyAddReward later
 * applies the whole queue through AddRewardItemToInven, raises the notify data and empties the
 * queue. The two public AddRewardItemToInven overloads apply one reward at once instead. The
 * private AddRewardItemToInven picks its handler from the kind TYPE_COMMON.FindType derives from
 * the vnum, then updates hero entries in baseObjDic, soulStoneInven, the item inventory, lord
 * experience or a currency counter. The currency adders refuse any change that would leave a
 * balance negative, and each sprite getter loads through BundleResources only on a cache miss.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.UI;

public partial class EpicTales : MonoBehaviour
{
	/// <summary>
	/// Queues one server reward in m_addRewardItemInfo for a later SetApplyAddReward, and returns
	/// the item built from the argument even when its count was merged into an earlier entry.
	/// </summary>
	public RewardItem SetAddRewardItem(SvrRewardItem svrRewardItem)
	{
		RewardItem rewardItem = new RewardItem(svrRewardItem);
		
		// For these kinds the amount to grant is the raw cnt; kinds outside the list keep whatever
		// totalCnt the RewardItem constructor gave them.
		switch(rewardItem.itemKind)
		{
		case eItemKind.Hero:
		case eItemKind.Seed:
		case eItemKind.Item:
		case eItemKind.SoulStone:
		case eItemKind.Gold:
		case eItemKind.Gem:
		case eItemKind.Shoes:
		case eItemKind.SkillGem:
		case eItemKind.FriendShip:
		case eItemKind.EventCoin:
		case eItemKind.ShoesTicket:
		case eItemKind.Coin1:
		case eItemKind.Coin2:
		case eItemKind.Coin3:
		case eItemKind.Coin4:
		case eItemKind.Coin5:
			{
				rewardItem.totalCnt = rewardItem.cnt;
			}
			break;
		}

		bool is_append = false;

		// Only an entry with the same vnum and a stackable kind absorbs the new count. Hero is
		// absent from the merge list, so each hero reward stays a separate entry; SoulStone is
		// also absent, so each stone keeps its own serial data.
		for(int i =0 ; i < m_addRewardItemInfo.Count ; ++i)
		{
			RewardItem item = m_addRewardItemInfo[i];

			if(item.vnum == rewardItem.vnum)
			{
				// The switch tests the incoming item's kind, so the merge rule follows the new
				// reward, not the kind stored on the queued entry.
				switch(rewardItem.itemKind)
				{
				case eItemKind.Seed:
				case eItemKind.Item:
				case eItemKind.Gold:
				case eItemKind.Gem:
				case eItemKind.Shoes:
				case eItemKind.SkillGem:
				case eItemKind.FriendShip:
				case eItemKind.EventCoin:
				case eItemKind.ShoesTicket:
				case eItemKind.Coin1:
				case eItemKind.Coin2:
				case eItemKind.Coin3:
				case eItemKind.Coin4:
				case eItemKind.Coin5:
					{
						// Example: a queued Gold entry of 100 and a new Gold reward of 50 leave
						// one entry with totalCnt 150 and nothing new queued.
						item.totalCnt += rewardItem.totalCnt;
						is_append = true;
					}
					break;
				}
			}
		}

		if(false == is_append)
		{
			m_addRewardItemInfo.Add(rewardItem);
		}

		return rewardItem;
	}

	/// <summary>
	/// Applies queued rewards in the order they were queued. It signals the notify data even when
	/// the queue was empty.
	/// </summary>
	public void SetApplyAddReward()
	{
		if(m_addRewardItemInfo.Count > 0)
		{
			for(int i = 0 ; i < m_addRewardItemInfo.Count ; ++i)
			{
				AddRewardItemToInven(m_addRewardItemInfo[i]);
			}
		}

		m_InfoNotifyData.setNotify();

		// Clearing after the loop stops a later SetApplyAddReward from granting the same rewards
		// twice; anything queued before the clear is dropped with the rest.
		m_addRewardItemInfo.Clear();
	}

	/// <summary>
	/// Applies one reward directly to player state. The branch is chosen from
	/// TYPE_COMMON.FindType(vnum), not from item.itemKind.
	/// </summary>
	private void AddRewardItemToInven(RewardItem item)
	{
		int vnum = item.vnum;
		eItemKind itemTpye = TYPE_COMMON.FindType(vnum);
		
		switch(itemTpye)
		{
		case eItemKind.Hero:
			{
				HeroElement heroData = s_Instance.m_protoDataMgr.heroElementDic[vnum];
				int startGrade = heroData.startGrade;
				int endGrade = heroData.endGrade;
				// For a hero reward, cnt carries the grade, clamped into the hero's startGrade to
				// endGrade range. Example: range 3..5 with cnt 1 gives grade 3, and cnt 7 gives
				// grade 5.
				int grade = item.cnt;
				
				if(grade < startGrade) grade = startGrade;
				else if(grade > endGrade) grade = endGrade;
				
				// A hero counts as already known when it has a grade or any soul stones. A grade
				// of 0 with soul stones is a hero the player has only collected seeds for.
				if(s_Instance.baseObjDic[vnum].m_iGrade > 0 || s_Instance.baseObjDic[vnum].m_iSoulStone > 0)
				{
					IntRankEvolutionElementDic rankDataDic = s_Instance.GetRankEvolutionDic(heroData.heroRank);
					// Raising the grade: a first grade resets level and upgrade to 1, while an
					// owned hero first gains the Seed value of its current grade. Example: grade 2
					// raised to 4 adds rankDataDic[2].Seed soul stones, then sets grade 4.
					if(s_Instance.baseObjDic[vnum].m_iGrade < grade)
					{
						if(s_Instance.baseObjDic[vnum].m_iGrade == 0)
						{
							s_Instance.baseObjDic[vnum].m_iHeroLevel = 1;
							s_Instance.baseObjDic[vnum].m_iUpgrade = 1;
						}
						else
						{
							s_Instance.baseObjDic[vnum].m_iSoulStone += rankDataDic[s_Instance.baseObjDic[vnum].m_iGrade].Seed; //진화시 남는 소울스톤 all 전환
						}
						
						s_Instance.baseObjDic[vnum].m_iGrade = grade;
					}
					else
					{
						// When the reward grade is not above the owned grade, the hero is kept and
						// the Seed value for the reward grade is added as soul stones instead.
						s_Instance.baseObjDic[vnum].m_iSoulStone += rankDataDic[grade].Seed;
					}
				}
				else
				{
					s_Instance.baseObjDic[vnum].m_iGrade = grade;
					s_Instance.baseObjDic[vnum].m_iUpgrade = 1;
					s_Instance.baseObjDic[vnum].m_iHeroLevel = 1;
				}
				
				// Stats are recalculated after every hero change so derived values match the new
				// grade, level and upgrade.
				s_Instance.baseObjDic[vnum].SetUpdateCharStat();
			}
			break;
		case eItemKind.Seed:
			{
				// Seed rewards update the baseObjDic entry stored under the negated vnum, and add
				// totalCnt to its soul stones.
				if(s_Instance.baseObjDic[-vnum].m_iGrade > 0 || s_Instance.baseObjDic[-vnum].m_iSoulStone > 0)
				{
					s_Instance.baseObjDic[-vnum].m_iSoulStone += item.totalCnt;
				}
				else
				{
					// An entry with no grade and no soul stones has grade, upgrade and level
					// zeroed before the stones are added, so it holds only soul stones.
					s_Instance.baseObjDic[-vnum].m_iGrade = 0;
					s_Instance.baseObjDic[-vnum].m_iUpgrade = 0;
					s_Instance.baseObjDic[-vnum].m_iHeroLevel = 0;
					s_Instance.baseObjDic[-vnum].m_iSoulStone += item.totalCnt;
				}
				
				s_Instance.baseObjDic[-vnum].SetUpdateCharStat();
			}
			break;
		case eItemKind.SoulStone:
			{
				// Soul stone rewards raise the soul stone notify flag, then build a ProtoSoulStone
				// from the server's serial, grade, reinforce and option data.
				m_InfoNotifyData.setSoulStoneNotify(true);
				ProtoSoulStone soulStone = new ProtoSoulStone(item.vnum, (int)item.soulStoneInfo.MainOptionID);
				soulStone.slotKey = item.soulStoneInfo.SerNum;
				soulStone.grade = item.soulStoneInfo.Grade;
				soulStone.totalReinforce = item.soulStoneInfo.Reinforce;
				
				// SubOptionID and SubValue are read at the same index, and soulStone.subOption
				// must have a slot for each id. An id missing from
				// soulStoneSubOptionDataElementDic fills its slot with eAbilityType.None and value
				// 0.
				for(int i = 0; i < item.soulStoneInfo.SubOptionID.Count; ++i)
				{
					if(m_protoDataMgr.soulStoneSubOptionDataElementDic.ContainsKey(item.soulStoneInfo.SubOptionID[i]))
					{
						soulStone.subOption[i].abilityType = m_protoDataMgr.soulStoneSubOptionDataElementDic[item.soulStoneInfo.SubOptionID[i]].AbilityType;
						soulStone.subOption[i].Value = item.soulStoneInfo.SubValue[i];
					}
					else
					{
						soulStone.subOption[i].abilityType = eAbilityType.None;
						soulStone.subOption[i].Value = 0;
					}
				}
				// The serial number is the inventory key.
				s_Instance.soulStoneInven.Add(item.soulStoneInfo.SerNum,soulStone);
			}
			break;
		case eItemKind.Item:
			{
				this.SetInvenItem(vnum,item.totalCnt);
			}
			break;
		case eItemKind.Gold:
			{
				AddGold(item.totalCnt);
			}
			break;
		case eItemKind.Gem:
			{
				AddGem(item.totalCnt);
			}
			break;
		case eItemKind.Shoes:
			{
				AddShoes(item.totalCnt);
			}
			break;
		// LordExp goes through SetLordExp, which applies level-ups and their side effects; the
		// other single-value kinds call their matching adder.
		case eItemKind.LordExp:
			{
				SetLordExp(item.totalCnt);
			}
			break;
		case eItemKind.SkillGem :
			{
				AddSkillGem(item.totalCnt);
			}
			break;
		case eItemKind.FriendShip :
			{
				AddFriendShip(item.totalCnt);
			}
			break;
		case eItemKind.EventCoin :
			{
				AddEventCoin(item.totalCnt);
			}
			break;
		case eItemKind.ShoesTicket :
			{
				AddShoesTicket(item.totalCnt);
			}
			break;
		case eItemKind.Coin1:
		case eItemKind.Coin2:
		case eItemKind.Coin3:
		case eItemKind.Coin4:
		case eItemKind.Coin5:
			{
				// The derived kind is passed on so AddCoin can choose which of the five exchange
				// coin balances receives the amount.
				AddCoin(itemTpye, item.totalCnt);
			}
			break;
		// Kinds with no branch are ignored without error.
		default:
			break;
		}
	}

	/// <summary>
	/// Applies one server reward at once, without the queue, the merge and the notify call that
	/// SetApplyAddReward makes; totalCnt is taken straight from the server count.
	/// </summary>
	public void AddRewardItemToInven(SvrRewardItem item)
	{
		RewardItem reward = new RewardItem(item);
		reward.totalCnt = item.Cnt;
		AddRewardItemToInven(reward);
	}
	
	/// <summary>
	/// Applies a mail attachment at once. data0 is used as both cnt and totalCnt, so a hero
	/// attachment's data0 is read as its grade.
	/// </summary>
	public void AddRewardItemToInven(PostSystem.PostAttach item)
	{
		RewardItem reward = new RewardItem();
		reward.vnum = item.vnum;
		reward.cnt = item.data0;
		reward.itemKind = TYPE_COMMON.FindType(item.vnum);
		reward.totalCnt = item.data0;
		AddRewardItemToInven(reward);
	}
	
	/// <summary>
	/// Non-positive experience is ignored. On a level-up it refreshes m_iBasicBlackStone from row 1
	/// of the level table at the new level, sets m_bLordLevelUp unless IsTutorial(2) is true, and
	/// sends a tracking event.
	/// </summary>
	public void SetLordExp(int iExp)
	{
		if(iExp <= 0)
			return;
		
		eExpType expType = AddLordExp(iExp);
		
		if(expType == eExpType.LevelUp)
		{
			m_iBasicBlackStone = m_protoDataMgr.levelElementDic[1].level[m_iLordLevel];
			
			if(!IsTutorial(2))
			{
				m_bLordLevelUp = true;
			}

			// iLordLevelUpStep is set by AddLordExp when a milestone level is reached, and it
			// picks which of ten tracking events is sent; 0 sends none.
			if(iLordLevelUpStep > 0)
			{
				if(iLordLevelUpStep == 1)
				{
					s_Instance.SetTrackEvent("9sgvse");
				}
				else if(iLordLevelUpStep == 2)
				{
					s_Instance.SetTrackEvent("xm161l");
				}
				else if(iLordLevelUpStep == 3)
				{
					s_Instance.SetTrackEvent("11yhlh");
				}
				else if(iLordLevelUpStep == 4)
				{
					s_Instance.SetTrackEvent("b6qfs4");
				}
				else if(iLordLevelUpStep == 5)
				{
					s_Instance.SetTrackEvent("4wxuh3");
				}
				else if(iLordLevelUpStep == 6)
				{
					s_Instance.SetTrackEvent("v1h2jg");
				}
				else if(iLordLevelUpStep == 7)
				{
					s_Instance.SetTrackEvent("o71zcf");
				}
				else if(iLordLevelUpStep == 8)
				{
					s_Instance.SetTrackEvent("3p5tog");
				}
				else if(iLordLevelUpStep == 9)
				{
					s_Instance.SetTrackEvent("bcr1kw");
				}
				else if(iLordLevelUpStep == 10)
				{
					s_Instance.SetTrackEvent("v1ak7n");
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the same experience to every hero listed in m_heroVnum. Zero entries are skipped and
	/// non-positive amounts are ignored.
	/// </summary>
	public void SetHeroExp(int iExp)
	{
		if(iExp <= 0)
			return;
		
		for(int i = 0; i < s_Instance.m_heroVnum.Length ; ++i)
		{
			if(s_Instance.m_heroVnum[i] == 0) continue;
			
			int iVnum = s_Instance.m_heroVnum[i];
			baseObjDic[iVnum].AddHeroExp(iExp);
		}
	}
	
	/// <summary>
	/// Adds lord experience and levels up as many times as the total allows, carrying leftover
	/// experience into the next level. There is no sign check here; SetLordExp filters out
	/// non-positive amounts before calling.
	/// </summary>
	public eExpType AddLordExp(int iExp)
	{
		eExpType iResult = eExpType.None;
		int iLimitExp = 0;
		m_iLordExp += iExp;
		// Row 0 of the level table holds the experience needed per level.
		List<int> lstLordExpData = new List<int>(s_Instance.m_protoDataMgr.levelElementDic[0].level);
		
		while(true)
		{
			// At the cap, stored experience is dropped to 0. LevelUp is returned if levels were
			// gained earlier in this call, otherwise MaxLevel.
			if(m_iLordLevel == Const.c_iMaxLordLevel)
			{
				m_iLordExp = 0;
				return (iResult == eExpType.LevelUp) ? eExpType.LevelUp : eExpType.MaxLevel;
			}
			
			iLimitExp = lstLordExpData[m_iLordLevel+1];	//경험치 테이블터 읽어서 현재 레벨별 경험치양을 가져옴. +1은 인덱스가 0부터 시작하기 때문에 현재 레벨과 인덱스가 맞지않아서 +1을 함.
			// Example: level 5 with 80 exp gains 50 for 130; if the row has 100 at index 6 the
			// lord reaches level 6 with 30 left, and if index 7 holds 120 the loop stops and
			// LevelUp is returned.
			if(m_iLordExp >= iLimitExp)
			{
				// 레벨업 처리.
				m_iLordLevel = m_iLordLevel + 1;

				// Every tenth level from 10 to 100 stores a milestone step for SetLordExp, and
				// levels 20 through 80 also set m_LordLevelUpPack.
				if(m_iLordLevel == 10)
				{
					iLordLevelUpStep = 1;
				}
				else if(m_iLordLevel == 20)
				{
					iLordLevelUpStep = 2;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 30)
				{
					iLordLevelUpStep = 3;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 40)
				{
					iLordLevelUpStep = 4;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 50)
				{
					iLordLevelUpStep = 5;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 60)
				{
					iLordLevelUpStep = 6;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 70)
				{
					iLordLevelUpStep = 7;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 80)
				{
					iLordLevelUpStep = 8;
					m_LordLevelUpPack = true;
				}
				else if(m_iLordLevel == 90)
				{
					iLordLevelUpStep = 9;
				}
				else if(m_iLordLevel == 100)
				{
					iLordLevelUpStep = 10;
				}
				
				m_iLordExp -= iLimitExp;
				iResult = eExpType.LevelUp;
			}
			else
				break;
		}
		
		// None means the experience was added without reaching the next threshold.
		return iResult;
	}
	
	/// <summary>
	/// Each adder takes a signed amount, so it both grants and spends. A result below zero is
	/// refused: the balance is unchanged and false is returned. Example: 30 gold plus -50 returns
	/// false and keeps 30.
	/// </summary>
	public bool AddGold(int iGold)
	{
		int t_value = m_iGold + iGold;
		
		if(t_value < 0) return false;
		
		m_iGold = t_value;
		
		return true;
	}
	
	public bool AddGem(int iGem)
	{
		int t_value = m_iGem + iGem;
		
		if(t_value < 0) return false;
		
		m_iGem = t_value;

		return true;
	}

	/// <summary>
	/// Shoes are stored in m_iBlackStone.
	/// </summary>
	public bool AddShoes(int iShoes)
	{
		int t_value = m_iBlackStone + iShoes;
		
		if(t_value < 0) return false;
		
		m_iBlackStone = t_value;
		
		return true;
	}
	public bool AddSkillGem(int iSkillGem)
	{
		int t_value = m_iSkillPoint + iSkillGem;
		
		if(t_value < 0) return false;
		
		m_iSkillPoint = t_value;
		
		return true;
	}
	public bool AddFriendShip(int iFriendShip)
	{
		int t_value = m_iFriendShip + iFriendShip;
		
		if(t_value < 0) return false;
		
		m_iFriendShip = t_value;
		
		return true;
	}

	/// <summary>
	/// True once friendship reaches 500 or more.
	/// </summary>
	public bool IsMaxFriend()
	{
		if(m_iFriendShip < 500) return false;

		return true;
	}
	public bool AddEventCoin(int iEventCoin)
	{
		int t_value = mi_iEventCoin + iEventCoin;
		
		if(t_value < 0) return false;
		
		mi_iEventCoin = t_value;
		
		return true;
	}
	public bool AddShoesTicket(int iShoesTicket)
	{
		int t_value = mi_iShoesTicket + iShoesTicket;
		
		if(t_value < 0) return false;
		
		mi_iShoesTicket = t_value;
		
		return true;
	}
	/// <summary>
	/// Coin1 to Coin5 map to coinExchangeDic keys 1 to 5, with the same no-negative rule as the
	/// other adders. Any other kind changes nothing and still returns true.
	/// </summary>
	public bool AddCoin(eItemKind coinType,int iCoin)
	{
		if(coinType == eItemKind.Coin1)
		{
			int t_value = coinExchangeDic[1].ExchangeCoin + iCoin;

			if(t_value < 0) return false;

			coinExchangeDic[1].ExchangeCoin = t_value;
		}
		else if(coinType == eItemKind.Coin2)
		{
			int t_value = coinExchangeDic[2].ExchangeCoin + iCoin;

			if(t_value < 0) return false;

			coinExchangeDic[2].ExchangeCoin = t_value;
		}
		else if(coinType == eItemKind.Coin3)
		{
			int t_value = coinExchangeDic[3].ExchangeCoin + iCoin;

			if(t_value < 0) return false;

			coinExchangeDic[3].ExchangeCoin = t_value;
		}
		else if(coinType == eItemKind.Coin4)
		{
			int t_value = coinExchangeDic[4].ExchangeCoin + iCoin;

			if(t_value < 0) return false;

			coinExchangeDic[4].ExchangeCoin = t_value;
		}
		else if(coinType == eItemKind.Coin5)
		{
			int t_value = coinExchangeDic[5].ExchangeCoin + iCoin;

			if(t_value < 0) return false;

			coinExchangeDic[5].ExchangeCoin = t_value;
		}

		return true;
	}


	/// <summary>
	/// Rebuilds baseObjDic as a new BaseElementDic filled in ascending m_iGrade order. The old
	/// dictionary object is replaced, not changed in place.
	/// </summary>
	public void setGradeSortBaseObj() //baseObject 등급 정렬
	{
		Dictionary<int,BaseObj> dicGradeSoldeir = new Dictionary<int, BaseObj>();
		foreach(KeyValuePair<int,BaseObj> item in baseObjDic)
		{
			dicGradeSoldeir.Add(item.Key,item.Value);
		}
		
		dicGradeSoldeir = SortBaseObjDictionary(dicGradeSoldeir);
		
		BaseElementDic addBaseObj = new BaseElementDic();
		foreach(KeyValuePair<int,BaseObj> item in dicGradeSoldeir)
		{
			addBaseObj.Add(item.Key,item.Value);
		}
		baseObjDic = addBaseObj;
	}

	/// <summary>
	/// List.Sort is not stable, so heroes of equal grade may come out in any relative order.
	/// </summary>
	private Dictionary<int,BaseObj> SortBaseObjDictionary(Dictionary<int,BaseObj> data)
	{
		List<KeyValuePair<int,BaseObj>> myList = new List<KeyValuePair<int,BaseObj>>(data);
		myList.Sort(delegate(KeyValuePair<int,BaseObj> a,KeyValuePair<int,BaseObj> b){
			return (a.Value.m_iGrade.CompareTo(b.Value.m_iGrade));	
		});
		
		Dictionary<int,BaseObj> sorted = new Dictionary<int,BaseObj>();
		foreach(KeyValuePair<int,BaseObj> item in myList)
		{
			sorted.Add(item.Key,item.Value);
		}
		return sorted;
	}

	/// <summary>
	/// Every getter below follows one pattern: on the first request for a key it loads the sprite
	/// from a path built from the argument and caches whatever Load returns, and later requests
	/// return the cached value without loading again.
	/// </summary>
	public Sprite getHeroIcon(int IconNum)
	{
		if(!m_HeroIconDic.ContainsKey(IconNum))
		{
			m_HeroIconDic.Add(IconNum, BundleResources.Load<Sprite>("Texture/HeroIcon/" + IconNum));
		}
		return m_HeroIconDic[IconNum];
	}
	
	public Sprite getSkillTargetIcon(int IconNum)
	{
		if(!m_SkillTargetIconDic.ContainsKey(IconNum))
		{
			m_SkillTargetIconDic.Add(IconNum, BundleResources.Load<Sprite>("Texture/Battle/SkillType_" + IconNum));
		}
		return m_SkillTargetIconDic[IconNum];
	}
	
	public Sprite getSoulStoneIcon(int IconNum)
	{
		if(false == m_SoulStoneIconDic.ContainsKey(IconNum))
		{
			m_SoulStoneIconDic.Add(IconNum, BundleResources.Load<Sprite>("Texture/SoulStoneIcon/" + IconNum));
		}
		return m_SoulStoneIconDic[IconNum];
	}
	
	public Sprite getSoulStoneFrame(int Grade)
	{
		if(!m_SoulStoneFrameDic.ContainsKey(Grade))
		{
			m_SoulStoneFrameDic.Add(Grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/SoulStoneFrame_0" + Grade));
		}
		return m_SoulStoneFrameDic[Grade];
	}
	
	/// <summary>
	/// Enum arguments joined to a string add their member name to the path, while the rank getters
	/// cast to int and add the number.
	/// </summary>
	public Sprite getBattlePositionIcon(eBattlePosition bp)
	{
		if(false == m_BattlePositionDic.ContainsKey(bp))
		{
			m_BattlePositionDic.Add(bp, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Position_" + bp));
		}
		return m_BattlePositionDic[bp];
	}

	public Sprite getHexagonBattlePositionIcon(eBattlePosition bp)
	{
		if(false == m_HexagonBattlePositionDic.ContainsKey(bp))
		{
			// Rear is the one position whose hexagon sprite name differs from its enum name; it
			// uses Hexagon_Position_Back.
			if(bp == eBattlePosition.Rear)
			{
				m_HexagonBattlePositionDic.Add(bp, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Hexagon_Position_Back"));
			}
			else
			{
				m_HexagonBattlePositionDic.Add(bp, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Hexagon_Position_" + bp));
			}
		}
		return m_HexagonBattlePositionDic[bp];
	}
	
	public Sprite getHeroPic(int IconNum)
	{
		if(!m_HeroPicDic.ContainsKey(IconNum))
		{
			m_HeroPicDic.Add(IconNum, BundleResources.Load<Sprite>("Texture/HeroPic/" + IconNum));
		}
		return m_HeroPicDic[IconNum];
	}
	
	public Sprite getHeroRaceIcon(eHeroRace hr)
	{
		if(!m_HeroRaceIconDic.ContainsKey(hr))
		{
			m_HeroRaceIconDic.Add(hr, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Group_" + hr));
		}
		return m_HeroRaceIconDic[hr];
	}

	public Sprite getHeroRankIcon(eRankType Rank)
	{
		if(false == m_HeroRankIconDic.ContainsKey(Rank))
		{
			m_HeroRankIconDic.Add(Rank, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroRank_" + (int)Rank));
		}
		return m_HeroRankIconDic[Rank];
	}

	public Sprite getHeroRank_B_Icon(eRankType Rank)
	{
		if(false == m_HeroRankBIconDic.ContainsKey(Rank))
		{
			m_HeroRankBIconDic.Add(Rank, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroRank_B_" + (int)Rank));
		}
		return m_HeroRankBIconDic[Rank];
	}

	public Sprite getHeroRankStoneIcon(eRankType Rank)
	{
		if(false == m_HeroRankStoneIconDic.ContainsKey(Rank))
		{
			m_HeroRankStoneIconDic.Add(Rank, BundleResources.Load<Sprite>("Texture/UI/CommonUI/UpgradeStone_Icon_0" + (int)Rank));
		}
		return m_HeroRankStoneIconDic[Rank];
	}

	public Sprite getHeroHexagonRaceIcon(eHeroRace hr)
	{
		if(!m_HeroHexagonRaceIconDic.ContainsKey(hr))
		{
			m_HeroHexagonRaceIconDic.Add(hr, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Hexagon_Group_" + hr));
		}
		
		return m_HeroHexagonRaceIconDic[hr];
	}

	public Sprite getHeroFrameRaceIcon(eHeroRace hr)
	{
		if(!m_HeroFrameRaceIconDic.ContainsKey(hr))
		{
			m_HeroFrameRaceIconDic.Add(hr, BundleResources.Load<Sprite>("Texture/UI/CommonUI/FrameRaceIcon_" + hr));
		}
		return m_HeroFrameRaceIconDic[hr];
	}

	public Sprite getHeroRaceSingleIcon(eHeroRace hr)
	{
		if(!m_HeroRaceSingleIconDic.ContainsKey(hr))
		{
			m_HeroRaceSingleIconDic.Add(hr, BundleResources.Load<Sprite>("Texture/UI/CommonUI/GroupIcon_" + hr));
		}
		return m_HeroRaceSingleIconDic[hr];
	}

	public Sprite getHeroRaceSmallIcon(eHeroRace hr)
	{
		if(!m_HeroRaceSmallIconDic.ContainsKey(hr))
		{
			m_HeroRaceSmallIconDic.Add(hr, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Hexagon_GroupS_" + hr));
		}
		return m_HeroRaceSmallIconDic[hr];
	}

	public Sprite getHeroRaceBG(eHeroRace hr)
	{
		if(!m_HeroRaceSoulTowerBGDic.ContainsKey(hr))
		{
			m_HeroRaceSoulTowerBGDic.Add(hr, BundleResources.Load<Sprite>("Texture/UI/SoulTowerUI/" + hr + "_Bg"));
		}
		
		return m_HeroRaceSoulTowerBGDic[hr];
	}

	public Sprite getHeroClassIcon(eHeroClass bt)
	{
		if(false == m_HeroClassIconDic.ContainsKey(bt))
		{
			m_HeroClassIconDic.Add(bt, BundleResources.Load<Sprite>("Texture/UI/CommonUI/AllyPic_TypeIcon_" + bt));
		}
		return m_HeroClassIconDic[bt];
	}

	public Sprite getHeroPlaceClassIcon(eHeroClass bt)
	{
		if(!m_HeroPlaceClassIconDic.ContainsKey(bt))
		{
			m_HeroPlaceClassIconDic.Add(bt, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Class_" + bt));
		}
		return m_HeroPlaceClassIconDic[bt];
	}

	public Sprite getHeroPlaceHexagonClassIcon(eHeroClass bt)
	{
		if(!m_HeroPlaceHexagonClassIconDic.ContainsKey(bt))
		{
			m_HeroPlaceHexagonClassIconDic.Add(bt, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Hexagon_Class_" + bt));
		}
		return m_HeroPlaceHexagonClassIconDic[bt];
	}

	public Sprite getHeroBattleTypeIcon(eBattleType bp)
	{
		if(!m_HeroBattleTypeIconDic.ContainsKey(bp))
		{
			m_HeroBattleTypeIconDic.Add(bp, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Range_" + bp));
		}
		
		return m_HeroBattleTypeIconDic[bp];
	}

	public Sprite getHeroHexagonBattleTypeIcon(eBattleType bp)
	{
		if(!m_HeroHexagonBattleTypeIconDic.ContainsKey(bp))
		{
			m_HeroHexagonBattleTypeIconDic.Add(bp, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Hexagon_Range_" + bp));
		}
		
		return m_HeroHexagonBattleTypeIconDic[bp];
	}

	public Sprite getHeroClassFilterIcon(eHeroClass bt)
	{
		if(false == m_HeroClassFilterIconDic.ContainsKey(bt))
		{
			m_HeroClassFilterIconDic.Add(bt, BundleResources.Load<Sprite>("Texture/UI/CommonUI/Type_" + bt));
		}
		return m_HeroClassFilterIconDic[bt];
	}
	
	/// <summary>
	/// Upgrade 0 shares the HeroFrame_01 sprite with upgrade 1 but is cached under its own key.
	/// Other values are prefixed with "0", so 3 gives HeroFrame_03.
	/// </summary>
	public Sprite getHeroUpgradeFrameBG(int Upgrade)
	{
		if(!m_HeroStampFrameBGDic.ContainsKey(Upgrade))
		{
			if(0 == Upgrade)
			{
				m_HeroStampFrameBGDic.Add(Upgrade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroFrame_01"));
			}
			else
			{
				m_HeroStampFrameBGDic.Add(Upgrade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroFrame_0" + Upgrade));
			}
		}
		return m_HeroStampFrameBGDic[Upgrade];
	}
	
	public Sprite getHeroCardFrameBG(eRankType Rank)
	{
		if(false == m_HeroRankFrameBGDic.ContainsKey(Rank))
		{
			m_HeroRankFrameBGDic.Add(Rank, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroCard_" + (int)Rank));
		}
		return m_HeroRankFrameBGDic[Rank];
	}
	
	/// <summary>
	/// Grade 0 shows the seed icon; other grades load FrameHeroGrade_ followed by the grade.
	/// </summary>
	public Sprite getHeroGradeIcon(int grade)
	{
		if(!m_HeroGradeIconDic.ContainsKey(grade))
		{
			if(0 == grade)
			{
				m_HeroGradeIconDic.Add(grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroSeed_Icon"));
			}
			else
			{
				m_HeroGradeIconDic.Add(grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/FrameHeroGrade_" + grade));
			}
		}
		return m_HeroGradeIconDic[grade];
	}
	
	/// <summary>
	/// The cache key joins the rank and grade digits and parses them back. Example: rank 2 and
	/// grade 5 become the string "25" and the key 25.
	/// </summary>
	public Sprite getHeroRankGradeIcon(eRankType Rank, int grade )
	{
		int rank = (int)Rank;
		string key = rank.ToString()  + grade.ToString();
		int nKey = int.Parse(key);

		if(!m_HeroRankGradeIconDic.ContainsKey(nKey))
		{
			m_HeroRankGradeIconDic.Add(nKey, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroStar_" + rank + "_" + grade));
		}
		return m_HeroRankGradeIconDic[nKey];
	}
	
	/// <summary>
	/// Grade 0 shows the seed icon, and every other grade loads the same FrameHeroGrade_0 sprite,
	/// cached separately per grade.
	/// </summary>
	public Sprite getHeroGradeOneStarIcon(int grade)
	{
		if(!m_HeroGradeOneStarIconDic.ContainsKey(grade))
		{
			if(0 == grade)
			{
				m_HeroGradeOneStarIconDic.Add(grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroSeed_Icon"));
			}
			else
			{
				m_HeroGradeOneStarIconDic.Add(grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/FrameHeroGrade_0"));
			}
		}
		return m_HeroGradeOneStarIconDic[grade];
	}
	public Sprite getMonsterGradeIcon(int grade)
	{
		if(!m_MonsterGradeDic.ContainsKey(grade))
		{
			m_MonsterGradeDic.Add(grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/FrameMonsterGrade_" + grade));		
		}
		return m_MonsterGradeDic[grade];
	}
	
	public Sprite getHeroUpgradeNameBG(int Upgrade)
	{
		if(!m_HeroUpgradeNameBGDic.ContainsKey(Upgrade))
		{
			if(0 == Upgrade)
			{
				m_HeroUpgradeNameBGDic.Add(Upgrade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroName_Bg_1"));				
			}
			else
			{
				m_HeroUpgradeNameBGDic.Add(Upgrade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/HeroName_Bg_" + Upgrade));				
			}
		}
		return m_HeroUpgradeNameBGDic[Upgrade];
	}
	
	public Sprite getBottomUpgradeFrameBG(int Upgrade)
	{
		if(!m_BottomStampFrameBGDic.ContainsKey(Upgrade))
		{
			m_BottomStampFrameBGDic.Add(Upgrade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/AllyGrade_" + Upgrade));			
		}
		return m_BottomStampFrameBGDic[Upgrade];
	}
	
	public Sprite getSkillGradeFrameBG(int grade)
	{
		if(!m_SkillGradeFrameBGDic.ContainsKey(grade))
		{
			m_SkillGradeFrameBGDic.Add(grade, BundleResources.Load<Sprite>("Texture/UI/CommonUI/SkillFrame_0" + grade));
		}
		return m_SkillGradeFrameBGDic[grade];
	}
	
	/// <summary>
	/// Non-positive ids get the empty ItemSlot sprite instead of an icon from Texture/EquipIcon.
	/// </summary>
	public Sprite getEquipIcon(int EquipIcon) 
	{
		if(!m_EquipItemIconDic.ContainsKey(EquipIcon))
		{
			if(EquipIcon > 0)
			{
				m_EquipItemIconDic.Add(EquipIcon, BundleResources.Load<Sprite>("Texture/EquipIcon/" + EquipIcon));
			}
			else
			{
				m_EquipItemIconDic.Add(EquipIcon, BundleResources.Load<Sprite>("Texture/UI/CommonUI/ItemSlot"));
			}
		}
		
		return m_EquipItemIconDic[EquipIcon];
	}
	/// <summary>
	/// As in getEquipIcon, non-positive ids fall back to the empty ItemSlot sprite.
	/// </summary>
	public Sprite getItemIcon(int ItemIcon) 
	{
		if(!m_ItemIconDic.ContainsKey(ItemIcon))
		{
			if(ItemIcon > 0)
			{
				m_ItemIconDic.Add(ItemIcon, BundleResources.Load<Sprite>("Texture/ItemIcon/" + ItemIcon));
			}
			else
			{
				m_ItemIconDic.Add(ItemIcon, BundleResources.Load<Sprite>("Texture/UI/CommonUI/ItemSlot"));
			}
		}
		
		return m_ItemIconDic[ItemIcon];
	}

	public Sprite getSkillIcon(string SkillIcon)
	{
		if(!m_SkillIconDic.ContainsKey(SkillIcon))
		{
			m_SkillIconDic.Add(SkillIcon, BundleResources.Load<Sprite>("Texture/SkillIcon/" + SkillIcon));
		}
		return m_SkillIconDic[SkillIcon];
	}
	
	//액티브, 패시브, 정보창에서 사용되는버프 아이콘 반환!!~
	public Sprite getCommonBuffIcon(string commonBuffName)
	{
		if(!m_BuffIconDic.ContainsKey(commonBuffName))
		{
			m_BuffIconDic.Add(commonBuffName, BundleResources.Load<Sprite>("Texture/BuffIcon/Common/" + commonBuffName));
		}
		return m_BuffIconDic[commonBuffName];
	}
	
	/// <summary>
	/// Shares m_BuffIconDic with getCommonBuffIcon, so a name cached by either method is returned
	/// by both, whichever folder it was loaded from.
	/// </summary>
	public Sprite getSkillBuffIcon(string buffIconNum)
	{
		if(!m_BuffIconDic.ContainsKey(buffIconNum))
		{
			m_BuffIconDic.Add(buffIconNum, BundleResources.Load<Sprite>("Texture/BuffIcon/Skill/" + buffIconNum));
		}
		return m_BuffIconDic[buffIconNum];
	}
	
	public Sprite getMissionIcon(int IconID)
	{
		if(!m_MissionIconDic.ContainsKey(IconID))
		{
			m_MissionIconDic.Add(IconID, BundleResources.Load<Sprite>("Texture/MissionIcon/" + IconID));
		}
		return m_MissionIconDic[IconID];
	}
	
	public Sprite getDungeonIcon(int IconID)
	{
		if(!m_DungeonIconDic.ContainsKey(IconID))
		{
			m_DungeonIconDic.Add(IconID, BundleResources.Load<Sprite>("Texture/DungeonIcon/" + IconID));
		}
		return m_DungeonIconDic[IconID];
	}
	
	/// <summary>
	/// Mail icons are cached by numeric id, following the same load-once pattern as the other
	/// getters.
	/// </summary>
	public Sprite getMailIcon(int IconID)
	{
		if(!m_MailIconDic.ContainsKey(IconID))
		{
			m_MailIconDic.Add(IconID, BundleResources.Load<Sprite>("Texture/MailIcon/" + IconID));
		}
		return m_MailIconDic[IconID];
	}
}
