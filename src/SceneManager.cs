/*
 * A single persistent component moves the game between Unity scenes and, for most requests,
 * reopens a chosen menu once MainScene has loaded. ChangeScene sets the bLoading guard and starts
 * SceneChage, which passes through an empty scene, frees memory, then loads the target
 * asynchronously and reports progress in loadingPer. Each ChangeSceneAndGoTo method starts a
 * coroutine that requests MainScene, waits until bLoading clears, waits one more frame, and then
 * drives UIManager to show menus and popups. Several of these read shared state on EpicTales, such
 * as the current stage info and the saved menu info, to decide which screen to rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class SceneManager : MonoBehaviour {
    /// <summary>
    /// Shared instance assigned in Awake; other code reaches the manager through it.
    /// </summary>
    public static SceneManager s_Instance;
    /// <summary>
    /// Keeps the first instance: any later copy destroys its whole GameObject, while the first is
    /// stored in s_Instance and kept alive across scene loads.
    /// </summary>
    private void Awake() {
        if (s_Instance != null && s_Instance != this) {
            Destroy(gameObject);
        } else {
            s_Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Name of the scene most recently requested; it is updated when the change starts, before
    /// loading has finished.
    /// </summary>
    public string ms_NowScene;

    /// <summary>
    /// Load progress: reset to 0 when a change begins, then copied from the async operation each
    /// frame, and set to 1 when the load completes.
    /// </summary>
    public float loadingPer;

    /// <summary>
    /// True from an accepted ChangeScene call until SceneChage finishes; while set, further
    /// ChangeScene calls are ignored and the menu coroutines keep waiting.
    /// </summary>
    public bool bLoading;

    /// <summary>
    /// Returns at once if a load is already running, so a second request is dropped rather than
    /// queued, and ms_NowScene keeps the earlier name.
    /// </summary>
    public void ChangeScene(string SceneName) {
        if (bLoading) {
            return;
        }

        bLoading = true;

        // UIManager.BeforeListClear runs before the current scene is unloaded; the call is skipped
        // when no UIManager exists.
        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.BeforeListClear();
        }

        ms_NowScene = SceneName;
        StartCoroutine(SceneChage(SceneName));

    }

    /// <summary>
    /// Loads EmptyScene synchronously, then runs garbage collection on both sides of
    /// Resources.UnloadUnusedAssets, waiting for that unload to finish before the second
    /// collection.
    /// </summary>
    public IEnumerator ChangeToEmptyAndClearMemory() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("EmptyScene");
        GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Runs the transition itself; bLoading stays true for its whole length and is cleared only at
    /// the end, so anything waiting on the flag resumes after the target scene has loaded.
    /// </summary>
    IEnumerator SceneChage(string SceneName) {
        // BGM Cut off
        if (EpicTales.s_Instance != null && EpicTales.s_Instance.m_bBgmSoundPaly) {
            // The audio filters are changed only when EpicTales exists and its BGM flag is on;
            // otherwise audio is left untouched.
            EpicTales.s_Instance.m_audioBoxMgr.AHPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.maxHighCutoffFrequency;
            EpicTales.s_Instance.m_audioBoxMgr.ALPF.cutoffFrequency = EpicTales.s_Instance.m_audioBoxMgr.minLowCutoffFrequency;
        }

        loadingPer = 0;

        // One frame passes between starting the change and loading EmptyScene.
        yield return null;

        // for unload memory at loading(did not make UnloadUnusedAssets)
        yield return StartCoroutine(ChangeToEmptyAndClearMemory());

        // Another frame passes after the memory cleanup before the target load starts.
        yield return null;

        // Next Scene
        AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName);
        // Polls the async load once per frame, copying its progress into loadingPer until isDone.
        while (!op.isDone) {
            loadingPer = op.progress;
            yield return null;
        }

        // loadingPer is forced to 1 after the loop and bLoading is cleared last, which releases
        // every coroutine waiting in a while (bLoading) loop.
        loadingPer = 1f;
        bLoading = false;
    }

    /// <summary>
    /// Each ChangeSceneAndGoTo method only starts its coroutine and returns at once; the menu work
    /// happens later, after MainScene is loaded.
    /// </summary>
    public void ChangeSceneAndMain() {
        StartCoroutine(SceneChageAndMain());
    }
    public void ChangeSceneAndGoToDungeon() {
        StartCoroutine(SceneChageAndDungeon());
    }
    public void ChangeSceneAndGoToArena() {
        StartCoroutine(SceneChageAndArena());
    }
    /// <summary>
    /// Maps a stage type to a route: BossRaid and HuntingIsland share the blue island route,
    /// VolcanoIsland uses the rank event route, and PointExchange and TreasureHunting share the
    /// treasure event route. Any value not listed matches no case, so no scene change happens.
    /// </summary>
    public void ChangeScene(eStageType stageType) {
        switch (stageType) {
            case eStageType.Adventure:
                ChangeSceneAndGoToAdventure();
                break;
            case eStageType.Dungeon:
                ChangeSceneAndGoToDungeon();
                break;
            case eStageType.HeroStory:
                ChangeSceneAndGoToHeroStory();
                break;
            case eStageType.Abyss:
                ChangeSceneAndGoToAbyss();
                break;
            case eStageType.BossRaid:
            case eStageType.HuntingIsland:
                ChangeSceneAndGoToBlueIsland();
                break;
            case eStageType.VolcanoIsland:
                ChangeSceneAndGoToRankEvent();
                break;
            case eStageType.PointExchange:
            case eStageType.TreasureHunting:
                ChangeSceneAndGoToTreasureEvent();
                break;
            case eStageType.EventBossRaid:
                ChangeSceneAndGoToEventBossRaid();
                break;
        }
    }
    public void ChangeSceneAndGoToTreasureEvent() {
        StartCoroutine(SceneChageAndTreasureEvent());
    }
    public void ChangeSceneAndGoToRankEvent() {
        StartCoroutine(SceneChageAndRankEvent());
    }
    public void ChangeSceneAndGoToAbyss() {
        StartCoroutine(SceneChageAndAbyss());
    }
    public void ChangeSceneAndGoToHeroStory() {
        StartCoroutine(SceneChageAndHeroStory());
    }
    public void ChangeSceneAndGoToAdventure() {
        StartCoroutine(SceneChageAndAdventure());
    }
    public void ChangeSceneAndGoToAdventureRetry() {
        StartCoroutine(SceneChageAndAdventureRetry());
    }
    public void ChangeSceneAndGotoAdventureNextStage() {
        StartCoroutine(SceneChangeAndAdventrueNextStage());
    }
    public void ChangeSceneAndGoToHeroCheck() {
        StartCoroutine(SceneChageAndHeroCheck());
    }
    public void ChangeSceneAndGoToShop() {
        StartCoroutine(SceneChageAndShop());
    }
    public void ChangeSceneAndGoToPackage() {
        StartCoroutine(SceneChageAndPackage());
    }
    public void ChangeSceneAndGoToSummon() {
        StartCoroutine(SceneChageAndSummon());
    }
    public void ChangeSceneAndGoToEquip() {
        StartCoroutine(SceneChageAndEquip());
    }
    public void ChangeSceneAndGoToSkill() {
        StartCoroutine(SceneChageAndSkill());
    }
    public void ChangeSceneAndGoToTraining() {
        StartCoroutine(SceneChageAndTraining());
    }
    public void ChangeSceneAndGoToUnity() {
        StartCoroutine(SceneChageAndUnity());
    }
    public void ChangeSceneAndGoToBlueIsland() {
        StartCoroutine(SceneChageAndBlueIsland());
    }
    public void ChangeSceneAndGoToRedIsland() {
        StartCoroutine(SceneChageAndRedIsland());
    }
    public void ChangeSceneAndGoToCheckRaidReward() {
        StartCoroutine(SceneChageAndCheckRaidReward());
    }
    /// <summary>
    /// Starts the same coroutine as ChangeSceneAndGoToRankEvent, so both behave alike.
    /// </summary>
    public void ChangeSceneAndGoToVolcanoIsland() {
        StartCoroutine(SceneChageAndRankEvent());
    }
    /// <summary>
    /// Starts SceneChangeAndCheckEventBoss, not SceneChageAndEventBossRaid.
    /// </summary>
    public void ChangeSceneAndGoToEventBossRaid() {
        StartCoroutine(SceneChangeAndCheckEventBoss());
    }
    
    /// <summary>
    /// Loads MainScene and waits for it; no menu is opened afterwards.
    /// </summary>
    IEnumerator SceneChageAndMain() {
        // If a load is already running this call is ignored, but the loop below still waits for
        // that load, so the coroutine continues once whichever scene was requested first has
        // loaded; every coroutine below follows this pattern.
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }
        
    }

    IEnumerator SceneChageAndTreasureEvent() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        // One extra frame passes after loading before any menu is touched, as in each coroutine
        // below.
        yield return null;

        // All UI steps are skipped when UIManager is missing after the load.
        if (UIManager.s_Instance != null) {
            // AdmissionAdventureMenu is shown and set up first, then the event menu; the rank
            // event, abyss, hero story and adventure routes use the same two-step order.
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.TreasureEventMenu);
            // Only TreasureHunting is passed through as is; every other current stage type, not
            // just PointExchange, opens the menu as PointExchange.
            UIManager.s_Instance.m_TreasureEventMenu.SettingMenu(EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ? eStageType.TreasureHunting : eStageType.PointExchange);
        }
    }

    IEnumerator SceneChageAndRankEvent() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.VolcanoIslandMenu);
            UIManager.s_Instance.m_VolcanoIslandMenu.SettingMenu();
        }
    }

    IEnumerator SceneChageAndAbyss() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AbyssMenu);
            UIManager.s_Instance.m_AbyssMenu.SettingMenu();
        }
    }


    IEnumerator SceneChageAndHeroStory() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroStoryMenu);
            UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
        }
    }


    IEnumerator SceneChageAndAdventure() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);

            // Clears the saved-menu flag, so a later retry or dungeon route opens the normal menus
            // instead of restoring a saved screen.
            EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData = false;
            UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Adventure;
            
            // Finds the act index by position: the adventure map keys are sorted ascending and the
            // index of the current map key becomes currentActNum. For keys {5, 2, 9} and iMapIdx
            // 9, the sorted list is {2, 5, 9} and currentActNum is 2; if the key is absent,
            // currentActNum keeps its previous value.
            List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.Keys);
            keys.Sort();

            for (int i = 0; i < keys.Count; ++i) {
                if (keys[i] == EpicTales.s_Instance.stageInfo.iMapIdx) {
                    UIManager.s_Instance.m_AdventureMenu.currentActNum = i;
                    break;
                }
            }

            UIManager.s_Instance.m_AdventureMenu.SettingMenu();
        }
    }

    IEnumerator SceneChageAndEventBossRaid() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            
            UIManager.s_Instance.ShowMenu(MENUNAME_E.EventBossMenu);
            UIManager.s_Instance.m_EventBossMenu.SettingMenu();
        }
    }

    /// <summary>
    /// Rebuilds the screen the player left when the saved menu info is flagged, otherwise opens the
    /// adventure menu in Ready mode and ends.
    /// </summary>
    IEnumerator SceneChageAndAdventureRetry() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            BaseObj bo;
            if(EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData == true) {

                // mi_HeroVnum must be a key of baseObjDic, since the dictionary indexer throws
                // when it is absent.
                bo = EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum];

                // The four branches match the menu recorded in m_BeforeMenu; any other value
                // restores no menu but still reaches NineUnitSelectPopup below.
                if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.InventoryMenu) {
                    //回滿前一個鏈結畫面
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.InventoryMenu);
                    UIManager.s_Instance.m_InventoryMenu.SettingMenu(true);
                    UIManager.s_Instance.m_InventoryMenu.SaveMaterialSet();

                } else if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroEquipMenu) {
                    //回滿前一個鏈結畫面
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
                    UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = bo.heroElement.heroID;
                    UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
                    UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(bo.heroElement.heroID);

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
                    // Restores the equip screen from the saved info: slot, then base material,
                    // then the saved list of selected material indices.
                    UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(bo, EpicTales.s_Instance.m_SaveMenuInfo.mi_SelectEquipSlot);
                    UIManager.s_Instance.m_HeroEquipMenu.ClickMaterial(EpicTales.s_Instance.m_SaveMenuInfo.mi_BaseMaterialNum);
                    UIManager.s_Instance.m_HeroEquipMenu.SetSaveClickMaterial(EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex);

                } else if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroSelectCanvas) {
                    
                    //HeroSelectCanvas로 되돌아가는 상황
                    UIManager.s_Instance.mi_SelectHeroCanvasVnum = bo.heroElement.heroID;

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
                    UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.NotHave);

                    // 영웅이 조각이 없을 때 조각구매 팝업 띄워준다.
                    if (bo.m_iSoulStone <= 0) {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroSummonPopup, false);
                        UIManager.s_Instance.m_HeroSummonPopup.SettingPopup(bo);
                    }
                } else if(EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroPlaceMenu) {

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);

                    // A hero with grade above 0 sorts the select canvas by Have; grade 0 or below
                    // sorts by Avatar.
                    if(bo.m_iGrade > 0) {
                        UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Have);
                    } else {
                        UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Avatar);
                    }
                    
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
                    UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = bo.heroElement.heroID;
                    UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
                    UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(bo.heroElement.heroID);

                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup, false);
                    UIManager.s_Instance.m_CharacterGetStagePopup.SettingPopup(bo);
                }

            } else {
                
                UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
                UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
                UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.Ready;
                UIManager.s_Instance.m_AdventureMenu.SettingMenu();

                // 한바퀴 다 돌았으니 리턴 바로 해버린다.
                yield break;
            }

            // Reached only with saved data; the flag is cleared so the next entry through these
            // routes does not restore this screen again.
            EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData = false;

            // 위에서 for문 돌때 영웅 조각이 없어서 보유 조각 보여줬던 팝업 없앤다.
            if(EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroSelectCanvas) {
                if(bo.m_iSoulStone <= 0) {
                    if(UIManager.s_Instance.m_HeroSummonPopup != null) {
                        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroSummonPopup);
                        EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.HeroSelectCanvas;
                    }
                } else {
                    // A hero with at least one soul stone ends the retry on the hero select
                    // canvas, without NineUnitSelectPopup.
                    yield break;
                }
            } else if(EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroPlaceMenu) {
                if(UIManager.s_Instance.m_CharacterGetStagePopup != null) {
                    UIManager.s_Instance.HidePopup(POPUPNAME_E.CharacterGetStagePopup);
                    EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.HeroPlaceMenu;
                }
            }


            // 전투 시작을 위한다.
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
            // Reached for the inventory, equip and hero place cases, for any unmatched
            // m_BeforeMenu, and for the hero select case only when the hero has no soul stones.
            UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
        }
    }
    /// <summary>
    /// Opens the adventure menu in NextReady mode after clearing the saved-menu flag; unlike the
    /// plain adventure route it does not recompute currentActNum.
    /// </summary>
    IEnumerator SceneChangeAndAdventrueNextStage() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdventureMenu);
            EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData = false;
            UIManager.s_Instance.m_AdventureMenu.currentKind = AdventureShowKind_E.NextReady;
            UIManager.s_Instance.m_AdventureMenu.SettingMenu();
        }
    }

    /// <summary>
    /// Same saved-screen restore as the adventure retry, but every saved case, unmatched
    /// m_BeforeMenu values included, ends with NineUnitSelectPopup; the popups opened during the
    /// restore stay open and mb_setSaveData is left set. Without saved data it opens DungeonMenu
    /// with DungeonType.None over AdmissionAdventureMenu.
    /// </summary>
    IEnumerator SceneChageAndDungeon() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            if (EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData == true) {

                BaseObj bo = EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_SaveMenuInfo.mi_HeroVnum];

                if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.InventoryMenu) {
                    //回滿前一個鏈結畫面
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.InventoryMenu);
                    UIManager.s_Instance.m_InventoryMenu.SettingMenu(true);
                    UIManager.s_Instance.m_InventoryMenu.SaveMaterialSet();

                } else if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroEquipMenu) {
                    //回滿前一個鏈結畫面
                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
                    UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = bo.heroElement.heroID;
                    UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
                    UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(bo.heroElement.heroID);

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroEquipMenu);
                    UIManager.s_Instance.m_HeroEquipMenu.SettingMenu(bo, EpicTales.s_Instance.m_SaveMenuInfo.mi_SelectEquipSlot);
                    UIManager.s_Instance.m_HeroEquipMenu.ClickMaterial(EpicTales.s_Instance.m_SaveMenuInfo.mi_BaseMaterialNum);
                    UIManager.s_Instance.m_HeroEquipMenu.SetSaveClickMaterial(EpicTales.s_Instance.m_SaveMenuInfo.mlst_SelectMaterialIndex);

                } else if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroSelectCanvas) {
                    //HeroSelectCanvas로 되돌아가는 상황
                    UIManager.s_Instance.mi_SelectHeroCanvasVnum = bo.heroElement.heroID;

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
                    UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.NotHave);

                    // 영웅이 조각이 없을 때 조각구매 팝업 띄워준다.
                    if (bo.m_iSoulStone <= 0) {
                        UIManager.s_Instance.ShowPopup(POPUPNAME_E.HeroSummonPopup, false);
                        UIManager.s_Instance.m_HeroSummonPopup.SettingPopup(bo);
                    }
                } else if (EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu == MENUNAME_E.HeroPlaceMenu) {

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);

                    if(bo.m_iGrade > 0) {
                        UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Have);
                    } else {
                        UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Avatar);
                    }

                    UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroPlaceMenu);
                    UIManager.s_Instance.m_HeroPlaceMenu.mi_SelectHeroVnum = bo.heroElement.heroID;
                    UIManager.s_Instance.m_HeroPlaceMenu.SettingMenu(false, 0);
                    UIManager.s_Instance.m_HeroPlaceMenu.ChoicHero(bo.heroElement.heroID);

                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.CharacterGetStagePopup, false);
                    UIManager.s_Instance.m_CharacterGetStagePopup.SettingPopup(bo);
                }
                // 전투 시작을 위한다.
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
                UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
            } else {
                UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
                UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
                UIManager.s_Instance.ShowMenu(MENUNAME_E.DungeonMenu);
                UIManager.s_Instance.m_DungeonMenu.SettingMenu( DungeonType.None );
            }

        }
    }

    /// <summary>
    /// Only opens HeroSelectCanvas.
    /// </summary>
    IEnumerator SceneChageAndHeroCheck() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
        }
    }

    IEnumerator SceneChageAndShop() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
            UIManager.s_Instance.m_ShopMenu.SettingMenu();
        }
    }

    /// <summary>
    /// Loads MainScene and opens no menu afterwards.
    /// </summary>
    IEnumerator SceneChageAndPackage() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Opens ShopMenu with the same setup as the shop route.
    /// </summary>
    IEnumerator SceneChageAndSummon() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {

            UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
            UIManager.s_Instance.m_ShopMenu.SettingMenu();
        }
    }

    /// <summary>
    /// Opens the hero select canvas, selects the hero for the equip view and switches
    /// HeroPlaceMenu's right panel to HeroInfo.
    /// </summary>
    IEnumerator SceneChageAndEquip() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
            if (UIManager.s_Instance.m_HeroSelectCanvas != null) {
                // 화면 그림 그릴때 select 오류 방지
                if (UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true) {
                    // Asks the notify data for the hero tied to the current stage type; when that
                    // id is not in baseObjDic the first entry of mlst_BaseObj is used instead,
                    // which needs that list to be non-empty.
                    int nHeroVnum = EpicTales.s_Instance.m_InfoNotifyData.getHeroPartyEquipAndSkillVnum(EpicTales.s_Instance.stageInfo.stageType, HeroDataViewSubMenu_E.Equip);
                    HeroElement he;

                    if (EpicTales.s_Instance.baseObjDic.ContainsKey(nHeroVnum) == false) {
                        he = EpicTales.s_Instance.mlst_BaseObj[0].heroElement;
                    }
                    else {
                        he = EpicTales.s_Instance.baseObjDic[nHeroVnum].heroElement;
                    }

                    UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(true, he);
                    UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(HeroPlaceRightMenu_E.HeroInfo);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the equip route, but asks for the Skill hero and opens the Skill panel.
    /// </summary>
    IEnumerator SceneChageAndSkill() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
            if (UIManager.s_Instance.m_HeroSelectCanvas != null) {
                // 화면 그림 그릴때 select 오류 방지
                if (UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true) {
                    int nHeroVnum = EpicTales.s_Instance.m_InfoNotifyData.getHeroPartyEquipAndSkillVnum(EpicTales.s_Instance.stageInfo.stageType, HeroDataViewSubMenu_E.Skill);
                    HeroElement he;

                    if (EpicTales.s_Instance.baseObjDic.ContainsKey(nHeroVnum) == false) {
                        he = EpicTales.s_Instance.mlst_BaseObj[0].heroElement;
                    }
                    else {
                        he = EpicTales.s_Instance.baseObjDic[nHeroVnum].heroElement;
                    }

                    UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(true, he);
                    UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(HeroPlaceRightMenu_E.Skill);
                }
            }
        }
    }

    /// <summary>
    /// Opens the production menu set up with ProductionSubMenuKind_E.Max, then triggers its
    /// training school action.
    /// </summary>
    IEnumerator SceneChageAndTraining() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
            UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
            UIManager.s_Instance.m_ProductionMenuManager.CllickTrainingSchool();
        }
    }

    /// <summary>
    /// Always selects the first hero in mlst_BaseObj and opens the Solidarity panel; no stage
    /// lookup is made.
    /// </summary>
    IEnumerator SceneChageAndUnity() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
            if (UIManager.s_Instance.m_HeroSelectCanvas != null) {
                // 화면 그림 그릴때 select 오류 방지
                if (UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf == true) {
                    HeroElement he;
                    he = EpicTales.s_Instance.mlst_BaseObj[0].heroElement;
                    UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(true, he);
                    UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(HeroPlaceRightMenu_E.Solidarity);
                }
            }
        }
    }

    /// <summary>
    /// Opens ChallengeMenu then ArenaMenu; ArenaMenu's own SettingMenu is not called here.
    /// </summary>
    IEnumerator SceneChageAndArena() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ChallengeMenu);
            UIManager.s_Instance.m_ChallengeMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ArenaMenu);
        }
    }

    /// <summary>
    /// Opens ChallengeMenu then BlueIslandMenu; the raid reward route below runs the same steps.
    /// </summary>
    IEnumerator SceneChageAndBlueIsland() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ChallengeMenu);
            UIManager.s_Instance.m_ChallengeMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.BlueIslandMenu);
        }
    }

    /// <summary>
    /// Same steps as the blue island route but ends on RedIslandMenu.
    /// </summary>
    IEnumerator SceneChageAndRedIsland() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ChallengeMenu);
            UIManager.s_Instance.m_ChallengeMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.RedIslandMenu);
        }
    }

    IEnumerator SceneChageAndCheckRaidReward() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if (UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ChallengeMenu);
            UIManager.s_Instance.m_ChallengeMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.BlueIslandMenu);
        }
    }

    /// <summary>
    /// Opens AdmissionAdventureMenu then EventBossMenu, without the EventBossMenu.SettingMenu call
    /// that SceneChageAndEventBossRaid makes.
    /// </summary>
    IEnumerator SceneChangeAndCheckEventBoss() {
        ChangeScene("MainScene");
        while (bLoading) {
            yield return null;
        }

        yield return null;

        if(UIManager.s_Instance != null) {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.AdmissionAdventureMenu);
            UIManager.s_Instance.m_AdmissionAdventureMenu.SettingMenu();
            UIManager.s_Instance.ShowMenu(MENUNAME_E.EventBossMenu);
        }


    }

}
