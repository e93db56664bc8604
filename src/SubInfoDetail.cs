/*
 * Fills one tooltip panel's icon, texts and skill slots from a currency kind and amount, an item,
 * a soul stone, a hero or an arena hero record. Each public method writes only the fields its own
 * panel uses, so one component type can back several panel variants that the tooltip switches
 * between. Icons, names and labels come from the shared EpicTales instance and from Translation
 * lookups. Fields a method does not touch keep whatever an earlier call wrote into them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubInfoDetail : MonoBehaviour
{	
	/// <summary>
	/// Background image whose RectTransform the owning tooltip reads when sizing and placing
	/// itself.
	/// </summary>
	public Image bgRect;
	
	public LocalizedText Title;
	public LocalizedText NameTitle;
	public LocalizedText HasAmountText;	
	public LocalizedText InfoText;	
	public LocalizedText DescriptionText;	
	public LocalizedText SellPrice;
	
	public Image[] DotIcon;
	public LocalizedText[] Option;
	
	public Image Icon;
	public Image Frame;
	
	/// <summary>
	/// Parallel arrays indexed by skill slot; ArenaHeroInfo indexes them up to the hero's skill
	/// slot count, so each needs at least that many entries.
	/// </summary>
	public Image[] SkillIcon;
	public GameObject[] SkillCell;
	public Text[] SkillLevel;

	
	//Soulstone..!
	public Text Quality1;	
	public Text Quality2;	
	/// <summary>
	/// Shown only for random soul stones, which also fill Quality1 and Quality2.
	/// </summary>
	public GameObject RandomInfo;
    /// <summary>
    /// Optional grade badge; when left unassigned, RewardItemInfo skips the equipment lookup and
    /// always shows the item icon.
    /// </summary>
    public GameObject mg_LegendEquipGrade;
    public Text mt_LegendEquipGrade;
	
	/// <summary>
	/// Most kinds format the amount with the "n0" pattern, which adds group separators and drops
	/// decimals (12345 shows as 12,345 in an English culture), while LordExp prints the plain
	/// number. A kind with no case leaves icon and texts unchanged.
	/// </summary>
	public void RewardGoodsInfo(eItemKind itemKind, int iValue)
	{		
		switch(itemKind)
		{
		case eItemKind.Gold:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9999");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10085);				
			break;
		case eItemKind.Gem:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9998");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10086);
			break;
		case eItemKind.Shoes:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9997");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10087);
			break;
		case eItemKind.LordExp:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9996");
			Title.text = iValue.ToString();
			InfoText.text = Translation.GetStr(10088);
			break;
		case eItemKind.SkillGem:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9990");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(201);
			break;
		case eItemKind.FriendShip:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9989");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10094);
			break;
		case eItemKind.EventCoin:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9988");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(4346);
			break;
		case eItemKind.BoostItem:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9987");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(4429);
			break;
		case eItemKind.ShoesTicket:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9986");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(4447);
			break;
		case eItemKind.Coin1:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9995");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10089);
			break;
		case eItemKind.Coin2:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9994");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10090);
			break;
		case eItemKind.Coin3:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9993");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10091);
			break;
		case eItemKind.Coin4:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9992");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10092);
			break;
		case eItemKind.Coin5:
			Icon.sprite = BundleResources.Load<Sprite>("Texture/ItemIcon/9991");
			Title.text = iValue.ToString("n0");
			InfoText.text = Translation.GetStr(10093);
			break;
		}
	}
	
	public void RewardItemInfo(ItemElement itemElement)
	{				
        if(mg_LegendEquipGrade != null)
        {
            // Hide the badge first so an item without equipment data does not keep a grade from a
            // previous call.
            mg_LegendEquipGrade.SetActive(false);

            // When the item id is also an equipment id, the equipment icon replaces the item icon
            // and the equipment grade is shown on the badge.
            if(EpicTales.s_Instance.m_protoDataMgr.equipElementDic.ContainsKey(itemElement.EquipId) == true)
            {
                EquipElement element = EpicTales.s_Instance.m_protoDataMgr.equipElementDic[itemElement.EquipId];

                Icon.sprite = EpicTales.s_Instance.getEquipIcon(element.EquipIcon);

                mg_LegendEquipGrade.SetActive(true);
                mt_LegendEquipGrade.text = element.EquipGrade.ToString();
            }
            else
            {
                Icon.sprite = EpicTales.s_Instance.getItemIcon(itemElement.ItemIcon);
            }
        }
        else
        {
            Icon.sprite = EpicTales.s_Instance.getItemIcon(itemElement.ItemIcon);
        }

		Title.text = Translation.GetStr(itemElement.ItemNameID);
		InfoText.text = EpicTales.s_Instance.getItemType(itemElement.ItemType);
		// Owned amount falls back to 0 when the inventory has no entry for this id, and it fills
		// placeholder {0} of the localized format string.
		int amount = 0;
		if(EpicTales.s_Instance.GetInvenItem(itemElement.ItemId) != null)
		{
			amount = EpicTales.s_Instance.GetInvenItem(itemElement.ItemId).Count;			
		}
		HasAmountText.text = string.Format(Translation.GetStr(6001), amount);
		SellPrice.text = itemElement.Sell.ToString("n0");
		
		DescriptionText.text = Translation.GetStr(itemElement.ItemDescID);		
	}
	
	public void RandomSoulStoneInfo(ItemElement itemElement)
	{
		Icon.sprite = EpicTales.s_Instance.getItemIcon(itemElement.ItemIcon);
		Title.text = Translation.GetStr(itemElement.ItemNameID);
		if(itemElement.ItemType == eItemType.RandomSoulStone)
		{
			// The grade's text form packs two digits, the first being the lowest and the second
			// the highest grade, so a text of "35" shows grade 3 ~ grade 5; the sell price field
			// is reused to display this range.
			int minGrade =  int.Parse(itemElement.Grade.ToString().Substring(0, 1));
			int maxGrade =  int.Parse(itemElement.Grade.ToString().Substring(1, 1));			
			SellPrice.text = string.Format("{0} ~ {1}", EpicTales.s_Instance.getGradeText(minGrade), EpicTales.s_Instance.getGradeText(maxGrade));
			
			// Quality is split the same way, so "24" shows "2 ~" in the first text and "4" in the
			// second.
			Quality1.text = string.Format("{0} ~", itemElement.Quality.ToString().Substring(0, 1));
			Quality2.text = itemElement.Quality.ToString().Substring(1, 1);
			
			RandomInfo.SetActive(true);
		}
		else
		{
			// Non-random items hide the range and quality block entirely.
			RandomInfo.SetActive(false);
		}
		DescriptionText.text = Translation.GetStr(itemElement.ItemDescID);
	}
	
	public void RewardSoulStoneInfo(SoulStoneElement soulStoneElement, int grade)
	{
		Icon.sprite = EpicTales.s_Instance.getSoulStoneIcon(soulStoneElement.SoulStoneIcon);
		Frame.sprite = EpicTales.s_Instance.getSoulStoneFrame(grade);
		Title.text = Translation.GetStr(soulStoneElement.SoulStoneNameID);
		InfoText.text = EpicTales.s_Instance.getGradeText(grade);
		InfoText.color = EpicTales.s_Instance.getGradeColor(grade);
		// Grade 6 passes 4 to the format string, and every other grade passes grade - 1, so grade
		// 3 gives 2.
		if(grade == 6)
		{
			DescriptionText.text = string.Format(Translation.GetStr(6002), 4);
		}
		else
		{
			DescriptionText.text = string.Format(Translation.GetStr(6002), grade - 1);
		}
		
		// A second affiliation is listed only when its id is positive; HasAmountText is reused
		// here to show affiliations rather than an owned count.
		if(soulStoneElement.Affiliation2 > 0)
		{
			HasAmountText.text = string.Format("[{0}] [{1}]", EpicTales.s_Instance.getAffiliation(soulStoneElement.Affiliation1) , 
				EpicTales.s_Instance.getAffiliation(soulStoneElement.Affiliation2));
		}
		else
		{
			HasAmountText.text = string.Format("[{0}]", EpicTales.s_Instance.getAffiliation(soulStoneElement.Affiliation1));
		}
		SellPrice.text = soulStoneElement.Sell.ToString("n0");		
	}
	
	public void RewardHeroInfo(HeroElement heroElement)
	{
		Icon.sprite = EpicTales.s_Instance.getHeroIcon(heroElement.heroIcon);
		NameTitle.text = Translation.GetStr(heroElement.heroTitleID);
		Title.text = Translation.GetStr(heroElement.heroNameID);
		
		// Flying heroes get a fourth bracketed tag from translation 10158 after race, class and
		// battle type.
		if( heroElement.flight == true)
                
        {
            InfoText.text = string.Format("[{0}] [{1}] [{2}] [{3}]", EpicTales.s_Instance.getRaceText(heroElement.heroRace) , 
				EpicTales.s_Instance.getClass(heroElement.heroClass), 
				EpicTales.s_Instance.getBattleType(heroElement.battleType), 
                Translation.GetStr(10158));
        }
        else
        {
            InfoText.text = string.Format("[{0}] [{1}] [{2}]", EpicTales.s_Instance.getRaceText(heroElement.heroRace) , 
				EpicTales.s_Instance.getClass(heroElement.heroClass), 
				EpicTales.s_Instance.getBattleType(heroElement.battleType));
        }

		DescriptionText.text = Translation.GetStr(heroElement.heroSubDescID);		
	}
    public void StageMonsterInfo(HeroElement heroElement)
    {
        Icon.sprite = EpicTales.s_Instance.getHeroIcon(heroElement.heroIcon);
        Title.text = Translation.GetStr(heroElement.heroNameID);

        if (heroElement.flight == true)
        {
            InfoText.text = string.Format("[{0}] [{1}] [{2}] [{3}]", EpicTales.s_Instance.getRaceText(heroElement.heroRace),
                EpicTales.s_Instance.getClass(heroElement.heroClass),
                EpicTales.s_Instance.getBattleType(heroElement.battleType),
                Translation.GetStr(10158));
        }
        else
        {
            InfoText.text = string.Format("[{0}] [{1}] [{2}]", EpicTales.s_Instance.getRaceText(heroElement.heroRace),
                EpicTales.s_Instance.getClass(heroElement.heroClass),
                EpicTales.s_Instance.getBattleType(heroElement.battleType));
        }

        // The CC-type text appears only for hero ids above 3000 that have a type other than
        // CC_NONE; otherwise the text component is disabled rather than cleared.
        if (heroElement.heroID > 3000 && heroElement.ccType != eCCType.CC_NONE)
        {
            DescriptionText.text = EpicTales.s_Instance.getCCTypeText(heroElement.ccType);
            DescriptionText.enabled = true;
        }
        else
            DescriptionText.enabled= false;
    }	
	
	/// <summary>
	/// Static hero data comes from heroElementDic and skill slots from baseObjDic, both keyed by
	/// the arena hero's HeroId, while the arena record supplies the hero level and per-slot skill
	/// levels.
	/// </summary>
	public void ArenaHeroInfo(ArenaSystem.ArenaHero heroElement)
	{
		HeroElement element = null;		
		element = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[heroElement.HeroId];
		
		Icon.sprite = EpicTales.s_Instance.getHeroIcon(element.heroIcon);
		NameTitle.text = Translation.GetStr(element.heroTitleID);
		Title.text = Translation.GetStr(element.heroNameID);
		
		
		if( element.flight == true)
                
        {
            InfoText.text = string.Format("[{0}] [{1}] [{2}] [{3}]", EpicTales.s_Instance.getRaceText(element.heroRace) , 
				EpicTales.s_Instance.getClass(element.heroClass), 
				EpicTales.s_Instance.getBattleType(element.battleType), 
                Translation.GetStr(10158));
        }
        else
        {
            InfoText.text = string.Format("[{0}] [{1}] [{2}]", EpicTales.s_Instance.getRaceText(element.heroRace) , 
				EpicTales.s_Instance.getClass(element.heroClass), 
				EpicTales.s_Instance.getBattleType(element.battleType));
        }
		
		BaseObj obj = EpicTales.s_Instance.baseObjDic[heroElement.HeroId];
		// Rank caps how many slots are shown: D and C keep slot 0, B slots 0 to 1, A slots 0 to 2,
		// S slots 0 to 3, and any other rank keeps all. For a rank B hero with four slots, cells 2
		// and 3 are hidden and skip the tint step. Rank is read from the base object, not the
		// arena record.
		for (int i=0;i<obj.skillSlot.Length;i++)
		{
			SkillIcon[i].sprite = EpicTales.s_Instance.getSkillIcon(obj.skillSlot[i].m_skillIcon);
			SkillCell[i].SetActive(true);
			if(obj.heroElement.heroRank == eRankType.Rank_D || obj.heroElement.heroRank == eRankType.Rank_C)
			{
				if(i > 0)
				{
					SkillCell[i].SetActive(false);
					continue;
				}
			}
			else if(obj.heroElement.heroRank == eRankType.Rank_B)
			{
				if(i > 1)
				{
					SkillCell[i].SetActive(false);
					continue;
				}
			}
			else if(obj.heroElement.heroRank == eRankType.Rank_A)
			{
				if(i > 2)
				{
					SkillCell[i].SetActive(false);
					continue;
				}
			}
			else if(obj.heroElement.heroRank == eRankType.Rank_S)
			{
				if(i > 3)
				{
					SkillCell[i].SetActive(false);
					continue;
				}
			}
			
			
			// A shown slot is drawn in full colour with its level once skillOpenLevel for that
			// slot is at or below the hero level, and greyed to 0.4 with an empty level otherwise.
			// Slots past the end of HeroSkill enter neither inner branch, so their colour and
			// level text keep earlier values.
			if(EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[i] <= heroElement.HeroLevel)
			{
				if(i < heroElement.HeroSkill.Count)
				{
					SkillIcon[i].color = new Color(1, 1, 1);
					SkillLevel[i].text = heroElement.HeroSkill[i].ToString();		
				}
			}
			else
			{
				if(i < heroElement.HeroSkill.Count)
				{
					SkillIcon[i].color = new Color(0.4f, 0.4f, 0.4f);
					SkillLevel[i].text = string.Empty;
				}
			}
		}		
	}	
}
