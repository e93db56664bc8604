/*
 * Controls the action button on one mission row. SetButton stores the mission element and sets the
 * button's sprite, label and clickability by comparing integer progress (iValue / GiveValue) with
 * iRewardStep. Click reads that same stored element, so SetButton must be called before Click. If
 * a reward step can be claimed, Click checks the soul stone inventory limit and then asks the
 * achievement menu to grant the reward. Otherwise, for daily missions, it resets the saved menu
 * info, opens the menu matching the mission's Vnum, and closes the achievement menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MissionRewardBtn : MonoBehaviour {
	public Image BtnBg;
	public Text BtnText;

	/// <summary>
	/// Only SetButton assigns this field, so Click throws a NullReferenceException if it runs
	/// before SetButton.
	/// </summary>
	private AchievementElement m_AchievementElement;
	/// <summary>
	/// Awake takes this from the same GameObject, and SetButton later turns its interactable flag
	/// on or off.
	/// </summary>
	private ButtonSound btn;

	// Use this for initialization
	void Awake()
	{
		if( btn == null )
		{
			btn = GetComponent<ButtonSound> ();
		}
	}

	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	public void Click()
	{
		// This is integer division. For example, iValue 25 and GiveValue 10 give 2, so reward
		// steps 0 and 1 can be claimed. A GiveValue of zero throws DivideByZeroException.
		if( m_AchievementElement.iValue / m_AchievementElement.GiveValue > m_AchievementElement.iRewardStep )
		{
			// iRewardStep works as an index into rewardList, so this list holds the rewards of the
			// next unclaimed step.
			List<AchievementRewardData> rewardDataList = m_AchievementElement.rewardList[m_AchievementElement.iRewardStep].rewardDataList;
			for(int i=0; i < rewardDataList.Count; ++i)
			{
				if( TYPE_COMMON.FindType(rewardDataList[i].RewardType) == eItemKind.SoulStone )
				{
					// One soul stone reward is enough: with 200 or more soul stones held, the
					// popup appears and the method returns without claiming any reward in the
					// step.
					if( EpicTales.s_Instance.soulStoneInven.Count >= 200 )
					{
						UIManager.s_Instance.ShowPopup( POPUPNAME_E.TermsNotSatisfyPopup, false );
						UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
						return;
					}
				}
			}
			// The claim itself is requested by mission Vnum, and the achievement menu handles it.
			UIManager.s_Instance.m_AchievementMenu.GetAchievementItem( m_AchievementElement.Vnum );
		}
		else
		{
			// For non-daily missions with no claimable step, a click does nothing.
			if( m_AchievementElement.MissionType == AchievementType_E.Daily )
			{
				EpicTales.s_Instance.m_SaveMenuInfo.Init();
				// 일일 미션 : 일반 아드벤쳐 가기
				if( m_AchievementElement.Vnum == 51 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
					UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.CurrentAdventureNormal;
					UIManager.s_Instance.m_AdventureMenu.SettingMenu ();
				}
					// 일일 미션 : 하드 아드벤쳐 가기
				else if( m_AchievementElement.Vnum == 52 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
					UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.CurrentAdventureElite;
					UIManager.s_Instance.m_AdventureMenu.SettingMenu ();
				}
					// 일일 미션 : 다크 던전 가기
				else if( m_AchievementElement.Vnum == 53 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
					UIManager.s_Instance.m_DungeonMenu.SettingMenu(DungeonType.None);
				}
					// 일일 미션 : 히어로 스토리 가기
				else if( m_AchievementElement.Vnum == 55 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroStoryMenu);
					UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
				}
					// 일일 미션 : 어비스 가기
				else if( m_AchievementElement.Vnum == 56 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
					UIManager.s_Instance.m_AbyssMenu.SettingMenu();
				}
					// 일일 미션 : 영웅 세우기-카드정보칸열기
				else if( m_AchievementElement.Vnum == 57 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
					UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.Have);
				}
					// 일일 미션 : 영웅 조각 60%확률
				else if( m_AchievementElement.Vnum == 58 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
					UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
					UIManager.s_Instance.m_ProductionMenuManager.CllickTrainingSchool();
				}
					// 일일 미션 : 영웅 소환  가기
				else if( m_AchievementElement.Vnum == 59 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
					UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Summon;
					UIManager.s_Instance.m_ShopMenu.SettingMenu();
				}
					// 일일 미션 : 제신기 소환  가기
				else if( m_AchievementElement.Vnum == 60 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
					UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Shoes;
					UIManager.s_Instance.m_ShopMenu.SettingMenu();
				}
					// 일일 미션 : 영웅 물약 구매  가기
				else if( m_AchievementElement.Vnum == 61 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
					UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Gold;
					UIManager.s_Instance.m_ShopMenu.SettingMenu();
				}
					// 일일 미션 : 얼라이언스 전쟁  가기
				else if( m_AchievementElement.Vnum == 62 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.AllianceMenu);
					UIManager.s_Instance.m_AllianceMenu.SettingMenu();
				}
				else if( m_AchievementElement.Vnum == 63 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
					UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
					UIManager.s_Instance.m_ProductionMenuManager.ClickMine();
				}
				else if( m_AchievementElement.Vnum == 64 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.CooperativeMenu);
					UIManager.s_Instance.m_CooperativeMenu.currentBtnNum = 0;
					UIManager.s_Instance.m_CooperativeMenu.SettingMenu();
				}
				else if( m_AchievementElement.Vnum == 54 )
				{
					UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
					UIManager.s_Instance.m_HeroSelectCanvas.ClickHeroCompose();
				}
				// This runs for every daily mission, including a Vnum with no branch above, so the
				// achievement menu closes even when no other menu opens.
				UIManager.s_Instance.DelAchievementMenu();
			}
		}
	}

	public void SetButton( AchievementElement mi )
	{
		m_AchievementElement = mi;
		// Newbie missions always show label 6058 and can be clicked only when a step is claimable.
		if( mi.MissionType == AchievementType_E.Newbie )
		{
			// 현재 달성치가 다음 단계 목표치에 미치면
			if( mi.iValue / mi.GiveValue > mi.iRewardStep )
			{
				// 보상버튼 bg / text
				BtnBg.sprite = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NRed_Giant_Btn");
				BtnText.text = Translation.GetStr( 6058 );  // "완료 하기"
				btn.interactable = true;
			}
			else
			{
				// 보상버튼 bg / text
				BtnBg.sprite = BundleResources.Load<Sprite>("Texture/UI/BtnUI/MissionComplete_Bg");
				BtnText.text = Translation.GetStr(6058);
				btn.interactable = false;
			}
		}
		else
		{
			// The same integer progress test as in Click, so the button can be clicked here
			// exactly when Click would try to claim.
			if( mi.iValue / mi.GiveValue > mi.iRewardStep )
			{
				// 누를수 있는 버튼을 빨간색으로 둠
				BtnBg.sprite = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NRed_Giant_Btn");
				BtnText.text = Translation.GetStr( 6058 );  // "완료 하기"
				btn.interactable = true;
			}
			else
			{
				BtnText.text = Translation.GetStr(6059); // "진행 하기"
				// Click has no navigation branch for Vnums 65 and 50, so their go buttons stay
				// disabled.
				if(mi.Vnum == 65 || mi.Vnum == 50)
				// 로딩, 100k(스팟) 버튼은 누를수 없는 버튼 회색
				{
					BtnBg.sprite = BundleResources.Load<Sprite>("Texture/UI/BtnUI/MissionComplete_Bg");
					btn.interactable = false;
				}
				else 
				{
					BtnBg.sprite = BundleResources.Load<Sprite>("Texture/UI/BtnUI/NBronze_Giant_Btn");
					btn.interactable = true;
				}
			}
			// Applied after the branches above, so a mission past step 0 with no claimable step ends
			// grey and disabled.
			if(mi.iRewardStep > 0 && mi.iValue / mi.GiveValue <= mi.iRewardStep)
			{	// 누를수 없는 버튼 회색
				// Example: iRewardStep 2, iValue 25 and GiveValue 10 give 2 <= 2, so the bronze go
				// button from the branch above is replaced by the grey label-6060 state. Missions
				// still at step 0 keep the bronze button.
				BtnBg.sprite = BundleResources.Load<Sprite>("Texture/UI/BtnUI/MissionComplete_Bg");
				BtnText.text = Translation.GetStr( 6060 );  // "획득 완료"
				btn.interactable = false;
			}
		}
	}
}
