/*
 * Fills the hero info panel of the hero place menu from one hero object. It sets names and icons,
 * level and experience, empty grade stars, and notice badges for skills, soul stones and
 * equipment. It also shows a time-limited bonus marker when the current time falls inside the
 * hero's bonus window. Press handlers open small popups for type, race and bonus details, and
 * Update closes the type and bonus popups whenever the left mouse button is released.
 * SettingHeroInfo must run before the press handlers, since they read the hero it stores.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class HeroPlaceBaseInfo : MonoBehaviour
{
	/// <summary>
	/// Four-digit year and 24-hour time, used for the start and end of the bonus window.
	/// </summary>
	private const string DefaultDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

	//이미지
	public Image	mi_HeroUpgradeBG;		
	public Text		mt_HeroName;			
	public Image	mi_HeroRank;			
	public Image	mi_RaceIcon;			
	public Text		mt_RaceName;			
	public Image	mi_ClassIcon;			
	public Text		mt_ClassName;			
	
	public Image	mi_AttackPosIcon;		
	public Text		mt_AttackPosName;		
	public Image	mi_FlyIcon;                    
	public Text		mt_FlyName;			
	
	public Image	mi_Position;			
	public Text		mt_Position;				
	public Image	mi_MiniHeroIcon;		  
	public Image 	mi_MiniHeroFrame;            
	
	public UIProgressBar	 m_HeroLevelBar;     
	public UIImageFont	 mt_HeroLevel;       
	public Text		mt_HeroLevelExp;		
	public GameObject mg_HeroNotify;		
	public GameObject mg_SkillNotify;		
	public GameObject mg_SolidarityNotify; 	  
	public GameObject[] mg_NotifyEquip;		
	public GameObject[] mg_GetNotifyEquip;	
	public BattleHelpInfo mg_VictoryObj; 	
	public Text		mt_VictoryText;		
	public HeroPlaceTypePopup m_HeroPlaceTypePopup;	 
	public GameObject mg_LevelUpBtn;		
	public GameObject mg_Level;		    
	public GameObject mg_ExpBar;		   
	
	//토코히메
	public GameObject 	mg_Tokko;                     
	public GameObject 	mg_TokkoInfoPopup;   	     
	public Text 		mt_TokkoInfo;     	      
	public Text 		mt_TokkoRealInfo;	         
	
	/// <summary>
	/// Background star slots, with one active per grade the hero can reach.
	/// </summary>
	public GameObject[]	mg_VoidStar;		                 
	
	private BaseObj					m_BaseObj;			
	private HeroElement              m_HeroElement;		

	/// <summary>
	/// Rebuilds the panel state every time it is called. Visibility is set in both directions, so a
	/// hero shown earlier leaves nothing behind.
	/// </summary>
	public void SettingHeroInfo(BaseObj bo)
	{	
		UIManager.s_Instance.mi_SelectHeroCanvasVnum = bo.heroElement.heroID;
		
		m_HeroPlaceTypePopup.gameObject.SetActive(false);
		m_BaseObj = bo;

		// Level, level-up button and experience bar appear only for heroes with a grade above 0.
		if(m_BaseObj.m_iGrade > 0)
		{
			mg_Level.SetActive(true);
			mg_LevelUpBtn.SetActive(true);
			mg_ExpBar.SetActive(true);
		}
		else
		{
			mg_Level.SetActive(false);
			mg_LevelUpBtn.SetActive(false);
			mg_ExpBar.SetActive(false);
		}
		
		//텅빈 별을 표시하기위해 체크
		for(int i=0; i < mg_VoidStar.Length;i++)
		{
			if(i < m_BaseObj.heroElement.endGrade)
			{
				mg_VoidStar[i].SetActive(true);
			}
			else
			{
				mg_VoidStar[i].SetActive(false);
			}
		}
		
		m_HeroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.heroElement.heroID];
		mt_HeroName.text = Translation.GetStr(m_HeroElement.heroNameID);
		mi_HeroRank.sprite = EpicTales.s_Instance.getHeroRank_B_Icon(m_BaseObj.m_eHeroRank);
		mi_HeroUpgradeBG.sprite = EpicTales.s_Instance.getHeroUpgradeNameBG(m_BaseObj.m_iUpgrade);
		mi_RaceIcon.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(m_BaseObj.m_eHeroRace);
		mt_RaceName.text = EpicTales.s_Instance.getRaceText(m_BaseObj.m_eHeroRace);	
		mi_ClassIcon.sprite = EpicTales.s_Instance.getHeroPlaceHexagonClassIcon(m_BaseObj.m_eHeroClass);	
		mt_ClassName.text = EpicTales.s_Instance.getClass(m_BaseObj.m_eHeroClass);
		mi_AttackPosIcon.sprite = EpicTales.s_Instance.getHeroHexagonBattleTypeIcon(m_BaseObj.m_eBattleType);
		mt_AttackPosName.text = EpicTales.s_Instance.getBattleType(m_BaseObj.m_eBattleType);
		mi_Position.sprite = EpicTales.s_Instance.getHexagonBattlePositionIcon(m_BaseObj.m_eBattlePosition);
		mt_Position.text = EpicTales.s_Instance.getBattlePosition(m_BaseObj.m_eBattlePosition);

		// Objects that are not of the Hero type also show a small icon, using the hero table entry
		// for their m_iVnum.
		if(m_BaseObj.IsCharType() == eCharType.Hero)
		{
			mi_MiniHeroIcon.gameObject.SetActive(false);
		}
		else
		{
			mi_MiniHeroIcon.gameObject.SetActive(true);
			HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[m_BaseObj.m_iVnum];			
			mi_MiniHeroIcon.sprite = EpicTales.s_Instance.getHeroIcon(he.heroIcon);
		}

		mi_FlyIcon.gameObject.SetActive(m_BaseObj.m_bFlight);
		// The fly label text is set only when the icon is shown, so a hidden label keeps its
		// earlier text.
		if(m_BaseObj.m_bFlight)
		{
			mt_FlyName.text = Translation.GetStr(10158);
		}
		
		HeroLevelProgressBar();

		HeroTokko();
		
		//스킬 청백
		mg_SkillNotify.SetActive(false);
		// The skill badge appears if any entry in the skill level-up list is true, and stays
		// hidden for an empty list.
		System.Collections.Generic.List<bool> canLevelUpList = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(m_BaseObj.m_iVnum).getState(NotifyType_e.SkillLevelUp);
		for(int i=0; i<canLevelUpList.Count; i++)
		{
			if(canLevelUpList[i])
			{
				mg_SkillNotify.SetActive(true);
				break;
			}
		}
		
		// Heroes with grade 0 never show the soul stone badge, whatever the new soul stone state
		// is.
		if(m_BaseObj.m_iGrade <= 0)
		{
			mg_SolidarityNotify.SetActive(false);
		}
		else
		{
			mg_SolidarityNotify.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getNewSoulStone());	
		}

		
		//장비 청백
		bool isOpenHeroNotifyMsg = false;
		// Indexes the notify state lists and equipSlot by slot, so each needs at least as many
		// entries as mg_NotifyEquip.
		for(int i=0; i<mg_NotifyEquip.Length;i++)
		{
			bool isOpenNotify = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(m_BaseObj.m_iVnum).getState(NotifyType_e.EquipUpgrade)[i];
			
			mg_NotifyEquip[i].SetActive(isOpenNotify);
			
			// The material badge is shown only when the upgrade badge is off. It is also
			// suppressed when every upgrade step is already used: totalUpgrade 5 with 5 upgrade
			// entries hides it.
			if(!mg_NotifyEquip[i].activeSelf)
			{
				ProtoEquip pe = m_BaseObj.equipSlot[i];
				if(pe.totalUpgrade < pe.equipElement.EquipUpgradeInfoList.Count)
				{
					mg_GetNotifyEquip[i].SetActive(EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(m_BaseObj.m_iVnum).getState(NotifyType_e.GetMaterialUpgrade)[i]);
				}
				else
				{
					mg_GetNotifyEquip[i].SetActive(false);
				}					
			}
			else
			{
				mg_GetNotifyEquip[i].SetActive(false);
			}
		}
		
		//영웅 청백 설정
		for(int i=0; i<mg_NotifyEquip.Length;i++)
		{
			if(mg_NotifyEquip[i].activeSelf)
			{
				isOpenHeroNotifyMsg = true;
				break;
			}
		}
		
		mg_HeroNotify.SetActive(isOpenHeroNotifyMsg);
	}
	
	/// <summary>
	/// Unlike SettingHeroInfo, this does not check the hero's grade before showing the soul stone
	/// badge.
	/// </summary>
	public void ResetSolidarityNotify()
	{
		mg_SolidarityNotify.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getNewSoulStone());	
	}

	/// <summary>
	/// The marker is shown only if the hero has an entry and the local time lies within its start
	/// and end, both ends included. Otherwise it stays hidden.
	/// </summary>
	private void HeroTokko()
	{
		mg_Tokko.SetActive(false);	
		//토코히메 체크
		if(EpicTales.s_Instance.tokkoDic.ContainsKey(m_BaseObj.m_iVnum) == true)
		{
			if(EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].startDate <= DateTime.Now &&
			   EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].endDate >= DateTime.Now
			   )
			{
				mg_Tokko.SetActive(true);	
			}
		}
	}

	//영웅 레벨,경험치 바 세팅
	private void HeroLevelProgressBar()
	{
		mt_HeroLevel.SetText(m_BaseObj.m_iHeroLevel.ToString()
		                     , m_BaseObj.GetRealMaxLevel().ToString());
		// The experience table is keyed by the rank's enum value plus 2. For example, a rank value
		// of 1 reads entry 3.
		LevelElement le = EpicTales.s_Instance.m_protoDataMgr.levelElementDic[(int)m_BaseObj.m_eHeroRank+2];
		int iMaxExp;
		// The amount needed is read at index level plus one. Level 10 reads index 11, and level 99
		// or higher falls back to the last entry.
		if(m_BaseObj.m_iHeroLevel+1 >= 100)
		{
			iMaxExp = le.level[le.level.Count-1];
		}
		else
		{
			iMaxExp = le.level[m_BaseObj.m_iHeroLevel+1];
		}
		
		if(m_BaseObj.m_iHeroLevel == m_BaseObj.GetRealMaxLevel())
		{
			mt_HeroLevelExp.text = string.Format("<color=red>{0}</color>","MAX");
		}
		else
		{
			mt_HeroLevelExp.text = string.Format("{0}/{1}",m_BaseObj.m_iHeroExp,iMaxExp);
		}
		
		// The bar fill is experience divided by the amount needed. At 450 of 900 the bar is half
		// full.
		m_HeroLevelBar.Value = (float)m_BaseObj.m_iHeroExp/(float)iMaxExp;		
	}	
	
	/// <summary>
	/// Kinds 0, 1 and 2 show the class, battle type and battle position text, each at its own fixed
	/// spot. Any other kind opens the popup at its last spot without changing its text.
	/// </summary>
	public void PressType(int kind)
	{		
		m_HeroPlaceTypePopup.gameObject.SetActive(true);
		Vector3 popRot = m_HeroPlaceTypePopup.transform.localPosition;
		
		switch(kind)
		{
		case 0:
			m_HeroPlaceTypePopup.transform.localPosition = new Vector3(-100f, 275f, 0f);
			m_HeroPlaceTypePopup.ViewTypeMsg (m_BaseObj.heroElement.heroClass);				
			break;
		case 1:
			m_HeroPlaceTypePopup.transform.localPosition = new Vector3(-100f, 180f, 0f);
			m_HeroPlaceTypePopup.ViewTypeMsg (m_BaseObj.heroElement.battleType);				
			break;
		case 2:
			m_HeroPlaceTypePopup.transform.localPosition = new Vector3(30f, -60f, 0f);
			m_HeroPlaceTypePopup.ViewTypeMsg (m_BaseObj.heroElement.battlePosition);			
			break;
		}
	}
	
	public void PressTokko()
	{
		// Returns early while the popup is open, so the text is built only when the popup opens.
		// Update clears the open state on mouse release.
		if(mg_TokkoInfoPopup.activeSelf == true)
		{
			return;
		}
		mg_TokkoInfoPopup.SetActive(true);	
		
		string setStr = string.Empty;	
		// With no bonus entry, the popup still opens, and both texts are set to empty.
		if(EpicTales.s_Instance.tokkoDic.ContainsKey(m_BaseObj.m_iVnum) == true)
		{			
			setStr = "\n";
			setStr += string.Format("<color=#FFC600>{0}</color>",Translation.GetStr(6154));
			setStr += "\n";
			setStr += string.Format("{0} ~ {1}", EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].startDate.ToString(DefaultDateTimeFormat), 
			           EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].endDate.ToString(DefaultDateTimeFormat));
			setStr += "\n";
			setStr += "\n";
			setStr += string.Format("<color=#FFC600>{0}</color>",Translation.GetStr(6155));
			setStr += "\n";
			
			//스텟 체크
			for(int i=0; i < EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal.Count; i++)
			{				
				if(EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i] <= 0)
				{
					continue;
				}
				
				if(i == 0)
				{
					setStr += string.Format(Translation.GetStr(6157),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}
				
				else if(i == 1)
				{
					setStr += string.Format(Translation.GetStr(6158),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}				
				else if(i == 2)
				{
					setStr += string.Format(Translation.GetStr(6159),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}				
				else if(i == 3)
				{
					setStr += string.Format(Translation.GetStr(6160),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}				
				else if(i == 4)
				{
					setStr += string.Format(Translation.GetStr(6161),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}
				else if(i == 5)
				{
					setStr += string.Format(Translation.GetStr(6162),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}
				else if(i == 6)
				{
					setStr += string.Format(Translation.GetStr(6163),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}
				else if(i == 7)
				{
					setStr += string.Format(Translation.GetStr(6164),EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoVal[i]);
				}
				
				setStr += "\n";
			}
			setStr += "\n";
			setStr += string.Format("<color=#FFC600>{0}</color>",Translation.GetStr(6156));
			setStr += "\n";
			
			//범위 체크
			System.Collections.Generic.List<eStageType> modekeys = new System.Collections.Generic.List<eStageType>(EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoRangeDic.Keys);
			//ModeType
			for(int i=0; i < modekeys.Count; i++)
			{
				// Only modes flagged true are listed. BossRaid is skipped without a newline, and
				// an unmatched mode adds a blank line.
				if(EpicTales.s_Instance.tokkoDic[m_BaseObj.m_iVnum].tokkoRangeDic[modekeys[i]] == false)
				{
					continue;
				}
				
				if(modekeys[i] == eStageType.Adventure)
				{
					setStr += Translation.GetStr(4411);
				}
				else if(modekeys[i] == eStageType.Dungeon)
				{
					setStr += Translation.GetStr(8);
				}
				else if(modekeys[i] == eStageType.Arena)
				{
					setStr += Translation.GetStr(9);
				}
				else if(modekeys[i] == eStageType.HeroStory)
				{
					setStr += Translation.GetStr(58);
				}
				else if(modekeys[i] == eStageType.Abyss)
				{
					setStr += Translation.GetStr(10);
				}
				else if(modekeys[i] == eStageType.GoldenIslands)//황금섬
				{
					setStr += Translation.GetStr(2202);
				}
				else if(modekeys[i] == eStageType.HuntingIsland)//사냥섬
				{
					setStr += Translation.GetStr(2201);
				}
				else if(modekeys[i] == eStageType.BossRaid)
				{
					continue;
				}
				else if(modekeys[i] == eStageType.VolcanoIsland)
				{
					setStr += Translation.GetStr(4386);
				}
                else if (modekeys[i] == eStageType.TreasureHunting)
                {
                    setStr += Translation.GetStr(4425);
                }
                else if (modekeys[i] == eStageType.PointExchange)
                {
                    setStr += Translation.GetStr(4427);
                }
                else if (modekeys[i] == eStageType.EventBossRaid)
                {
                    setStr += Translation.GetStr(4427); //이벤트임시스트링사용
                }
				setStr += "\n";
			}
		}
		
		// Both text fields get the same built string.
		mt_TokkoInfo.text = setStr;
		mt_TokkoRealInfo.text = setStr;
	}
	
	public void PressRace()
	{
		UIManager.s_Instance.m_HeroPlaceMenu.ShowHeroPlaceRaceInfoPopup(m_BaseObj.heroElement.heroRace);
	}
	
	private void Update()
	{
		// Any release of the left mouse button closes the type and bonus popups, including a
		// release that ends a tap elsewhere.
		if(Input.GetMouseButtonUp(0))
		{
			m_HeroPlaceTypePopup.gameObject.SetActive(false);
			mg_TokkoInfoPopup.SetActive(false);
		}
	}
}
