using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene table: for each scene the game loads, its root objects, their scripts (by class name), the
/// children that code indexes or finds by name, and the fields wired between them. No layout and no art:
/// the engine stand-in hands blank placeholders to unwired object and asset fields; game-script fields stay as
/// wired here; fields the saved scene leaves empty are marked Empty. Prefabs that code instantiates are JSON files
/// under src/Resources/Prefabs.
/// </summary>
public static class SceneTable
{
    /// <summary>Registers every scene with the engine stand-in.</summary>
    public static void Register()
    {
        Scene("LogoScene", LogoScene());
        Scene("MainScene", MainScene());
        Scene("TestScene", BattleScene("TestMode"));
        Scene("AbyssScene", BattleScene("TestMode"));
        Scene("BattleScene", BattleScene("LiveMode"));
        Scene("TutorialScene", BattleScene("LiveMode", true));
        Scene("SimulationScene", BattleScene("SimulationMode"));
        Scene("EmptyScene");
    }

    /// <summary>
    /// The persistent singletons that every scene carries so that it can also be started on its own: TopSingleTone
    /// (which creates EpicTales; EpicTales then loads the tables itself outside LogoScene) and SceneManager. Copies
    /// meeting the live ones from LogoScene destroy themselves in Awake.
    /// </summary>
    static SceneObject[] WithSingletons(params SceneObject[] roots)
    {
        List<SceneObject> all = new List<SceneObject> { O("TopSingleTone", "TopSingleTone"), O("SceneManager", "SceneManager") };
        all.AddRange(roots);
        return all.ToArray();
    }

    /// <summary>
    /// The boot scene: the persistent singletons (TopSingleTone creates EpicTales from its prefab; RootSingleTone
    /// carries NetworkMgr) and LogoSceneManager with its step objects, indexed by LogoSceneProcessStep_E: [0] Logo,
    /// [1] Patch, [2] ClientData, [3] Login (+terms), [4] ServerSelect (+lord creation, account transfer),
    /// [5] ServerData. The steps start off; LogoSceneManager.Process switches on the current one.
    /// </summary>
    static SceneObject[] LogoScene()
    {
        return new[]
        {
            O("TopSingleTone", "TopSingleTone"),
            // The real scene's table is the translation prefab (RootSingleTone loads the same one when unset).
            // NetworkMgr (with the managers it adds) lives on the same persistent object: RootSingleTone.Restart
            // destroys it with the root, and a second copy of the scene destroys both in RootSingleTone.Awake.
            // GCMManager too: the native plug-in answers it by object name, and MainScene (OptionPopup push switch) uses it.
            O("RootSingleTone", "RootSingleTone", "NetworkMgr", "GCMManager").Set("translationTable", A("PlanData/TranslationPrefab")),
            O("SceneManager", "SceneManager"),
            O("LogoSceneManager", "LogoSceneManager")
                .Set("mg_ProcessObj", Refs("LogoSceneManager/Logo", "LogoSceneManager/Patch", "LogoSceneManager/ClientData",
                    "LogoSceneManager/Login", "LogoSceneManager/ServerSelect", "LogoSceneManager/ServerData"))
                .Set("mg_GameStoryPrefab", A("Prefabs/GameStory/GameStory"))
                .Set("mi_LogoBase", R("./LogoBase"))
                .Set("mi_LoginBG", R("./LoginBG"))
                .Set("mg_CheckUI", R("./CheckUI"))
                .Set("mt_CheckStateText", R("./CheckUI/StateText"))
                .Set("m_UIProgressBar", R("./ProgressBar"))
                .Set("mi_LoadingImage", R("./LoadingImage"))
                .Set("mt_JoinText", R("./JoinText"))
                .With(
                    O("LogoBase"),
                    O("LoginBG"),
                    O("CheckUI").With(O("StateText", "LocalizedText")),
                    O("ProgressBar", "UIProgressBar").Set("m_FillImage", R("./Fill")).Set("m_ValueText", R("./Value"))
                        .With(O("Fill", "Image"), O("Value", "Text")),
                    O("LoadingImage", "Image").Off(),
                    O("JoinText", "LocalizedText").Off(),
                    O("Logo", "LogoManager").Off()
                        .Set("m_LogoSceneManager", R("LogoSceneManager"))
                        // Entry 0 is never shown (LogoManager starts at index 1).
                        .Set("m_Logos", new object[]
                        {
                            Rec(("mf_FadeInTime", 0.5f), ("mf_StayTime", 1f), ("mf_FadeOutTime", 0.5f)),
                            Rec(("mf_FadeInTime", 0.5f), ("mf_StayTime", 1f), ("mf_FadeOutTime", 0.5f), ("mb_MaySkipLogo", true)),
                        }),
                    O("Patch", "PatchManager").Off(),
                    O("ClientData", "ClientDataLoadingManager").Off(),
                    O("Login", "LoginManager").Off()
                        .Set("mg_TermsManager", R("./TermsManager"))
                        .With(O("TermsManager", "TermsManager").Off()),
                    O("ServerSelect", "ServerSelectManager").Off()
                        .Set("m_ServerList", R("./ServerList"))
                        .Set("mt_ServerCells", Refs("./ServerList/Server0", "./ServerList/Server1", "./ServerList/Server2", "./ServerList/Server3"))
                        .Set("mt_ServerName", R("./ServerName"))
                        .Set("mg_CreateUserPopup", R("./CreateUserPopup"))
                        .Set("mt_ErrorMsg", R("./CreateUserPopup/ErrorMsg"))
                        .Set("m_ChangeModelPopup", R("./ChangeModelPopup"))
                        .With(
                            O("ServerName", "Text"),
                            O("ServerList").Off().With(O("Server0"), O("Server1"), O("Server2"), O("Server3")),
                            O("CreateUserPopup", "CreateUserPopup").Off()
                                .Set("mt_InputText", R("./InputField/Text"))
                                .With(
                                    O("InputField", "InputField").Set("textComponent", R("./Text")).With(O("Text", "Text")),
                                    O("ErrorMsg", "Text")),
                            O("ChangeModelPopup", "ChangeModelPopup").Off()
                                .Set("setupObj", R("./Setup"))
                                .Set("confilrmObj", R("./Confirm"))
                                .Set("inputHandOverCode", R("./Setup/HandOverCode"))
                                .Set("inputPW", R("./Setup/Password"))
                                .Set("errorCode", R("./ErrorCode"))
                                .With(
                                    O("Setup").With(
                                        O("HandOverCode", "InputField").Set("textComponent", R("./Text")).With(O("Text", "Text")),
                                        O("Password", "InputField").Set("textComponent", R("./Text")).With(O("Text", "Text"))),
                                    O("Confirm").Off(),
                                    O("ErrorCode", "Text").Off())),
                    O("ServerData").Off()),
        };
    }

    /// <summary>
    /// The lobby: UIManager (which instantiates the menu canvases from Prefabs/UICanvas) and the main-screen
    /// managers. MainMenuCharManager places up to six hero figures (EpicTales.m_mainCharVnum has six slots).
    /// </summary>
    static SceneObject[] MainScene()
    {
        object[] positions = { V(-300, 0, 0), V(-180, 0, 0), V(-60, 0, 0), V(60, 0, 0), V(180, 0, 0), V(300, 0, 0) };
        object[] facing = { V(0, 180, 0), V(0, 180, 0), V(0, 180, 0), V(0, 180, 0), V(0, 180, 0), V(0, 180, 0) };
        return WithSingletons(
            // The menus and popups are loaded on first use, the canvases in Start: those fields are empty in the scene.
            O("UIManager", "UIManager")
                .Set("m_UIPopupEff", R("UIPopupEffCamera"))
                .Set("m_UIMemuEff", R("UIMenuEffCamera"))
                .Set("mg_PopupBackGround", R("./PopupBackGround"))
                .Set("mt_PopupGrid", R("./PopupGrid"))
                .Set("mt_MenuGrid", R("./MenuGrid"))
                .Set("tutoBg", R("./TutoBg"))
                .Set("mg_MainMenuBGCanvas", R("MainMenuBGCanvas"))
                .Set("mg_Npc3DObject", R("Npc3DObject"))
                .Set("m_WorldMapMenu", R("./MenuGrid/WorldMapMenu"))
                .Set("mg_EquipComposeEffPrefab", A("Prefabs/UI/UIEff/EquipComposeEff"))
                .EmptyAllBut("mg_EquipComposeEffPrefab", "mg_ComposeAndEquipReinforceEffPrefab")
                .With(O("PopupBackGround").Off(), O("PopupGrid"), O("MenuGrid").With(WorldMapMenu()), O("TutoBg")),
            O("UIPopupEffCamera", "Camera", "OrthoRatioScaler"),
            O("UIMenuEffCamera", "Camera", "OrthoRatioScaler"),
            O("MainMenuBGCanvas"),
            O("Npc3DObject"),
            O("MainMenuScrollManager", "MainMenuScrollManager").Set("scrollTarget", R("MainMenuScrollManager/ScrollTarget"))
                .With(O("ScrollTarget")),
            O("MainMenuCharManager", "MainMenuCharManager")
                .Set("charPosList", positions)
                .Set("charLeftRotList", facing)
                .Set("charRightRotList", facing)
                .Set("leftCharPosIndex", new object[] { 0, 1, 2, 3, 4, 5 })
                .Set("rightcharPosIndex", new object[] { 0, 1, 2, 3, 4, 5 })
                .Set("charMoveRightPosXList", new object[] { 1066f, 1186f, 1306f, 1426f, 1546f, 1666f }),
            O("NpcInfoManager", "NpcInfoManager").Set("npcModelList", new object[0]),
            O("GoodsBtnControlManager", "GoodsBtnControlManager"));
    }

    /// <summary>
    /// The world map beside the main screen: five act cells per page and the content entries (hero story, abyss,
    /// dungeon, arena, golden islands); focusXList holds the map's scroll stops.
    /// </summary>
    static SceneObject WorldMapMenu()
    {
        string[] kinds = { "HeroStory", "Abyss", "Dungeon", "Arena", "GoldenIslands" };
        return O("WorldMapMenu", "WorldMapMenu")
            .Set("mapTrans", R("./Map"))
            .Set("focusXList", new object[] { 0f, -400f, -800f, -1200f, -1600f, -2000f })
            .Set("btnManager", R("./Map/Buttons"))
            .With(O("Map").With(O("Buttons", "WorldMapBtnManager")
                .Set("actCellList", NumberedRefs("./Act", 5))
                .Set("mainCellList", NumberedRefs("./Main", kinds.Length))
                .Set("actNotiObj", R("./ActNoti"))
                .Set("selectFrameObj", R("./SelectFrame"))
                .With(Numbered("Act", 5, i => O("Act" + i, "WorldMapActCell", "Button")
                    .Set("actMark", R("./Mark")).Set("lockImage", R("./Lock")).Set("actText", R("./Name"))
                    .With(O("Mark", "Image"), O("Lock", "Image"), O("Name", "LocalizedText"))))
                .With(Numbered("Main", kinds.Length, i => O("Main" + i, "WorldMapMainCell", "Button")
                    .Set("stageType", kinds[i]).Set("lockImage", R("./Lock")).Set("notiImage", R("./Noti"))
                    .With(O("Lock"), O("Noti").Off())))
                .With(O("ActNoti").Off(), O("SelectFrame").Off())));
    }

    /// <summary>
    /// A battle scene: BattleMgr, the object whose name tells it the mode (LiveMode, TestMode or SimulationMode),
    /// the main camera under CameraParent (with the victory background effect it turns on), the stage maps it finds by name (camera anchors under
    /// TestStageMap/BattleMap; the background planes, each with its renderer) and the nine-slot formation:
    /// spawn points per battle kind, the hero and enemy slots (empty until the battle fills them) and one skill
    /// bar per hero slot.
    /// </summary>
    static SceneObject[] BattleScene(string mode, bool tutorial = false)
    {
        const int slots = 9;
        return WithSingletons(
            O(mode),
            O("CameraParent").With(O("Main Camera", "Camera", "Animation").Tag("MainCamera").With(O("Test_Background_Effect").Off())),
            O("TestStageMap").With(
                O("BattleMap").With(O("position1_origin"), O("position1_zoomout"), O("position1_zoomin"), O("position1_Victory")),
                O("arena_Plane", "MeshRenderer"),
                O("BG_Plane", "MeshRenderer"),
                O("dungeon_Plane", "MeshRenderer")),
            O("StageMap").With(O("BG_Plane", "MeshRenderer")),
            O("AbyssStageMap").With(O("abyss", "MeshRenderer"), O("Abyss_BG")),
            O("Points").With(
                // Victory poses 0..10 (six survivors stand at 1, 2, 5, 6, 9 and 10).
                O("Victory").With(Numbered("Point", 11)),
                O("TestAlly").With(Numbered("Point", slots)),
                O("TestEnemy").With(Numbered("Point", slots)),
                O("DungeonEnemy").With(Numbered("Point", slots)),
                O("AbyssEnemy").With(Numbered("Point", slots)),
                O("AbyssHero").With(Numbered("Point", slots))),
            // A skill button, the HUD, the buff icons and the abyss gauge are bound to a hero in battle.
            // The skill bar: Btn0 the active skill (BattleMgr hides it), Btn1 the final skill (mana gauge, ready effect).
            O("SkillUI").With(Numbered("Skill", slots, i => O("Skill" + i, "SkillUIMgr")
                .Set("skillBtn", Refs("./Btn0", "./Btn1"))
                .With(Numbered("Btn", 2, j => O("Btn" + j, "SkillBtn").Set("skillType", j == 1 ? "FINAL" : "ACTIVE").Empty("charObj"))))),
            // The simulation's auto-skill bar: attack and the three auto skills (BattleMgr shows it only in simulation).
            O("AutoSkillUI").With(Numbered("Skill", slots, i => O("Skill" + i, "SkillUIMgr")
                .Set("skillBtn", NumberedRefs("./Btn", 4))
                .With(Numbered("Btn", 4, j => O("Btn" + j, "SkillBtn").Set("skillType", new[] { "ATTACK", "AUTO1", "AUTO2", "AUTO3" }[j]).Empty("charObj"))))),
            O("BattleUI").With(
                // The HUD's camera, and the goods panel beside it (a final skill's gauge is placed through them).
                O("UICamera", "Camera"),
                O("Goods"),
                O("Hud", "HudMgr").Empty("charObj"),
                O("Buff", "BuffMgr").Empty("charObj"),
                O("AbyssGage", "AbyssGageMgr").Empty("obj"),
                // The arena gauge: both lords' names, ranks and battle power.
                O("ArenaGage", "ArenaBattleInfo")
                    .Set("mt_OurLordName", R("./OurName")).Set("mt_EnemyLordName", R("./EnemyName")).Set("mt_OurLordRank", R("./OurRank"))
                    .Set("mt_EnemyLordRank", R("./EnemyRank")).Set("mt_OurLordPower", R("./OurPower")).Set("mt_EnemyLordPower", R("./EnemyPower"))
                    .With(O("OurName", "Text"), O("EnemyName", "Text"), O("OurRank", "Text"), O("EnemyRank", "Text"), O("OurPower", "Text"), O("EnemyPower", "Text")),
                O("TutorialFrame", "GuideAnimation"),
                O("SkillDesc", "SkillDescInfo"),
                O("PauseBtn", "PauseBtn", "Button"),
                // The pause and opening-skip panels, shown by their buttons (the battle waits while one is up). Repeat is
                // set while paused: its popup is built under the pause panel and resumes the battle when closed.
                O("PausePanel").Off().With(O("Repeat", "RepeatBtn")),
                O("SkipPanel").Off(),
                O("SkipBtn", "OpeningSkipBtn", "Button"),
                O("FriendInfo", "FriendInfo"),
                O("RepeatPopup", "RepeatSetPopup").Off(),
                O("MaxFinal", "MaxSimpleFinalSkillMgr").Off()   // shown by a final skill
                    .Set("maxTextObj", Refs("./Text0", "./Text1", "./Text2"))
                    .Set("maxBgSpr", new object[] { A("Texture/Battle/MaxBg_0"), A("Texture/Battle/MaxBg_1"), A("Texture/Battle/MaxBg_2") })
                    .With(O("Text0"), O("Text1"), O("Text2")),
                // The dragon's rune: ring layouts of the tap minigame (TouchGageMgr.OnClick taps the open ring).
                O("TouchGage", "TouchGageMgr")
                    .Set("skillName", R("./SkillName")).Set("gageDescObj", R("./Desc")).Set("gagePerObj", R("./Per")).Set("gagePerText", R("./Per"))
                    .Set("skillGageList", NumberedRefs("./Layout", 3))
                    .With(O("SkillName", "Text"), O("Desc"), O("Per", "Text"))
                    .With(Numbered("Layout", 3, i => O("Layout" + i, "TouchGageInfo")
                        .Set("touchGageList", NumberedRefs("./Ring", 4)).Set("bg", R("./Bg"))
                        .With(O("Bg")).With(Numbered("Ring", 4, j => O("Ring" + j, "TouchGage")
                            .Set("magicCircle", R("./Circle")).Set("magicImg", R("./Circle")).With(O("Circle", "Image")))))),
                // The result screens: victory and defeat (the other kinds' screens are not in the scene).
                // Victory: a party portrait and an experience bar per slot, the reward items, and the end buttons.
                O("Reward", "RewardUIMgr").Off()   // RewardInit shows it at the battle's end
                    .Set("rewardWin", R("./Win"))
                    .Set("rewardLose", R("./Lose"))
                    .Set("hidePanel", new object[0])
                    .Set("battleAdventureWin", A("Prefabs/UI/Reward/BattleAdventureWin"))
                    .Set("battleAdventureHeroWin", A("Prefabs/UI/Reward/BattleAdventureWin"))
                    .Set("homeBtn", R("./Btns/Home")).Set("worldMapBtn", R("./Btns/WorldMap"))
                    .Set("replayBtn", R("./Btns/Replay")).Set("nextStageBtn", R("./Btns/NextStage"))
                    .Set("rankEventResultPopup", R("./RankEventResult")).Set("treasureRewardPopup", R("./TreasureReward"))
                    .Set("goldenIslandWin", R("./GoldenIslandWin"))
                    .Set("abyssWin", R("./AbyssWin"))
                    .Set("hsWin", R("./HSWin"))
                    .Set("bossRaidWin", R("./BossRaidWin")).Set("eventBossResult", R("./EventBossResult"))
                    .Set("arenaWin", R("./ArenaWin"))
                    .Set("requestFriendPopup", R("./RequestFriend"))
                    .With(
                        O("Win", "RewardWin").Off()
                            .Set("expObj", NumberedRefs("./Exp", slots)).Set("userTabs", NumberedRefs("./Hero", slots)).Set("itemInfo", NumberedRefs("./Item", 4))
                            .With(Numbered("Exp", slots, i => O("Exp" + i, "FilledAnimation").Set("levelPanel", R("./Level")).With(O("Level", "AutoMakeSpriteNumber"))))
                            .With(Numbered("Hero", slots, i => O("Hero" + i, "NineUnitUserTab").Set("panelIdx", i).Set("levelFont", R("./Level")).With(O("Level", "UIImageFont"))))
                            .With(Numbered("Item", 4, i => O("Item" + i, "RewardItemInfo"))),
                        O("Lose", "RewardLose").Off(),
                        // The arena win: the ranks before and after, the climb and the rank's rewards.
                        O("ArenaWin", "ArenaTopRankRewardPopup").Off()
                            .Set("mt_BeforeRank", R("./BeforeRank")).Set("mt_CurrentRank", R("./CurrentRank")).Set("mg_RankUp", R("./RankUp"))
                            .Set("mt_RankUp", R("./RankUp/Count")).Set("mt_RewardGem", R("./Gem")).Set("mt_RewardGold", R("./Gold")).Set("mt_ArenaCoin", R("./Coin"))
                            .With(O("BeforeRank", "Text"), O("CurrentRank", "Text"), O("RankUp").With(O("Count", "Text")),
                                O("Gem", "Text"), O("Gold", "Text"), O("Coin", "Text")),
                        // The raid results: the island boss' damage and HP left, the event boss' damage and kills.
                        O("BossRaidWin", "RewardBossRaid").Off()
                            .Set("clearBossLayout", R("./Clear")).Set("damageResultLayout", R("./Damage"))
                            .Set("dragonImage", R("./Damage/Dragon")).Set("dragonName", R("./Damage/Name")).Set("hpText", R("./Damage/Hp"))
                            .Set("hpGuage", R("./Damage/HpGauge")).Set("takenDamage", R("./Damage/Taken"))
                            .Set("abyssMonsterSpriteList", new object[] { A("Texture/Battle/AbyssMonster_4001") })
                            .With(O("Clear"), O("Damage").With(O("Dragon", "Image"), O("Name", "LocalizedText"), O("Hp", "LocalizedText"),
                                O("HpGauge", "Image"), O("Taken", "LocalizedText"))),
                        O("EventBossResult", "EventBossRaidResult").Off()
                            .Set("win", R("./Win")).Set("lose", R("./Lose"))
                            .Set("encounterLabel", R("./EncounterLabel")).Set("encounterPopup", R("./EncounterPopup"))
                            .Set("winGainDmg", R("./Win/GainDmg")).Set("winTotDmg", R("./Win/TotDmg")).Set("winKillCount", R("./Win/KillCount"))
                            .Set("loseGainDmg", R("./Lose/GainDmg")).Set("loseTotDmg", R("./Lose/TotDmg")).Set("loseKillCount", R("./Lose/KillCount"))
                            .Set("ToTKillCOuntLabel", Refs("./Win/KillLabel", "./Lose/KillLabel")).Set("resultBg", Refs("./Win", "./Lose"))
                            .With(O("Win").With(O("GainDmg", "AutoMakeSpriteNumber"), O("TotDmg", "AutoMakeSpriteNumber"), O("KillCount", "AutoMakeSpriteNumber"), O("KillLabel")),
                                O("Lose").With(O("GainDmg", "AutoMakeSpriteNumber"), O("TotDmg", "AutoMakeSpriteNumber"), O("KillCount", "AutoMakeSpriteNumber"), O("KillLabel")),
                                O("EncounterLabel").Off(), O("EncounterPopup").Off()),
                        O("AbyssWin", "RewardAbyssWin").Off()
                            .Set("rewardItems", NumberedRefs("./Item", 4))
                            .With(Numbered("Item", 4, i => O("Item" + i, "RewardItemInfo"))),
                        // The hero story win: the party's portraits.
                        O("HSWin", "RewardHeroStoryWin").Off()
                            .Set("heroList", NumberedRefs("./Hero", slots))
                            .With(Numbered("Hero", slots, i => O("Hero" + i, "NineUnitUserTab").Set("panelIdx", i).Set("levelFont", R("./Level")).With(O("Level", "UIImageFont")))),
                        // The golden island's points, the volcano island's score popup and the treasure hunt's box popup.
                        O("GoldenIslandWin", "RewardGoldenIsland").Off()
                            .Set("totalPointText", R("./Total")).Set("gainPointText", R("./Gain")).Set("basicPointText", R("./Basic"))
                            .Set("addPointText", R("./Add")).Set("killPointText", R("./Kill")).Set("leftChallengeText", R("./LeftChallenge"))
                            .Set("gainGoldText", R("./GainGold")).Set("deniedPlay", R("./Denied"))
                            .With(O("Total", "AutoMakeSpriteNumber"), O("Gain", "AutoMakeSpriteNumber"), O("Basic", "LocalizedText"), O("Add", "LocalizedText"),
                                O("Kill", "LocalizedText"), O("LeftChallenge", "LocalizedText"), O("GainGold", "LocalizedText"), O("Denied")),
                        O("RankEventResult", "RankEventResultPopup").Off()
                            .Set("oldPoint", R("./Old")).Set("currentPoint", R("./Current")).Set("myRank", R("./Rank")).Set("rewardDiscObj", R("./RewardDisc"))
                            .With(O("Old", "Text"), O("Current", "Text"), O("Rank", "Text"), O("RewardDisc")),
                        O("TreasureReward", "TreasureRewardOpenPopup").Off()
                            .Set("rewardItem", NumberedRefs("./Item", 4)).Set("btnText", R("./Btn")).Set("titleText", R("./Title"))
                            .With(O("Btn", "Text"), O("Title", "Text"))
                            .With(Numbered("Item", 4, i => O("Item" + i, "AchievementRewardItem")
                                .Set("itemImage", R("./Icon")).Set("itemFrame", R("./Frame")).Set("starImage", R("./Star")).Set("countText", R("./Count"))
                                .With(O("Icon", "Image"), O("Frame", "Image"), O("Star", "Image"), O("Count", "Text")))),
                        // The friend request to a companion who is not a friend yet.
                        O("RequestFriend", "RequestFriendPopup").Off()
                            .Set("msg", R("./Msg")).Set("okBtnText", R("./OkBtn/Text")).Set("closeBtn", R("./CloseBtn"))
                            .With(O("Msg", "Text"), O("OkBtn").With(O("Text", "Text")), O("CloseBtn")),
                        O("Btns").With(
                            O("Home", "RewardEndBtn").Set("rewardEndType", "Home"),
                            O("WorldMap", "RewardEndBtn").Set("rewardEndType", "WorldMap"),
                            O("Replay", "RewardEndBtn").Set("rewardEndType", "Replay"),
                            O("NextStage", "RewardEndBtn").Set("rewardEndType", "NextStage")))),
            // The special heroes' figures, the final-skill hero and the dragged hero are made in battle.
            O("BattleMgr", "BattleMgr")
                .Set("victoryPoints", NumberedRefs("Points/Victory/Point", 11))
                .Set("testAllyPoints", NumberedRefs("Points/TestAlly/Point", slots))
                .Set("testEnemyPoints", NumberedRefs("Points/TestEnemy/Point", slots))
                .Set("dungeonEnemyPoints", NumberedRefs("Points/DungeonEnemy/Point", slots))
                .Set("abyssEnemyPoints", NumberedRefs("Points/AbyssEnemy/Point", slots))
                .Set("abyssHeroPoints", NumberedRefs("Points/AbyssHero/Point", slots))
                .Set("skillUIMgrList", NumberedRefs("SkillUI/Skill", slots))
                .Set("autoSkillUIMgrList", NumberedRefs("AutoSkillUI/Skill", slots))
                .Set("goodsInfo", R("BattleUI/Goods"))
                .Set("hudText", R("BattleUI/Hud"))
                .Set("buffMgr", R("BattleUI/Buff"))
                .Set("abyssGage", R("BattleUI/AbyssGage"))
                .Set("arenaGage", R("BattleUI/ArenaGage"))
                .Set("tutorialFrame", R("BattleUI/TutorialFrame"))
                .Set("skillDescInfo", R("BattleUI/SkillDesc"))
                .Set("pauseBtn", R("BattleUI/PauseBtn"))
                .Set("pausePanel", R("BattleUI/PausePanel"))
                // The tutorial battle's scripted skill prompts (BattleMgr.StartTutorialSkill) wait while a skip panel is up;
                // no job plays those prompts yet, so there the panel stays the blank one it was.
                .Set("skipPanel", tutorial ? null : R("BattleUI/SkipPanel"))
                .Set("skipBtn", R("BattleUI/SkipBtn"))
                .Set("friendInfo", R("BattleUI/FriendInfo"))
                .Set("repeatPopup", R("BattleUI/RepeatPopup"))
                .Set("simpleFinalMgr", R("BattleUI/MaxFinal"))
                .Set("rewardUIMgr", R("BattleUI/Reward"))
                .Set("m_HeroCharList", new object[slots])
                .Set("m_EnemyCharList", new object[slots])
                .Set("m_EnemyCharInfo", new object[slots])
                .Empty("heroThrymObj", "enemyThrymObj", "heroCaptainSilverObj", "enemyCaptainSilverObj",
                    "heroXiaotianObj", "enemyXiaotianObj", "finalChar", "finalObj", "moveCharObj"),
            // The battle's option buttons (auto, speed-up, final-skill cut-in; each lit while on) and their shared hint.
            O("BattleBtns").With(
                O("Help", "BattleHelpInfo").With(O("Desc", "Text")),
                O("Auto", "AutoBattleBtn").Set("lightImg", R("./Light")).Set("descObj", R("BattleBtns/Help")).Set("descText", R("BattleBtns/Help/Desc")).With(O("Light")),
                O("SpeedUp", "SpeedUpBattleBtn").Set("lightImg", R("./Light")).Set("descObj", R("BattleBtns/Help")).Set("descText", R("BattleBtns/Help/Desc")).With(O("Light")),
                O("SkillFinal", "SkillFinalBtn").Set("lightImg", R("./Light")).Set("descObj", R("BattleBtns/Help")).Set("descText", R("BattleBtns/Help/Desc")).With(O("Light"))));
    }

    // ---- helpers -----------------------------------------------------------------------------------------

    static void Scene(string name, params SceneObject[] roots)
    {
        EngineLoop.RegisterScene(name, () => SceneBuilder.Build(name, roots));
    }

    /// <summary>An object with its scripts (class names).</summary>
    static SceneObject O(string name, params string[] scripts) { return new SceneObject(name, scripts); }

    /// <summary>A reference to an object of the scene by path ("./" from the object being wired).</summary>
    static SceneRef R(string path) { return new SceneRef(path); }

    /// <summary>A list of references (for an array or List field).</summary>
    static object[] Refs(params string[] paths)
    {
        object[] refs = new object[paths.Length];
        for (int i = 0; i < paths.Length; i++) refs[i] = new SceneRef(paths[i]);
        return refs;
    }

    /// <summary>An asset (prefab, table object...) by its Resources path.</summary>
    static SceneAsset A(string path) { return new SceneAsset(path); }

    /// <summary>A serialized plain object by its field values.</summary>
    static SceneRecord Rec(params (string field, object value)[] values)
    {
        KeyValuePair<string, object>[] kv = new KeyValuePair<string, object>[values.Length];
        for (int i = 0; i < values.Length; i++) kv[i] = new KeyValuePair<string, object>(values[i].field, values[i].value);
        return new SceneRecord(kv);
    }

    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    /// <summary>Objects name0..name(count-1) (plain, or made by make).</summary>
    static SceneObject[] Numbered(string name, int count, System.Func<int, SceneObject> make = null)
    {
        SceneObject[] objects = new SceneObject[count];
        for (int i = 0; i < count; i++) objects[i] = make != null ? make(i) : O(name + i);
        return objects;
    }

    /// <summary>References to path0..path(count-1).</summary>
    static object[] NumberedRefs(string path, int count)
    {
        object[] refs = new object[count];
        for (int i = 0; i < count; i++) refs[i] = new SceneRef(path + i);
        return refs;
    }
}
