/*
 * Turns one tap on a tutorial highlight into the game action that button stands for, then hands
 * control back to the tutorial flow. Each instance carries a btn value, and Click first clears
 * EpicTales.s_Instance.isTutorial, then runs the matching UI call through the UIManager, EpicTales
 * or GoodsCanvas singletons. After the action it deactivates itself and the shared
 * tutorialTouchMgr object. Last, it decides whether to advance the tutorial. It starts
 * EpicTales.CoTutoEnd when m_tutoGuideIdx is positive, and it either starts CoTutoEnd or shows a
 * TutoDialogue depending on which eTutorial step IsTutorial reports and which button was pressed.
 */
using UnityEngine;
using Locus;
using Locus.NetMessage;

public class TutorialTouchInfo : MonoBehaviour
{
    /// <summary>
    /// Chooses which branch Click runs and which step rule below can fire. As a public field of a
    /// MonoBehaviour it is serialized by Unity, so each highlight object can carry its own value.
    /// </summary>
    public eTutorialBtn btn;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Takes no arguments, which is the signature Unity UI events can call. Every call ends by
    /// hiding this object and the touch manager, whatever btn holds.
    /// </summary>
    public void Click()
    {
        // Cleared on every click before any branch runs, whatever btn is. Nothing in this method
        // sets it back to true.
        EpicTales.s_Instance.isTutorial = false;

        // First test of an else-if chain, so at most one action runs per click. A btn value with
        // no branch performs no action but still goes through the hiding and step handling at the
        // end.
        if (btn == eTutorialBtn.Summon)
        {
            // The summon step buys through the shop menu's tutorial purchase instead of waiting
            // for the player to pick an item.
            UIManager.s_Instance.m_ShopMenu.BuyTutoShop();
        }
        else if (btn == eTutorialBtn.Back)
        {
            // Hides only the menu currently on top, unlike HomeMenu, which calls AllMenuHide.
            UIManager.s_Instance.NowMenuHide();
        }
        
        else if(btn == eTutorialBtn.ShopMenu)
        {
            // The shop menu is shown first, and SettingMenu is then called on the same m_ShopMenu
            // reference to fill it.
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
            UIManager.s_Instance.m_ShopMenu.SettingMenu();
        }
        else if (btn == eTutorialBtn.HeroMenu)
        {
            // Opens the same canvas as MainHeroMenu. The two values differ only in which tutorial
            // steps react to them below.
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
        }
        else if (btn == eTutorialBtn.SeedHeroTab)
        {
            // Acts only when the hero select canvas exists and its GameObject is active. Otherwise
            // the click does nothing here but still runs the end-of-click handling.
            if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true)
            {
                // Re-sorts the hero list using the Avatar ordering key.
                UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.Avatar);
            }
        }
        else if (btn == eTutorialBtn.MainHeroMenu)
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
        }
        else if (btn == eTutorialBtn.HomeMenu)
        {
            UIManager.s_Instance.AllMenuHide();
        }
        else if (btn == eTutorialBtn.DohaHeroSelect)
        {
            // Uses the same active-canvas guard as SeedHeroTab, so the selection is skipped when
            // the canvas is closed.
            if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true)
            {
                // The hero is looked up by the fixed key 10004 in the prototype data, not taken
                // from anything the player tapped.
                HeroElement heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[10004];
                UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(true, heroElement);
            }
        }
        else if (btn == eTutorialBtn.DohaHeroWakeUp)
        {
            // Plays the reincarnation effect on the base object for key 10004, then writes that
            // object's fields directly on the client.
            UIManager.s_Instance.ShowReincarnationEff(EpicTales.s_Instance.baseObjDic[10004]);
            // Sets the grade to the hero's startGrade from its element data, then sets upgrade and
            // level to 1 and soul stones to 0.
            EpicTales.s_Instance.baseObjDic[10004].m_iGrade = EpicTales.s_Instance.baseObjDic[10004].heroElement.startGrade;
            EpicTales.s_Instance.baseObjDic[10004].m_iUpgrade = 1;
            EpicTales.s_Instance.baseObjDic[10004].m_iHeroLevel = 1;
            EpicTales.s_Instance.baseObjDic[10004].m_iSoulStone = 0;
            // Called only after all four fields are written, so the stat update sees the new
            // grade, upgrade, level and soul stone values.
            EpicTales.s_Instance.baseObjDic[10004].SetUpdateCharStat();
            // After the stats change, the notify data and the hero place menu's grade stars are
            // refreshed.
            EpicTales.s_Instance.m_InfoNotifyData.setNotify();
            UIManager.s_Instance.m_HeroPlaceMenu.GradeStarUpdate();

            // Rebuilds the hero place menu for the woken hero, passing the heroID from the same
            // base object.
            UIManager.s_Instance.m_HeroPlaceMenu.ReSetting(EpicTales.s_Instance.baseObjDic[10004].heroElement.heroID);
        }
        
        else if(btn == eTutorialBtn.WorldMap)
        {
            // Shows the admission adventure menu and fills it with SettingMenu.
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            // The reset comes after SettingMenu, so that call still sees the previous
            // mi_LastMaterialItemVnum. Only later readers see 0.
            EpicTales.s_Instance.m_SaveMenuInfo.mi_LastMaterialItemVnum = 0;
        }
        else if (btn == eTutorialBtn.AdventureMenu)
        {
            // currentKind and currentActNum are assigned before SettingMenu, so the menu is built
            // for the Adventure kind at act 0.
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
            UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
            UIManager.s_Instance.m_AdventureMenu.currentActNum = 0;
            UIManager.s_Instance.m_AdventureMenu.SettingMenu();
        }
        else if (btn == eTutorialBtn.Stage1Click)
        {
            // Takes the first stage (index 0) of adventure 1001 and stores 1001 with that stage's
            // StageNum in stageInfo. The party popup is opened only after that. Stage2Click does
            // the same with index 1.
            StageElement stageElement = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[1001].stageElement[0];
            EpicTales.s_Instance.stageInfo.SetStageInfo(1001, stageElement.StageNum);
            // Opens the nine-unit selection popup with false as the second argument, then fills it
            // with SettingPopup.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
            UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
        }
        else if (btn == eTutorialBtn.RolandHeroSlotClick)
        {
            // A slot value of 0 clicks user tab 3. Any other value, including negatives, clicks
            // tab 6.
            if (EpicTales.s_Instance.tutorialTouchMgr.iHeroSlot == 0)
            {
                UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.userTabs[3].ClickUserTab();
            }
            else
            {
                UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.userTabs[6].ClickUserTab();
            }
        }
        else if( btn == eTutorialBtn.RolandBattleHeroSelect )
        {
            // Scans the hero panel cells for the first one whose charVNum is 11001. If no cell
            // matches, nothing is selected and the party is left as it was.
            for (int i = 0; i < UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.heroPanelScoller.Count; i++)
            {
                // An explicit cast, so any cell in the scroller that is not a
                // NineUnitPanelCellInfo raises an InvalidCastException.
                NineUnitPanelCellInfo cell = (NineUnitPanelCellInfo)UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.heroPanelScoller[i];
                if (cell.charVNum == 11001)
                {
                    // The panel's click index is set first, then SettingSelectTab gets the cell.
                    UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.SetCurrentClickTabIdx(cell.idx);
                    UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.SettingSelectTab(cell);
                    // Writes the hero into m_heroVnum at the slot given by the user tab's
                    // currentClickUserTabIdx, as it stands after SettingSelectTab.
                    EpicTales.s_Instance.m_heroVnum[UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.currentClickUserTabIdx] = cell.charVNum;
                    // Battle power text and alarm images are refreshed only after the party array
                    // changes, so they reflect the new member.
                    UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.SettingBattlePowerText();
                    UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.AllCheckCharAlarmImage();
                    // Stops at the first match, so later cells with the same charVNum are never
                    // used.
                    break;
                }
            }
        }
        else if( btn == (eTutorialBtn.AutoMatchClick))
        {
            // Lets the popup place the heroes automatically instead of having the player position
            // each one.
            UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.ClickAutoBatchPositionBtn();
        }
        else if(btn == (eTutorialBtn.ChangeClick))
        {
            // Calls SetStageParty(true), the same call ChangeNetworkClick makes below.
            UIManager.s_Instance.m_NineUnitSelectPopup.SetStageParty(true);
        }
        else if (btn == (eTutorialBtn.ChangeNetworkClick))
        {
            UIManager.s_Instance.m_NineUnitSelectPopup.SetStageParty(true);
        }
        else if( btn == (eTutorialBtn.BattleStart))
        {
            // Starts the battle through the popup's start-button component, just as a tap on that
            // button would.
            UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn.StartBattle();
        }
        else if (btn == (eTutorialBtn.Main))
        {
            // The splash is hidden before GoToMain is called.
            EpicTales.s_Instance.splashScreen.ShowSplash(false);
            EpicTales.s_Instance.GoToMain();
        }
        else if (btn == eTutorialBtn.AchievementMenu)
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AchievementMenu);
            // As with the other menus, SettingMenu runs after ShowMenu on the same menu reference.
            UIManager.s_Instance.m_AchievementMenu.SettingMenu();
        }
        else if (btn == eTutorialBtn.AchievementTake)
        {
            // The argument is a fixed 6 rather than the achievement the player would pick.
            UIManager.s_Instance.m_AchievementMenu.GetAchievementItem(6);         // 튜토리얼에서 임의로 접근할
        }
        else if (btn == eTutorialBtn.AchievementPopupCloseBtn)
        {
            UIManager.s_Instance.m_AchievementRewardPopup.HidePopup();
        }
        else if(btn == (eTutorialBtn.SideMenuBtn))
        {
            // Opens the side menu through the GoodsCanvas singleton instead of UIManager.
            GoodsCanvas.s_Instance.ClickRightMenuBtn();
        }
        else if(btn == (eTutorialBtn.RolandHeroSelect))
        {
            // Same guard and selection as DohaHeroSelect, but with hero key 11001.
            if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true)
            {
                HeroElement heroElement = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[11001];
                UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(true , heroElement);
            }
        }
        else if (btn == (eTutorialBtn.Equip1Select))
        {
            // Equip1Select to Equip3Select click equipment buttons 0, 1 and 2 of the hero place
            // menu.
            UIManager.s_Instance.m_HeroPlaceMenu.m_EquipBtn[0].Click();
        }
        else if (btn == (eTutorialBtn.Equip2Select))
        {
            UIManager.s_Instance.m_HeroPlaceMenu.m_EquipBtn[1].Click();
        }
        else if (btn == (eTutorialBtn.Equip3Select))
        {
            UIManager.s_Instance.m_HeroPlaceMenu.m_EquipBtn[2].Click();
        }
        else if (btn == (eTutorialBtn.EquipReinforcementBtn))
        {
            // EquipReinforcementBtn and EquipUpgradeBtn both call ClickReinforce. They differ only
            // in which tutorial step the tutorial uses them in.
            UIManager.s_Instance.m_HeroEquipMenu.ClickReinforce();
        }
        else if (btn == (eTutorialBtn.EquipReinforcementPopupClose))
        {
            UIManager.s_Instance.m_HeroEquipReinforcePopup.ClickClose();
        }
        else if (btn == (eTutorialBtn.EquipPopupUpgradeBtn))
        {
            // Confirms the equipment grade-up question popup as if OK were tapped.
            UIManager.s_Instance.m_HeroEquipGradeUpAskPopup.ClickOk();
        }
        else if (btn == (eTutorialBtn.EquipUpgradeBtn))
        {
            // Same call as EquipReinforcementBtn above.
            UIManager.s_Instance.m_HeroEquipMenu.ClickReinforce();
        }
        else if (btn == (eTutorialBtn.EquipUpgradePopupClose))
        {
            UIManager.s_Instance.m_HeroPlaceEquipGradeUpPopup.ClickClose();
        }
        else if (btn == (eTutorialBtn.HeroListEquip1Select))
        {
            // The hero comes from baseObjDic[11001], the player's object, rather than from the
            // prototype dictionary used by RolandHeroSelect. The last argument picks equipment
            // slot 0, 1 or 2 across these three branches.
            UIManager.s_Instance.m_HeroSelectCanvas.SelectEquip(true, EpicTales.s_Instance.baseObjDic[11001].heroElement, 0);
        }
        else if (btn == (eTutorialBtn.HeroListEquip2Select))
        {
            UIManager.s_Instance.m_HeroSelectCanvas.SelectEquip(true, EpicTales.s_Instance.baseObjDic[11001].heroElement, 1);
        }
        else if (btn == (eTutorialBtn.HeroListEquip3Select))
        {
            UIManager.s_Instance.m_HeroSelectCanvas.SelectEquip(true, EpicTales.s_Instance.baseObjDic[11001].heroElement, 2);
        }
        else if (btn == (eTutorialBtn.ReinforcementMaterial1Select))
        {
            // Always picks the first reinforcement material slot.
            UIManager.s_Instance.m_HeroEquipMenu.ClickMaterial(0);
        }
        else if (btn == (eTutorialBtn.StageRight1Select))
        {
            // 강제로 보스 스테이지는 못가게 하기
            UIManager.s_Instance.CallStageByNumber(1001, 100102, true);
        }
        else if(btn == (eTutorialBtn.CamiHeroSlotClick))
        {
            // Cami's slot is user tab 1, fixed rather than chosen through iHeroSlot as Roland's
            // is.
            UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.userTabs[1].ClickUserTab();
        }
        else if (btn == (eTutorialBtn.CamiBattleHeroSelect))
        {
            // Takes whatever cell comes first in the hero panel, without the charVNum check used
            // for RolandBattleHeroSelect. After that it repeats the same selection and refresh
            // steps.
            NineUnitPanelCellInfo cell = (NineUnitPanelCellInfo)UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.heroPanelScoller[0];
            UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.SetCurrentClickTabIdx(cell.idx);
            UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.SettingSelectTab(cell);
            // As in the Roland branch, the slot written is the user tab's currentClickUserTabIdx
            // after SettingSelectTab.
            EpicTales.s_Instance.m_heroVnum[UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.currentClickUserTabIdx] = cell.charVNum;
            UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.SettingBattlePowerText();
            UIManager.s_Instance.m_NineUnitSelectPopup.userTabManager.AllCheckCharAlarmImage();
        }
        else if(btn == (eTutorialBtn.Stage2Click))
        {
            // Same as Stage1Click except it uses the adventure's second stage, index 1.
            StageElement stageElement = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[1001].stageElement[1];
            EpicTales.s_Instance.stageInfo.SetStageInfo(1001, stageElement.StageNum);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
            UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
        }
        else if (btn == (eTutorialBtn.RolandPopupUpgradeBtn))
        {
            // Confirms the hero upgrade question popup. RolandUpgradeBtn opens that popup.
            UIManager.s_Instance.m_HeroUpGradeAskPopup.ClickOk();
        }
        else if (btn == (eTutorialBtn.RolandUpgradeBtn))
        {
            // Opens the upgrade question popup rather than upgrading directly. The upgrade itself
            // is confirmed by RolandPopupUpgradeBtn.
            UIManager.s_Instance.m_HeroPlaceMenu.ShowHeroUpGradeAskPopup();
        }
        else if (btn == (eTutorialBtn.RolandUpgradePopupClose))
        {
            UIManager.s_Instance.m_HeroUpgradePopup.HidePopup();
        }
        else if (btn == (eTutorialBtn.SkillTabClick))
        {
            // Switches the hero place menu's right panel to the Skill sub menu.
            UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(HeroPlaceRightMenu_E.Skill);
        }
        else if (btn == (eTutorialBtn.CompanionFriend))
        {
            // Selects the first friend in the adventure friend list as the companion.
            UIManager.s_Instance.m_NineUnitSelectPopup.fiveEnemyTabManager.adventureFriendManager.SettingSelectIdx(0);
        }
        else if (btn == (eTutorialBtn.TutoRewardPopupClose))
        {
            UIManager.s_Instance.m_TutorialRewardPopup.HidePopup();
        }
        else if (btn == (eTutorialBtn.TrainingClick))
        {
            // The training branches run in order: open the school, open slot 0's hero picker,
            // choose hero 0, confirm, raise the step once per click, then start training.
            UIManager.s_Instance.m_ProductionMenuManager.CllickTrainingSchool();
        }
        else if (btn == (eTutorialBtn.TrainingSlotClick))
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.ShowHeroSelectPopup(0);
        }
        else if (btn == (eTutorialBtn.TrainingHeroClick))
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.detailPopup.OnSelectTrainingHero(0);
        }
        else if (btn == (eTutorialBtn.TrainingHeroPopupClose))
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.detailPopup.CompleteSelect();
        }
        else if (btn == (eTutorialBtn.TrainingPlusBtnClick))
        {
            // Each click raises the training step by exactly one.
            UIManager.s_Instance.m_TrainingShcoolPopup.detailPopup.IncTrainingStep();
        }
        else if (btn == (eTutorialBtn.TrainingStartClick))
        {
            UIManager.s_Instance.m_TrainingShcoolPopup.detailPopup.DoTraining();
        }
        else if (btn == (eTutorialBtn.FriendRecruitmentClick))
        {
            // Selects cooperative menu button index 1.
            UIManager.s_Instance.m_CooperativeMenu.ClickMenuBtn(1);
        }
        else if (btn == (eTutorialBtn.FoodClick))
        {
            // Feeds with the first food cell only.
            UIManager.s_Instance.m_HeroPlaceFoodPopup.m_HeroPlaceFoodItemCell[0].ClickGuideEat();
        }
        else if (btn == (eTutorialBtn.TownSlotClick))
        {
            // Town dispatch uses hero slot 0, hero 0 in the selection list, then the dispatch
            // button.
            UIManager.s_Instance.m_TownPopup.ClickHeroSlot(0);
        }
        else if (btn == (eTutorialBtn.TownHeroClick))
        {
            UIManager.s_Instance.m_TownPopup.m_HeroSelect.HeroSelect(0);
        }
        else if (btn == (eTutorialBtn.TownDispatchClick))
        {
            UIManager.s_Instance.m_TownPopup.m_HeroSelect.ClickDispatch();
        }
        else if (btn == (eTutorialBtn.PortExchangeClick))
        {
            // ClickExchange runs before the scan, so the scroller is read after that call.
            UIManager.s_Instance.m_PortPopup.ClickExchange();

            // This instance is only what remains when the scroller is empty. Otherwise each pass
            // of the loop replaces it.
            PortExchangeItemCellInfo cellInfo = new PortExchangeItemCellInfo();

            // If no cell has Vnum 60360, cellInfo is left holding the last cell visited. The focus
            // then goes to that cell's index.
            for (int i = 0; i < UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ReuseableScroller.Count; ++i)
            {
                cellInfo = (PortExchangeItemCellInfo)UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ReuseableScroller[i];

                if (cellInfo.m_ProtoItem.Vnum == 60360)        // 조각을 선택한다. (만약에 조각이 시작으로 오지 않는다면 유의.)
                {
                    break;
                }
            }

            // Scrolls the exchange list to the chosen cell's mi_Index.
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ReuseableScroller.FocusIndex(cellInfo.mi_Index);
        }
        else if (btn == (eTutorialBtn.PortItemClick))
        {
            // Repeats PortExchangeClick's search for Vnum 60360 with the same fallback, but
            // without calling ClickExchange first.
            PortExchangeItemCellInfo cellInfo = new PortExchangeItemCellInfo();

            for (int i = 0; i < UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ReuseableScroller.Count; ++i)
            {
                cellInfo = (PortExchangeItemCellInfo)UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ReuseableScroller[i];

                if (cellInfo.m_ProtoItem.Vnum == 60360)        // 조각을 선택한다. (만약에 조각이 시작으로 오지 않는다면 유의.)
                {
                    break;
                }
            }

            // The count popup's GameObject is activated before SettingPopup fills it with the
            // item, its index and its current select count.
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ItemCountPopup.gameObject.SetActive(true);
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ItemCountPopup.SettingPopup(cellInfo.m_ProtoItem, cellInfo.mi_Index , cellInfo.mi_SelectCount);

        }
        else if (btn == (eTutorialBtn.PortPlusClick))
        {
            // Each click raises the count once, through the popup's own plus handler.
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ItemCountPopup.ClickPlus();

        }
        else if (btn == (eTutorialBtn.PortPlusPopupCloseClick))
        {
            // Confirms the chosen count. PortExchangeEndClick then confirms the whole exchange,
            // and PortExchangePopupClose leaves it.
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().m_ItemCountPopup.ClickOk();
        }
        else if (btn == (eTutorialBtn.PortExchangeEndClick))
        {
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().ClickOk();
        }
        else if(btn == (eTutorialBtn.PortExchangePopupClose))
        {
            UIManager.s_Instance.m_PortPopup.GetPortExchangePopup().ClickExit();
        }
        else if (btn == (eTutorialBtn.PortSlotClick))
        {
            // Opens the first port item cell. The next two branches then buy that item and collect
            // it.
            UIManager.s_Instance.m_PortPopup.m_PortItemCell[0].Click();
        }
        else if (btn == (eTutorialBtn.PortBuyPopupCloseClick))
        {
            UIManager.s_Instance.m_PortPopup.PortItemBuy();
        }
        else if (btn == (eTutorialBtn.PortBuyResultCloseClick))
        {
            UIManager.s_Instance.m_PortPopup.PortItemGet();
        }
        else if (btn == (eTutorialBtn.MagicSlotClick))
        {
            // Gathers the MakeItemCell components under the scroller's child named Grid.
            // GetComponentsInChildren without an argument skips inactive objects, so hidden cells
            // are not searched.
            MakeItemCell[] cells = UIManager.s_Instance.m_MagicsocietyPopup.m_ReuseableScroller.transform.FindChild("Grid").GetComponentsInChildren<MakeItemCell>();

            // Goes by each cell's mi_CellIndex instead of its place in the array, since the array
            // order follows the hierarchy.
            for (int i = 0; i < cells.Length; ++i)
            {
                if (cells[i].mi_CellIndex == 0)        // 어린 소환권을 선택한다. (만약에 어린 소환권이 시작으로 오지 않는다면 유의.)
                {
                    // Clicks only the first cell whose index is 0. If none matches, nothing is
                    // clicked.
                    cells[i].ClickItem(0);
                    break;
                }
            }
        }
        else if (btn == (eTutorialBtn.MagicProductClick))
        {
            // Starts making the item chosen by MagicSlotClick.
            UIManager.s_Instance.m_MagicsocietyPopup.ClickMake();
        }
        else if (btn == (eTutorialBtn.FusionAddClick))
        {
            // Opens the soul stone point-add flow. The next three branches pick inventory cells 0,
            // 1 and 2, and FusionPopupAddClick completes it.
            UIManager.s_Instance.m_FusionMenuManager.ClickPointAdd();
        }
        else if(btn == (eTutorialBtn.FusionAddPopupSlot1Click))
        {
            UIManager.s_Instance.m_FusionSoulStoneInvenPopup.SelectCell(0);
        }
        else if (btn == (eTutorialBtn.FusionAddPopupSlot2Click))
        {
            UIManager.s_Instance.m_FusionSoulStoneInvenPopup.SelectCell(1);
        }
        else if (btn == (eTutorialBtn.FusionAddPopupSlot3Click))
        {
            UIManager.s_Instance.m_FusionSoulStoneInvenPopup.SelectCell(2);
        }
        else if (btn == (eTutorialBtn.FusionPopupAddClick))
        {
            UIManager.s_Instance.m_FusionSoulStoneInvenPopup.ClickComplete();
        }
        else if (btn == (eTutorialBtn.FusionExchangeClick))
        {
            // Upgrade and extraction both act on fusion entry 0. The extraction popup is then
            // confirmed with argument 1.
            UIManager.s_Instance.m_FusionMenuManager.ClickUpgrade(0);
        }
        else if (btn == (eTutorialBtn.FusionExchangePopupClick))
        {
            UIManager.s_Instance.m_FusionExchangePopup.ClickExchange();
        }
        else if (btn == (eTutorialBtn.FusionExtractionClick))
        {
            UIManager.s_Instance.m_FusionMenuManager.ClickExtraction(0);
        }
        else if (btn == (eTutorialBtn.FusionExtractionPopupClick))
        {
            UIManager.s_Instance.m_FusionExtractionPopup.ClickExtraction(1);
        }
        else if (btn == (eTutorialBtn.MineStartClick))
        {
            // Resets the mine before the rocks are opened. MineSlot1Click to MineSlot5Click then
            // click rock cells 7, 12, 14, 11 and 16 in that order.
            UIManager.s_Instance.m_MinePopup.ClickResetMine();
        }
        else if (btn == (eTutorialBtn.MineSlot1Click))
        {
            UIManager.s_Instance.m_MinePopup.m_RockCells[7].Click();
        }
        else if (btn == (eTutorialBtn.MineSlot2Click))
        {
            UIManager.s_Instance.m_MinePopup.m_RockCells[12].Click();
        }
        else if (btn == (eTutorialBtn.MineSlot3Click))
        {
            UIManager.s_Instance.m_MinePopup.m_RockCells[14].Click();
        }
        else if (btn == (eTutorialBtn.MineSlot4Click))
        {
            UIManager.s_Instance.m_MinePopup.m_RockCells[11].Click();
        }
        else if (btn == (eTutorialBtn.MineSlot5Click))
        {
            UIManager.s_Instance.m_MinePopup.m_RockCells[16].Click();
        }
        // Deactivation comes after the action, so the branches above ran while this object was
        // still active. Code after this line in the same call still runs.
        this.gameObject.SetActive(false);
        // The touch manager object is hidden too, so its iHeroSlot value is read only by the
        // earlier branch and not after this point.
        EpicTales.s_Instance.tutorialTouchMgr.gameObject.SetActive(false);

        // Any positive guide index ends the guide step here, whatever btn is and whatever
        // eTutorial step is active. This runs before the step checks below.
        if(EpicTales.s_Instance.m_tutoGuideIdx > 0)
        {
            // Started on the EpicTales singleton because this object was just deactivated, and
            // Unity will not start a coroutine on a MonoBehaviour whose GameObject is inactive.
            EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
        }

        // -------------------------------------------------------------------유일한 튜토리얼---------------------------------------------------------------------------------
        if (EpicTales.IsTutorial(eTutorial.Step0_E))
        {
            // Inside Step0_E, ShopMenu advances the tutorial only when isResetMarathon is true.
            // Otherwise opening the shop alone does not end the step.
            if (btn == eTutorialBtn.ShopMenu && EpicTales.s_Instance.isResetMarathon == true)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.Back)
            {
                // Back ends the step only at particular tutorial step numbers. The sets for the
                // two isResetMarathon states are offset by one.
                if (EpicTales.s_Instance.isResetMarathon == false)
                {
                    // With no reset, steps 5, 10 and 11 advance. Step 4, for example, falls
                    // through without ending.
                    if (EpicTales.m_tutoStep == 5 || EpicTales.m_tutoStep == 10 || EpicTales.m_tutoStep == 11)
                    {
                        EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
                    }
                }
                else
                {
                    // With a reset, steps 4, 9 and 10 advance. Step 10 ends in both modes, while
                    // step 5 ends only when there is no reset.
                    if (EpicTales.m_tutoStep == 4 || EpicTales.m_tutoStep == 9 || EpicTales.m_tutoStep == 10)
                    {
                        EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
                    }
                }
            }
            // The summons and the wake-up play their effect and lead on to the next step.
            else if (btn == eTutorialBtn.SeedHeroTab || btn == eTutorialBtn.Summon || btn == eTutorialBtn.DohaHeroWakeUp)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.AdventureMenu)
            {
                // Each of the remaining Step0_E buttons ends the current part as soon as its
                // action has run.
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.Stage1Click)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandHeroSlotClick)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandBattleHeroSelect)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.AutoMatchClick)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.SideMenuBtn)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.HomeMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------업적 보상받기---------------------------------------------------------------------------------
        else if( EpicTales.IsTutorial(eTutorial.Step1_E) )
        {
            // Step1_E reacts only to the world map, adventure menu and first stage taps. Any other
            // button runs its action but does not advance.
            if (btn == eTutorialBtn.WorldMap)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if(btn == eTutorialBtn.AdventureMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.Stage1Click)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------업적 보상받기---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step2_E))
        {
            // Only opening the achievement menu advances Step2_E. AchievementTake gets no step
            // reaction here.
            if (btn == eTutorialBtn.AchievementMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------영웅 육성_강화하기1---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step3_E))
        {
            // Closing the reward popup shows a dialogue instead of ending the step, so the
            // tutorial continues through the dialogue.
            if (btn == eTutorialBtn.AchievementPopupCloseBtn)
            {
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.AchievementMenuAfter);
            }
            else if (btn == eTutorialBtn.SideMenuBtn)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.HeroMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.MainHeroMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandHeroSelect)
            {
                // Selecting Roland during Step3_E shows the hero place dialogue rather than ending
                // the step.
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.HeroPlaceMenu);
            }
            else if (btn == eTutorialBtn.Equip1Select)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------영웅 육성_강화하기2---------------------------------------------------------------------------------
        else if( EpicTales.IsTutorial(eTutorial.Step4_E) )
        {
            // The reinforcement popup close, the right stage choice and Stage2Click show
            // dialogues. The other Step4_E buttons end the step. StageRight1Select and Stage2Click
            // share the StageRight1Select dialogue.
            if(btn == eTutorialBtn.EquipReinforcementPopupClose)
            {
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.ReinforcementPopup);
            }
            else if (btn == eTutorialBtn.Equip2Select)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.ReinforcementMaterial1Select)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.StageRight1Select)
            {
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.StageRight1Select);
            }
            else if (btn == eTutorialBtn.CamiHeroSlotClick)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.CamiBattleHeroSelect)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.WorldMap)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.AdventureMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.Stage2Click)
            {
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.StageRight1Select);
            }
        }
        // -------------------------------------------------------------------스테이지2---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step5_E))
        {
            // Step5_E repeats the world map, adventure and second stage path, and then ends on the
            // companion friend choice.
            if (btn == eTutorialBtn.WorldMap)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.AdventureMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.Stage2Click)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.CompanionFriend)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }                                          
        }
        // -------------------------------------------------------------------영웅 육성_승급---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step6_E))
        {
            // In Step6_E, RolandHeroSelect opens the GradeUp dialogue instead of ending the step
            // as it does in Steps 7 to 9.
            if (btn == eTutorialBtn.MainHeroMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandHeroSelect)
            {
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.GradeUp);
            }
            else if (btn == eTutorialBtn.Equip2Select)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------승급하기2---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step7_E))
        {
            // In Step7_E every listed button ends the step. No dialogue is shown.
            if(btn == eTutorialBtn.EquipReinforcementPopupClose)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.MainHeroMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.Equip3Select)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandHeroSelect)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------각성하기---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step8_E))
        {
            // Step8_E differs from Step7_E only in reacting to RolandUpgradeBtn instead of
            // Equip3Select.
            if (btn == eTutorialBtn.EquipReinforcementPopupClose)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.MainHeroMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandUpgradeBtn)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandHeroSelect)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
        // -------------------------------------------------------------------승급하기3---------------------------------------------------------------------------------
        else if (EpicTales.IsTutorial(eTutorial.Step9_E))
        {
            // Closing the upgrade result popup shows the AwakeningAfter dialogue. The hero menu
            // and Roland selection end the step directly.
            if (btn == eTutorialBtn.RolandUpgradePopupClose)
            {
                EpicTales.s_Instance.TutoDialogue(eTutoDialogue.AwakeningAfter);
            }
            else if (btn == eTutorialBtn.MainHeroMenu)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
            else if (btn == eTutorialBtn.RolandHeroSelect)
            {
                EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.CoTutoEnd());
            }
        }
    }
}
