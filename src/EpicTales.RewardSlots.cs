/*
 * Fills reward slots (icon, frame, grade star, count text, seed marker, amulet) and reward
 * tooltips from an item number, decides whether adventure and event stages are reachable from
 * proto data and clear counts, filters banner ads by expiry times stored in PlayerPrefs, sums the
 * strongest units' battle power, picks an active special-squad bonus type, and sequences the
 * tutorial-end popups. SetRewardSetting and SetRewardToolTip both branch on
 * TYPE_COMMON.FindType(vnum). For the Seed kind, both look up the hero under the negated number.
 * The stage checks read the same m_protoDataMgr dictionaries and return at the first unmet
 * condition, so the order of their loops sets which result wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class EpicTales : MonoBehaviour
{
	/// <summary>
	/// Hides the amulet, empty and seed markers first, so a reused slot does not keep them from an
	/// earlier call. Then each kind turns its own parts on or off. A kind with no case keeps only
	/// these hides and the visible icon. Dictionary lookups by vnum throw KeyNotFoundException when
	/// the number is missing from the table.
	/// </summary>
	public void SetRewardSetting(Image icon, Image frame, Image empty, Image star, Image seed, Text count, int vnum, int cnt, Image Amulet = null)
	{
		if (Amulet != null)
			Amulet.gameObject.SetActive(false);
		
		if (empty != null)
			empty.gameObject.SetActive(false);
		if (seed != null)
			seed.gameObject.SetActive(false);

		icon.gameObject.SetActive(true);

		eItemKind type = TYPE_COMMON.FindType(vnum);

		switch (type)
		{
			case eItemKind.Hero:
				icon.sprite = s_Instance.getHeroIcon(s_Instance.m_protoDataMgr.heroElementDic[vnum].heroIcon);
				frame.gameObject.SetActive(true);
				frame.sprite = s_Instance.getItemFrame(1);
				count.gameObject.SetActive(false);
				star.gameObject.SetActive(true);
				// For heroes, cnt is a grade, and it is raised to the hero's start grade: with
				// startGrade 3 and cnt 1, the star shows grade 3.
				if (cnt < s_Instance.m_protoDataMgr.heroElementDic[vnum].startGrade)
					cnt = s_Instance.m_protoDataMgr.heroElementDic[vnum].startGrade;

				star.sprite = s_Instance.getHeroGradeIcon(cnt);
				break;
			case eItemKind.Seed:
				// A seed's number is the negated hero number, so the hero table is read at -vnum.
				icon.sprite = s_Instance.getHeroIcon(s_Instance.m_protoDataMgr.heroElementDic[-vnum].heroIcon);
				frame.gameObject.SetActive(true);
				frame.sprite = s_Instance.getItemFrame(1);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt);
				}
				star.gameObject.SetActive(false);
				if (seed != null)
					seed.gameObject.SetActive(true);
				break;
			case eItemKind.SoulStone:
				icon.sprite = s_Instance.getSoulStoneIcon(s_Instance.m_protoDataMgr.soulStoneElementDic[vnum].SoulStoneIcon);
				frame.gameObject.SetActive(true);
				// The soul stone frame is picked by cnt, while the star comes from the stone's own
				// Quality.
				frame.sprite = s_Instance.getSoulStoneFrame(cnt);
				count.gameObject.SetActive(false);

				star.gameObject.SetActive(true);
				star.sprite = s_Instance.getMonsterGradeIcon(s_Instance.m_protoDataMgr.soulStoneElementDic[vnum].Quality);
				
				// The amulet badge appears only when a slot was passed in and the stone's
				// SoulStoneSlot is above zero.
				if (Amulet != null && s_Instance.m_protoDataMgr.soulStoneElementDic[vnum].SoulStoneSlot > 0)
				{
					Amulet.sprite = s_Instance.getAmuletIcon(s_Instance.m_protoDataMgr.soulStoneElementDic[vnum].SoulStoneSlot);
					Amulet.gameObject.SetActive(true);
				}
			
				break;
			case eItemKind.Item:
				// The icon is set only when the item's EquipId has no equipment entry. Otherwise
				// the icon keeps whatever sprite it already had.
				if (!m_protoDataMgr.equipElementDic.ContainsKey(m_protoDataMgr.itemElementDic[vnum].EquipId))
				{
					icon.sprite = s_Instance.getItemIcon(s_Instance.m_protoDataMgr.itemElementDic[vnum].ItemIcon);
				}
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
				}
				// The text is written even when cnt <= 0 hides it.
				count.text = string.Format("x{0}", cnt);
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Gold:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9999");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					// Gold shows a grouped number with no "x" prefix, e.g. cnt 1500 gives "1,500"
					// under a culture that groups with commas.
					count.text = string.Format("{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Gem:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9998");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Shoes:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9997");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.LordExp:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9996");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					// LordExp shows the plain number with neither grouping nor prefix.
					count.text = string.Format("{0}", cnt);
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.SkillGem:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9990");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.FriendShip:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9989");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.EventCoin:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9988");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.BoostItem:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9987");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.ShoesTicket:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9986");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Coin1:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9995");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Coin2:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9994");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Coin3:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9993");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Coin4:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9992");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
			case eItemKind.Coin5:
				icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9991");
				frame.gameObject.SetActive(false);
				if (cnt <= 0)
				{
					count.gameObject.SetActive(false);
				}
				else
				{
					count.gameObject.SetActive(true);
					count.text = string.Format("x{0}", cnt.ToString("n0"));
				}
				star.gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Reverses SetRewardSetting for an unused slot. icon, frame, count and star must be non-null,
	/// while empty, seed and Amulet are optional.
	/// </summary>
	public void SetRewardEmpty(Image icon, Image frame, Image empty, Image star, Image seed, Text count, Image Amulet = null)
	{
		if (empty != null)
			empty.gameObject.SetActive(true);

		icon.gameObject.SetActive(false);
		frame.gameObject.SetActive(false);
		count.gameObject.SetActive(false);
		star.gameObject.SetActive(false);

		if (Amulet != null)
			Amulet.gameObject.SetActive(false);

		if (seed != null)
			seed.gameObject.SetActive(false);
	}

	/// <summary>
	/// Routes each reward kind to a tooltip form. Every currency-like kind shares NormalItemInfo,
	/// which gets the kind and amount rather than a table row.
	/// </summary>
	public void SetRewardToolTip(int vnum, int cnt)
	{
		eItemKind type = TYPE_COMMON.FindType(vnum);
		switch (type)
		{
			case eItemKind.Hero:
				ToolTipWindowMgr.getToolTip.CommonHeroInfo(s_Instance.m_protoDataMgr.heroElementDic[vnum]);
				break;
			case eItemKind.Seed:
				ToolTipWindowMgr.getToolTip.CommonHeroInfo(s_Instance.m_protoDataMgr.heroElementDic[-vnum]);
				break;
			case eItemKind.SoulStone:
				ToolTipWindowMgr.getToolTip.RewardSoulStoneInfo(s_Instance.m_protoDataMgr.soulStoneElementDic[vnum], cnt);
				break;
			case eItemKind.Item:
				// Random soul stone, random hero and random item boxes all use the same
				// RewardRandomSoulStoneInfo view. Other items use RewardItemInfo.
				if (s_Instance.m_protoDataMgr.itemElementDic[vnum].ItemType == eItemType.RandomSoulStone)
				{
					ToolTipWindowMgr.getToolTip.RewardRandomSoulStoneInfo(s_Instance.m_protoDataMgr.itemElementDic[vnum]);
				}
				else if (s_Instance.m_protoDataMgr.itemElementDic[vnum].ItemType == eItemType.RandomHero)
				{
					ToolTipWindowMgr.getToolTip.RewardRandomSoulStoneInfo(s_Instance.m_protoDataMgr.itemElementDic[vnum]);
				}
				else if (s_Instance.m_protoDataMgr.itemElementDic[vnum].ItemType == eItemType.RandomItem)
				{
					ToolTipWindowMgr.getToolTip.RewardRandomSoulStoneInfo(s_Instance.m_protoDataMgr.itemElementDic[vnum]);
				}
				else
				{
					ToolTipWindowMgr.getToolTip.RewardItemInfo(s_Instance.m_protoDataMgr.itemElementDic[vnum]);
				}
				break;
			case eItemKind.Gold:
			case eItemKind.Gem:
			case eItemKind.Shoes:
			case eItemKind.LordExp:
			case eItemKind.SkillGem:
			case eItemKind.FriendShip:
			case eItemKind.EventCoin:
			case eItemKind.BoostItem:
			case eItemKind.ShoesTicket:
			case eItemKind.Coin1:
			case eItemKind.Coin2:
			case eItemKind.Coin3:
			case eItemKind.Coin4:
			case eItemKind.Coin5:
				ToolTipWindowMgr.getToolTip.NormalItemInfo(type, cnt);
				break;
		}
	}

	/// <summary>
	/// True only when the map exists and the given stage has been cleared at least once. An unknown
	/// map gives false.
	/// </summary>
	public bool GetNormalAdventureClear(int mapIdx, int stageIdx)
	{
		if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx))
		{
			return s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].GetStageElement(stageIdx).ClearCount > 0;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the first unmet condition: NotOpen, NotReqLv, NotClear or AlreadyClear. When nothing
	/// fails, it returns None, which callers treat as enterable. Maps are grouped by hundreds, and
	/// the checks step back by 100 and 200 to earlier maps.
	/// </summary>
	public eAdventureClear GetAdventureClear(int mapIdx, int stageIdx)
	{
		// The last two digits of the map index are compared with the opened adventure count: for
		// map 1203, 3 must not exceed iOpenAdventure.
		if (mapIdx % 100 > s_Instance.m_contentOpenMgr.iOpenAdventure)
		{
			return eAdventureClear.NotOpen;
		}
		
		// Indices from 1301 up skip the level checks. They only require that each earlier stage of
		// every map, from a start set by m_iAdventureHeroStep, has been cleared.
		if (mapIdx >= 1301)
		{
			// 이미 최종 스테이지까지 별 3개로 클리어한 상황이라면 리턴.
			if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx) &&
				s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].GetStageElement(stageIdx).ClearStar == 3)
			{
				return eAdventureClear.AlreadyClear;
			}
			
			// With m_iAdventureHeroStep 0 the walk starts at 1201, and with 1 it starts at 1301.
			// Every integer index up to mapIdx must have an entry, or the result is NotClear.
			int startIdx = 1201 + ( 100 * m_iAdventureHeroStep );
			
			for (int idx = startIdx; idx <= mapIdx; idx++)
			{
				if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(idx))
				{
					for (int i = 0; i < s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement.Count; ++i)
					{
						// Only stages numbered below the target stage must be cleared, and the
						// same rule applies to every map in the walk.
						if (s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement[i].StageNum < stageIdx)
						{
							if (s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement[i].ClearCount < 1)
							{
								return eAdventureClear.NotClear;
							}
						}
					}
				}
				else
				{
					return eAdventureClear.NotClear;
				}
			}
		}
		else if (mapIdx > 1001)
		{
			// HeroOpen and EpicOpen record whether the maps 200 and 100 below exist, and they
			// decide where the final walk starts.
			bool HeroOpen = false;
			bool EpicOpen = false;
			if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx - 200))
			{
				HeroOpen = true;
				
				// For map 1203, this walks 1001..1003. Each map must be within the lord's level
				// and have every stage cleared, or the result is NotReqLv or NotOpen.
				for (int idx = mapIdx - 200, hIdx = 1001; hIdx <= idx; hIdx++)
				{
					if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(hIdx))
					{
						if (s_Instance.m_protoDataMgr.adventureElementDic[hIdx].RequireLv > s_Instance.m_iLordLevel)
						{
							return eAdventureClear.NotReqLv;
						}
						
						for (int i = 0; i < s_Instance.m_protoDataMgr.adventureElementDic[hIdx].stageElement.Count; ++i)
						{
							if (s_Instance.m_protoDataMgr.adventureElementDic[hIdx].stageElement[i].ClearCount < 1)
							{
								return eAdventureClear.NotOpen;
							}
						}
					}
					else
					{
						return eAdventureClear.NotClear;
					}
				}
			}

			int sIdx = 1001;
			if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx - 100))
			{
				EpicOpen = true;
				
				int eIdx = mapIdx - 100;

				// When the lower band was already walked, this walk starts at 1101 instead of
				// re-checking 1001 onward. For map 1203 it covers 1101..1103.
				if (HeroOpen)
				{
					sIdx = 1101;
				}
				
				for (int idx = sIdx; idx <= eIdx; idx++)
				{
					if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(idx))
					{
						if (s_Instance.m_protoDataMgr.adventureElementDic[idx].RequireLv > s_Instance.m_iLordLevel)
						{
							return eAdventureClear.NotReqLv;
						}
						
						for (int i = 0; i < s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement.Count; ++i)
						{
							if (s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement[i].ClearCount < 1)
							{
								return eAdventureClear.NotOpen;
							}
						}
					}
					else
					{
						return eAdventureClear.NotClear;
					}
				}
			}
			
			// With both lower bands present, only the map's own band is walked (e.g. 1201..1203)
			// after the three-star early return.
			if (HeroOpen && EpicOpen)
			{
				// 이미 딱 맞는 스테이지까지 별 3개로 클리어한 상황이라면 리턴.
				if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapIdx) &&
					s_Instance.m_protoDataMgr.adventureElementDic[mapIdx].GetStageElement(stageIdx).ClearStar == 3)
				{
					return eAdventureClear.AlreadyClear;
				}


				sIdx = 1201;
			}
			else if (EpicOpen)
			{
				sIdx = 1101;
			}
			else
			{
				// With no lower band, the walk starts at the first map, so for map 1103 without
				// 1003 it covers 1001..1103.
				sIdx = 1001;
			}
			
			// Unlike the band walks above, this one requires only the stages numbered below
			// stageIdx, so it can yield NotClear where those yielded NotOpen.
			for (int idx = sIdx; idx <= mapIdx; idx++)
			{
				if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(idx))
				{
					if (s_Instance.m_protoDataMgr.adventureElementDic[idx].RequireLv > s_Instance.m_iLordLevel)
					{
						return eAdventureClear.NotReqLv;
					}
					
					for (int i = 0; i < s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement.Count; ++i)
					{
						if (s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement[i].StageNum < stageIdx)
						{
							if (s_Instance.m_protoDataMgr.adventureElementDic[idx].stageElement[i].ClearCount < 1)
							{
								return eAdventureClear.NotClear;
							}
						}
					}
				}
				else
				{
					return eAdventureClear.NotClear;
				}
			}
		}
		else
		{
			// Indices up to 1001 check only map 1001 for earlier stages cleared. An absent map
			// 1001 gives NotClear.
			if (s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(1001))
			{
				for (int i = 0; i < s_Instance.m_protoDataMgr.adventureElementDic[1001].stageElement.Count; ++i)
				{
					if (s_Instance.m_protoDataMgr.adventureElementDic[1001].stageElement[i].StageNum < stageIdx)
					{
						if (s_Instance.m_protoDataMgr.adventureElementDic[1001].stageElement[i].ClearCount < 1)
						{
							return eAdventureClear.NotClear;
						}
					}
				}
			}
			else
			{
				return eAdventureClear.NotClear;
			}
		}
		
		return eAdventureClear.None;
	}

	/// <summary>
	/// Walks the event's stages in list order until it reaches stageIdx, and fails if any earlier
	/// stage is uncleared. With stages 1,2,3 and stageIdx 3, stages 1 and 2 must be cleared. If
	/// stageIdx is not in the list, every stage must be cleared.
	/// </summary>
	public bool GetTreasureEventClear(int mapIdx, int stageIdx)
	{
		if (m_protoDataMgr.treasureElementDic.ContainsKey(mapIdx))
		{
			List<StageElement> stageElements = m_protoDataMgr.treasureElementDic[mapIdx].stageElement;
			for(int i =0; i<stageElements.Count; i++)
			{
				if (stageElements[i].StageNum == stageIdx)
					break;

				if (stageElements[i].ClearCount < 1)
					return false;
			}

			return true;
		}
		return false;
	}

	/// <summary>
	/// The same walk as GetTreasureEventClear, run over the point-exchange table.
	/// </summary>
	public bool GetPointEventClear(int mapIdx, int stageIdx)
	{
		if (m_protoDataMgr.pointExchangeElementDic.ContainsKey(mapIdx))
		{
			List<StageElement> stageElements = m_protoDataMgr.pointExchangeElementDic[mapIdx].stageElement;
			for(int i =0; i<stageElements.Count; i++)
			{
				if (stageElements[i].StageNum == stageIdx)
					break;

				if (stageElements[i].ClearCount < 1)
					return false;
			}

			return true;
		}
		return false;
	}

    /// <summary>
    /// Drops ads whose stored show-until time has not passed. Expired keys are deleted and their
    /// ads kept, and ads never stored are kept. The popup is created once and reused through
    /// m_BannerPopupMgr.
    /// </summary>
    public void OpenFirstBannerPopup()
    {
        // A copy is filtered, so removals do not change the shared adsList.
        List<ProtoADSList> sList = new List<ProtoADSList>(RootSingleTone.s_Instance.adsList);
        int count = sList.Count;

        // popcount is the index in the shrinking copy that matches ad i. It advances past kept
        // ads, and a removal leaves it in place. With three ads and only Banner1 still active, the
        // copy ends as ads 0 and 2.
        int popcount = 0;
        for (int i = 0; i < count; i++)
        {
            if (PlayerPrefs.HasKey("Banner" + i))
            {
                string bannerStr = PlayerPrefs.GetString("Banner" + i);
                // Convert.ToDateTime parses with the current culture and throws FormatException on
                // a string it cannot read.
                DateTime showEnd = Convert.ToDateTime(bannerStr);
                if (DateTime.Now > showEnd)
                {
                    PlayerPrefs.DeleteKey("Banner" + i);
                    ++popcount;
                }
                else
                    sList.RemoveAt(popcount);
            }
            else
                popcount++;
        }
        if (sList.Count > 0)
        {
            if (s_Instance.m_BannerPopupMgr == null)
            {
                GameObject BannerObj = BundleResources.Load("Prefabs/UI/Popup/BannerPopup") as GameObject;
                GameObject spawnObj = (GameObject)GameObject.Instantiate(BannerObj, Vector3.zero, Quaternion.identity);
                s_Instance.m_BannerPopupMgr = spawnObj.GetComponent<BannerPopupMgr>();
            }
            s_Instance.m_BannerPopupMgr.SetAdsList(sList, true);
        }
    }
    //유닛의 전투력 합계
	public int GetTopBattlePower(int iTopCnt)
    {
        // Units with both m_iGrade and m_iSoulStone at zero are skipped. The rest are sorted
        // ascending and summed from the end. With powers 5, 9, 3 and iTopCnt 2, the result is 9 +
        // 5 = 14. A count above the list size sums them all.
        List<int> battlePowerlist = new List<int>();
        List<int> allKeyList = new List<int>(baseObjDic.Keys);

		for (int i = 0; i < allKeyList.Count; i++)
        {
			BaseObj baseObj = baseObjDic[allKeyList[i]];
            if (baseObj.m_iGrade == 0 && baseObj.m_iSoulStone == 0)
                continue;
            battlePowerlist.Add(baseObj.GetBattlePower());
        }
        battlePowerlist.Sort();
        int iBattlePower = 0;
        for (int i = 0; i < battlePowerlist.Count; i++)
        {
            if (i >= iTopCnt)
            {
                break;
            }
            iBattlePower += battlePowerlist[battlePowerlist.Count - i - 1];
        }
        return iBattlePower;
    }

    /// <summary>
    /// tokkoType is AttackUp on every false return. The result is meaningful only when the method
    /// returns true.
    /// </summary>
    public bool GetTokkoType(int vNum, out eTokkoType tokkoType)
    {
		tokkoType = eTokkoType.AttackUp;

        //특공대에 없으면 리턴 False
        if (!tokkoDic.ContainsKey(vNum))
		{
			return false;
		}

        //시간 체크
        if (tokkoDic[vNum].startDate <= System.DateTime.Now && tokkoDic[vNum].endDate >= System.DateTime.Now)
		{
			// The current stage type must be listed for this unit and marked true, or no bonus
			// applies even inside the time window.
			if (!tokkoDic[vNum].tokkoRangeDic.ContainsKey(stageInfo.stageType))
				return false;

			if (!tokkoDic[vNum].tokkoRangeDic[stageInfo.stageType])
				return false;

            // The first positive value wins, and its list index is cast to the enum. The list
            // order must therefore match the eTokkoType order.
            for (int i = 0; i < tokkoDic[vNum].tokkoVal.Count; i++)
            {
                if (tokkoDic[vNum].tokkoVal[i] <= 0f) continue;

				tokkoType = (eTokkoType)i;

                return true;
            }
        }

		return false;
    }

    /// <summary>
    /// Dialogue 30 also starts the tutorial-end chain. CoTutoEnd is started for every dialogue.
    /// </summary>
    public void TutoDialogue(int iDialogue)
    {
        tutorialMgr.SetDialogueData(iDialogue);

        if( iDialogue == 30 )
        {
            StartCoroutine( CoTutoEndDayReward() );
        }

        StartCoroutine(CoTutoEnd());
    }

	/// <summary>
	/// Each step waits for the previous window to close: the tutorial overlay, then the end popup.
	/// Only after that do the banner and day-reward popups open, so they never stack over the
	/// tutorial.
	/// </summary>
	public IEnumerator CoTutoEndDayReward()
	{
		while( tutorialMgr.gameObject.activeSelf )
		{
			yield return null;
		}

		// The last tutorial ends here, with the end popup.
		StartCoroutine(coEndTutorial((int)TUTORIAL_IDX.TUTO_HERO_PLACE));
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.TutorialEndPopup);

		while( UIManager.s_Instance.m_TutorialEndPopup.gameObject.activeSelf )
		{
			yield return null;
		}

		UIManager.s_Instance.OpenBannerPopup();
		UIManager.s_Instance.StartCoroutine(UIManager.s_Instance.CoOpenDayRewardPopup());
	}
}
