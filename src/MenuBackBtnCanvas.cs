/*
 * Controls the title bar shown over an open menu. setName makes the bar visible, sets the title
 * and help button for the given menu and remembers that menu kind, and ClickHelp opens the help
 * popup for it. ClickBack asks UIManager to hide the current menu. Other classes reach it through
 * the static s_Instance, set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuBackBtnCanvas : MonoBehaviour {
	public GameObject mg_Obj;
	public Text mt_MenuName;
	public GameObject mi_HelpBtn;

	public static MenuBackBtnCanvas s_Instance = null; 
	/// <summary>
	/// The last menu passed to setName; until then it holds the enum's default value.
	/// </summary>
	private MENUNAME_E menuKind;
	
	void Awake ()
	{
		s_Instance = this;
	}
	
	void OnDestroy ()
	{
		s_Instance = null;
	}
	
	// Update is called once per frame
	void Update ()
	{}

	/// <summary>
	/// Ignored while UIManager blocks back navigation or content is opening.
	/// </summary>
	public void ClickBack (){
		if(UIManager.s_Instance.DontClickMenuBack() || EpicTales.s_Instance.m_contentOpen) { return; }

		UIManager.s_Instance.NowMenuHide();
	}

	public void ClickHelp ()
	{
		UIManager.s_Instance.ShowPopup(POPUPNAME_E.HelpPopup, false);
		UIManager.s_Instance.m_HelpPopup.SettingPopup(menuKind);
	}

	public void Show(bool state)
	{
		mg_Obj.SetActive(state);
	}

	/// <summary>
	/// The help button starts hidden, and only the cases that switch it on show it. Menus with an
	/// empty case, and event boss menus whose raid type is neither Individual nor Ranking, keep the
	/// default literal as their title.
	/// </summary>
	public void setName (MENUNAME_E MenuKind)
	{
		Show(true);
		string name = "입력해주세요.";
		mi_HelpBtn.SetActive (false);
		menuKind = MenuKind;
		switch (MenuKind) {
			// 전투
			case MENUNAME_E.SoulTowerMenu:break;                                                  // 영혼의 탑
			case MENUNAME_E.HeroPlaceMenu: case MENUNAME_E.HeroEquipMenu:{mi_HelpBtn.SetActive(true);name= Translation.GetStr(13); break;}                                  // 반지의 성
			// Uses the same title string as HeroPlaceMenu, but without the help button.
			case MENUNAME_E.HeroSelectCanvas:name=Translation.GetStr(13);break;
			case MENUNAME_E.InventoryMenu: name=Translation.GetStr(14);break; //보관함
			case MENUNAME_E.HeroStoryMenu: {mi_HelpBtn.SetActive(true);name=Translation.GetStr(58);break;}
			case MENUNAME_E.ArenaMenu:{mi_HelpBtn.SetActive(true);name=Translation.GetStr(9);break;} // 아레나.
			case MENUNAME_E.DungeonMenu:{mi_HelpBtn.SetActive(true);name=Translation.GetStr(8);break;}
			case MENUNAME_E.DungeonLobbyMenu:{mi_HelpBtn.SetActive(true);name=Translation.GetStr(8);break;}
			
			// 커스터마이징
			case MENUNAME_E.CoinExchangeMenu: name=Translation.GetStr(2);break;											// 상점(구 주화교환)
			case MENUNAME_E.ProductionRequestMenu: name=Translation.GetStr(16);break;									// 대장간(구 의뢰소)	
			case MENUNAME_E.ForgeMenu: name=Translation.GetStr(485);break;
			case MENUNAME_E.LegendEquipMakeMenu: name=Translation.GetStr(484);break;
			case MENUNAME_E.WizardTowerMenu: break;						// 마법사의 탑

			// 요정의 숲
			case MENUNAME_E.AllianceMenu: name=Translation.GetStr(6);break;												// 상회
			case MENUNAME_E.CooperativeMenu: name=Translation.GetStr(5);break;											// 연맹
			case MENUNAME_E.AdventureMenu:name=Translation.GetStr(4411);break;											// 모험
			case MENUNAME_E.AdmissionAdventureMenu: name=Translation.GetStr(1); break;
			case MENUNAME_E.ShopMenu: name=Translation.GetStr(3);break;													// 주화교환(구 가챠)
			case MENUNAME_E.AchievementMenu: name=Translation.GetStr(15);break;														// 업적
			case MENUNAME_E.MailMenu: name=Translation.GetStr(17);break;
			case MENUNAME_E.ProductionMenu: name=Translation.GetStr(4);break;											// 제작(구 제작소)
			
			// 심연
			case MENUNAME_E.AbyssMenu:
			case MENUNAME_E.AbyssReadyMenu: {mi_HelpBtn.SetActive(true); name=Translation.GetStr(10);break;}           // 심연의미궁
			case MENUNAME_E.WorldMapMenu: name=Translation.GetStr(72); break;
			case MENUNAME_E.FusionMenu: name = Translation.GetStr (273);break;
			case MENUNAME_E.BlueIslandMenu: {mi_HelpBtn.SetActive(true); name = Translation.GetStr (2201);break;}
			case MENUNAME_E.RedIslandMenu: {mi_HelpBtn.SetActive(true); name = Translation.GetStr (2202);break;}
			case MENUNAME_E.ChallengeMenu: name = Translation.GetStr (4041);break;
			case MENUNAME_E.VolcanoIslandMenu: name = Translation.GetStr (4386);break;

			// 이벤트
			case MENUNAME_E.EventBossMenu:
			case MENUNAME_E.EventBossDetailMenu:
				// The title depends on the raid type currently stored on EpicTales.
				if(EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Individual) { 
					name = Translation.GetStr (2408);
				} else if(EpicTales.s_Instance.EventBossRaidType == EventBossMenu.eventType.Ranking) {
					name = Translation.GetStr (2407);
				}
				break;

		}

		mt_MenuName.text = name;
	}
}
