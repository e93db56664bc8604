/*
 * Opens and closes the lobby's full-screen menus and keeps mlst_BeforeMenu as their history, with
 * the last entry on top. ShowMenu hides the lobby buttons and any recorded popups, reorders the
 * history, hides the menus listed in it (not when opening the equip screen), then builds the
 * requested menu from its prefab on first use and shows it. HideMenu removes an entry and shows
 * the new top again through ShowMenu, or brings the lobby back once the history is empty.
 * m_isShowMenu holds the kind last shown; asking for it again only closes the newest popup, so
 * HideMenu resets it before re-showing. The equip screen sits over hero placement and is recorded
 * as HeroPlaceMenu. Two checks at the end validate an adventure or dungeon stage before opening
 * the party selection popup for it.
 */
using UnityEngine;

public partial class UIManager : MonoBehaviour
{
	public void ShowMenu(MENUNAME_E MenuKind)
	{
		// The lobby buttons, character list and quest popup are hidden even when the call returns
		// early below. HideMenu turns the buttons and characters back on once the history is
		// empty.
		mg_MainMenuBtnCanvas.SetActive(false);
		mg_MainMenuLowBtnCanvas.SetActive(false);
		MainMenuCharManager.sInstance.stopVictorySound();
		MainMenuCharManager.sInstance.ShowCharList(false);
		MainMenuBtnManager.sInstance.m_questPopup.HidePopup();

		// For a different menu, every popup recorded in mlst_BeforePopupInfo is deactivated, but
		// the list itself is not emptied here. The background goes off only if at least one popup
		// was listed.
		if(m_isShowMenu != MenuKind){
			for(int i=0;i<mlst_BeforePopupInfo.Count;++i){
				BeforePopupGameObject(mlst_BeforePopupInfo[i].m_PopupName).SetActive(false);
				mg_PopupBackGround.SetActive(false);
			}
		}
		else{
			if(mlst_BeforePopupInfo.Count > 0){
				// Asking again for the menu already shown closes only the newest recorded popup.
				HidePopup(mlst_BeforePopupInfo[mlst_BeforePopupInfo.Count-1].m_PopupName);
			}
			// Returns before m_isShowMenu, the history or any menu object changes.
			return;
		}

		// Set before the history work. The equip case below overwrites it with HeroPlaceMenu.
		m_isShowMenu = MenuKind;

		MenuBackBtnCanvas.s_Instance.setName(m_isShowMenu);

		// bAbyssMenu starts true on every call and is cleared only in the re-show branch below.
		// The AbyssMenu case reads it to decide whether to restart its track.
		bAbyssMenu = true;

		// The equip screen skips all of this history work. It leaves the menus under it visible
		// and records itself as HeroPlaceMenu inside its own case.
		if(MenuKind != MENUNAME_E.HeroEquipMenu)
		{
			for(int i =0;i<mlst_BeforeMenu.Count;++i)
			{
				// Every listed menu is hidden but stays in the history. Only the requested one is
				// shown again in the switch.
				BeforeMenuHide(mlst_BeforeMenu[i]);

				// Hiding hero placement also turns off an active equip screen over it, since the
				// equip screen has no history entry of its own.
				if(mlst_BeforeMenu[i]==MENUNAME_E.HeroPlaceMenu && m_HeroEquipMenu != null && m_HeroEquipMenu.gameObject.activeSelf)
				{
					m_HeroEquipMenu.gameObject.SetActive(false);
				}
			}

			if(mlst_BeforeMenu.Contains(MenuKind)==false)
			{
				// Opening one of these four when it is not yet listed drops every listed one of
				// them, and HeroPlaceMenu, before the new kind is added. For example,
				// [DungeonMenu, InventoryMenu, HeroPlaceMenu] followed by MailMenu becomes
				// [DungeonMenu, MailMenu].
				if(MenuKind == MENUNAME_E.HeroSelectCanvas  
				|| MenuKind == MENUNAME_E.InventoryMenu  
				|| MenuKind == MENUNAME_E.AchievementMenu
				|| MenuKind == MENUNAME_E.MailMenu)
				{
					// RemoveAt shifts later entries, so each pass removes one match and restarts
					// the scan. The loop ends on the first pass that finds none.
					while(true)
					{
						bool bSwitch = false;
						for(int i=0;i<mlst_BeforeMenu.Count;++i)
						{
							if(mlst_BeforeMenu[i] == MENUNAME_E.HeroSelectCanvas
							|| mlst_BeforeMenu[i] == MENUNAME_E.InventoryMenu
							|| mlst_BeforeMenu[i] == MENUNAME_E.AchievementMenu
							|| mlst_BeforeMenu[i] == MENUNAME_E.MailMenu
							|| mlst_BeforeMenu[i] == MENUNAME_E.HeroPlaceMenu)
							{
								bSwitch = true;
								mlst_BeforeMenu.RemoveAt(i);
								break;
							}
						}

						if(!bSwitch)
						{
							break;
						}
					}
				}
					
				mlst_BeforeMenu.Add(MenuKind);
			}
			else
			{
				// Already listed: its first entry is removed and it is added again at the end, so
				// it moves to the top without being duplicated. HideMenu takes this path when it
				// re-shows the previous menu.
				for(int i=0;i<mlst_BeforeMenu.Count;++i)
				{
					if(mlst_BeforeMenu[i]==MenuKind)
					{
						mlst_BeforeMenu.RemoveAt(i);

						// Re-showing a listed menu while bAbyssReadyMenu is set clears both flags.
						// The AbyssMenu case then does not restart its track.
						if(bAbyssReadyMenu == true)
						{
							bAbyssReadyMenu = false;
							bAbyssMenu = false;
						}
						break;
					}
				}

				// Returning to hero selection also drops one HeroPlaceMenu entry, so backing out
				// of hero selection does not land on hero placement.
				if(MenuKind == MENUNAME_E.HeroSelectCanvas)
				{
					for(int i=0;i<mlst_BeforeMenu.Count;++i)
					{
						if(mlst_BeforeMenu[i] == MENUNAME_E.HeroPlaceMenu)
						{
							mlst_BeforeMenu.RemoveAt(i);
							break;
						}
					}
				}

				mlst_BeforeMenu.Add(MenuKind);
			}

			GoodsCanvas.s_Instance.SetRightMenu(false);
			GoodsCanvas.s_Instance.SwitchTopBtn(false);
		}

		// The history now ends with MenuKind, except after the equip screen, whose entry is added
		// later in its case. Track 1 plays when the abyss menu sits under anything but its ready
		// screen, or when the ready screen sits under anything. For example, [AbyssMenu, ShopMenu]
		// plays it and [AbyssMenu, AbyssReadyMenu] does not.
		int BeforeMenuCount = mlst_BeforeMenu.Count;

		if(BeforeMenuCount > 1  
		    && mlst_BeforeMenu[BeforeMenuCount-2] == MENUNAME_E.AbyssMenu 
		    && mlst_BeforeMenu[BeforeMenuCount-1] != MENUNAME_E.AbyssReadyMenu){
			//타운로비로 돌아가는 BGM
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(1, true);
		}

		if(BeforeMenuCount > 1  
		   && mlst_BeforeMenu[BeforeMenuCount-2] == MENUNAME_E.AbyssReadyMenu){
			//타운로비로 돌아가는 BGM
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(1, true);
		}

		// Each case builds its menu once. The prefab path is ms_MenuRoot plus the enum member's
		// name, the instance goes under mt_MenuGrid, and Init runs only on creation; SetActive and
		// Show run on every call. Renaming a MENUNAME_E member therefore changes which prefab is
		// loaded. Kinds without a case here create and show nothing.
		switch(MenuKind)
		{
		//소울 타워
		case MENUNAME_E.SoulTowerMenu:
			if(m_SoulTowerMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_SoulTowerMenu = miInstance.GetComponent<SoulTowerMenu>();
				m_SoulTowerMenu.Init();
			}
			m_SoulTowerMenu.gameObject.SetActive(true);
			m_SoulTowerMenu.Show();
			break;
		//인벤토리
		case MENUNAME_E.InventoryMenu:
			if(m_InventoryMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_InventoryMenu = miInstance.GetComponent<InventoryMenu>();
				m_InventoryMenu.Init();
			}
			m_InventoryMenu.gameObject.SetActive(true);
			m_InventoryMenu.Show();
			break;
		//HeroEquip
		case MENUNAME_E.HeroSelectCanvas:
			if(m_HeroSelectCanvas == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_HeroSelectCanvas = miInstance.GetComponent<HeroSelectCanvas>();
				m_HeroSelectCanvas.Init();
			}
			m_HeroSelectCanvas.gameObject.SetActive(true);
			m_HeroSelectCanvas.Show();
			break;
			//HeroPlace
		case MENUNAME_E.HeroPlaceMenu:
			// The hero placement background is loaded by a fixed name rather than the enum name,
			// and reset to unit scale at the grid origin. Later calls only reactivate it.
			if(mg_HeroPlaceBg == null)
			{
				UnityEngine.Object miPrefab2 = BundleResources.Load(ms_MenuRoot + "HeroPlaceBack");
				GameObject miInstance2 = (GameObject)Instantiate(miPrefab2,mv3_UICreatePos,Quaternion.identity);
				miInstance2.transform.SetParent(mt_MenuGrid);
				miInstance2.transform.localScale = Vector3.one;
				miInstance2.transform.localPosition = Vector3.zero;
				mg_HeroPlaceBg = miInstance2;
			}
			
			mg_HeroPlaceBg.SetActive(true);

			if(m_HeroPlaceMenu == null)
			{
				// The placement menu comes from a prefab reference on EpicTales and is placed at
				// the world origin. It gets no parent and no Init call.
				GameObject miInstance = (GameObject)Instantiate(EpicTales.s_Instance.HeroPlaceMenu,Vector3.zero,Quaternion.identity);
				m_HeroPlaceMenu = miInstance.GetComponent<HeroPlaceMenuManager>();
			}
			m_HeroPlaceMenu.gameObject.SetActive(true);
			m_HeroPlaceMenu.Show();
			break;

		//HeroStory
		case MENUNAME_E.HeroStoryMenu:
			if(m_HeroStoryMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_HeroStoryMenu = miInstance.GetComponent<HeroStoryMenu>();
				m_HeroStoryMenu.Init();
			}
			m_HeroStoryMenu.gameObject.SetActive(true);
			m_HeroStoryMenu.Show();
			break;

		//대전장
		case MENUNAME_E.ArenaMenu:
			if(m_ArenaMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_ArenaMenu = miInstance.GetComponent<ArenaMenu>();
				m_ArenaMenu.Init();
			}

			m_ArenaMenu.gameObject.SetActive(true);
			m_ArenaMenu.Show();
			break;

		//던전선택
		case MENUNAME_E.DungeonMenu:
			if(m_DungeonMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_DungeonMenu = miInstance.GetComponent<DungeonMenu>();
				m_DungeonMenu.Init();
			}
			m_DungeonMenu.gameObject.SetActive(true);
			m_DungeonMenu.Show();
			break;

		case MENUNAME_E.DungeonLobbyMenu:
			if(m_DungeonLobbyMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_DungeonLobbyMenu = miInstance.GetComponent<DungeonLobbyMenu>();
				m_DungeonLobbyMenu.Init();
			}
			m_DungeonLobbyMenu.gameObject.SetActive(true);
			m_DungeonLobbyMenu.Show();
			break;

	//소환사의 집
		case MENUNAME_E.SummonerHouseMenu:
			if(m_SummonerHouseMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_SummonerHouseMenu = miInstance.GetComponent<SummonerHouseMenu>();
				m_SummonerHouseMenu.Init();
			}

			m_SummonerHouseMenu.gameObject.SetActive(true);
			m_SummonerHouseMenu.Show();
			break;

		//프로덕션 의뢰소
		case MENUNAME_E.ProductionRequestMenu:
			if(m_ProductionRequestMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_ProductionRequestMenu = miInstance.GetComponent<ProductionRequestMenu>();
				m_ProductionRequestMenu.Init();
			}
			m_ProductionRequestMenu.gameObject.SetActive(true);
			m_ProductionRequestMenu.Show();
			break;

		//대장간
		case MENUNAME_E.ForgeMenu:
			if(m_ForgeMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_ForgeMenu = miInstance.GetComponent<ForgeMenu>();
				m_ForgeMenu.Init();
			}
			m_ForgeMenu.gameObject.SetActive(true);
			m_ForgeMenu.Show();
			break;
		
		//마법사 타워
		case MENUNAME_E.WizardTowerMenu:
			if(m_WizardTowerMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_WizardTowerMenu = miInstance.GetComponent<WizardTowerMenu>();
				m_WizardTowerMenu.Init();
			}
			m_WizardTowerMenu.gameObject.SetActive(true);
			m_WizardTowerMenu.Show();
			break;

		// 연합
		case MENUNAME_E.AllianceMenu:
			if(m_AllianceMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_AllianceMenu = miInstance.GetComponent<AllianceMenu>();
				m_AllianceMenu.Init();
			}
			m_AllianceMenu.gameObject.SetActive(true);
			m_AllianceMenu.Show();
			break;

		// 협력전
		case MENUNAME_E.CooperativeMenu:
			if(m_CooperativeMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_CooperativeMenu = miInstance.GetComponent<CooperativeMenu>();
				m_CooperativeMenu.Init();
			}
			m_CooperativeMenu.gameObject.SetActive(true);
			m_CooperativeMenu.Show();
			break;

		//HeroEquip
		case MENUNAME_E.HeroEquipMenu:
			// Showing the equip screen first makes sure hero placement and its background exist
			// and are visible under it. An already active placement menu is left as it is.
			if(m_HeroPlaceMenu == null)
			{
				if(mg_HeroPlaceBg == null)
				{
					UnityEngine.Object miPrefab2 = BundleResources.Load(ms_MenuRoot + "HeroPlaceBack");
					GameObject miInstance2 = (GameObject)Instantiate(miPrefab2,mv3_UICreatePos,Quaternion.identity);
					miInstance2.transform.SetParent(mt_MenuGrid);
					miInstance2.transform.localScale = Vector3.one;
					miInstance2.transform.localPosition = Vector3.zero;
					mg_HeroPlaceBg = miInstance2;
				}
				
				mg_HeroPlaceBg.SetActive(true);
				
				// This repeats the HeroPlaceMenu case's creation, since that case does not run for
				// this kind.
				GameObject miInstance = (GameObject)Instantiate(EpicTales.s_Instance.HeroPlaceMenu,Vector3.zero,Quaternion.identity);
				m_HeroPlaceMenu = miInstance.GetComponent<HeroPlaceMenuManager>();
				m_HeroPlaceMenu.gameObject.SetActive(true);
				m_HeroPlaceMenu.Show();
			}
			else if(m_HeroPlaceMenu.gameObject.activeSelf == false)
			{
				mg_HeroPlaceBg.SetActive(true);
				m_HeroPlaceMenu.gameObject.SetActive(true);
				m_HeroPlaceMenu.Show();
			}


			// m_isShowMenu was set to HeroEquipMenu above, so only the top entry decides here.
			// Hero selection on top is hidden but stays in the history.
			if(m_isShowMenu == MENUNAME_E.HeroEquipMenu && mlst_BeforeMenu[mlst_BeforeMenu.Count-1] == MENUNAME_E.HeroSelectCanvas)
			{
				BeforeMenuHide(MENUNAME_E.HeroSelectCanvas);
			}

			// HeroPlaceMenu is added at most once, and m_isShowMenu becomes HeroPlaceMenu. A
			// following ShowMenu(HeroPlaceMenu) therefore takes the already-shown branch and only
			// closes the newest popup.
			bool isHeroPlace = false;
			for(int i=0;i<mlst_BeforeMenu.Count;++i)
			{
				if(mlst_BeforeMenu[i]==MENUNAME_E.HeroPlaceMenu)
				{
					isHeroPlace=true;
					break;
				}
			}

			if(!isHeroPlace){
				mlst_BeforeMenu.Add(MENUNAME_E.HeroPlaceMenu);
			}
			m_isShowMenu = MENUNAME_E.HeroPlaceMenu;
			
			// Like the placement menu, the equip screen comes from an EpicTales prefab reference
			// and is not parented under mt_MenuGrid. Unlike it, Init runs once on creation.
			if(m_HeroEquipMenu == null)
			{
				GameObject miInstance = (GameObject)Instantiate(EpicTales.s_Instance.HeroEquipMenu,mv3_UICreatePos,Quaternion.identity);
				m_HeroEquipMenu = miInstance.GetComponent<HeroEquipMenu>();
				m_HeroEquipMenu.Init();
			}
			m_HeroEquipMenu.gameObject.SetActive(true);
			mg_HeroPlaceBg.SetActive(true);
			m_HeroEquipMenu.Show();
			break;

		//모험 메뉴
		case MENUNAME_E.AdventureMenu:
			if(m_AdventureMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_AdventureMenu = miInstance.GetComponent<AdventureMenu>();
				m_AdventureMenu.Init();
			}
			m_AdventureMenu.gameObject.SetActive(true);
			m_AdventureMenu.Show();
			break;

		//상점
		case MENUNAME_E.ShopMenu:
			if(m_ShopMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_ShopMenu = miInstance.GetComponent<ShopMenu>();
				m_ShopMenu.Init();
			}
			m_ShopMenu.gameObject.SetActive(true);
			m_ShopMenu.Show();
			break;

		case MENUNAME_E.AchievementMenu:
			if(m_AchievementMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_AchievementMenu = miInstance.GetComponent<AchievementMenu>();
				m_AchievementMenu.Init();
			}
			m_AchievementMenu.gameObject.SetActive(true);
			m_AchievementMenu.Show();
			break;


		case MENUNAME_E.MailMenu:
			if(m_MailMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_MailMenu = miInstance.GetComponent<MailMenu>();
				m_MailMenu.Init();
			}
			m_MailMenu.gameObject.SetActive(true);
			m_MailMenu.Show();
			break;

		case MENUNAME_E.CoinExchangeMenu:
			if(m_CoinExchangeMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_CoinExchangeMenu = miInstance.GetComponent<CoinExchangeMenu>();
				m_CoinExchangeMenu.Init();
			}
			m_CoinExchangeMenu.gameObject.SetActive(true);
			m_CoinExchangeMenu.Show();
			break;

		case MENUNAME_E.ProductionMenu:
			if(m_ProductionMenuManager == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_ProductionMenuManager = miInstance.GetComponent<ProductionMenuManager>();
				m_ProductionMenuManager.Init();
			}
			m_ProductionMenuManager.gameObject.SetActive(true);
			m_ProductionMenuManager.Show();
			break;

		case MENUNAME_E.AbyssMenu:
			if(m_AbyssMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_AbyssMenu = miInstance.GetComponent<AbyssMenu>();
				m_AbyssMenu.Init();
			}
			m_AbyssMenu.gameObject.SetActive(true);
			m_AbyssMenu.Show();
			// The abyss track (13) restarts unless the re-show branch above cleared bAbyssMenu.
			if(bAbyssMenu == true){
				EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(13, true);
			}
			break;
		
		case MENUNAME_E.AbyssReadyMenu:
			if(m_AbyssReadyMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_AbyssReadyMenu = miInstance.GetComponent<AbyssReadyMenu>();
				m_AbyssReadyMenu.Init();
			}
			m_AbyssReadyMenu.gameObject.SetActive(true);
			m_AbyssReadyMenu.Show();
			break;

		// No object is created or shown for this kind; only the history and the state set above
		// change.
		case MENUNAME_E.WorldMapMenu:
			break;

		case MENUNAME_E.FusionMenu:
			if(m_FusionMenuManager == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_FusionMenuManager = miInstance.GetComponent<FusionMenuManager>();
				m_FusionMenuManager.Init();
			}
			m_FusionMenuManager.gameObject.SetActive(true);
			m_FusionMenuManager.Show();
			break;

		case MENUNAME_E.BlueIslandMenu:
			if(m_BlueIslandMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_BlueIslandMenu = miInstance.GetComponent<BlueIslandMenu>();
				m_BlueIslandMenu.Init();
			}
			m_BlueIslandMenu.gameObject.SetActive(true);
			m_BlueIslandMenu.Show();
			break;
			
		case MENUNAME_E.RedIslandMenu:
			if(m_RedIslandMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MENUNAME_E.RedIslandMenu.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_RedIslandMenu = miInstance.GetComponent<RedIslandMenu>();
				m_RedIslandMenu.Init();
			}
			m_RedIslandMenu.gameObject.SetActive(true);
			m_RedIslandMenu.Show();
			break;

		case MENUNAME_E.LegendEquipMakeMenu:
			if(m_LegendEquipMakeMenu==null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_LegendEquipMakeMenu = miInstance.GetComponent<LegendEquipMakeMenu>();
				m_LegendEquipMakeMenu.Init();
			}
			m_LegendEquipMakeMenu.gameObject.SetActive(true);
			m_LegendEquipMakeMenu.Show();
			break;

		case MENUNAME_E.LegendEquipKeepMenu:
			if(m_LegendEquipKeepMenu==null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_LegendEquipKeepMenu = miInstance.GetComponent<LegendEquipKeepMenu>();
				m_LegendEquipKeepMenu.Init();
			}
			m_LegendEquipKeepMenu.gameObject.SetActive(true);
			m_LegendEquipKeepMenu.Show();
			break;

		case MENUNAME_E.AdmissionAdventureMenu:
			if(m_AdmissionAdventureMenu==null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_AdmissionAdventureMenu = miInstance.GetComponent<AdmissionAdventureMenu>();
				m_AdmissionAdventureMenu.Init();
			}
			m_AdmissionAdventureMenu.gameObject.SetActive(true);
			m_AdmissionAdventureMenu.Show();
			break;

		case MENUNAME_E.ChallengeMenu:
			if(m_ChallengeMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_ChallengeMenu = miInstance.GetComponent<ChallengeMenu>();
				m_ChallengeMenu.Init();
			}
			m_ChallengeMenu.gameObject.SetActive(true);
			m_ChallengeMenu.Show();
			break;

		case MENUNAME_E.VolcanoIslandMenu:
			if(m_VolcanoIslandMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_VolcanoIslandMenu = miInstance.GetComponent<VolcanoIslandMenu>();
				m_VolcanoIslandMenu.Init();
			}
			m_VolcanoIslandMenu.gameObject.SetActive(true);
			m_VolcanoIslandMenu.Show();
			break;

		
		case MENUNAME_E.TreasureEventMenu:
			if(m_TreasureEventMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_TreasureEventMenu = miInstance.GetComponent<TreasureEventMenu>();
				m_TreasureEventMenu.Init();
			}
			m_TreasureEventMenu.gameObject.SetActive(true);
			m_TreasureEventMenu.Show();
			break;


		case MENUNAME_E.EventBossMenu:
			if(m_EventBossMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_EventBossMenu = miInstance.GetComponent<EventBossMenu>();
				m_EventBossMenu.Init();
			}
			m_EventBossMenu.gameObject.SetActive(true);
			m_EventBossMenu.Show();
			break;

		case MENUNAME_E.EventBossDetailMenu:
			if(m_EventBossDetailMenu == null)
			{
				UnityEngine.Object miPrefab = BundleResources.Load(ms_MenuRoot + MenuKind.ToString());
				GameObject miInstance = (GameObject)Instantiate(miPrefab,mv3_UICreatePos,Quaternion.identity);
				miInstance.transform.SetParent(mt_MenuGrid);
				m_EventBossDetailMenu = miInstance.GetComponent<EventBossDetailMenu>();
				m_EventBossDetailMenu.Init();
			}
			m_EventBossDetailMenu.gameObject.SetActive(true);
			m_EventBossDetailMenu.Show();
			break;
		}

		// Recorded on every path that reaches the switch, whatever case ran.
		currentShowingCanvas = mg_MainMenuCanvas;
    }
	/// <summary>
	/// The menu object of a kind, or null while it has not been created.
	/// </summary>
	UIMenu GetMenu(MENUNAME_E MenuKind)
	{
		// Every kind that ShowMenu builds maps to its field here. NONE and any unlisted kind fall
		// through to null, which BeforeMenuHide treats as nothing to hide.
		switch(MenuKind)
		{
		case MENUNAME_E.SoulTowerMenu: return m_SoulTowerMenu;
		case MENUNAME_E.InventoryMenu: return m_InventoryMenu;
		case MENUNAME_E.HeroPlaceMenu: return m_HeroPlaceMenu;
		case MENUNAME_E.HeroSelectCanvas: return m_HeroSelectCanvas;
		case MENUNAME_E.HeroStoryMenu: return m_HeroStoryMenu;
		case MENUNAME_E.SummonerHouseMenu: return m_SummonerHouseMenu;
		case MENUNAME_E.DungeonMenu: return m_DungeonMenu;
		case MENUNAME_E.ProductionRequestMenu: return m_ProductionRequestMenu;
		case MENUNAME_E.ArenaMenu: return m_ArenaMenu;
		case MENUNAME_E.ForgeMenu: return m_ForgeMenu;
		case MENUNAME_E.WizardTowerMenu: return m_WizardTowerMenu;
		case MENUNAME_E.AllianceMenu: return m_AllianceMenu;
		case MENUNAME_E.CooperativeMenu: return m_CooperativeMenu;
		case MENUNAME_E.HeroEquipMenu: return m_HeroEquipMenu;
		case MENUNAME_E.AdventureMenu: return m_AdventureMenu;
		case MENUNAME_E.ShopMenu: return m_ShopMenu;
		case MENUNAME_E.AchievementMenu: return m_AchievementMenu;
		case MENUNAME_E.MailMenu: return m_MailMenu;
		case MENUNAME_E.CoinExchangeMenu: return m_CoinExchangeMenu;
		case MENUNAME_E.ProductionMenu: return m_ProductionMenuManager;
		case MENUNAME_E.AbyssMenu: return m_AbyssMenu;
		case MENUNAME_E.AbyssReadyMenu: return m_AbyssReadyMenu;
		case MENUNAME_E.WorldMapMenu: return m_WorldMapMenu;
		case MENUNAME_E.DungeonLobbyMenu: return m_DungeonLobbyMenu;
		case MENUNAME_E.FusionMenu: return m_FusionMenuManager;
		case MENUNAME_E.BlueIslandMenu: return m_BlueIslandMenu;
		case MENUNAME_E.RedIslandMenu: return m_RedIslandMenu;
		case MENUNAME_E.LegendEquipMakeMenu: return m_LegendEquipMakeMenu;
		case MENUNAME_E.LegendEquipKeepMenu: return m_LegendEquipKeepMenu;
		case MENUNAME_E.AdmissionAdventureMenu: return m_AdmissionAdventureMenu;
		case MENUNAME_E.ChallengeMenu: return m_ChallengeMenu;
		case MENUNAME_E.VolcanoIslandMenu: return m_VolcanoIslandMenu;
		case MENUNAME_E.TreasureEventMenu: return m_TreasureEventMenu;
		case MENUNAME_E.EventBossMenu: return m_EventBossMenu;
		case MENUNAME_E.EventBossDetailMenu: return m_EventBossDetailMenu;
		}
		return null;
	}

	/// <summary>
	/// Hides the menu of a kind that another screen replaces, leaving the history alone; hero
	/// placement takes its background with it.
	/// </summary>
	void BeforeMenuHide(MENUNAME_E MenuKind)
	{
		// A menu that was never built, or is already inactive, is skipped, so hiding the same kind
		// twice is harmless.
		UIMenu menu = GetMenu(MenuKind);
		if(menu != null && menu.gameObject.activeSelf)
			menu.Hide();
		// The background is turned off even when the placement menu itself was never built.
		if(MenuKind == MENUNAME_E.HeroPlaceMenu && mg_HeroPlaceBg != null)
			mg_HeroPlaceBg.SetActive(false);
	}

	/// <summary>
	/// ShowMenu's counterpart: hides the menu and takes it out of the history. The menu before it
	/// in the history is shown again (bAll, used while closing every menu, skips that); when no
	/// menu is left the lobby comes back.
	/// </summary>
	public void HideMenu(MENUNAME_E MenuKind, bool bAll = false)
	{
		// For hero placement this also turns off its background.
		BeforeMenuHide(MenuKind);
		// The equip screen lies over hero placement and has no history entry of its own.
		if(MenuKind == MENUNAME_E.HeroPlaceMenu && m_HeroEquipMenu != null)
			m_HeroEquipMenu.gameObject.SetActive(false);
		// List.Remove drops only the first matching entry. A kind that is not listed leaves the
		// history unchanged, but the rest of the method still runs.
		mlst_BeforeMenu.Remove(MenuKind);
		// Reset so the ShowMenu call below does not match the previous state and return early from
		// its already-shown branch.
		m_isShowMenu = MENUNAME_E.NONE;

		// Re-showing goes through the full ShowMenu path, which moves the entry to the end again
		// and reruns the track checks. For example, removing ArenaMenu from [DungeonMenu,
		// ArenaMenu] leaves [DungeonMenu] and shows DungeonMenu. With bAll the remaining menus
		// stay hidden, and the lobby returns only when a call empties the history.
		if(mlst_BeforeMenu.Count > 0)
		{
			if(!bAll)
				ShowMenu(mlst_BeforeMenu[mlst_BeforeMenu.Count-1]);
			return;
		}

		// Undoes the first steps of ShowMenu; reached only when the history is empty.
		mg_MainMenuBtnCanvas.SetActive(true);
		mg_MainMenuLowBtnCanvas.SetActive(true);
		MainMenuCharManager.sInstance.ShowCharList(true);
		MenuBackBtnCanvas.s_Instance.Show(false);
		GoodsCanvas.s_Instance.SwitchTopBtn(true);
	}

	/// <summary>
	/// The back button: closes the equip screen when it lies over hero placement, otherwise the
	/// menu on top of the history.
	/// </summary>
	public void NowMenuHide()
	{
		// The equip screen is checked first because it has no history entry; closing the top entry
		// instead would close the menu under it. With no equip screen and an empty history,
		// nothing happens.
		if(m_HeroEquipMenu != null && m_HeroEquipMenu.gameObject.activeSelf)
			m_HeroEquipMenu.HideMenu();
		else if(mlst_BeforeMenu.Count > 0)
			HideMenu(mlst_BeforeMenu[mlst_BeforeMenu.Count-1]);
	}

	/// <summary>
	/// Drops the achievement menu after a mission button led elsewhere: it leaves the history,
	/// and while it is still the menu on top it closes as the back button would close it.
	/// </summary>
	public void DelAchievementMenu()
	{
		// On top, it closes through HideMenu, so the menu before it is shown again, or the lobby
		// returns if none is left.
		if(mlst_BeforeMenu.Count > 0 && mlst_BeforeMenu[mlst_BeforeMenu.Count-1] == MENUNAME_E.AchievementMenu)
		{
			HideMenu(MENUNAME_E.AchievementMenu);
			return;
		}
		// Not on top: its first entry leaves the history and it is hidden, while the menu on top
		// stays as it is.
		mlst_BeforeMenu.Remove(MENUNAME_E.AchievementMenu);
		BeforeMenuHide(MENUNAME_E.AchievementMenu);
	}

	/// <summary>
	/// True while a menu or a recorded popup covers the lobby.
	/// </summary>
	public bool GetIsShowMenuORPopup()
	{
		// Either condition alone is enough. A popup counts whenever getPopupState reports anything
		// other than NONE.
		return mlst_BeforeMenu.Count > 0 || getPopupState() != POPUPNAME_E.NONE;
	}

	/// <summary>
	/// The menu back button is refused in the same cases as the device back key: while an effect
	/// blocks it, a request is pending, a tutorial runs or the splash is up.
	/// </summary>
	public bool DontClickMenuBack()
	{
		// Any one condition refuses the button. GoodsCanvas is checked for null, so without it
		// only the EpicTales conditions apply.
		EpicTales tales = EpicTales.s_Instance;
		return (GoodsCanvas.s_Instance != null && GoodsCanvas.s_Instance.bNotClickEscape)
			|| tales.mg_NetWorkCircleLoading.activeSelf || tales.isTutorial || tales.splashScreen.gameObject.activeSelf;
	}

	/// <summary>
	/// Opens the party selection for adventure stage stageNum of map mapNum, as a stage cell would.
	/// False, with nothing opened, when the stage is unknown or not playable yet; bForce (the
	/// tutorial) skips those checks.
	/// </summary>
	public bool CallStageByNumber(int mapNum, int stageNum, bool bForce = false)
	{
		if(!bForce)
		{
			// An unknown map, or a stage the map does not have, refuses.
			if(!EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(mapNum)
				|| EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mapNum].GetStageElement(stageNum) == null)
				return false;
			// Only None and AlreadyClear pass; any other clear state refuses.
			eAdventureClear clear = EpicTales.s_Instance.GetAdventureClear(mapNum, stageNum);
			if(clear != eAdventureClear.None && clear != eAdventureClear.AlreadyClear)
				return false;
		}

		// The stage is recorded before the popup is shown and set up, the same order the dungeon
		// check uses.
		EpicTales.s_Instance.stageInfo.SetStageInfo(mapNum, stageNum);
		ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
		m_NineUnitSelectPopup.SettingPopup();
		return true;
	}

	/// <summary>
	/// Opens the party selection for dungeon stage stageNum of map mapNum. False, with nothing
	/// opened, when the dungeon is closed today, the lord level is too low or no tries are left;
	/// bForce skips those checks.
	/// </summary>
	public bool DoPlayDungeonCheck(int mapNum, int stageNum, bool bForce = false)
	{
		// Unlike CallStageByNumber, the map and stage must exist even with bForce.
		if(!EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic.ContainsKey(mapNum))
			return false;
		DungeonElement dungeon = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[mapNum];
		StageElement stage = dungeon.GetStageElement(stageNum);
		if(stage == null)
			return false;
		if(!bForce)
		{
			// m_IntervalWeek indexes OpenDay.
			int day = EpicTales.s_Instance.m_IntervalWeek;
			// A missing list, or an index past its end, counts as open. With seven flags and day
			// 3, OpenDay[3] decides; with five flags and day 6, the dungeon is open.
			bool bOpenToday = dungeon.OpenDay == null || dungeon.OpenDay.Count <= day || dungeon.OpenDay[day];
			// RequireLv 30 against lord level 25 refuses, as does a remaining count from
			// GetDungeonCnt of 0 or less.
			if(!bOpenToday || stage.RequireLv > EpicTales.s_Instance.m_iLordLevel || EpicTales.s_Instance.GetDungeonCnt(mapNum) <= 0)
				return false;
		}

		// From here on it is identical to the adventure entry: the stage is recorded, then the
		// party selection popup is shown and set up.
		EpicTales.s_Instance.stageInfo.SetStageInfo(mapNum, stageNum);
		ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
		m_NineUnitSelectPopup.SettingPopup();
		return true;
	}
}
