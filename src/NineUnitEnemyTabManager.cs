/*
 * Fills the enemy list, reward list, battle buttons and info panels for the stage in
 * EpicTales.s_Instance.stageInfo, choosing what to show by its stageType. SettingEnemyTabs is the
 * entry point: it may reset the info tab index and then runs the setup steps in a fixed order.
 * Each step reads stageInfo and the proto data dictionaries, looked up by iMapIdx and then by
 * stage index, and shows, hides or fills its own widgets. The shared state is currentInfoBtnIdx,
 * which switches Adventure, TreasureHunting and PointExchange stages between a friend list view
 * (0) and a stage info view (1); ClickAdventureInfoBtn changes it and toggles the same objects
 * directly. Widgets that a stage type does not touch keep whatever the previous refresh left on
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NineUnitEnemyTabManager : MonoBehaviour
{
    /// <summary>
    /// Reward slots, filled in array order. Slots past the stage's reward count are emptied, and
    /// for VolcanoIsland slot 0 is reserved for a fixed item.
    /// </summary>
    public DungeonRewardItem[] itemList;
    public GameObject itemListObj;
    public GameObject enemyListObj;
    public AdventureFriendManager adventureFriendManager;
    /// <summary>
    /// Fixed enemy slots. Awake sets each tab's panelIdx to its index here. Arena and HeroStory
    /// read one enemy id per tab, so their id lists must be at least this long.
    /// </summary>
    public NineUnitEnemyTab[] enemyTabs;
    /// <summary>
    /// Used only for GoldenIslands, inside islandScroll, in place of enemyTabs.
    /// </summary>
    public GoldIslandEnemyCell[] islandEnemyCellList;
    public LocalizedText battlePowerText;
    public Text needShoesNumText;
    public Image mainRaceImage;
    public GameObject partySkillInfoBtn;
    public Text itemListTitleText;
    public GameObject autoBattleBtnNoti;
    public GameObject battleStartBtnNoti;
    public GameObject retryBattleBtn;
    public GameObject commonGrid;
    public ScrollRect islandScroll;
    public GameObject islandGrid;
    public GameObject adventureInfoBtn;
    public Image friendBtnImage;
    public Image stageInfoBtnImage;
    public Sprite infoBtnEnableSprite;
    public Sprite infoBtnDisableSprite;
    public NineUnitRaidSkillInfo islandSkillInfo;
    public NineUnitVolcanoIslandInfo volcanoIslandInfo;
    /// <summary>
    /// Local x position the island grid is reset to on every GoldenIslands setup, so the scroll
    /// starts from the same place each time rather than where it was last left.
    /// </summary>
    float islandGridStartPos = 320f;
    /// <summary>
    /// 0 shows the friend list and hides the item and enemy lists; 1 shows the stage info. Only
    /// Adventure, TreasureHunting and PointExchange branch on it. Starts at 0.
    /// </summary>
    int currentInfoBtnIdx;

    /// <summary>
    /// Numbers the tabs once at load, so each tab carries its own slot index from then on.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < enemyTabs.Length; i++)
        {
            enemyTabs[i].panelIdx = i;
        }
    }

    /// <summary>
    /// Runs the full refresh. The reset to the friend view must come before the other calls,
    /// because SettingRewardItemList, SettingEnemyTabImage and SettingAdventureInfoMenu all read
    /// currentInfoBtnIdx. When fiveEnemyTabManager is inactive, the index keeps its last value.
    /// </summary>
    public void SettingEnemyTabs()
    {
        if (UIManager.s_Instance.m_NineUnitSelectPopup.fiveEnemyTabManager.gameObject.activeSelf)
        {
            currentInfoBtnIdx = 0;
        }
        SettingRewardItemList();
        SettingEnemyTabImage();
        SetBattleStartBtn();
        SettingBattlePowerTextAndRace();
        SetShoesText();
        SetPartySkillInfoBtn();
        SetNotiObj();
        SettingAdventureInfoMenu();
        SettingIslandInfo();
        SettingVolcanoIslandInfo();
    }

    /// <summary>
    /// Shows the empty image on every tab without reading any stage data. islandEnemyCellList is
    /// left as it is.
    /// </summary>
    public void SettingAllEmpty()
    {
        for (int i = 0; i < enemyTabs.Length; i++)
        {
            enemyTabs[i].SettingEnemyEmptyImage(true);
        }
    }

    /// <summary>
    /// Hides the three buttons first, so that only the button picked for the current stage type
    /// ends up visible. GoldenIslands, Arena and HeroStory leave all three hidden.
    /// </summary>
    public void SetBattleStartBtn()
    {
        if (UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn != null)
        {
            UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn.gameObject.SetActive(false);
        }
        if (UIManager.s_Instance.m_NineUnitSelectPopup.huntingIslandBattleStartBtn != null)
        {
            UIManager.s_Instance.m_NineUnitSelectPopup.huntingIslandBattleStartBtn.gameObject.SetActive(false);
        }
        if (retryBattleBtn != null)
        {
            retryBattleBtn.SetActive(false);
        }

        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Adventure:
                // Adventure battles with iBattleType at or above SESTORY get no retry button, and
                // lower battle types do. The start button is shown in both cases.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure &&
                    EpicTales.s_Instance.stageInfo.iBattleType >= (int)eAdventureStageType.SESTORY)
                {
                    if (retryBattleBtn != null)
                    {
                        retryBattleBtn.SetActive(false);
                    }
                }
                else
                {
                    if (retryBattleBtn != null)
                    {
                        retryBattleBtn.SetActive(true);
                    }
                }

                if (UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn != null)
                {
                    UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn.gameObject.SetActive(true);
                }
                break;
            case eStageType.Dungeon:
                if (retryBattleBtn != null)
                {
                    retryBattleBtn.SetActive(true);
                }
                if (UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn != null)
                {
                    UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn.gameObject.SetActive(true);
                }
                break;
            case eStageType.GoldenIslands:
                break;
            case eStageType.HuntingIsland:
                if (UIManager.s_Instance.m_NineUnitSelectPopup.huntingIslandBattleStartBtn != null)
                {
                    UIManager.s_Instance.m_NineUnitSelectPopup.huntingIslandBattleStartBtn.gameObject.SetActive(true);
                }
                break;
            case eStageType.Arena:
                break;
            case eStageType.HeroStory:
                break;
            case eStageType.BossRaid:
                // BossRaid shows the start button only while islandRaidInfo is on button 0.
                // SettingIslandInfo uses the same condition to show the skill info.
                if (UIManager.s_Instance.m_NineUnitSelectPopup.huntingIslandBattleStartBtn != null &&
                    UIManager.s_Instance.m_NineUnitSelectPopup.islandRaidInfo.currentBtnIdx == 0)
                {
                    UIManager.s_Instance.m_NineUnitSelectPopup.huntingIslandBattleStartBtn.gameObject.SetActive(true);
                }
                break;
            // These three stage types share the same start button.
            case eStageType.VolcanoIsland:
            case eStageType.TreasureHunting:
            case eStageType.PointExchange:
                if (UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn != null)
                {
                    UIManager.s_Instance.m_NineUnitSelectPopup.fiveBattleStartBtn.gameObject.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Writes iReqStone after an x, so 5 becomes "x5". Any other stage type leaves the text as it
    /// was.
    /// </summary>
    void SetShoesText()
    {
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure || EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            needShoesNumText.text = string.Format("x{0}", EpicTales.s_Instance.stageInfo.iReqStone);
        }
    }

    /// <summary>
    /// Picks the stage element from the dictionary that matches the stage type, sets the list's
    /// visibility and title, then fills itemList from that element. GoldenIslands and BossRaid hide
    /// the list and leave element null, so the slots are not touched. Arena and HeroStory match no
    /// case, so the visibility, the title and the slots all stay unchanged.
    /// </summary>
    void SettingRewardItemList()
    {
        StageElement element = null;

        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Dungeon:
                if (itemListObj != null)
                {
                    itemListObj.SetActive(true);
                }
                itemListTitleText.text = Translation.GetStr(10111);
                element = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
            case eStageType.Adventure:
                // In the friend view (index 0) the list is hidden but still filled below, so
                // ClickAdventureInfoBtn only has to show it when switching to index 1.
                if (currentInfoBtnIdx == 0)
                {
                    if (itemListObj != null)
                    {
                        itemListObj.SetActive(false);
                    }
                }
                else
                {
                    if (itemListObj != null)
                    {
                        itemListObj.SetActive(true);
                    }
                }
                // The title id depends on the same SESTORY split that SetBattleStartBtn uses for
                // the retry button.
                itemListTitleText.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.iBattleType >= (int)eAdventureStageType.SESTORY ? 4288 : 10111);
                element = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
            case eStageType.GoldenIslands:
            case eStageType.BossRaid:
                if (itemListObj != null)
                {
                    itemListObj.SetActive(false);
                }
                break;
            case eStageType.HuntingIsland:
                if (itemListObj != null)
                {
                    itemListObj.SetActive(true);
                }
                itemListTitleText.text = Translation.GetStr(10111);
                element = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
            case eStageType.VolcanoIsland:
                if (itemListObj != null)
                {
                    itemListObj.SetActive(true);
                }
                itemListTitleText.text = Translation.GetStr(10111);
                element = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
            case eStageType.TreasureHunting:
                if (currentInfoBtnIdx == 0)
                {
                    if (itemListObj != null)
                    {
                        itemListObj.SetActive(false);
                    }
                }
                else
                {
                    if (itemListObj != null)
                    {
                        itemListObj.SetActive(true);
                    }
                }
                itemListTitleText.text = Translation.GetStr(10111);
                element = EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
            case eStageType.PointExchange:
                if (currentInfoBtnIdx == 0)
                {
                    if (itemListObj != null)
                    {
                        itemListObj.SetActive(false);
                    }
                }
                else
                {
                    if (itemListObj != null)
                    {
                        itemListObj.SetActive(true);
                    }
                }
                itemListTitleText.text = Translation.GetStr(10111);
                element = EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                break;
        }

        if (element != null)
        {
            // Slot 0 always holds one GRANDBOX, and the server rewards shift one slot to the
            // right. With four slots and two server rewards, slot 0 is the box, slots 1 and 2 take
            // rewards 0 and 1, and slot 3 is emptied.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
            {
                itemList[0].SettingItem((int)eGoodsType.GRANDBOX, 1, true);
                for (int i = 1; i < itemList.Length; i++)
                {
                    if (element.ServerReward.ItemIDList.Count <= i - 1)
                    {
                        itemList[i].EmptyItem();
                    }
                    else
                    {
                        itemList[i].SettingItem(element.ServerReward.ItemIDList[i - 1], element.ServerReward.ItemCntList[i - 1], true);
                    }
                }
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
            {
                // TreasureHunting reads ServerReward from slot 0, with no reserved slot.
                for (int i = 0; i < itemList.Length; i++)
                {
                    if (element.ServerReward.ItemIDList.Count <= i)
                    {
                        itemList[i].EmptyItem();
                    }
                    else
                    {
                        itemList[i].SettingItem(element.ServerReward.ItemIDList[i], element.ServerReward.ItemCntList[i], true);
                    }
                }
            }
            else
            {
                // All other types read Reward, and slot i takes entry i. ItemCntList is read at
                // the same index, so it must be at least as long as ItemIDList.
                for (int i = 0; i < itemList.Length; i++)
                {
                    if (element.Reward.ItemIDList.Count <= i)
                    {
                        itemList[i].EmptyItem();
                    }
                    else
                    {
                        // isScenario becomes false only for Adventure battles at or above SESTORY.
                        bool isScenario = true;
                        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && EpicTales.s_Instance.stageInfo.iBattleType >= (int)eAdventureStageType.SESTORY)
                        {
                            isScenario = false;
                        }
                        itemList[i].SettingItem(element.Reward.ItemIDList[i], element.Reward.ItemCntList[i], isScenario);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the battle power label, with a localized prefix, and the main race icon. The label is
    /// switched on first because GoldenIslands hides it. Arena and HeroStory set only the text,
    /// GoldenIslands sets only the icon, and BossRaid matches no case, so whatever is not set keeps
    /// its previous value.
    /// </summary>
    void SettingBattlePowerTextAndRace()
    {
        battlePowerText.gameObject.SetActive(true);
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Adventure:
                var stageData = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(stageData.mainRace);
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4035), stageData.BattlePower.ToString());
                break;
            case eStageType.HeroStory:
                // The cell index is iStageNum % 400101 % 2, which is 0 or 1 for a non-negative
                // number. For example, 400102 gives 1 and then 1, and 400103 gives 2 and then 0.
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4033), UIManager.s_Instance.m_HeroStoryMenu.secondStep.stageCellList[EpicTales.s_Instance.stageInfo.iStageNum % 400101 % 2].GetHeroStoryBattlePower().ToString());
                break;
            case eStageType.Dungeon:
                var dugeonStageElement = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4035), dugeonStageElement.BattlePower.ToString());
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(dugeonStageElement.mainRace);
                break;
            case eStageType.Arena:
                // Uses the battle power of the partner picked in the arena menu, clickPartnerIdx.
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4033), EpicTales.s_Instance.m_ArenaPartner[UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx].BattlePower.ToString());
                break;
            case eStageType.GoldenIslands:
                var goldStageElement = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement;
                battlePowerText.gameObject.SetActive(false);
                // The race icon comes from m_goldenIslandSoloRaceType, not from the stage element.
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(EpicTales.s_Instance.m_goldenIslandSoloRaceType);
                break;
            case eStageType.HuntingIsland:
                var huntingStageElement = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(huntingStageElement.mainRace);
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4035), huntingStageElement.BattlePower.ToString());
                break;
            case eStageType.VolcanoIsland:
                var volcanoStage = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(volcanoStage.mainRace);
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4035), volcanoStage.BattlePower.ToString());
                break;
            case eStageType.TreasureHunting:
                var treasureStageElement = EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(treasureStageElement.mainRace);
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4035), treasureStageElement.BattlePower.ToString());
                break;
            case eStageType.PointExchange:
                var pointExchangeStage = EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                mainRaceImage.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(pointExchangeStage.mainRace);
                battlePowerText.text = string.Format("{0} {1}", Translation.GetStr(4035), pointExchangeStage.BattlePower.ToString());
                break;
        }
    }

    /// <summary>
    /// Fills the enemy slots. An empty stageName returns before anything is touched, so the
    /// previous enemies stay on screen. enemyListObj is switched on first, and only Adventure and
    /// TreasureHunting or PointExchange in the friend view, and BossRaid, turn it off again. Most
    /// types show commonGrid with enemyTabs; GoldenIslands switches to islandScroll instead.
    /// </summary>
    void SettingEnemyTabImage()
    {
        if (EpicTales.s_Instance.stageInfo.stageName == string.Empty)
        {
            return;
        }

        if (enemyListObj != null)
        {
            enemyListObj.SetActive(true);
        }
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Adventure:
                if (currentInfoBtnIdx == 0)
                {
                    if (enemyListObj != null)
                    {
                        enemyListObj.SetActive(false);
                    }
                }
                else
                {
                    if (enemyListObj != null)
                    {
                        enemyListObj.SetActive(true);
                    }
                }
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                List<int> showEnemyList = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList;
                // Slot i shows ShowEnemyList[i] when that entry exists and is a key in
                // heroElementDic. Missing entries and unknown ids get the empty image. For
                // example, a two-entry list fills tabs 0 and 1 and empties every later tab.
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (showEnemyList.Count <= i)
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showEnemyList[i]))
                        {
                            NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                            charData.charVNum = showEnemyList[i];
                            charData.idx = i;
                            enemyTabs[i].SettingTabImage(charData);
                        }
                        else
                        {
                            enemyTabs[i].SettingEnemyEmptyImage(true);
                        }
                    }
                }
                break;
            case eStageType.Dungeon:
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                // Uses the same fill rule as Adventure but has no friend-view branch, so the enemy
                // list stays visible.
                showEnemyList = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (showEnemyList.Count <= i)
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showEnemyList[i]))
                        {
                            NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                            charData.charVNum = showEnemyList[i];
                            charData.idx = i;
                            enemyTabs[i].SettingTabImage(charData);
                        }
                        else
                        {
                            enemyTabs[i].SettingEnemyEmptyImage(true);
                        }
                    }
                }
                break;
            case eStageType.Arena:
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                // Takes the ids from the last round's enemyID, indexed per tab without a length
                // check, so the list needs at least enemyTabs.Length entries. An id of 0 marks an
                // empty slot.
                List<int> characterIds = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyID;
                List<ArenaSystem.ArenaHero> partners = EpicTales.s_Instance.m_ArenaPartner[UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx].heroList;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (characterIds[i] != 0)
                    {
                        NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                        charData.charVNum = characterIds[i];
                        charData.idx = i;
                        // Attaches the partner hero whose LocNo equals the slot index. If no
                        // partner matches, no arenaHero is assigned for that tab.
                        for (int j = 0; j < partners.Count; j++)
                        {
                            if (i == partners[j].LocNo)
                            {
                                charData.arenaHero = partners[j];
                                break;
                            }
                        }
                        enemyTabs[i].SettingTabImage(charData);
                    }
                    else
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                }
                break;
            case eStageType.HeroStory:
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                // Uses the same last-round id rule as Arena, with no partner data attached.
                List<int> characterIds2 = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyID;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (characterIds2[i] != 0)
                    {
                        NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                        charData.charVNum = characterIds2[i];
                        charData.idx = i;
                        enemyTabs[i].SettingTabImage(charData);
                    }
                    else
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                }
                break;
            case eStageType.GoldenIslands:
                commonGrid.SetActive(false);
                islandScroll.gameObject.SetActive(true);
                // Resets the grid's position before the cells change, so each refresh starts at
                // the beginning of the list.
                islandGrid.transform.localPosition = new Vector3(islandGridStartPos, 0f, 0f);
                List<int> showEnemyList2 = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement.ShowEnemyList;
                // Cells past the enemy count are hidden rather than shown empty.
                for (int i = 0; i < islandEnemyCellList.Length; i++)
                {
                    if (showEnemyList2.Count <= i)
                    {
                        islandEnemyCellList[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        islandEnemyCellList[i].gameObject.SetActive(true);
                        islandEnemyCellList[i].SettingCell(showEnemyList2[i]);
                    }
                }
                
                // Scrolling is allowed only with more than five enemies. Six enemies enable the
                // ScrollRect, and five or fewer disable it.
                if (showEnemyList2.Count > 5)
                {
                    islandScroll.enabled = true;
                }
                else
                {
                    islandScroll.enabled = false;
                }
                break;
            case eStageType.HuntingIsland:
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                List<int> showEnemyList3 = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (showEnemyList3.Count <= i)
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showEnemyList3[i]))
                        {
                            NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                            charData.charVNum = showEnemyList3[i];
                            charData.idx = i;
                            enemyTabs[i].SettingTabImage(charData);
                        }
                        else
                        {
                            enemyTabs[i].SettingEnemyEmptyImage(true);
                        }
                    }
                }
                break;
            case eStageType.BossRaid:
                // Hides the whole enemy list; neither grid is switched.
                if (enemyListObj != null)
                {
                    enemyListObj.SetActive(false);
                }
                break;
            case eStageType.VolcanoIsland:
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                List<int> showEnemyList4 = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (showEnemyList4.Count <= i)
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showEnemyList4[i]))
                        {
                            NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                            charData.charVNum = showEnemyList4[i];
                            charData.idx = i;
                            enemyTabs[i].SettingTabImage(charData);
                        }
                        else
                        {
                            enemyTabs[i].SettingEnemyEmptyImage(true);
                        }
                    }
                }
                break;
            case eStageType.TreasureHunting:
                // Uses the same friend-view visibility rule as Adventure; the slots are filled
                // either way.
                if (currentInfoBtnIdx == 0)
                {
                    if (enemyListObj != null)
                    {
                        enemyListObj.SetActive(false);
                    }
                }
                else
                {
                    if (enemyListObj != null)
                    {
                        enemyListObj.SetActive(true);
                    }
                }
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                List<int> showEnemyList5 = EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (showEnemyList5.Count <= i)
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showEnemyList5[i]))
                        {
                            NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                            charData.charVNum = showEnemyList5[i];
                            charData.idx = i;
                            enemyTabs[i].SettingTabImage(charData);
                        }
                        else
                        {
                            enemyTabs[i].SettingEnemyEmptyImage(true);
                        }
                    }
                }
                break;
            case eStageType.PointExchange:
                if (currentInfoBtnIdx == 0)
                {
                    if (enemyListObj != null)
                    {
                        enemyListObj.SetActive(false);
                    }
                }
                else
                {
                    if (enemyListObj != null)
                    {
                        enemyListObj.SetActive(true);
                    }
                }
                commonGrid.SetActive(true);
                islandScroll.gameObject.SetActive(false);
                List<int> showEnemyList6 = EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ShowEnemyList;
                for (int i = 0; i < enemyTabs.Length; i++)
                {
                    if (showEnemyList6.Count <= i)
                    {
                        enemyTabs[i].SettingEnemyEmptyImage(true);
                    }
                    else
                    {
                        if (EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(showEnemyList6[i]))
                        {
                            NineUnitPanelCellInfo charData = new NineUnitPanelCellInfo();
                            charData.charVNum = showEnemyList6[i];
                            charData.idx = i;
                            enemyTabs[i].SettingTabImage(charData);
                        }
                        else
                        {
                            enemyTabs[i].SettingEnemyEmptyImage(true);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows the party skill info button when at least one hero qualifies: a non-zero id, a rank of
    /// NORMAL_PLUS or above, a grade above 0, and a level of at least skillOpenLevel for
    /// SPECIALSKILL2. Only Arena and HeroStory are checked, so every other stage type hides the
    /// button. Every non-zero id must exist in heroElementDic, or the lookup throws.
    /// </summary>
    void SetPartySkillInfoBtn()
    {
        bool isOpen = false;
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Arena:
                // Checks the heroes of the partner picked in the arena menu.
                List<ArenaSystem.ArenaHero> partners = EpicTales.s_Instance.m_ArenaPartner[UIManager.s_Instance.m_ArenaMenu.clickPartnerIdx].heroList;
                for (int i = 0; i < partners.Count; i++)
                {
                    if (partners[i].HeroId == 0)
                        continue;

                    eRankType rank = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[partners[i].HeroId].heroRank;
                    // The first qualifying hero ends the loop, since one is enough to show the
                    // button.
                    if (rank >= eRankType.NORMAL_PLUS && partners[i].HeroGrade > 0 && EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[(int)eSkillNameType.SPECIALSKILL2] <= partners[i].HeroLevel)
                    {
                        isOpen = true;
                        break;
                    }
                }
                break;
            case eStageType.HeroStory:
                var story = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                // Looks for the story partner whose Id equals the story's GroupNo. A value of -1
                // means none matched.
                int myPartyIdx = -1;
                for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
                {
                    if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == story.GroupNo)
                    {
                        myPartyIdx = i;
                        break;
                    }
                }
                if (myPartyIdx > -1)
                {
                    List<ArenaSystem.ArenaStoryHeroDTO> partners2 = EpicTales.s_Instance.m_ArenaStoryPartner[myPartyIdx].heroList;
                    for (int i = 0; i < partners2.Count; i++)
                    {
                        if (partners2[i].HeroId == 0)
                            continue;

                        eRankType rank = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[partners2[i].HeroId].heroRank;
                        if (rank >= eRankType.NORMAL_PLUS && partners2[i].HeroGrade > 0 && EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[(int)eSkillNameType.SPECIALSKILL2] <= partners2[i].HeroLevel)
                        {
                            isOpen = true;
                            break;
                        }
                    }
                }
                else
                {
                    // With no matching partner, it falls back to the last round's enemies.
                    // enemyID, enemyGrade and enemyLevel are read at the same index, so the grade
                    // and level lists must be at least as long as the id list.
                    List<int> characterIds2 = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyID;
                    List<int> heroGrade2 = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyGrade;
                    List<int> heroLvl2 = EpicTales.s_Instance.stageInfo.roundInfo[EpicTales.s_Instance.stageInfo.roundInfo.Count - 1].enemyLevel;
                    for (int i = 0; i < characterIds2.Count; i++)
                    {
                        if (characterIds2[i] == 0)
                            continue;

                        eRankType rank = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[characterIds2[i]].heroRank;
                        if (rank >= eRankType.NORMAL_PLUS && heroGrade2[i] > 0 && EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[(int)eSkillNameType.SPECIALSKILL2] <= heroLvl2[i])
                        {
                            isOpen = true;
                            break;
                        }
                    }
                }
                break;
        }

        if (partySkillInfoBtn != null)
        {
            partySkillInfoBtn.SetActive(isOpen);
        }
    }

    /// <summary>
    /// Hides both markers, then for Adventure stages only shows one of them while the hero place,
    /// inventory or hero select screen is open. It does nothing at all if either marker is
    /// unassigned.
    /// </summary>
    public void SetNotiObj()
    {
        if (autoBattleBtnNoti == null || battleStartBtnNoti == null)
            return;

        autoBattleBtnNoti.SetActive(false);
        battleStartBtnNoti.SetActive(false);
        if (EpicTales.s_Instance.stageInfo.stageType != eStageType.Adventure)
        {
            return;
        }

        if ((UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf) || (UIManager.s_Instance.m_InventoryMenu != null && UIManager.s_Instance.m_InventoryMenu.gameObject.activeSelf) || (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf))
        {
            int star = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ClearStar;
            // The auto battle marker needs at least one AUTOBATTLE_TICKET and a ClearStar of 3.
            // For example, 3 stars with no ticket, or 2 stars with a ticket, marks the start
            // button instead.
            if (EpicTales.s_Instance.GetInvenItemCount((int)eGoodsType.AUTOBATTLE_TICKET) > 0 && star == 3)
            {
                autoBattleBtnNoti.SetActive(true);
            }
            else
            {
                battleStartBtnNoti.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns early when fiveEnemyTabManager is inactive, leaving the info switch and the friend
    /// list as they were. For Adventure, TreasureHunting and PointExchange it shows the two-button
    /// switch and applies currentInfoBtnIdx; any other type hides both the switch and the friend
    /// list.
    /// </summary>
    void SettingAdventureInfoMenu()
    {
        if (!UIManager.s_Instance.m_NineUnitSelectPopup.fiveEnemyTabManager.gameObject.activeSelf)
        {
            return;
        }

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
            EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            adventureInfoBtn.SetActive(true);

            // In the friend view, SettingList reloads the friend list on every refresh, not only
            // when the tab changes.
            if (currentInfoBtnIdx == 0)
            {
                friendBtnImage.sprite = infoBtnEnableSprite;
                stageInfoBtnImage.sprite = infoBtnDisableSprite;
                adventureFriendManager.gameObject.SetActive(true);
                adventureFriendManager.SettingList();
            }
            else
            {
                friendBtnImage.sprite = infoBtnDisableSprite;
                stageInfoBtnImage.sprite = infoBtnEnableSprite;
                adventureFriendManager.gameObject.SetActive(false);
            }
        }
        else
        {
            adventureInfoBtn.SetActive(false);
            adventureFriendManager.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows and refreshes the skill info for HuntingIsland, and for BossRaid only while
    /// islandRaidInfo is on button 0; otherwise it is hidden. Nothing happens if no info object is
    /// assigned.
    /// </summary>
    public void SettingIslandInfo()
    {
        if (islandSkillInfo == null)
            return;

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
            (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid && UIManager.s_Instance.m_NineUnitSelectPopup.islandRaidInfo.currentBtnIdx == 0))
        {
            islandSkillInfo.gameObject.SetActive(true);
            islandSkillInfo.SettingInfo();
        }
        else
        {
            islandSkillInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows and refreshes the volcano info only for VolcanoIsland stages, and hides it otherwise.
    /// Nothing happens if it is unassigned.
    /// </summary>
    public void SettingVolcanoIslandInfo()
    {
        if (volcanoIslandInfo == null)
            return;

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
        {
            volcanoIslandInfo.gameObject.SetActive(true);
            volcanoIslandInfo.SettingInfo();
        }
        else
        {
            volcanoIslandInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches between the friend view (0) and the stage info view (1). Clicking the current index
    /// again returns at once, so SettingList is not rerun. The visibility set here matches what the
    /// refresh methods produce for the same index, but no stage data is reloaded. Any other idx is
    /// stored but changes nothing on screen, and later refreshes treat it like 1.
    /// </summary>
    public void ClickAdventureInfoBtn(int idx)
    {
        if (currentInfoBtnIdx == idx)
        {
            return;
        }

        currentInfoBtnIdx = idx;

        switch (currentInfoBtnIdx)
        {
            case 0:
                friendBtnImage.sprite = infoBtnEnableSprite;
                stageInfoBtnImage.sprite = infoBtnDisableSprite;
                adventureFriendManager.gameObject.SetActive(true);
                adventureFriendManager.SettingList();

                // itemListObj and enemyListObj are switched here with no null check, so both must
                // be assigned whenever this button is used.
                itemListObj.SetActive(false);
                enemyListObj.SetActive(false);
                break;
            case 1:
                friendBtnImage.sprite = infoBtnDisableSprite;
                stageInfoBtnImage.sprite = infoBtnEnableSprite;
                adventureFriendManager.gameObject.SetActive(false);

                itemListObj.SetActive(true);
                enemyListObj.SetActive(true);
                break;
        }
    }
}
