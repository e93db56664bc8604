/*
 * Sets up the party-selection popup shown before a battle, for whatever stage type
 * EpicTales.stageInfo holds. For that type it loads the saved party into the global hero slot
 * array, removes heroes that cannot fight, lays out the matching panels and titles, and sends the
 * start click to the right button. SettingPopup must run first, because it fills the snapshot
 * list, the slot number and the minimum and maximum hero counts that later steps read. The tab
 * managers edit the global slot array directly. SetStageParty compares that array with the
 * snapshot and, only when they differ, sends it to the server or applies it locally when offline.
 * Child popups are created from bundle prefabs the first time they are needed, and HidePopup
 * closes them one at a time before it closes this popup.
 */
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most of the state used here belongs to the EpicTales singleton: stage info, the hero slot array,
/// inventories and tutorial flags. This component keeps only the slot number, the hero counts, the
/// tooltip and the party snapshot.
/// </summary>
public class NineUnitSelectPopup : UIPopup
{
    // Common
    public LocalizedText stageTitleText;
    public LocalizedText stateText;
    public LocalizedText remainText;
    public Image remainCntBG;
    public Text remainCntText;

    public GameObject partyChangeInfoObj;

    public NineUnitUserTabManager userTabManager;
    public NineUnitEnemyTabManager enemyTabManager;
    public NineUnitHeroSelectPanel heroSelectPanel;

    public Transform commonTrans;
    public Transform hsJoinInfoTrans;
    public Transform adventrueDedcatedTrans;
    
    public Transform nineEnemyTrans;
    public NineUnitEnemyTabManager fiveEnemyTabManager;

    public GameObject partySkillBtn;
    public PartySkillInfoPopup partySkillInfoPopup;
    /// <summary>
    /// There is one image per party slot button. RefreshPartySlotBtn compares each index with
    /// currentSlotNum, so button index i stands for saved party slot i.
    /// </summary>
    public Image[] partySlotBtnImageList;

    public Sprite superioritySprite;
    public Sprite inferioritySprite;

    /// <summary>
    /// SettingAdventureElse uses these star sprites for ClearStar values 1 to 3. The crown sprites
    /// below replace them for adventure battle types at or above HERO.
    /// </summary>
    public Sprite lowStarSprite;
    public Sprite midStarSprite;
    public Sprite highStarSprite;

    /// <summary>
    /// SettingAdventureElse picks one of these marks from the stage's position inside its map.
    /// heroMark is used for the HERO adventure battle type.
    /// </summary>
    public Sprite lowMark;
    public Sprite midMark;
    public Sprite highMark;
    public Sprite slotBtnEanble;
    public Sprite slotBtnDisable;

    public Sprite heroMark;

    public Sprite lowCrownSprite;
    public Sprite midCrownSprite;
    public Sprite highCrownSprite;

    /// <summary>
    /// Each start button serves one group of stage types. ClickStartBattle chooses which one gets
    /// the AdmissionBattle call.
    /// </summary>
    public BattleStartButton fiveBattleStartBtn;
    public BattleStartButton huntingIslandBattleStartBtn;
    public BattleStartButton nineBattleStartBtn;
    public BattleStartButton abyssBattleStartBtn;
    public BattleStartButton goldIslandStartBtn;
    public BattleStartButton volcanoIslandBoostStartBtn;
    public Image stageMark;
    public Image stageCelarStar;

    public Text autoBattleTicketText;

    public Text repeatBattleText;

    public ButtonSound adventureResetBtn;
    public GameObject autoBattleBtn;
    public GameObject autoBattleInfo;

    public ButtonSound prevBtn;
    public ButtonSound nextBtn;

    [HideInInspector]
    public bool bGetFriendRecv = false;
    public ChargeEnterCntPopup chargeEnterPopup;
    public NineUnitSelectChoosePopup nineUnitChoosePopup;
    public BuyAutoBattleTicketPopup buyAutoBattleTicketPopup;
    public RepeatSetPopup repeatSetPopup;
    public NineUnitSupporterSelectPopup supporterSelectPopup;
    public BossRaidShowItemPopup bossRaidShowItemPopup;
    // End

    public SubInfoDetail heroTooltip;

    // HS Part
    public LocalizedText hsJoinInfoText;
    public NineUnitGoldIslandInfo goldIslandInfo;
    public NineUnitIslandRaidInfo islandRaidInfo;
    public NineUnitArenaObj arenaInfo;

    [HideInInspector]
    public int settingCharNum = 0;
    [HideInInspector]
    public int settingMinCharNum = 0;
    [HideInInspector]
    public byte currentSlotNum = 0;
    [HideInInspector]
    public int needMaterialCount = 0;
    /// <summary>
    /// SetTooltip creates this tooltip on its first call and reuses it on every later opening.
    /// </summary>
    SubInfoTooltip toolTip = null;
    /// <summary>
    /// This is a copy of the hero slot array, taken after each load, slot switch or applied party.
    /// SetStageParty compares the live array with it index by index to decide whether the party
    /// changed.
    /// </summary>
    private List<int> tempHeroVNumList = new List<int>();
    /// <summary>
    /// These are local x positions for the stage title. Adventure, TreasureHunting and
    /// PointExchange move the title to 90, and SetStageTitleText returns every other type to 0.
    /// </summary>
    private float adventureStageTitleX = 90f;
    private float commonStageTitleX = 0f;


    /// <summary>
    /// For the stage type that is current when the component wakes, this writes 0 under that type's
    /// saved-slot key if the key is missing, so SettingPopup finds a stored slot on first use.
    /// Arena, HeroStory, Abyss, GoldenIslands and EventBossRaid have no case here; SettingPopup
    /// loads slot 0 for them. Nothing happens if the EpicTales instance does not exist yet.
    /// </summary>
    void Awake()
    {
        if (EpicTales.s_Instance != null)
        {
            switch (EpicTales.s_Instance.stageInfo.stageType)
            {
                case eStageType.Adventure:
                    if (PlayerPrefsMgr.HasKey("AdventurePartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("AdventurePartySlotNum", 0);
                    }
                    break;
                case eStageType.Dungeon:
                    if (PlayerPrefsMgr.HasKey("DungeonPartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("DungeonPartySlotNum", 0);
                    }
                    break;
                case eStageType.HuntingIsland:
                    if (PlayerPrefsMgr.HasKey("HuntingIslandPartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("HuntingIslandPartySlotNum", 0);
                    }
                    break;
                case eStageType.BossRaid:
                    if(PlayerPrefsMgr.HasKey("BossRaidPartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("BossRaidPartySlotNum", 0);
                    }
                    break;
                case eStageType.VolcanoIsland:
                    if (PlayerPrefsMgr.HasKey("VolcanoIslandPartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("VolcanoIslandPartySlotNum", 0);
                    }
                    break;
                case eStageType.TreasureHunting:
                    if (PlayerPrefsMgr.HasKey("TreasureEventPartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("TreasureEventPartySlotNum", 0);
                    }
                    break;
                case eStageType.PointExchange:
                    if (PlayerPrefsMgr.HasKey("PointExchangeEventPartySlotNum") == false)
                    {
                        PlayerPrefsMgr.SaveValue("PointExchangeEventPartySlotNum", 0);
                    }
                    break;
            }
        }
    }

    void OnDisable()
    {
        bGetFriendRecv = false;
    }

    /// <summary>
    /// Rebuilds the whole popup for the stage in EpicTales.stageInfo; the previous and next stage
    /// arrows call it again. The shared steps run first: sort the hero list, set the tooltip, title
    /// and stage layout, reset the slot to 0 and hide the party change notice. The per-type branch
    /// then loads the party, removes unusable heroes, takes the snapshot and fills the tabs.
    /// SettingAdventureElse, the state text and the party skill button run last because they read
    /// the party and stage that were just set up.
    /// </summary>
    public void SettingPopup()
    {
        EpicTales.s_Instance.SetSortAdventureHeroBaseObjList();

        SetTooltip();
        SetStageTitleText();
        SwitchStageTypeTrans(true);

        // The slot is reset before the switch so that stage types which never load a saved slot
        // start at slot 0.
        currentSlotNum = 0;
        partyChangeInfoObj.SetActive(false);

        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.None:
                // Type None opens this popup for arena defence setup, but only while the arena
                // menu is active. When that menu is hidden, this branch does nothing.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.None && UIManager.s_Instance.m_ArenaMenu && UIManager.s_Instance.m_ArenaMenu.gameObject.activeSelf)
                {
                    // 아레나 방어 캐릭터 셋팅
                    for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
                    {
                        EpicTales.s_Instance.m_heroVnum[i] = EpicTales.s_Instance.m_ArenaDefenceCharVnum[i];
                    }

                    // CheckExceptHero runs after the defence copy, so a saved defender with grade
                    // 0 or less is emptied before the snapshot is taken and the tabs are built.
                    CheckExceptHero();

                    // The snapshot is taken after CheckExceptHero, so slots it emptied become part
                    // of the baseline. Those removals alone do not make SetStageParty detect a
                    // change.
                    tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                    settingMinCharNum = 6;
                    settingCharNum = 6;
                    SettingUserTab();

                    // 전투력 순으로 정렬 후 설정된 영웅 부족하면 해당 페이지로 설정
                    bool bSetHeley = false;
                    int idx = 0;
                    // idx walks the tabs column by column over a 3×3 grid instead of in index
                    // order. It goes 0→3→6; then 6 becomes (6 % 3) + 1 = 1, giving 1→4→7; then 7
                    // becomes 2, giving 2→5→8. With nine tabs, the first tab in that order whose
                    // alarm image is active gets clicked.
                    for (int i = 0; i < userTabManager.userTabs.Length; ++i)
                    {
                        if(userTabManager.userTabs[idx].charAlramImage.gameObject.activeSelf)
                        {
                            bSetHeley = true;
                            userTabManager.userTabs[idx].ClickUserTab();
                            break;
                        }

                        idx = ((idx < 6) ? idx + 3 : (idx % 3) + 1);
                    }

                    // 모두 비어있다면 첫번째 친구
                    if (bSetHeley == false)
                    {
                        // If no tab has an active alarm, the same column order is searched for the
                        // first tab whose myInfo is set. If no tab has one, nothing is clicked.
                        idx = 0;
                        for (int i = 0; i < userTabManager.userTabs.Length; ++i)
                        {
                            if (userTabManager.userTabs[idx].myInfo != null)
                            {
                                userTabManager.userTabs[idx].ClickUserTab();
                                break;
                            }

                            idx = ((idx < 6) ? idx + 3 : (idx % 3) + 1);
                        }
                    }

                    // The hero panel opens straight away in arena defence mode. Opening it also
                    // hides every stage layout group through SwitchStageTypeTrans(false).
                    ShowHeroSelectPanel();

                    // The coroutine for tutorial step 43 is started on the EpicTales instance, so
                    // it keeps running even if this popup is deactivated.
                    if(EpicTales.IsTutorial(43))
                    {
                        EpicTales.s_Instance.StartCoroutine(EpicTales.s_Instance.coEndTutorial(43));
                    }
                }
                break;
            case eStageType.Adventure:
                // Slot-based types first read their saved slot and load that slot's party into the
                // hero array. They then show and highlight the slot buttons, and only after that
                // remove unusable heroes and take the snapshot. For example, a saved value of 2
                // loads party slot 2, and RefreshPartySlotBtn highlights button index 2.
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("AdventurePartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                // Adventure-style stages fill the five-enemy tab manager and refresh the repeat
                // label from the global repeat counter.
                fiveEnemyTabManager.SettingEnemyTabs();
                SetRepeatText();
                break;
            case eStageType.Dungeon:
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("DungeonPartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                SetRepeatText();
                break;
            case eStageType.HeroStory:
                // HeroStory and Arena load slot 0, fill the nine-enemy tab manager and show how
                // many slots are filled. Arena sets both the minimum and the maximum to 6 and also
                // fills the arena info panel.
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, 0);
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                SettingEnemyTab();
                SetHSJoinInfoText();
                break;
            case eStageType.Arena:
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, 0);
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 6;
                settingCharNum = 6;
                SettingUserTab();
                SettingEnemyTab();
                SetHSJoinInfoText();
                arenaInfo.SettingInfo();
                break;
            case eStageType.GoldenIslands:
                // GoldenIslands hides the slot buttons, loads slot 0, sets the minimum to 3 and
                // fills the gold island panel.
                SwitchPartySlotBtn(false);
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, 0);
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 3;
                settingCharNum = 6;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                goldIslandInfo.SettingInfo();
                break;
            case eStageType.Abyss:
            case eStageType.EventBossRaid:
                // Abyss and EventBossRaid load slot 0 with nine slots and a minimum of 1. After
                // the tabs are built, they run the same column-order search as the arena defence
                // branch: first a tab with an active alarm, otherwise a tab with myInfo set. The
                // hero panel then opens immediately.
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, 0);
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 9;
                SettingUserTab();

                // 상위 6 캐릭터에 영웅 있는 경우 해당 페이지 자동 선택
                bool bSetHeley3 = false;
                int abyssCharIdx = 0;
                for (int i = 0; i < userTabManager.userTabs.Length; ++i)
                {
                    if (userTabManager.userTabs[abyssCharIdx].charAlramImage.gameObject.activeSelf)
                    {
                        bSetHeley3 = true;
                        userTabManager.userTabs[abyssCharIdx].ClickUserTab();
                        break;
                    }

                    abyssCharIdx = ((abyssCharIdx < 6) ? abyssCharIdx + 3 : (abyssCharIdx % 3) + 1);
                }

                // 모두 비어있다면 첫번째 친구
                if (bSetHeley3 == false)
                {
                    abyssCharIdx = 0;
                    for (int i = 0; i < userTabManager.userTabs.Length; ++i)
                    {
                        if (userTabManager.userTabs[abyssCharIdx].myInfo != null)
                        {
                            userTabManager.userTabs[abyssCharIdx].ClickUserTab();
                            break;
                        }

                        abyssCharIdx = ((abyssCharIdx < 6) ? abyssCharIdx + 3 : (abyssCharIdx % 3) + 1);
                    }
                }

                ShowHeroSelectPanel();
                break;
            case eStageType.HuntingIsland:
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("HuntingIslandPartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                break;
            case eStageType.BossRaid:
                // BossRaid keeps saved slots like the other slot-based types, but it allows nine
                // heroes and also fills the island raid panel.
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("BossRaidPartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 9;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                islandRaidInfo.SettingInfo();
                break;
            case eStageType.VolcanoIsland:
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("VolcanoIslandPartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                break;
            case eStageType.TreasureHunting:
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("TreasureEventPartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                break;
            case eStageType.PointExchange:
                currentSlotNum = (byte)PlayerPrefsMgr.LoadValueInt("PointExchangeEventPartySlotNum");
                EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, currentSlotNum);
                SwitchPartySlotBtn(true);
                RefreshPartySlotBtn();
                CheckExceptHero();
                tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
                settingMinCharNum = 1;
                settingCharNum = 6;
                SettingUserTab();
                fiveEnemyTabManager.SettingEnemyTabs();
                break;
        }

        // These three calls come after the switch because they read the stage and the party it
        // just loaded.
        SettingAdventureElse();
        HSPHideSelectStageStateText();
        SetPartySkillBtn(); 
    }

    /// <summary>
    /// Looks up the static stage data for the current stage. Each type has its own dictionary keyed
    /// by iMapIdx, and the stage inside that map is found by iStageIdx. GoldenIslands returns the
    /// map's single stageElement, and EventBossRaid reads the first entry of eventBossRaidList.
    /// None, Arena and HeroStory fall through to default and get null.
    /// </summary>
    StageElement GetStageInfo()
    {
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Adventure:
                return EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.Dungeon:
                return EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.Abyss:
                return EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.GoldenIslands:
                return EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement;
            case eStageType.HuntingIsland:
                return EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.BossRaid:
                return EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.VolcanoIsland:
                return EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.TreasureHunting:
                return EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.PointExchange:
                return EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            case eStageType.EventBossRaid:
                return EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
            default:
                return null;
        }
    }

    /// <summary>
    /// On the first call only, this creates the tooltip from the EpicTales item-info prefab and
    /// parents it under this popup at unit scale. Every call re-initialises it.
    /// </summary>
    void SetTooltip()
    {
        if (toolTip == null)
        {
            GameObject prefab = EpicTales.s_Instance.ItemInfo;
            GameObject clone = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            toolTip = clone.GetComponent<SubInfoTooltip>();
            toolTip.transform.SetParent(transform);
            toolTip.transform.localScale = Vector3.one;
        }
        toolTip.InitTooltip();
    }

    /// <summary>
    /// A positive repeat count is formatted into localized string 4239; a count of zero or less
    /// shows string 4241 instead. For example, m_iRepeatCnt 3 puts 3 into the format's {0}.
    /// </summary>
    public void SetRepeatText()
    {
        if (EpicTales.s_Instance.m_iRepeatCnt > 0)
        {
            repeatBattleText.text = string.Format(Translation.GetStr(4239), EpicTales.s_Instance.m_iRepeatCnt);
        }
        else
        {
            repeatBattleText.text = Translation.GetStr(4241);
        }
    }

    /// <summary>
    /// Shows the party skill button if at least one filled slot holds a hero that meets three
    /// conditions: rank heroic or higher, grade above 0, and hero level at or above entry 3 of
    /// skillOpenLevel. Empty slots (0) are skipped before the dictionary lookup, and the loop stops
    /// at the first match.
    /// </summary>
    public void SetPartySkillBtn()
    {
        bool bFlag = false;
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            int vNum = EpicTales.s_Instance.m_heroVnum[i];
            if (vNum == 0)
                continue;

            BaseObj baseObj = EpicTales.s_Instance.baseObjDic[vNum];
            if (baseObj.m_eHeroRank >= eHeroRank.heroic && baseObj.m_iGrade > 0 && EpicTales.s_Instance.m_protoDataMgr.skillOpenLevel[3] <= baseObj.m_iHeroLevel)
            {
                bFlag = true;
                break;
            }
        }

        partySkillBtn.SetActive(bFlag);
    }

    /// <summary>
    /// Shows or hides every party slot button together. Which button is highlighted is handled
    /// separately by RefreshPartySlotBtn.
    /// </summary>
    void SwitchPartySlotBtn(bool flag)
    {
        for (int i = 0; i < partySlotBtnImageList.Length; ++i)
        {
            partySlotBtnImageList[i].gameObject.SetActive(flag);
        }
    }

    /// <summary>
    /// Clears both the requested and the current repeat counters in EpicTales and updates the
    /// label. The popup's close path and the stage arrows call it, so a repeat count does not carry
    /// over to another stage or opening.
    /// </summary>
    void ResetRepeatBattle()
    {
        EpicTales.s_Instance.m_iRepeatCnt = 0;
        EpicTales.s_Instance.m_iNowRepeatCnt = 0;
        SetRepeatText();
    }

    /// <summary>
    /// Visibility, the default x position and middle-left alignment are restored first. A previous
    /// adventure-style stage may have moved the title to x 90, and None or Arena may have hidden
    /// it. Without this reset, those changes would stay for the next stage type.
    /// </summary>
    void SetStageTitleText()
    {
        // 초기화
        stageTitleText.gameObject.SetActive(true);
        stageTitleText.transform.localPosition = new Vector3(commonStageTitleX, stageTitleText.transform.localPosition.y, 0f);
        stageTitleText.alignment = TextAnchor.MiddleLeft;

        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.None:
                {
                    stageTitleText.gameObject.SetActive(false);
                    break;
                }
            case eStageType.Adventure:
            case eStageType.TreasureHunting:
            case eStageType.PointExchange:
                {
                    stageTitleText.transform.localPosition = new Vector3(adventureStageTitleX, stageTitleText.transform.localPosition.y, 0f);
                    stageTitleText.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID);
                    break;
                }
            case eStageType.HeroStory:
                {
                    // The HeroStory title is the localized prefix followed by iStageNum modulo
                    // 400100; for example, 400103 shows 3. If an arena story partner's Id matches
                    // the stage's GroupNo, that partner's name is added in brackets.
                    StageElement se = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                    int arenaStoryPartnerIdx = -1;
                    for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; ++i)
                    {
                        if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == se.GroupNo)
                        {
                            arenaStoryPartnerIdx = i;
                            break;
                        }
                    }

                    if (arenaStoryPartnerIdx > -1)
                        stageTitleText.text = string.Format("{0}{1} ({2})", Translation.GetStr(10214), EpicTales.s_Instance.stageInfo.iStageNum % 400100, EpicTales.s_Instance.m_ArenaStoryPartner[arenaStoryPartnerIdx].PlayerName);
                    else
                        stageTitleText.text = string.Format("{0}{1}", Translation.GetStr(10214), EpicTales.s_Instance.stageInfo.iStageNum % 400100);
                    break;
                }
            case eStageType.Arena:
                {
                    stageTitleText.gameObject.SetActive(false);
                    break;
                }
            case eStageType.Abyss:
                {
                    // The Abyss title fills the localized format with iStageNum modulo 60010000;
                    // for example, 60010025 gives 25.
                    stageTitleText.text = string.Format(Translation.GetStr(4179), EpicTales.s_Instance.stageInfo.iStageNum % 60010000);
                    break;
                }
            case eStageType.GoldenIslands:
                {
                    stageTitleText.text = Translation.GetStr(4289);
                    break;
                }
            case eStageType.Dungeon:
            case eStageType.HuntingIsland:
            case eStageType.BossRaid:
            case eStageType.VolcanoIsland:
            case eStageType.EventBossRaid:
                {
                    stageTitleText.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID);
                    break;
                }
        }        
    }

    /// <summary>
    /// Sets the stage mark, the clear-star image and the arrow buttons. Only Adventure,
    /// TreasureHunting and PointExchange show the mark and the star; every other type hides them
    /// together with the arrows. Only Adventure shows the previous and next arrows and refreshes
    /// the auto-battle ticket count.
    /// </summary>
    void SettingAdventureElse()
    {
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
        {
            stageMark.gameObject.SetActive(true);
            switch (EpicTales.s_Instance.stageInfo.iBattleType)
            {
                case (int)Adventure_Type.NORMAL:
                    // The stage's position in its map is iStageIdx % (iMapIdx * 100) - 1, because
                    // % binds tighter than -. The last position gets highMark, positions where
                    // position % 3 == 2 get midMark, and all others get lowMark. Example for map
                    // 2: stage index 203 gives 203 % 200 - 1 = 2, and 2 % 3 == 2 picks midMark.
                    // Index 205 gives 4, which is highMark if the map has 5 stages and lowMark
                    // otherwise, since 4 % 3 is 1.
                    if (EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100) - 1 == EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement.Count - 1)
                        stageMark.sprite = highMark;
                    else if ((EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100) - 1) % 3 == 2)
                        stageMark.sprite = midMark;
                    else
                        stageMark.sprite = lowMark;
                    break;
                case (int)Adventure_Type.SECOND:
                    stageMark.sprite = highMark;
                    break;
                case (int)Adventure_Type.HERO:
                    stageMark.sprite = heroMark;
                    break;
            }

            stageCelarStar.gameObject.SetActive(true);
            // Battle types at or above HERO use crown sprites instead of stars. A ClearStar value
            // outside 1 to 3 hides the image.
            bool bIsHeroAdventure = EpicTales.s_Instance.stageInfo.iBattleType >= (int)Adventure_Type.HERO;            
            switch (GetStageInfo().ClearStar)
            {
                case 1:
                    stageCelarStar.sprite = bIsHeroAdventure ? lowCrownSprite : lowStarSprite;
                    break;
                case 2:
                    stageCelarStar.sprite = bIsHeroAdventure ? midCrownSprite : midStarSprite;
                    break;
                case 3:
                    stageCelarStar.sprite = bIsHeroAdventure ? highCrownSprite : highStarSprite;
                    break;
                default:
                    stageCelarStar.gameObject.SetActive(false);
                    break;
            }

            // Both arrows are switched on first, and SetActiveArrowBtns then hides any arrow that
            // may not be used. If the current stage is not found in the map's list, both arrows
            // stay shown.
            nextBtn.gameObject.SetActive(true);
            prevBtn.gameObject.SetActive(true);
            SetActiveArrowBtns();

            RefreshAutoBattleTicketText();
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
        {
            stageMark.gameObject.SetActive(true);

            // TreasureHunting applies the same position rule against its own stage list, but it
            // uses only star sprites and hides both arrows. PointExchange below does the same with
            // its own list.
            if (EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100) - 1 == EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement.Count - 1)
                stageMark.sprite = highMark;
            else if ((EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100) - 1) % 3 == 2)
                stageMark.sprite = midMark;
            else
                stageMark.sprite = lowMark;

            stageCelarStar.gameObject.SetActive(true);

            switch (GetStageInfo().ClearStar)
            {
                case 1:
                    stageCelarStar.sprite = lowStarSprite;
                    break;
                case 2:
                    stageCelarStar.sprite = midStarSprite;
                    break;
                case 3:
                    stageCelarStar.sprite = highStarSprite;
                    break;
                default:
                    stageCelarStar.gameObject.SetActive(false);
                    break;
            }

            nextBtn.gameObject.SetActive(false);
            prevBtn.gameObject.SetActive(false);
        }
        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            stageMark.gameObject.SetActive(true);

            if (EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100) - 1 == EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement.Count - 1)
                stageMark.sprite = highMark;
            else if ((EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100) - 1) % 3 == 2)
                stageMark.sprite = midMark;
            else
                stageMark.sprite = lowMark;

            stageCelarStar.gameObject.SetActive(true);

            switch (GetStageInfo().ClearStar)
            {
                case 1:
                    stageCelarStar.sprite = lowStarSprite;
                    break;
                case 2:
                    stageCelarStar.sprite = midStarSprite;
                    break;
                case 3:
                    stageCelarStar.sprite = highStarSprite;
                    break;
                default:
                    stageCelarStar.gameObject.SetActive(false);
                    break;
            }

            nextBtn.gameObject.SetActive(false);
            prevBtn.gameObject.SetActive(false);
        }
        else
        {
            stageCelarStar.gameObject.SetActive(false);
            stageMark.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            prevBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the inventory count of the GOLD_KEY item with group separators for the current
    /// culture; for example, 1234 becomes "1,234".
    /// </summary>
    public void RefreshAutoBattleTicketText()
    {
        autoBattleTicketText.text = EpicTales.s_Instance.GetInvenItemCount((int)eITEM_ID.GOLD_KEY).ToString("n0");
    }

    /// <summary>
    /// Counts the non-zero hero slots and shows them against settingCharNum. For example, four
    /// filled slots in a six-slot stage show the label followed by "4/6".
    /// </summary>
    public void SetHSJoinInfoText()
    {
        int actCnt = 0;
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            if (EpicTales.s_Instance.m_heroVnum[i] != 0)
                ++actCnt;
        }

        hsJoinInfoText.text = string.Format("{0} {1}/{2}", Translation.GetStr(10109), actCnt, settingCharNum);
    }

    /// <summary>
    /// Sets up the state area while the hero select panel is open. In every case that does
    /// something, the reset button, the remaining label and its background are hidden, and
    /// stateText shows a localized string for that type. GoldenIslands hides stateText as well.
    /// Type None with the arena menu hidden leaves the area unchanged.
    /// </summary>
    void HSPShowStageStateText()
    {
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.None:
                {
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.None && UIManager.s_Instance.m_ArenaMenu && UIManager.s_Instance.m_ArenaMenu.gameObject.activeSelf)
                    {
                        adventureResetBtn.gameObject.SetActive(false);
                        stateText.gameObject.SetActive(true);
                        remainText.gameObject.SetActive(false);
                        remainCntBG.gameObject.SetActive(false);
                        stateText.text = Translation.GetStr(4043);
                    }
                    break;
                }
            case eStageType.Arena:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(4043);
                    break;
                }
            case eStageType.Adventure:
            case eStageType.Dungeon:
            case eStageType.HeroStory:
            case eStageType.HuntingIsland:
            case eStageType.VolcanoIsland:
            case eStageType.TreasureHunting:
            case eStageType.PointExchange:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(10118);
                    break;
                }
            case eStageType.Abyss:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(4044);
                    break;
                }
            case eStageType.GoldenIslands:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(false);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    break;
                }
            case eStageType.EventBossRaid:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(4433);
                    break;
                }
            case eStageType.BossRaid:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(4451);
                    break;
                }
        }
    }

    /// <summary>
    /// Sets up the state area while the hero panel is closed. Unlike the open-panel version, it
    /// shows remaining counts for Adventure of the SECOND battle type and for Dungeon, and it
    /// writes the join count for Arena and HeroStory.
    /// </summary>
    public void HSPHideSelectStageStateText()
    {
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.None:
                {
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.None && UIManager.s_Instance.m_ArenaMenu && UIManager.s_Instance.m_ArenaMenu.gameObject.activeSelf)
                    {
                        adventureResetBtn.gameObject.SetActive(false);
                        stateText.gameObject.SetActive(true);
                        remainText.gameObject.SetActive(false);
                        remainCntBG.gameObject.SetActive(false);
                        stateText.text = Translation.GetStr(4043);
                    }
                    break;
                }
            case eStageType.Adventure:
                {
                    // SECOND-type adventures limit entries. Once ChallengeCount has reached
                    // RepeatCnt, only the reset button is shown. Otherwise the remaining entries
                    // are shown; for example, RepeatCnt 5 and ChallengeCount 2 give "3/5".
                    if(EpicTales.s_Instance.stageInfo.iBattleType == (int)Adventure_Type.SECOND)
                    {
                        if(GetStageInfo().ChallengeCount >= GetStageInfo().RepeatCnt)
                        {
                            adventureResetBtn.gameObject.SetActive(true);
                            stateText.gameObject.SetActive(false);
                            remainText.gameObject.SetActive(false);
                            remainCntBG.gameObject.SetActive(false);
                        }
                        else
                        {
                            adventureResetBtn.gameObject.SetActive(false);
                            stateText.gameObject.SetActive(false);
                            remainText.gameObject.SetActive(true);
                            remainCntBG.gameObject.SetActive(true);
                            remainCntText.text = string.Format("{0}/{1}", GetStageInfo().RepeatCnt - GetStageInfo().ChallengeCount, GetStageInfo().RepeatCnt);
                        }
                    }
                    else
                    {
                        adventureResetBtn.gameObject.SetActive(false);
                        stateText.gameObject.SetActive(true);
                        remainText.gameObject.SetActive(false);
                        remainCntBG.gameObject.SetActive(false);
                        stateText.text = Translation.GetStr(10117);
                    }
                    break;
                }
            case eStageType.Dungeon:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(false);
                    remainText.gameObject.SetActive(true);
                    remainCntBG.gameObject.SetActive(true);
                    // Dungeon shows GetDungeonCnt over GetBasicDungeonCnt for the current map. For
                    // example, values 2 and 5 show "2/5".
                    int remainCount = EpicTales.s_Instance.GetDungeonCnt(EpicTales.s_Instance.stageInfo.iMapIdx);
                    int fullCount = EpicTales.s_Instance.GetBasicDungeonCnt(EpicTales.s_Instance.stageInfo.iMapIdx);
                    remainCntText.text = string.Format("{0}/{1}", remainCount, fullCount);
                    break;
                }
            case eStageType.Arena:
            case eStageType.HeroStory:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(false);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    SetHSJoinInfoText();
                    break;
                }
            case eStageType.Abyss:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(4044);
                    break;
                }
            case eStageType.EventBossRaid:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(4433);
                    break;
                }
            case eStageType.GoldenIslands:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(false);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    break;
                }
            case eStageType.HuntingIsland:
            case eStageType.BossRaid:
            case eStageType.VolcanoIsland:
            case eStageType.TreasureHunting:
            case eStageType.PointExchange:
                {
                    adventureResetBtn.gameObject.SetActive(false);
                    stateText.gameObject.SetActive(true);
                    remainText.gameObject.SetActive(false);
                    remainCntBG.gameObject.SetActive(false);
                    stateText.text = Translation.GetStr(10117);
                    break;
                }
        }
    }

    /// <summary>
    /// With true, this shows the layout groups that belong to the current stage type and hides the
    /// rest. With false, it hides all of them; ShowHeroSelectPanel uses this so the hero panel is
    /// shown alone. Of the start buttons, only fiveBattleStartBtn and huntingIslandBattleStartBtn
    /// are switched here, and only in some cases.
    /// </summary>
    void SwitchStageTypeTrans(bool flag)
    {
        if (flag == true)
        {
            switch (EpicTales.s_Instance.stageInfo.stageType)
            {
                case eStageType.Adventure:
                    commonTrans.gameObject.SetActive(false);
                    adventrueDedcatedTrans.gameObject.SetActive(true);
                    autoBattleBtn.SetActive(EpicTales.s_Instance.stageInfo.iBattleType <= (int)Adventure_Type.SECOND); // 히어로 모험단은 소탕불가
                    autoBattleInfo.SetActive(EpicTales.s_Instance.stageInfo.iBattleType <= (int)Adventure_Type.SECOND);
                    nineEnemyTrans.gameObject.SetActive(false);
                    fiveEnemyTabManager.gameObject.SetActive(true);
                    hsJoinInfoTrans.gameObject.SetActive(false);
                    goldIslandInfo.gameObject.SetActive(false);
                    fiveBattleStartBtn.gameObject.SetActive(true);
                    huntingIslandBattleStartBtn.gameObject.SetActive(false);
                    arenaInfo.gameObject.SetActive(false);
                    islandRaidInfo.gameObject.SetActive(false);

                    break;
                case eStageType.HeroStory:
                case eStageType.Abyss:
                case eStageType.EventBossRaid:
                    commonTrans.gameObject.SetActive(true);
                    adventrueDedcatedTrans.gameObject.SetActive(false);
                    nineEnemyTrans.gameObject.SetActive(true);
                    fiveEnemyTabManager.gameObject.SetActive(false);
                    hsJoinInfoTrans.gameObject.SetActive(true);
                    goldIslandInfo.gameObject.SetActive(false);
                    arenaInfo.gameObject.SetActive(false);
                    islandRaidInfo.gameObject.SetActive(false);
                    break;
                case eStageType.Arena:
                    commonTrans.gameObject.SetActive(true);
                    adventrueDedcatedTrans.gameObject.SetActive(false);
                    nineEnemyTrans.gameObject.SetActive(true);
                    fiveEnemyTabManager.gameObject.SetActive(false);
                    hsJoinInfoTrans.gameObject.SetActive(true);
                    goldIslandInfo.gameObject.SetActive(false);
                    arenaInfo.gameObject.SetActive(true);
                    islandRaidInfo.gameObject.SetActive(false);
                    break;
                case eStageType.GoldenIslands:
                    commonTrans.gameObject.SetActive(false);
                    adventrueDedcatedTrans.gameObject.SetActive(false);
                    nineEnemyTrans.gameObject.SetActive(false);
                    fiveEnemyTabManager.gameObject.SetActive(true);
                    hsJoinInfoTrans.gameObject.SetActive(false);
                    goldIslandInfo.gameObject.SetActive(true);
                    fiveBattleStartBtn.gameObject.SetActive(true);
                    huntingIslandBattleStartBtn.gameObject.SetActive(false);
                    arenaInfo.gameObject.SetActive(false);
                    islandRaidInfo.gameObject.SetActive(false);
                    break;
                case eStageType.HuntingIsland:
                    commonTrans.gameObject.SetActive(false);
                    adventrueDedcatedTrans.gameObject.SetActive(true);
                    autoBattleBtn.SetActive(false);
                    autoBattleInfo.SetActive(false);
                    nineEnemyTrans.gameObject.SetActive(false);
                    fiveEnemyTabManager.gameObject.SetActive(true);
                    hsJoinInfoTrans.gameObject.SetActive(false);
                    goldIslandInfo.gameObject.SetActive(false);
                    fiveBattleStartBtn.gameObject.SetActive(false);
                    huntingIslandBattleStartBtn.gameObject.SetActive(true);
                    arenaInfo.gameObject.SetActive(false);
                    islandRaidInfo.gameObject.SetActive(false);
                    break;
                // BossRaid uses the adventure-dedicated group with the auto-battle controls
                // hidden, and it shows the island raid panel.
                case eStageType.BossRaid:
                    commonTrans.gameObject.SetActive(false);
                    adventrueDedcatedTrans.gameObject.SetActive(true);
                    autoBattleBtn.SetActive(false);
                    autoBattleInfo.SetActive(false);
                    nineEnemyTrans.gameObject.SetActive(false);
                    fiveEnemyTabManager.gameObject.SetActive(true);
                    hsJoinInfoTrans.gameObject.SetActive(false);
                    goldIslandInfo.gameObject.SetActive(false);
                    arenaInfo.gameObject.SetActive(false);
                    islandRaidInfo.gameObject.SetActive(true);
                    break;

                case eStageType.Dungeon:
                case eStageType.VolcanoIsland:
                case eStageType.TreasureHunting:
                case eStageType.PointExchange:
                    commonTrans.gameObject.SetActive(false);
                    adventrueDedcatedTrans.gameObject.SetActive(false);
                    nineEnemyTrans.gameObject.SetActive(false);
                    fiveEnemyTabManager.gameObject.SetActive(true);
                    hsJoinInfoTrans.gameObject.SetActive(false);
                    goldIslandInfo.gameObject.SetActive(false);
                    fiveBattleStartBtn.gameObject.SetActive(true);
                    huntingIslandBattleStartBtn.gameObject.SetActive(false);
                    arenaInfo.gameObject.SetActive(false);
                    islandRaidInfo.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            commonTrans.gameObject.SetActive(false);
            adventrueDedcatedTrans.gameObject.SetActive(false);
            nineEnemyTrans.gameObject.SetActive(false);
            fiveEnemyTabManager.gameObject.SetActive(false);
            hsJoinInfoTrans.gameObject.SetActive(false);
            goldIslandInfo.gameObject.SetActive(false);
            arenaInfo.gameObject.SetActive(false);
            islandRaidInfo.gameObject.SetActive(false);
        }
    }

    public void SettingUserTab()
    {
        userTabManager.SettingUserTabs();
    }
    /// <summary>
    /// When bTestEmpty is true, the nine-enemy tabs are filled with empty entries instead of the
    /// stage's enemies. SettingPopup uses the default, false.
    /// </summary>
    void SettingEnemyTab(bool bTestEmpty = false)
    {
        if(bTestEmpty)
        {
            enemyTabManager.SettingAllEmpty();
        }
        else
        {
            enemyTabManager.SettingEnemyTabs();
        }
    }

    /// <summary>
    /// Works as a back action. Each call closes only the first open child popup, checked in this
    /// order: charge, party skill, repeat, ticket, choose, supporter, boss raid item, and then
    /// returns. Only when none of them is open does it reset the material count and repeat
    /// counters, close the hero panel and tooltip, and hide this popup.
    /// </summary>
    public void HidePopup()
    {
        if (chargeEnterPopup != null && chargeEnterPopup.gameObject.activeSelf)
        {
            chargeEnterPopup.gameObject.SetActive(false);
        }
        else if (partySkillInfoPopup != null && partySkillInfoPopup.gameObject.activeSelf)
        {
            partySkillInfoPopup.HidePopup();
        }
        else if (repeatSetPopup != null && repeatSetPopup.gameObject.activeSelf)
        {
            repeatSetPopup.gameObject.SetActive(false);
        }
        else if (buyAutoBattleTicketPopup != null && buyAutoBattleTicketPopup.gameObject.activeSelf)
        {
            buyAutoBattleTicketPopup.gameObject.SetActive(false);
        }
        else if (nineUnitChoosePopup != null && nineUnitChoosePopup.gameObject.activeSelf)
        {
            nineUnitChoosePopup.gameObject.SetActive(false);
        }
        else if (supporterSelectPopup != null && supporterSelectPopup.gameObject.activeSelf)
        {
            supporterSelectPopup.gameObject.SetActive(false);
        }
        else if (bossRaidShowItemPopup != null && bossRaidShowItemPopup.gameObject.activeSelf)
        {
            bossRaidShowItemPopup.gameObject.SetActive(false);
        }
        else
        {
            needMaterialCount = 0;
            ResetRepeatBattle();
            HideHeroSelectPanel();
            heroTooltip.gameObject.SetActive(false);
            UIManager.s_Instance.HidePopup(POPUPNAME_E.NineUnitSelectPopup);
            // The previous menu saved in EpicTales decides what reopens. The summon canvas leads
            // back to the summon popup, the hero place menu leads to the stage popup, and any
            // other menu reopens nothing.
            if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroSelectCanvas)
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroSummonPopup, false);
            else if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroPlaceMenu)
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup, false);
        }   
    }

    /// <summary>
    /// The panel is activated before SettingPanel is called. The state text then switches to its
    /// open-panel form, and every stage layout group is hidden.
    /// </summary>
    public void ShowHeroSelectPanel()
    {
        heroSelectPanel.gameObject.SetActive(true);
        heroSelectPanel.SettingPanel();

        HSPShowStageStateText();
        SwitchStageTypeTrans(false);
    }

    /// <summary>
    /// On first use, this creates the supporter popup from its bundle prefab under this popup at
    /// the origin and unit scale; after that it reactivates the existing one. SettingPopup runs in
    /// both cases. The boss raid item, repeat, charge, party skill and choose popups use the same
    /// create-or-reactivate pattern.
    /// </summary>
    public void ShowSupporterSelectPopup()
    {
        if (supporterSelectPopup == null)
        {
            GameObject window = BundleResources.Load("Prefabs/UI/Popup/SelectSuporterPopup") as GameObject;
            GameObject clone = GameObject.Instantiate(window, Vector3.zero, Quaternion.identity) as GameObject;
            clone.transform.SetParent(gameObject.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localScale = Vector3.one;
            supporterSelectPopup = clone.GetComponent<NineUnitSupporterSelectPopup>();
        }
        else
        {
            supporterSelectPopup.gameObject.SetActive(true);
        }

        supporterSelectPopup.SettingPopup();
    }

    public void ShowBossRaidShowItemPopup()
    {
        if (bossRaidShowItemPopup == null)
        {
            GameObject window = BundleResources.Load("Prefabs/UI/Popup/BossRaidShowItemPopup") as GameObject;
            GameObject clone = GameObject.Instantiate(window, Vector3.zero, Quaternion.identity) as GameObject;
            clone.transform.SetParent(gameObject.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localScale = Vector3.one;
            bossRaidShowItemPopup = clone.GetComponent<BossRaidShowItemPopup>();
        }
        else
        {
            bossRaidShowItemPopup.gameObject.SetActive(true);
        }

        bossRaidShowItemPopup.SettingPopup();
    }

    /// <summary>
    /// Closes the panel and clears the tab selection, setting currentClickUserTabIdx to -1 so that
    /// no tab counts as selected. It then restores the stage layout before writing the closed-panel
    /// state text, since that text depends on the restored controls.
    /// </summary>
    public void HideHeroSelectPanel()
    {
        heroSelectPanel.gameObject.SetActive(false);
        userTabManager.SwitchSelectFrame(false);
        userTabManager.currentClickUserTabIdx = -1;

        SwitchStageTypeTrans(true);
        HSPHideSelectStageStateText();
    }

    /// <summary>
    /// Confirms the party edit. In arena defence mode it goes to DoComplete. Otherwise, if the hero
    /// array differs from the snapshot, the party is sent when connected or applied locally when
    /// offline. Editing adventure slot 0 also updates the main-menu heroes. If nothing differs, the
    /// hero panel is simply closed.
    /// </summary>
    public void SetStageParty(bool bHideHeroPanel = true)
    {
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.None && UIManager.s_Instance.m_ArenaMenu && UIManager.s_Instance.m_ArenaMenu.gameObject.activeSelf)
        {
            DoComplete();
        }
        else
        {
            // 파티가 변경되었는가?
            bool bIsChangedParty = false;
            // The comparison is by index, so swapping two heroes between slots counts as a change.
            // For example, [5,0,7] against a snapshot of [7,0,5] is treated as changed.
            for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
            {
                if (EpicTales.s_Instance.m_heroVnum[i] != tempHeroVNumList[i])
                {
                    bIsChangedParty = true;
                    break;
                }
            }

            if (bIsChangedParty)
            {
                if (NetworkMgr.IsConnected())
                {
                    // Both coroutines start on this component. CoSendParty runs until it waits for
                    // its response, then StartChangeMainHeroVNum runs up to its own request, so
                    // both requests are outstanding at the same time.
                    StartCoroutine(CoSendParty(bHideHeroPanel));

                    // 모험단 1번째 파티가 변경되었고, 그 세팅정보가 전송된 경우 대표캐릭 변경
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && PlayerPrefsMgr.LoadValueInt("AdventurePartySlotNum") == 0)
                    {
                        StartCoroutine(StartChangeMainHeroVNum());
                    }
                }
                else
                {
                    DisconnectChangeParty(bHideHeroPanel);

                    // 메인 화면 캐릭터 변경
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && PlayerPrefsMgr.LoadValueInt("AdventurePartySlotNum") == 0)
                    {
                        ClientChangeMainHeroVNum();
                    }
                }
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.None && UIManager.s_Instance.m_ArenaMenu && UIManager.s_Instance.m_ArenaMenu.gameObject.activeSelf)
            {
                int heroCnt = 0;
                for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
                {
                    if (EpicTales.s_Instance.m_heroVnum[i] != 0)
                        ++heroCnt;
                }

                if (heroCnt < settingMinCharNum)
                {                            
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4045));
                }
                else
                {
                    HidePopup();
                }
            }
            else
            {
                HideHeroSelectPanel();
            }
        }
    }

    /// <summary>
    /// Sends every slot, empty ones as 0, narrowed to short, together with the stage type and the
    /// current slot. On success it applies the party locally, retakes the snapshot so the next
    /// confirm sees no change, and refreshes the goods notification. A NullParty reply only shows a
    /// notice and keeps the old snapshot, so the next confirm sends again.
    /// </summary>
    IEnumerator CoSendParty(bool bHideHeroPanel)
    {
        List<short> heroList = new List<short>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)EpicTales.s_Instance.stageInfo.stageType;
        party.Slot = this.currentSlotNum;
        party.HeroId = heroList;

        var response = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendPartyOPR", new object[] { party });
        // The loading bar covers the wait, and everything below runs only after the server
        // replies.
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            // Tutorial 0 only plays dialogue 20. Tutorial 4 is first marked with SetTutorial and
            // then plays dialogue 26.
            if (EpicTales.IsTutorial(0))
                EpicTales.s_Instance.TutoDialogue(20);
            else if (EpicTales.IsTutorial(4))
            {
                EpicTales.SetTutorial(4);
                EpicTales.s_Instance.TutoDialogue(26);
            }

            EpicTales.s_Instance.SetBattleParty(party);
            tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);

            // A hero placed in the party is removed from the mercenary list: for each filled slot,
            // the first mercenary entry with the same value is set to 0. For example, party [3,8]
            // and mercenaries [8,0,3] leave the mercenaries as [0,0,0]. The supporter tabs are
            // then redrawn from the updated list.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
            {
                // 영웅 파티에 등록했다면 용병리스트 해제
                for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
                {
                    int vNum = EpicTales.s_Instance.m_heroVnum[i];
                    if (vNum == 0) continue;

                    for (int j = 0; j < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; ++j)
                    {
                        int merVNum = EpicTales.s_Instance.m_mercernaryHeroVnum[j];
                        if (merVNum == 0) continue;

                        if (vNum == merVNum)
                        {
                            EpicTales.s_Instance.m_mercernaryHeroVnum[j] = 0;
                            break;
                        }
                    }
                }
                goldIslandInfo.SettingSuppoterTabs();
            }

            if (bHideHeroPanel)
            {
                HideHeroSelectPanel();
            }
            EpicTales.s_Instance.m_InfoNotifyData.RefreshGoodsMenuNotify();

            DBG.Log("SetPartyComplate!");
        }
        else if (response.ReturnCode == (int)ErrorCode.NullParty)
        {
            DBG.Log(ErrorCode.NullParty.ToString() + " : " + response.ReturnCode);
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10119));
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Applies the same local steps as a successful CoSendParty without contacting the server. It
    /// builds and applies the party, retakes the snapshot, clears GoldenIslands mercenaries that
    /// duplicate party heroes, and closes the panel if asked. Tutorial dialogue and the goods
    /// notification refresh do not run here.
    /// </summary>
    public void DisconnectChangeParty(bool bHideHeroPanel)
    {
        // 패킷 보내지 않고 클라이언트에서만 처리
        List<short> heroList = new List<short>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = (byte)EpicTales.s_Instance.stageInfo.stageType;
        party.Slot = this.currentSlotNum;
        party.HeroId = heroList;
        EpicTales.s_Instance.SetBattleParty(party);
        tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
        {
            // 영웅 파티에 등록했다면 용병리스트 해제
            for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
            {
                int vNum = EpicTales.s_Instance.m_heroVnum[i];
                if (vNum == 0) continue;

                for (int j = 0; j < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; ++j)
                {
                    int merVNum = EpicTales.s_Instance.m_mercernaryHeroVnum[j];
                    if (merVNum == 0) continue;

                    if (vNum == merVNum)
                    {
                        EpicTales.s_Instance.m_mercernaryHeroVnum[j] = 0;
                        break;
                    }
                }
            }
            goldIslandInfo.SettingSuppoterTabs();
        }
        if (bHideHeroPanel)
        {
            HideHeroSelectPanel();
        }
    }

    /// <summary>
    /// Moves the filled slots to the front and pads with zeros up to the main character array
    /// length. For example, [0,12,0,7,0,0] with six main slots becomes [12,7,0,0,0,0]. That list is
    /// applied locally as a stage type 0, slot 0 party before the request. The main character array
    /// and the main-menu characters change only after the server accepts it.
    /// </summary>
    IEnumerator StartChangeMainHeroVNum()
    {
        List<short> heroList = new List<short>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            if (EpicTales.s_Instance.m_heroVnum[i] == 0)
                continue;

            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }
        for (int i = heroList.Count; i < EpicTales.s_Instance.m_mainCharVnum.Length; ++i)
            heroList.Add(0);

        SvrParty party = new SvrParty();
        party.StageType = 0;
        party.Slot = 0;
        party.HeroId = heroList;
        EpicTales.s_Instance.SetBattleParty(party);

        var response = NetworkMgr.GameServer.SendOPREncrypted<bool>("sendChangeMainHeroVNumOPR", new object[] { heroList });
        yield return response.WaitUntilDoneWithLoadingBar();
        if (response.IsSucceeded)
        {
            for (int i = 0; i < heroList.Count; ++i)
            {
                EpicTales.s_Instance.m_mainCharVnum[i] = heroList[i];
            }

            MainMenuCharManager.sInstance.CreateChar();
            DBG.Log("ChangeMainHeroVNum Complate");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// The offline counterpart of StartChangeMainHeroVNum. The stage type 0 party is built from the
    /// slots as they are, gaps included. The main character array gets the front-packed,
    /// zero-padded order, and the main-menu characters are rebuilt at once.
    /// </summary>
    void ClientChangeMainHeroVNum()
    {
        List<short> heroList = new List<short>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            heroList.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
        }

        SvrParty party = new SvrParty();
        party.StageType = 0;
        party.Slot = 0;
        party.HeroId = heroList;
        EpicTales.s_Instance.SetBattleParty(party);

        List<int> charList = new List<int>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            if (EpicTales.s_Instance.m_heroVnum[i] == 0)
                continue;

            charList.Add(EpicTales.s_Instance.m_heroVnum[i]);
        }
        for (int i = charList.Count; i < EpicTales.s_Instance.m_mainCharVnum.Length; ++i)
            charList.Add(0);
        for (int i = 0; i < charList.Count; ++i)
        {
            EpicTales.s_Instance.m_mainCharVnum[i] = charList[i];
        }

        MainMenuCharManager.sInstance.CreateChar();
        DBG.Log("Clent ChangeMainHeroVNum Complate");
    }

    /// <summary>
    /// Reuses the race info popup cached on UIManager and creates it from its bundle prefab the
    /// first time; it is not parented under this popup. It is filled with the mainRace of the
    /// current stage's data from GetStageInfo.
    /// </summary>
    public void ShowHeroPlaceRaceInfoPopup()
    {
        if(UIManager.s_Instance.m_HeroPlaceRaceInfoPopup == null)
        {
            GameObject prefab = BundleResources.Load<GameObject>("Prefabs/UI/Menu/HeroPlaceRaceInfoPopup");
            GameObject clone = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
            UIManager.s_Instance.m_HeroPlaceRaceInfoPopup = clone.GetComponent<HeroPlaceRaceInfoPopup>();
        }
        UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.gameObject.SetActive(true);
        UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.SettingPopup(GetStageInfo().mainRace, true);
    }

    /// <summary>
    /// Clicking the slot already in use does nothing. Switching to another slot saves the choice
    /// under the stage type's key and loads that slot's party. It then retakes the snapshot so the
    /// switch is not seen as an edit, and rebuilds the tabs, the slot highlight and the skill
    /// button. Stage types without a key case still switch slots but store nothing.
    /// </summary>
    public void ClickPartySlotBtn(int btnNum)
    {
        if(currentSlotNum != btnNum)
        {
            switch (EpicTales.s_Instance.stageInfo.stageType)
            {
                case eStageType.Adventure:
                    PlayerPrefsMgr.SaveValue("AdventurePartySlotNum", btnNum);
                    break;
                case eStageType.Dungeon:
                    PlayerPrefsMgr.SaveValue("DungeonPartySlotNum", btnNum);
                    break;
                case eStageType.HuntingIsland:
                    PlayerPrefsMgr.SaveValue("HuntingIslandPartySlotNum", btnNum);
                    break;
                case eStageType.BossRaid:
                    PlayerPrefsMgr.SaveValue("BossRaidPartySlotNum", btnNum);
                    break;
                case eStageType.VolcanoIsland:
                    PlayerPrefsMgr.SaveValue("VolcanoIslandPartySlotNum", btnNum);
                    break;
                case eStageType.TreasureHunting:
                    PlayerPrefsMgr.SaveValue("TreasureEventPartySlotNum", btnNum);
                    break;
                case eStageType.PointExchange:
                    PlayerPrefsMgr.SaveValue("PointExchangeEventPartySlotNum", btnNum);
                    break;
            }

            currentSlotNum = (byte)btnNum;
            EpicTales.s_Instance.SetStageParty((byte)EpicTales.s_Instance.stageInfo.stageType, (byte)btnNum);
            tempHeroVNumList = new List<int>(EpicTales.s_Instance.m_heroVnum);
            SettingUserTab();
            RefreshPartySlotBtn();
            SetPartySkillBtn();
        }
    }

    /// <summary>
    /// The button whose index equals currentSlotNum gets the enabled sprite, and the others get the
    /// disabled one. For example, with currentSlotNum 1 and three buttons, the result is disabled,
    /// enabled, disabled.
    /// </summary>
    void RefreshPartySlotBtn()
    {
        for (int i = 0; i < partySlotBtnImageList.Length; ++i)
        {
            if (i == currentSlotNum)
            {
                partySlotBtnImageList[i].sprite = slotBtnEanble;
            }
            else
            {
                partySlotBtnImageList[i].sprite = slotBtnDisable;
            }
        }
    }

    /// <summary>
    /// Empties slots holding heroes that cannot be used here: any hero with grade 0 or less, and in
    /// HeroStory also any hero whose story HP is 0 or less. Both checks use the saved vNum, so a
    /// slot cleared by the first check is still looked up by the second. Empty slots are skipped
    /// before any dictionary lookup.
    /// </summary>
    void CheckExceptHero()
    {
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            int vNum = EpicTales.s_Instance.m_heroVnum[i];
            if (vNum == 0) continue;

            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory && EpicTales.s_Instance.baseObjDic[vNum].m_HeroStoryHp <= 0)
            {
                EpicTales.s_Instance.m_heroVnum[i] = 0;
            }

            if (EpicTales.s_Instance.baseObjDic[vNum].m_iGrade <= 0)
            {
                EpicTales.s_Instance.m_heroVnum[i] = 0;
            }
        }
    }

    /// <summary>
    /// Saves the arena defence party. With fewer filled slots than settingMinCharNum it shows a
    /// notice and stops; for example, with a minimum of 6, five filled slots stop here. Otherwise
    /// every slot, empty ones included, is copied into the defence array and sent when connected.
    /// The popup is closed only from AfterUpdateArenaDefenceHero.
    /// </summary>
    void DoComplete()
    {
        int heroCnt = 0;
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
        {
            if (EpicTales.s_Instance.m_heroVnum[i] == 0)
                continue;

            ++heroCnt;
        }

        if (heroCnt < settingMinCharNum)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4045));
            return;
        }
        else
        {
            List<short> defenceChar = new List<short>();
            for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i)
            {
                EpicTales.s_Instance.m_ArenaDefenceCharVnum[i] = EpicTales.s_Instance.m_heroVnum[i];
                defenceChar.Add((short)EpicTales.s_Instance.m_heroVnum[i]);
            }

            if (NetworkMgr.IsConnected())
            {
                StartCoroutine(ArenaMgr.s_Instance.updateMyArenaHeroOPR(1, defenceChar, AfterUpdateArenaDefenceHero));
            }
        }
    }

    /// <summary>
    /// Callback for the arena update. A retcode of 0 stores the returned lock flag and rank; any
    /// other code goes to ArenaErrorCheck. In both cases the arena menu is refreshed and HidePopup
    /// runs, which closes an open child popup first if there is one.
    /// </summary>
    public void AfterUpdateArenaDefenceHero(sbyte retcode, bool locked, int rank)
    {
        if (retcode == 0)
        {
            EpicTales.s_Instance.m_ArenaLock = locked;
            EpicTales.s_Instance.m_MyArenaRank = rank;
        }
        else
        {
            EpicTales.s_Instance.ArenaErrorCheck(retcode);
        }

        UIManager.s_Instance.m_ArenaMenu.Refresh();
        HidePopup();
    }

    // 액티브 등록 또는 해제시 사용필요
    void SetActiveArrowBtns()
    {
        // The arrows are hidden while the hero place menu, inventory or summon canvas is active.
        // Otherwise the current stage is found in the map's list by StageNum. The previous arrow
        // needs an earlier list entry and a clear state of None or AlreadyClear for iStageNum - 1.
        // The next arrow needs a later entry and the same clear state for iStageNum + 1.
        if ((UIManager.s_Instance.m_HeroPlaceMenu != null && UIManager.s_Instance.m_HeroPlaceMenu.gameObject.activeSelf) || // 영웅자리
            (UIManager.s_Instance.m_InventoryMenu != null && UIManager.s_Instance.m_InventoryMenu.gameObject.activeSelf) || // 인벤토리
            (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf) ) // 소환화면
        {
            prevBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            return;
        }

        IntAdventureElementDic adventureElementDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
        List<StageElement> stageList = adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement;
        for (int i = 0; i < stageList.Count; ++i)
        {
            if (stageList[i].StageNum == EpicTales.s_Instance.stageInfo.iStageNum)
            {
                // 이전 버튼 비활성화 체크
                if (i == 0) // 시작 스테이지
                {
                    prevBtn.gameObject.SetActive(false);
                }
                else
                {
                    eAdventureClear ec = EpicTales.s_Instance.GetAdventureClear(EpicTales.s_Instance.stageInfo.iMapIdx, EpicTales.s_Instance.stageInfo.iStageNum - 1);
                    if(ec == eAdventureClear.None || ec == eAdventureClear.AlreadyClear)
                    {
                        prevBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        prevBtn.gameObject.SetActive(false);
                    }
                }

                // 다음 버튼 비활성화 체크
                if (i == stageList.Count - 1) // 마지막 스테이지
                {
                    nextBtn.gameObject.SetActive(false);
                }
                else
                {
                    eAdventureClear ec = EpicTales.s_Instance.GetAdventureClear(EpicTales.s_Instance.stageInfo.iMapIdx, EpicTales.s_Instance.stageInfo.iStageNum + 1);
                    if (ec == eAdventureClear.None || ec == eAdventureClear.AlreadyClear)
                    {
                        nextBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        nextBtn.gameObject.SetActive(false);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Finds the current stage by the StageNum of the element at iStageIdx. If it has a predecessor
    /// in the map's list, that stage becomes current and SettingPopup rebuilds everything, arrows
    /// included. At the first stage the method returns at once and skips the state text and repeat
    /// reset below.
    /// </summary>
    public void ClickPrevStageArrowBtn()
    {
        StageElement se = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
        IntAdventureElementDic adventureElementDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
        List<StageElement> stageList = adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement;
        for (int i = 0; i < stageList.Count; ++i)
        {
            if (stageList[i].StageNum == se.StageNum)
            {
                if (i == 0)
                    return;

                EpicTales.s_Instance.stageInfo.SetStageInfo(EpicTales.s_Instance.stageInfo.iMapIdx, stageList[i - 1].StageNum);

                SettingPopup();
                break;
            }
        }

        HSPHideSelectStageStateText();
        ResetRepeatBattle();
    }

    /// <summary>
    /// Works like the previous arrow, but matches on iStageNum and moves to the following entry; at
    /// the last stage nothing changes. After a move, the repeat counters are cleared, so a repeat
    /// count set for one stage does not carry over to the next.
    /// </summary>
    public void ClickNextStageArrowBtn()
    {
        IntAdventureElementDic adventureElementDic = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic;
        List<StageElement> stageList = adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement;
        for (int i = 0; i < stageList.Count; ++i)
        {
            if (stageList[i].StageNum == EpicTales.s_Instance.stageInfo.iStageNum)
            {
                if (i == stageList.Count - 1)
                    return;

                EpicTales.s_Instance.stageInfo.SetStageInfo(EpicTales.s_Instance.stageInfo.iMapIdx, stageList[i + 1].StageNum);

                SettingPopup();
                break;
            }
        }

        HSPHideSelectStageStateText();
        ResetRepeatBattle();
    }

    /// <summary>
    /// The checks run in a fixed order, and the first failure shows its message and stops. They
    /// are: fewer than 3 clear stars; a soul stone inventory count of 197 or more; a SECOND or
    /// higher battle type with no challenges left; fewer black stones than iReqStone; and no
    /// GOLD_KEY item. When all pass, this popup is hidden and the auto-battle reward popup is
    /// opened.
    /// </summary>
    public void ClickAutoBattleBtn()
    {
        if (GetStageInfo().ClearStar < 3)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4046));
            return;
        }
        if(EpicTales.s_Instance.soulStoneInven.Count >= 197)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.SoulStoneInven);
            return;
        }
        if(EpicTales.s_Instance.stageInfo.iBattleType >= (int)Adventure_Type.SECOND && GetStageInfo().ChallengeCount >= GetStageInfo().RepeatCnt)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(6020));
            return;
        }
        if(EpicTales.s_Instance.m_iBlackStone < EpicTales.s_Instance.stageInfo.iReqStone)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Shoes);
            return;
        }
        if (EpicTales.s_Instance.GetInvenItemCount((int)eITEM_ID.GOLD_KEY) < 1)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(4047));
            return;
        }

        UIManager.s_Instance.HidePopup(POPUPNAME_E.NineUnitSelectPopup);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.AutoBattleRewardPopup, false);
        UIManager.s_Instance.m_AutoBattleRewardPopup.SettingPopup();
    }

    /// <summary>
    /// Opens the repeat settings popup, created from its prefab the first time and reactivated
    /// after that, and passes true to its SettingPopup.
    /// </summary>
    public void ClickRepeatBattleBtn()
    {
        if (repeatSetPopup == null)
        {
            GameObject window = BundleResources.Load("Prefabs/UI/Popup/RepeatPopup") as GameObject;
            GameObject clone = GameObject.Instantiate(window, Vector3.zero, Quaternion.identity) as GameObject;
            clone.transform.SetParent(gameObject.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localScale = Vector3.one;
            repeatSetPopup = clone.GetComponent<RepeatSetPopup>();
        }
        else
        {
            repeatSetPopup.gameObject.SetActive(true);
        }

        repeatSetPopup.SettingPopup(true);
    }

    /// <summary>
    /// A stage whose ChargeCnt has reached 3 shows a notice instead of the charge popup. When the
    /// charge popup is created, it is parented here and then placed at this popup's origin at unit
    /// scale.
    /// </summary>
    public void ClickEnterCntResetBtn()
    {
        if (GetStageInfo().ChargeCnt >= 3)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(10116));
            return;
        }

        if (chargeEnterPopup == null)
        {
            GameObject window = BundleResources.Load("Prefabs/UI/Popup/ChargeEnterCntPopup") as GameObject;
            GameObject clone = GameObject.Instantiate(window);
            chargeEnterPopup = clone.GetComponent<ChargeEnterCntPopup>();
            chargeEnterPopup.transform.SetParent(transform);
            chargeEnterPopup.transform.localScale = Vector3.one;
            chargeEnterPopup.transform.localPosition = Vector3.zero;
        }
        else
        {
            chargeEnterPopup.gameObject.SetActive(true);
        }

        chargeEnterPopup.SettingPopup();
    }

    /// <summary>
    /// The party skill popup created here is closed through its own HidePopup when this popup's
    /// HidePopup finds it open.
    /// </summary>
    public void ClickPartySkillInfoBtn()
    {
        if(partySkillInfoPopup == null)
        {
            GameObject window = BundleResources.Load("Prefabs/UI/Popup/PartySkillInfoPopup") as GameObject;
            GameObject clone = GameObject.Instantiate(window);
            partySkillInfoPopup = clone.GetComponent<PartySkillInfoPopup>();
            partySkillInfoPopup.transform.SetParent(transform);
            partySkillInfoPopup.transform.localScale = Vector3.one;
            partySkillInfoPopup.transform.localPosition = Vector3.zero;
        }
        else
        {
            partySkillInfoPopup.gameObject.SetActive(true);
        }

        partySkillInfoPopup.SettingPopup();
    }

    /// <summary>
    /// kindList is assigned after the popup is active and before SettingPopup runs, so the popup is
    /// set up with the list passed in this call.
    /// </summary>
    public void ShowNineUnitChoosePopup(List<NineUnitChooseKind_E> kindList)
    {
        if (nineUnitChoosePopup == null)
        {
            GameObject window = BundleResources.Load("Prefabs/UI/Popup/NineUnitSelectChoosePopup") as GameObject;
            GameObject clone = GameObject.Instantiate(window);
            nineUnitChoosePopup = clone.GetComponent<NineUnitSelectChoosePopup>();
            nineUnitChoosePopup.transform.SetParent(transform);
            nineUnitChoosePopup.transform.localScale = Vector3.one;
            nineUnitChoosePopup.transform.localPosition = Vector3.zero;
            //처음 게임시작시 Active False 로 되어있어서 ShowNineUnitChoospePopup 시 에러 발생하는 부분 방지
            nineUnitChoosePopup.gameObject.SetActive(false);
            nineUnitChoosePopup.gameObject.SetActive(true);
        }
        else
        {
            nineUnitChoosePopup.gameObject.SetActive(true);
        }

        nineUnitChoosePopup.kindList = kindList;
        nineUnitChoosePopup.SettingPopup(true);
    }

    /// <summary>
    /// Sends the start click to the button for the stage type. Adventure, Dungeon, TreasureHunting
    /// and PointExchange share one button; HuntingIsland and BossRaid share another; Arena and
    /// HeroStory use the nine-unit button; Abyss and EventBossRaid use the abyss button.
    /// VolcanoIsland uses the boost button when m_iRankEventBoostUse is non-zero. Type None has no
    /// case, so nothing starts.
    /// </summary>
    public void ClickStartBattle()
    {
        switch (EpicTales.s_Instance.stageInfo.stageType)
        {
            case eStageType.Adventure:
            case eStageType.Dungeon:
            case eStageType.TreasureHunting:
            case eStageType.PointExchange:
                {
                    fiveBattleStartBtn.AdmissionBattle();
                    break;
                }
            case eStageType.VolcanoIsland:
                {
                    // An m_iRankEventBoostUse of 0 uses the ordinary five-enemy button; any other
                    // value uses the boost button.
                    if (EpicTales.s_Instance.m_iRankEventBoostUse == 0)
                    {
                        fiveBattleStartBtn.AdmissionBattle();
                    }
                    else
                    {
                        volcanoIslandBoostStartBtn.AdmissionBattle();
                    }
                    break;
                }
            case eStageType.HuntingIsland:
            case eStageType.BossRaid:
                {
                    huntingIslandBattleStartBtn.AdmissionBattle();
                    break;
                }
            case eStageType.Arena:
            case eStageType.HeroStory:
                {
                    nineBattleStartBtn.AdmissionBattle();
                    break;
                }
            case eStageType.Abyss:
            case eStageType.EventBossRaid:
                {
                    abyssBattleStartBtn.AdmissionBattle();
                    break;
                }
            case eStageType.GoldenIslands:
                {
                    goldIslandStartBtn.AdmissionBattle();
                    break;
                }
        }
    }

    public void SetNeedMaterialCount(int Count)
    {
        needMaterialCount = Count;
    }
}
