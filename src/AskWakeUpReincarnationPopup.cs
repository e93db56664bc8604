/*
 * Builds a confirmation popup for raising a hero's grade, either with seeds or with rank evolution
 * stones. SettingPopup must run first: it records the hero and the payment mode, fills the before
 * and after hero panels, and looks up the costs in the rank evolution table. ClickOk later reads
 * that stored state, hides the popup through the UI manager, and passes the request to the hero
 * place menu only if that menu exists and is active. A grade of 0 is handled as a first awakening,
 * where the target is the hero's start grade instead of the current grade plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class AskWakeUpReincarnationPopup : UIPopup
{
    public Text		mt_Title;					
    public Text		mt_Msg;					
    public Text		mt_OkText; 				
    public Image	mi_BeforeHero;			
    public Image    mi_BeforeFrame;    		
    public Text		mt_BeforeGrade;		
    public Image	mi_BeforeRace;			
    public Image	mi_BeforeRank;			
    public Image	mi_BeforeClass;	        
    public GameObject mg_Grade;				
    public GameObject mg_BeforeSeed;           
    public Image    mi_NextHero;
    public Image    mi_NextFrame;			
    public Text		mt_NextGrade;			
    public Image    mi_NextRace;				
    public Image    mi_NextRank;				
    public Image    mi_NextClass;			
    public GameObject mg_NextSeed;             
    public Text     mt_GoldText;				
    public GameObject mg_Seed;                 
    public Text     mt_SeedText;				
    public GameObject mg_Stone;                
    public Image    mi_RankStone;			
    public Text     mt_StoneText;			
    public Text     mt_StoneCount;			

	/// <summary>
	/// Hero being upgraded, kept from SettingPopup so ClickOk acts on the same hero.
	/// </summary>
	private BaseObj m_BaseObj;				
	/// <summary>
	/// Chooses which hero place menu action ClickOk calls.
	/// </summary>
	private bool	mb_isReincarnation;		
	/// <summary>
	/// True when the cost is paid in rank stones instead of seeds; ClickOk passes its negation to
	/// ClickHeroGradeUp.
	/// </summary>
	private bool	mb_UseEvolStone;			

	public void HidePopup ()
	{
		UIManager.s_Instance.HidePopup(POPUPNAME_E.AskWakeUpReincarnationPopup);
	}

	/// <summary>
	/// UseEvolStone defaults to false, so callers that pass only the hero get the seed version of
	/// the popup.
	/// </summary>
	public void SettingPopup(BaseObj bo,bool UseEvolStone = false)
	{
		mb_UseEvolStone = UseEvolStone;
		m_BaseObj = bo;
		
		// Seed and stone cost panels are exclusive, and the title below is chosen by reading
		// mg_Stone.activeSelf, so these calls must come before that check.
		mg_Seed.SetActive(!mb_UseEvolStone);
		mg_Stone.SetActive (mb_UseEvolStone);
		mg_NextSeed.SetActive (false);
		
		if(mg_Stone.activeSelf)
		{
			mi_RankStone.sprite = EpicTales.s_Instance.getHeroRankStoneIcon(m_BaseObj.m_eHeroRank);
			mt_Title.text = Translation.GetStr(558);
		}
		else if(m_BaseObj.m_iGrade > 0)
		{
			mt_Title.text = Translation.GetStr(557);
		}
		else
		{
			mt_Title.text = Translation.GetStr(588);
		}
		
		// The cost table is keyed by the rank of heroElement, while the gold cost further down
		// uses the element looked up by m_iVnum.
		IntRankEvolutionElementDic dic = EpicTales.s_Instance.GetRankEvolutionDic(m_BaseObj.heroElement.heroRank);
		if(m_BaseObj.m_iGrade == 0)
		{
			mg_Grade.SetActive(false);
			mg_BeforeSeed.SetActive(true);
			mb_isReincarnation = false;
			// A first awakening costs the Seed entry at the hero's start grade, and this holds in
			// stone mode too.
			int iSeed = dic[m_BaseObj.heroElement.startGrade].Seed;
			string strmsg = string.Empty;
			if(mb_UseEvolStone)
			{
				strmsg = string.Format(Translation.GetStr(545),Translation.GetStr(m_BaseObj.heroElement.heroNameID));
				strmsg += string.Format(Translation.GetStr(542),EpicTales.s_Instance.getRankText(m_BaseObj.m_eHeroRank),iSeed);	//전직서 몇개소모
				
				mt_StoneText.text = string.Format(Translation.GetStr(556),EpicTales.s_Instance.getRankText(m_BaseObj.m_eHeroRank));	// 등급보유한개수
				mt_StoneCount.text = EpicTales.s_Instance.getHaveRankStoneCount(m_BaseObj.m_eHeroRank).ToString();
			}
			else
			{
				strmsg = string.Format(Translation.GetStr(234),Translation.GetStr(m_BaseObj.heroElement.heroNameID));
				strmsg += string.Format(Translation.GetStr(541),Translation.GetStr(m_BaseObj.heroElement.heroNameID),iSeed);	//전직서 몇개소모
				mt_SeedText.text = m_BaseObj.m_iSoulStone.ToString();
			}
			mt_Msg.text = strmsg;
			mt_OkText.text = Translation.GetStr(236);
		}
		else
		{
			mg_Grade.SetActive(true);
			mg_BeforeSeed.SetActive(false);
			mb_isReincarnation = false;
			// Costs come from the entry for the next grade. For example, a grade 3 hero reads
			// entry 4 for its EvolStone or Seed count.
			int iSeed = 0;
			string strmsg = string.Empty;
			if(mb_UseEvolStone)
			{
				iSeed = dic[m_BaseObj.m_iGrade+1].EvolStone;
				strmsg = string.Format(Translation.GetStr(545),Translation.GetStr(m_BaseObj.heroElement.heroNameID));
				strmsg += string.Format(Translation.GetStr(542),EpicTales.s_Instance.getRankText(m_BaseObj.m_eHeroRank),iSeed);	//전직서 몇개소모
				
				mt_StoneText.text = string.Format(Translation.GetStr(556),EpicTales.s_Instance.getRankText(m_BaseObj.m_eHeroRank));	// 등급보유한개수
				mt_StoneCount.text = EpicTales.s_Instance.getHaveRankStoneCount(m_BaseObj.m_eHeroRank).ToString();
			}
			else
			{
				iSeed = dic[m_BaseObj.m_iGrade+1].Seed;
				strmsg = string.Format(Translation.GetStr(235),Translation.GetStr(m_BaseObj.heroElement.heroNameID));
				strmsg += string.Format(Translation.GetStr(541),Translation.GetStr(m_BaseObj.heroElement.heroNameID),iSeed);	//전직서 몇개소모
				mt_SeedText.text = m_BaseObj.m_iSoulStone.ToString();
			}
			mt_Msg.text = strmsg;
			mt_OkText.text = Translation.GetStr(40);
		}

		mi_BeforeHero.sprite = EpicTales.s_Instance.getHeroIcon(bo.heroElement.heroIcon);
		mi_BeforeFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);		
		mt_BeforeGrade.text = m_BaseObj.m_iGrade.ToString();
		// The class, rank and race do not change with the grade, so the after panel reuses the
		// sprites of the before panel.
		mi_NextClass.sprite = mi_BeforeClass.sprite = EpicTales.s_Instance.getHeroClassIcon(bo.m_eHeroClass);
		mi_NextRank.sprite = mi_BeforeRank.sprite = EpicTales.s_Instance.getHeroRankIcon(bo.m_eHeroRank);
		mi_NextRace.sprite = mi_BeforeRace.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(bo.m_eHeroRace);
		
		mi_NextHero.sprite = EpicTales.s_Instance.getHeroIcon(bo.heroElement.heroIcon);
		mi_NextFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(m_BaseObj.m_iUpgrade);		
		
		HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];
		// Shows the target grade: the start grade for a grade 0 hero, otherwise the grade plus one
		// (grade 3 shows 4).
		if(m_BaseObj.m_iGrade == 0)
		{
			mt_NextGrade.text = he.startGrade.ToString();
		}
		else
		{
			mt_NextGrade.text = (m_BaseObj.m_iGrade+1).ToString();
		}
		
		IntRankEvolutionElementDic dicSolidarityInfo = EpicTales.s_Instance.GetRankEvolutionDic(he.heroRank);
		int iGold=0;
		if(m_BaseObj.m_iGrade == 0)
		{
			iGold = dicSolidarityInfo[he.startGrade].Gold;
		}
		else
		{
			iGold = dicSolidarityInfo[m_BaseObj.m_iGrade+1].Gold;
		}
		// "n0" adds group separators with no decimals, so 12500 is shown as 12,500 in an en-US
		// culture.
		mt_GoldText.text = iGold.ToString("n0");
	}

	public void ClickOk()
	{
		// The popup is hidden before the action is forwarded, so it closes even if the menu is
		// missing or inactive and nothing else runs.
		HidePopup();
		
		if(mb_isReincarnation)
		{
			if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
			{
				UIManager.s_Instance.m_HeroPlaceMenu.ClickReincarnation ();
			}				
		}
		else
		{
			if (UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf)
			{
				// Passes true when paying with seeds and false when paying with rank stones.
				UIManager.s_Instance.m_HeroPlaceMenu.ClickHeroGradeUp (!mb_UseEvolStone);
			}
		}
	}
}
