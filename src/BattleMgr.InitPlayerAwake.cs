/*
 * Sets up a battle when the manager wakes. What it does depends on the stage type in
 * EpicTales.s_Instance.stageInfo and on the bTest, bSimulation and bLive flags. It first fills in
 * default stage info for scenes entered with no stage set. It then places the camera, toggles UI
 * panels and picks the background renderer from the scene's map object. Next it divides the reward
 * gold across the monsters, chooses the map texture, round label and round time, and loads enemy
 * data into the shared EpicTales state. Finally it spawns heroes and enemies, builds Golden
 * Islands monster blocks or places a friend hero, and casts starting buffs; later steps read
 * fields set earlier, such as rendBg, mapPath and m_battleEnemyInfo, so the section order matters.
 */
using System.Collections.Generic;

using ArenaSystem;




using UnityEngine;
using UnityEngine.UI;

using Locus.NetMessage;

public partial class BattleMgr : MonoBehaviour
{
    /// <summary>
    /// Each step reads EpicTales.s_Instance, its stageInfo and its data tables. The method does
    /// nothing unless that instance already exists and the stage data it holds is filled in.
    /// </summary>
    private void InitPlayerAwake()
    {
        // Returns before any UI or camera is touched, so every object stays in its scene default
        // when no EpicTales instance exists.
        if (EpicTales.s_Instance == null)
            return;
        {
            // Start time for the elapsed-seconds log near the end; the measured span covers all
            // setup except the buff casting that follows the log.
            float now = TimeManager.realtimeSinceStartup;

            // Hidden by default. Only the tutorial-scene branch just below turns the skip button
            // back on.
            skipBtn.gameObject.SetActive(false);


            // A tutorial scene reached with no stage chosen (stageType INVALID) gets stage (0, 1)
            // and tutorial hero data, and m_iSpeedBattle is reset to 0. A stage that is already
            // set is left as it is.
            if (SceneDefine.IsScene("TutorialScene") && EpicTales.s_Instance.stageInfo.stageType == eStageType.INVALID)
            {
                m_iSpeedBattle = 0;
                EpicTales.s_Instance.stageInfo.SetStageInfo(0, 1);
                EpicTales.s_Instance.SetTutorialBattleHeroInfo();

                skipBtn.gameObject.SetActive(true);
            }

            // Arena and HeroStory use one fixed camera pose. It is applied to the main camera and
            // also stored in cameraPos and cameraRot.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
            {
                Camera.main.transform.localPosition = new Vector3(0, 7.84f, -17.86f);
                Camera.main.transform.localRotation = Quaternion.Euler(22.53f, 0f, 0f);
                cameraPos = Camera.main.transform.localPosition;
                cameraRot = Camera.main.transform.localRotation;
            }

            // An abyss scene with no stage set defaults to map AbyssMenu.c_iAbyssMap and the fixed
            // stage id passed here.
            if (SceneDefine.IsScene("AbyssScene") && EpicTales.s_Instance.stageInfo.stageType == eStageType.INVALID)
            {
                EpicTales.s_Instance.stageInfo.SetStageInfo(AbyssMenu.c_iAbyssMap, 60010001);
            }

            // The infinite test scene with no stage set builds its stage from entry 7001 of
            // goldenIslandElementDic, so that key must exist in the table.
            if (SceneDefine.IsScene("TestScene_infinite") && EpicTales.s_Instance.stageInfo.stageType == eStageType.INVALID)
            {
                EpicTales.s_Instance.stageInfo.SetStageInfo(EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[7001]);
            }

            // Commit the camera orient according to Battle type.
            if (EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.HeroStory &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.Abyss &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.BossRaid &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.EventBossRaid)
            {
                // Every type outside the six excluded above takes its world position and rotation
                // from cameraLocalPos and cameraLocalRot at index m_iBattleViewType, so that index
                // must be valid for both arrays. Arena and HeroStory are excluded, so the pose set
                // for them above is kept.
                Camera.main.gameObject.transform.position = cameraLocalPos[m_iBattleViewType];
                Camera.main.gameObject.transform.rotation = Quaternion.Euler(cameraLocalRot[m_iBattleViewType]);
            }

            // Dragon battles reset Time.timeScale to 1 and preload the skill-effect prefab that
            // matches the current round's first enemy.
            if (IsDragonBattle())
            {
                Time.timeScale = 1;

                // Only enemyID[0] of the round returned by GetNowRoundData(roundCount) picks the
                // prefab. Each of the five ids maps to one prefab name in the chain below.
                int nowMonsterId = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[0];
                string path = string.Empty;
                if (nowMonsterId == 4001)
                    path = "4001_EarthDragon_skill_final";
                else if (nowMonsterId == 4002)
                    path = "4002_GoldDragon_skill_final";
                else if (nowMonsterId == 4003)
                    path = "4003_PheonixDragon_skill_final";
                else if (nowMonsterId == 4004)
                    path = "4004_WaterDragon_skill_final";
                else if (nowMonsterId == 4005)
                    path = "4005_BoneDragon_skill_final";

                // Loads from the Prefabs/Battle folder of the bundle. The instance is placed at x
                // = 1000 with no rotation, well away from the battle points.
                GameObject load = BundleResources.Load("Prefabs/Battle/" + path) as GameObject;
                GameObject game = Instantiate(load, new Vector3(1000, 0, 0), Quaternion.identity) as GameObject;

                // Turns the parent of the victory points 90 degrees around Y for dragon battles.
                victoryPoints[0].transform.parent.localRotation = Quaternion.Euler(0, 90, 0);
            }


            // Mode-specific panels all start hidden. The stage-type branches below reopen only
            // what each mode needs, for example arenaGage for Arena and killCountInfo for
            // GoldenIslands and VolcanoIsland.
            abyssGage.gameObject.SetActive(false);
            arenaGage.gameObject.SetActive(false);
            killCountInfo.SetActive(false);
            friendInfo.gameObject.SetActive(false);
            mt_waveText.gameObject.SetActive(false);
            m_waveTextBg.gameObject.SetActive(false);
            // bTest is checked before bSimulation, so the test branch wins when both are set. With
            // neither flag set, the background comes from the StageMap object instead of
            // TestStageMap.
            if (bTest)
            {
                // Most branches turn off the unused planes under TestStageMap and keep the
                // Renderer of the remaining plane in rendBg, which later receives the map texture.
                // GameObject.Find returns null for a missing object, so the scene must contain the
                // map object each branch names.
                if ((EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange))
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").GetComponentInChildren<Renderer>();

                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                        EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                    {
                        // The friend panel appears only when a friend is chosen (Id > 0). Its icon
                        // comes from heroElementDic keyed by the friend's HeroId, and the grade is
                        // shown with it.
                        if (EpicTales.s_Instance.m_FriendInfo.Id > 0)
                        {
                            friendInfo.SetFriendInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[EpicTales.s_Instance.m_FriendInfo.HeroId].heroIcon, EpicTales.s_Instance.m_FriendInfo.HeroGrade);
                            friendInfo.gameObject.SetActive(true);
                        }
                    }
                    // Starting the coroutine by name requires a coroutine method called
                    // DungeonCameraMove on this component.
                    StartCoroutine("DungeonCameraMove");

                    // TreasureHunting also hides the box panel; PointExchange keeps it.
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
                        boxInfo.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").GetComponentInChildren<Renderer>();
                    // Adventure shows the friend panel when a friend Id is set, or when
                    // IsTutorial(1) is false and IsTutorial(5) is true. In the second case HeroId
                    // must still be a key of heroElementDic.
                    if (EpicTales.s_Instance.m_FriendInfo.Id > 0 || (!EpicTales.IsTutorial(1) && EpicTales.IsTutorial(5)))
                    {
                        friendInfo.SetFriendInfo(EpicTales.s_Instance.m_protoDataMgr.heroElementDic[EpicTales.s_Instance.m_FriendInfo.HeroId].heroIcon, EpicTales.s_Instance.m_FriendInfo.HeroGrade);
                        friendInfo.gameObject.SetActive(true);
                    }
                    StartCoroutine("DungeonCameraMove");
                    // Battle types whose numeric value is at or above eBattleType.FRIEND hide the
                    // parent object of the box-count text. This relies on the enum's numeric
                    // order.
                    if (EpicTales.s_Instance.stageInfo.iBattleType >= (int)eBattleType.FRIEND)
                    {
                        mt_BoxCntText.gameObject.transform.parent.gameObject.SetActive(false);
                    }
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").GetComponentInChildren<Renderer>();
                    // HeroStory keeps only the arena plane and hides the goods panel and the pause
                    // message.
                    goodsInfo.SetActive(false);

                    mt_PauseMsg.gameObject.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                {
                    // Arena uses the same arena plane as HeroStory. It also shows the arena gauge
                    // and hides the round panel.
                    arenaGage.gameObject.SetActive(true);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").GetComponentInChildren<Renderer>();
                    goodsInfo.SetActive(false);
                    roundInfo.SetActive(false);

                    mt_PauseMsg.gameObject.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").GetComponentInChildren<Renderer>();
                    StartCoroutine("DungeonCameraMove");
                    roundInfo.SetActive(false);
                    goodsInfo.SetActive(false);
                    // The tutorial hides the round, goods and button panels and uses the grass
                    // BG_Plane with the dungeon camera move.
                    btnInfo.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
                {
                    // Abyss, BossRaid and EventBossRaid share this setup: a 30-second ready time,
                    // the abyss gauge, the abyss plane under AbyssStageMap as rendBg, and the
                    // Abyss_BG object in abyssBg. These three are also the only types that skip
                    // the map texture assignment further down.
                    m_fReadyTime = 30f;

                    abyssGage.gameObject.SetActive(true);
                    rendBg = GameObject.Find("AbyssStageMap").gameObject.transform.FindChild("abyss").GetComponentInChildren<Renderer>();
                    abyssBg = GameObject.Find("AbyssStageMap").gameObject.transform.FindChild("Abyss_BG").gameObject;
                    goodsInfo.SetActive(false);
                    roundInfo.SetActive(false);

                    mt_PauseMsg.gameObject.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").GetComponentInChildren<Renderer>();
                    // GoldenIslands hides the gold and box panels, shows the kill counter, and
                    // runs SetUpGoldenIsland before the camera coroutine starts.
                    goldInfo.SetActive(false);
                    boxInfo.SetActive(false);
                    killCountInfo.SetActive(true);
                    SetUpGoldenIsland();
                    StartCoroutine("DungeonCameraMove");
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").gameObject.SetActive(false);
                    // HuntingIsland uses the dungeon plane like the other wave-style types and
                    // hides only the goods panel.
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").GetComponentInChildren<Renderer>();
                    StartCoroutine("DungeonCameraMove");
                    goodsInfo.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
                {
                    // BossRaid uses the same abyss-map setup as Abyss above.
                    m_fReadyTime = 30f;

                    abyssGage.gameObject.SetActive(true);
                    rendBg = GameObject.Find("AbyssStageMap").gameObject.transform.FindChild("abyss").GetComponentInChildren<Renderer>();
                    abyssBg = GameObject.Find("AbyssStageMap").gameObject.transform.FindChild("Abyss_BG").gameObject;
                    goodsInfo.SetActive(false);
                    roundInfo.SetActive(false);

                    mt_PauseMsg.gameObject.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                {
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").GetComponentInChildren<Renderer>();
                    // VolcanoIsland uses the dungeon plane and camera move and shows the kill
                    // counter.
                    StartCoroutine("DungeonCameraMove");

                    killCountInfo.SetActive(true);
                    RectTransform rt = killCountInfo.GetComponent<RectTransform>();
                    // Moves the kill counter to an anchored y of -130 and keeps its x and z.
                    // Example: an anchor at (0, -80, 0) becomes (0, -130, 0).
                    rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, -130f, rt.anchoredPosition3D.z);

                    boxInfo.SetActive(false);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                {
                    // EventBossRaid repeats the abyss-map setup of Abyss and BossRaid.
                    m_fReadyTime = 30f;

                    abyssGage.gameObject.SetActive(true);
                    rendBg = GameObject.Find("AbyssStageMap").gameObject.transform.FindChild("abyss").GetComponentInChildren<Renderer>();
                    abyssBg = GameObject.Find("AbyssStageMap").gameObject.transform.FindChild("Abyss_BG").gameObject;
                    goodsInfo.SetActive(false);
                    roundInfo.SetActive(false);

                    mt_PauseMsg.gameObject.SetActive(false);
                }
                else
                {
                    // Any other stage type under bTest, including INVALID, keeps only the grass
                    // BG_Plane.
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                    GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").gameObject.SetActive(false);
                    rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").GetComponentInChildren<Renderer>();
                }
            }
            else if (bSimulation)
            {
                // Simulation always uses the grass BG_Plane of TestStageMap, whatever the stage
                // type.
                GameObject.Find("TestStageMap").gameObject.transform.FindChild("arena_Plane").gameObject.SetActive(false);
                GameObject.Find("TestStageMap").gameObject.transform.FindChild("dungeon_Plane").gameObject.SetActive(false);
                rendBg = GameObject.Find("TestStageMap").gameObject.transform.FindChild("BG_Plane").GetComponentInChildren<Renderer>();
            }
            else
                rendBg = GameObject.Find("StageMap").gameObject.transform.FindChild("BG_Plane").GetComponentInChildren<Renderer>();

            // Paid buff icons appear only in HuntingIsland, one icon for each PaidBuff flag; every
            // other type hides all four. The spawn loop below casts the HP, attack and defence
            // buffs on heroes, and this method shows AutoCritical only as an icon.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
            {
                if (EpicTales.s_Instance.PaidBuff.IncHp)
                    paidBuffIncHpObj.SetActive(true);
                else
                    paidBuffIncHpObj.SetActive(false);

                if (EpicTales.s_Instance.PaidBuff.IncAttackPower)
                    paidBuffIncAtkObj.SetActive(true);
                else
                    paidBuffIncAtkObj.SetActive(false);

                if (EpicTales.s_Instance.PaidBuff.IncDefPower)
                    paidBuffIncDefObj.SetActive(true);
                else
                    paidBuffIncDefObj.SetActive(false);

                if (EpicTales.s_Instance.PaidBuff.AutoCritical)
                    paidBuffAutoFinal.SetActive(true);
                else
                    paidBuffAutoFinal.SetActive(false);
            }
            else
            {
                paidBuffIncHpObj.SetActive(false);
                paidBuffIncAtkObj.SetActive(false);
                paidBuffIncDefObj.SetActive(false);
                paidBuffAutoFinal.SetActive(false);
            }


            // For the wave-style types, the stage reward gold is spread over every nonzero enemy
            // id in every round. The current round's nonzero count then becomes iTotalMonster.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
            {
                int monCnt = 0;
                for (int a = 0; a < EpicTales.s_Instance.stageInfo.roundInfo.Count; a++)
                {
                    for (int b = 0; b < EpicTales.s_Instance.stageInfo.roundInfo[a].enemyID.Count; b++)
                    {
                        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                        {
                            // VolcanoIsland counts at most battleWave * 15 enemies per round,
                            // using the rank event table entry for iMapIdx and iStageIdx. Example:
                            // battleWave 2 counts only the first 30 entries of each enemyID list.
                            int maxCnt = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).battleWave * 15;
                            if (b >= maxCnt)
                                break;
                        }

                        // A zero id is an empty slot and does not count as a monster.
                        if (EpicTales.s_Instance.stageInfo.roundInfo[a].enemyID[b] != 0)
                            ++monCnt;
                    }
                }

                // The check skips the division when no nonzero ids exist, and iMonGold and
                // iMonLastGold then keep their earlier values. Example: 1000 gold over 7 monsters
                // gives 142 each and 142 + 6 = 148 for the last, which adds back to 1000.
                if (monCnt > 0)
                {
                    iMonGold = (int)(EpicTales.s_Instance.stageInfo.iRewardGold / monCnt);
                    iMonLastGold = iMonGold + (EpicTales.s_Instance.stageInfo.iRewardGold % monCnt);
                }

                // Recounts only the current round, with the same VolcanoIsland cap, to drive the
                // kill tracking. roundCount must be a valid index into roundInfo.
                monCnt = 0;
                for (int b = 0; b < EpicTales.s_Instance.stageInfo.roundInfo[roundCount].enemyID.Count; b++)
                {
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                    {
                        int maxCnt = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).battleWave * 15;
                        if (b >= maxCnt)
                            break;
                    }

                    if (EpicTales.s_Instance.stageInfo.roundInfo[roundCount].enemyID[b] != 0)
                        ++monCnt;
                }

                // The current round's monster total and a dead counter of 0 start the per-round
                // kill tracking.
                iTotalMonster = monCnt;
                iDaedMonster = 0;
            }

            // stageMap asset load for current battle
            string mapPath = string.Empty;
            // mapPath, the round label and the round time are chosen per mode. Simulation uses a
            // fixed grassland map, a one-round label and a 9000-second round, with enemies from
            // SetBattleEnemyInfo(-1).
            if (bSimulation)
            {
                EpicTales.s_Instance.SetBattleEnemyInfo(-1);
                mapPath = "BattleMap/Battlemap/grassland01";
                mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, 1);
                fRoundTime = 9000.0f;
            }
            else if (bTest)
            {
                // Arena resets m_monsterVnum to 9 empty slots and builds the opponent from server
                // data for arenaPartnerID. The returned Arena seeds the arena gauge, and the label
                // comes from translation entry 9.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                {
                    mapPath = MapPath + EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).sBgName;
                    mt_RoundText.text = Translation.GetStr(9);

                    EpicTales.s_Instance.m_monsterVnum = new int[9];
                    Arena arena = EpicTales.s_Instance.SetServerToArenaEnemyInfo(EpicTales.s_Instance.stageInfo.arenaPartnerID);

                    fRoundTime = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).fRoundTime;
                    arenaGage.InitArenaGage(arena);
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                {
                    // GoldenIslands reads map and round time from round 0 and falls back to a
                    // fixed dungeon map when roundInfo is empty. In that case fRoundTime keeps its
                    // previous value. daedMonsterCount starts at 7.
                    if (EpicTales.s_Instance.stageInfo.roundInfo.Count > 0)
                        mapPath = MapPath + EpicTales.s_Instance.stageInfo.roundInfo[0].sBgName;
                    else
                        mapPath = "BattleMap/Battlemap2/dungeon02";

                    mt_RoundText.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID);

                    if (EpicTales.s_Instance.stageInfo.roundInfo.Count > 0)
                        fRoundTime = EpicTales.s_Instance.stageInfo.roundInfo[0].fRoundTime;
                    daedMonsterCount = 7;
                }
                else if (EpicTales.s_Instance.stageInfo.stageType != eStageType.INVALID)
                {
                    // Every other set stage type takes its map name from the current round's
                    // sBgName, appended to MapPath.
                    mapPath = MapPath + EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).sBgName;

                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                        EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                        EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland ||
                        EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                        EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                    {
                        mt_RoundText.text = Translation.GetStr(EpicTales.s_Instance.stageInfo.stageNameID);
                    }
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                    {
                        // HeroStory looks for the story partner whose Id equals the stage's
                        // GroupNo. With a match the label adds that partner's name in parentheses;
                        // without one it shows the stage number alone.
                        StageElement storyStage = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx]
                            .GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);

                        int idx = -1;
                        for (int i = 0; i < EpicTales.s_Instance.m_ArenaStoryPartner.Count; i++)
                        {
                            if (EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == storyStage.GroupNo)
                            {
                                idx = i;
                                break;
                            }
                        }

                        if (idx > -1)
                        {
                            // The number shown is iStageNum % 400100. Example: 400107 displays as
                            // 7.
                            mt_RoundText.text = mt_RoundText.text = 
                                string.Format(Translation.GetStr(367) + "{0} ({1})", 
                                                  EpicTales.s_Instance.stageInfo.iStageNum % 400100, 
                                                  EpicTales.s_Instance.m_ArenaStoryPartner[idx].PlayerName);
                        }
                        else
                        { 
                            mt_RoundText.text = string.Format(Translation.GetStr(367) + "{0}", EpicTales.s_Instance.stageInfo.iStageNum % 400100);
                        }
                    }
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                    {
                        // iSubGroupNum is the last two digits of iMapIdx, and iGroupNum is
                        // iStageIdx modulo iMapIdx * 100. Example: iMapIdx 103 and iStageIdx 10305
                        // give 3 and 10305 % 10300 = 5, so the label reads ACT 3-5 ROUND 1/n on
                        // the first round.
                        int iSubGroupNum = EpicTales.s_Instance.stageInfo.iMapIdx % 100;
                        int iGroupNum = EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100);

                        mt_RoundText.text = string.Format("ACT {0}-{1} ROUND {2}/{3}", iSubGroupNum, iGroupNum,
                                                              roundCount + 1, EpicTales.s_Instance.stageInfo.roundInfo.Count);
                    }
                    else
                    {
                        // Other types show a plain round counter, roundCount + 1 out of the number
                        // of rounds in roundInfo.
                        mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, EpicTales.s_Instance.stageInfo.roundInfo.Count);
                    }

                    // A HeroStory stage backed by a server record (non-null, with nonzero OwnerId
                    // and Id) gets 9 enemy slots filled by SetServerToHeroStoryEnemyInfo.
                    // Otherwise m_monsterVnum copies the round's enemy ids one to one before
                    // SetServerToBattleEnemyInfo(roundCount) builds the enemy data.
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory &&
                        EpicTales.s_Instance.m_ArenaHeroStory != null &&
                        EpicTales.s_Instance.m_ArenaHeroStory.OwnerId != 0 &&
                        EpicTales.s_Instance.m_ArenaHeroStory.Id != 0
                    )
                    {
                        EpicTales.s_Instance.m_monsterVnum = new int[9];
                        EpicTales.s_Instance.SetServerToHeroStoryEnemyInfo();
                    }
                    else
                    {
                        EpicTales.s_Instance.m_monsterVnum = new int[EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID.Count];
                        for (int i = 0; i < EpicTales.s_Instance.m_monsterVnum.Length; i++)
                        {
                            EpicTales.s_Instance.m_monsterVnum[i] = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[i];
                        }
                        EpicTales.s_Instance.SetServerToBattleEnemyInfo(roundCount);
                    }

                    fRoundTime = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).fRoundTime;

                    // Boss-style stages attach the gauge to enemy slot 0 and start it with that
                    // stage's furyTime. Abyss and BossRaid read their own tables by iMapIdx and
                    // iStageIdx; EventBossRaid reads entry 0 of eventBossRaidList indexed by
                    // iStageNum.
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
                    {
                        abyssGage.obj = m_EnemyCharInfo[0];
                        fAbyssFuryTime = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageIdx].furyTime;
                        abyssGage.InitGage(fAbyssFuryTime);
                    }
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
                    {
                        abyssGage.obj = m_EnemyCharInfo[0];
                        fAbyssFuryTime = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageIdx].furyTime;
                        abyssGage.InitGage(fAbyssFuryTime);
                    }
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                    {
                        abyssGage.obj = m_EnemyCharInfo[0];
                        fAbyssFuryTime = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum].furyTime;
                        abyssGage.InitGage(fAbyssFuryTime);
                    }
                }
                else
                {
                    // An INVALID stage under bTest falls back to the same grassland map, one-round
                    // label, 9000-second time and enemy setup as simulation.
                    EpicTales.s_Instance.SetBattleEnemyInfo(-1);
                    mapPath = "BattleMap/Battlemap/grassland01";
                    mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, 1);
                    fRoundTime = 9000.0f;
                }
            }
            else if (bLive)
            {
                // Live battles follow the plain round path: map from the current round, a round
                // counter label, enemy ids copied into m_monsterVnum, then server enemy data and
                // the round time.
                mapPath = MapPath + EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).sBgName;
                mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, EpicTales.s_Instance.stageInfo.roundInfo.Count);

                EpicTales.s_Instance.m_monsterVnum = new int[EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID.Count];
                for (int i = 0; i < EpicTales.s_Instance.m_monsterVnum.Length; i++)
                {
                    EpicTales.s_Instance.m_monsterVnum[i] = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[i];
                }
                EpicTales.s_Instance.SetServerToBattleEnemyInfo(roundCount);
                fRoundTime = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).fRoundTime;
            }

            if (EpicTales.s_Instance.stageInfo.stageType != eStageType.Abyss &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.BossRaid &&
                EpicTales.s_Instance.stageInfo.stageType != eStageType.EventBossRaid)
            {
                // Every type except the three boss-style ones gets the bundle texture at mapPath
                // on rendBg. In Unity, reading .material gives this renderer its own material
                // instance, so shared materials are not changed.
                rendBg.material.mainTexture = BundleResources.Load<Texture>(mapPath);
            }

            // Turns the round text back on after every branch above has written its label.
            mt_RoundText.gameObject.SetActive(true);


            // Hero 캐릭터 오브젝트 생성
            for (int i = 0; i < EpicTales.s_Instance.m_battleHeroInfo.Length; i++)
            {
                // Empty hero slots (null or vnum <= 0) are skipped and leave m_HeroCharList empty
                // at that index. The friend-hero code below looks for exactly these empty slots.
                if (EpicTales.s_Instance.m_battleHeroInfo[i] == null)
                    continue;
                if (EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum <= 0)
                    continue;

                // The slot index i is passed along, so the spawned hero keeps the same index as
                // its data in m_battleHeroInfo.
                CharObj spawnObj = SpawnHeroCharObj(EpicTales.s_Instance.m_battleHeroInfo[i].heroElement.heroID, i);

                if (EpicTales.s_Instance != null && spawnObj != null)
                {
                    // In HuntingIsland each spawned hero gets every paid buff whose flag is set,
                    // matching the icons shown earlier.
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
                    {
                        // 사냥터 Buff 캐스팅을 여기서
                        if (EpicTales.s_Instance.PaidBuff.IncHp)
                            PaidIncHpBuff.CastBuffTo(10f, spawnObj);

                        if (EpicTales.s_Instance.PaidBuff.IncAttackPower)
                            PaidIncAttackPowerBuff.CastBuffTo(30f, spawnObj);

                        if (EpicTales.s_Instance.PaidBuff.IncDefPower)
                            PaidIncDefencePowerBuff.CastBuffTo(10f, spawnObj);
                    }
                }

                if (spawnObj != null)
                {
                    m_HeroCharList[i] = spawnObj;
                }
            }


            // 몬스터 캐릭터 오브젝트 생성
            for (int i = 0; i < EpicTales.s_Instance.m_battleEnemyInfo.Length; i++)
            {
                // GoldenIslands spawns no enemies here; its monsters come from the blocks built
                // after this loop.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                    break;

                if (EpicTales.s_Instance.m_battleEnemyInfo[i] == null)
                    continue;
                if (EpicTales.s_Instance.m_battleEnemyInfo[i].m_iVnum <= 0)
                    continue;
                if (EpicTales.s_Instance.m_battleEnemyInfo[i].heroElement == null)
                    continue;
                // Wave-style types stop at the number of dungeonEnemyPoints, so enemy data beyond
                // the available points is not spawned.
                if ((EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                      EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                    && i >= dungeonEnemyPoints.Count)
                    break;

                CharObj newObj = null;
                // Arena and server-backed HeroStory enemies need a prefab from GetCharObj, and a
                // slot whose prefab is missing is skipped. Other types leave newObj null and never
                // use it.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                {
                    newObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(EpicTales.s_Instance.m_battleEnemyInfo[i].heroElement.heroID);
                    if (newObj == null)
                        continue;
                }
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                {
                    if (EpicTales.s_Instance.m_ArenaHeroStory != null &&  
                        EpicTales.s_Instance.m_ArenaHeroStory.OwnerId != 0 &&
                        EpicTales.s_Instance.m_ArenaHeroStory.Id != 0)
                    {
                        newObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj(EpicTales.s_Instance.m_battleEnemyInfo[i].heroElement.heroID);
                        if (newObj == null)
                            continue;
                    }
                }

                GameObject game = null;
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                    EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                {
                    // Wave-style types reuse the object already placed in m_EnemyCharInfo for slot
                    // i. It is moved to its dungeon point, activated, registered and initialised
                    // instead of being instantiated.
                    m_EnemyCharInfo[i].transform.position = dungeonEnemyPoints[i].transform.position;
                    m_EnemyCharInfo[i].gameObject.SetActive(true);
                    m_EnemyCharList[i] = m_EnemyCharInfo[i];

                    m_EnemyCharList[i].InitCharacter();
                }
                else
                {
                    // Arena and server-backed HeroStory instantiate the prefab at the test point.
                    // All other types reuse m_EnemyCharInfo and skip the per-instance setup below
                    // with continue.
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                        game = Instantiate(newObj.gameObject, testEnemyPoints[i].transform.position, newObj.gameObject.transform.rotation) as GameObject;
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory &&
                            EpicTales.s_Instance.m_ArenaHeroStory != null &&
                            EpicTales.s_Instance.m_ArenaHeroStory.OwnerId != 0 &&
                            EpicTales.s_Instance.m_ArenaHeroStory.Id != 0
                    )
                        game = Instantiate(newObj.gameObject, testEnemyPoints[i].transform.position, newObj.gameObject.transform.rotation) as GameObject;
                    else
                    {
                        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss ||
                            EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid ||
                            EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                        {
                            // Boss-style stages move every slot to its abyss point, but only slots
                            // above 0 are activated and registered here. Slot 0 is the one already
                            // linked to abyssGage.
                            m_EnemyCharInfo[i].transform.position = abyssEnemyPoints[i].transform.position;

                            if (i > 0)
                            {
                                m_EnemyCharInfo[i].gameObject.SetActive(true);
                                m_EnemyCharList[i] = m_EnemyCharInfo[i];

                                m_EnemyCharList[i].InitCharacter();
                            }
                        }
                        else
                        {
                            // Remaining types place the reused enemy object at its test point and
                            // initialise it.
                            m_EnemyCharInfo[i].transform.position = testEnemyPoints[i].transform.position;
                            m_EnemyCharInfo[i].gameObject.SetActive(true);
                            m_EnemyCharList[i] = m_EnemyCharInfo[i];

                            m_EnemyCharList[i].InitCharacter();
                        }

                        continue;
                    }

                    // Instantiated enemies face 270 degrees around Y. Their BaseObj and runtime
                    // animation clips are set before InitCharacter, because initialisation runs
                    // after both are in place.
                    CharObj spawnObj = game.GetComponent<CharObj>();
                    spawnObj.gameObject.transform.localRotation = Quaternion.Euler(0, 270, 0);
                    RuntimeAnimAdder runtimeAnimAdder = game.gameObject.GetComponent<RuntimeAnimAdder>();

                    m_EnemyCharList[i] = spawnObj;
                    spawnObj.baseObj = EpicTales.s_Instance.m_battleEnemyInfo[i];
                    spawnObj.animNameList = runtimeAnimAdder.AddClipsFromResources();
                    spawnObj.InitCharacter();

                    // Each instantiated enemy gets its own HP hud under hudHpCanvas, with zero
                    // local offset and unit scale. The hud and the character hold references to
                    // each other.
                    HudMgr newHud = Instantiate(hudText.gameObject).GetComponent<HudMgr>();
                    newHud.gameObject.transform.SetParent(hudHpCanvas.gameObject.transform);
                    newHud.gameObject.transform.localPosition = Vector3.zero;
                    newHud.gameObject.transform.localScale = Vector3.one;
                    newHud.charObj = spawnObj;
                    spawnObj.myHud = newHud;

                    // Each instantiated enemy also gets its own buff panel under hudBuffCanvas,
                    // linked both ways in the same way as the hud.
                    BuffMgr newBuff = Instantiate(buffMgr.gameObject).GetComponent<BuffMgr>();
                    newBuff.gameObject.transform.SetParent(hudBuffCanvas.gameObject.transform);
                    newBuff.gameObject.transform.localPosition = Vector3.zero;
                    newBuff.gameObject.transform.localScale = Vector3.one;
                    newBuff.charObj = spawnObj;
                    spawnObj.myBuff = newBuff;
                }
            }
            
            // GoldenIslands prebuilds 5 blocks. Each block has 7 distinct normal monster ids drawn
            // from round 0's enemy list and 3 distinct ids from the point-monster list.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
            {
                GoldenIslandElement stageData = EpicTales.s_Instance.m_protoDataMgr.goldenIslandElementDic[EpicTales.s_Instance.stageInfo.iMapIdx];
                for (int roundIdx = 0; roundIdx < 5; roundIdx++)
                {
                    // New lists are appended and then read back by roundIdx, so the indexes line
                    // up only if normMobBlcok and pointMobBlock start empty.
                    normMobBlcok.Add(new List<int>());
                    List<int> blockData = normMobBlcok[roundIdx];

                    for (int i=0; i< 7; i++)
                    {
                        int monId = 0;
                        // The draw repeats until it gets a nonzero id not already in the block.
                        // Each source list therefore needs at least 7 (or 3) distinct nonzero ids
                        // for the loop to finish.
                        while (monId == 0 || blockData.Contains(monId))
                        {
                            // Unity's integer Random.Range excludes its upper bound, so any index
                            // of EnemyIDList can be drawn.
                            monId = stageData.stageElement.roundElement[0].EnemyIDList[Random.Range(0, stageData.stageElement.roundElement[0].EnemyIDList.Count)];
                        }
                        blockData.Add(monId);
                    }


                    pointMobBlock.Add(new List<int>());
                    blockData = pointMobBlock[roundIdx];

                    for (int i = 0; i < 3; i++)
                    {
                        int monId = 0;
                        while (monId == 0 || blockData.Contains(monId))
                        {
                            monId = stageData.pointMonsterData.EnemyIDList[Random.Range(0, stageData.pointMonsterData.EnemyIDList.Count)];
                        }
                        blockData.Add(monId);
                    }
                }

                // Runs after both block lists are filled.
                CachingGoldenIslandsCharObj();
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
            {
                // Adventure uses the same friend condition as the panel above. With fewer than 6
                // heroes in m_heroVnum, the friend fills the first empty hero slot; otherwise a
                // hidden friend instance is added to respawnHeros.
                if (EpicTales.s_Instance.m_FriendInfo.Id > 0 || (!EpicTales.IsTutorial(1) && EpicTales.IsTutorial(5)))
                {
                    int heroCnt = 0;
                    for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
                    {
                        // Only nonzero vnums count as team members, so empty entries leave room
                        // for the friend.
                        if (EpicTales.s_Instance.m_heroVnum[i] != 0)
                            heroCnt++;
                    }

                    if (heroCnt < 6)
                    {
                        for (int j = 0; j < EpicTales.s_Instance.m_battleHeroInfo.Length; j++)
                        {
                            if (EpicTales.s_Instance.m_battleHeroInfo[j] == null || EpicTales.s_Instance.m_battleHeroInfo[j].m_iVnum <= 0)
                            {
                                // The friend's BaseObj is built from its hero id, level, grade,
                                // upgrade and five skill levels. SetUpdateCharStat runs first, and
                                // then SetServerUpdateCharStat applies the server stats from
                                // ProtoAbility, so those values are applied last.
                                BaseObj heroBaseObj = new BaseObj(EpicTales.s_Instance.m_FriendInfo.HeroId);
                                heroBaseObj.m_iHeroLevel = EpicTales.s_Instance.m_FriendInfo.HeroLevel;
                                heroBaseObj.m_iGrade = EpicTales.s_Instance.m_FriendInfo.HeroGrade;
                                heroBaseObj.m_iUpgrade = EpicTales.s_Instance.m_FriendInfo.HeroUpGrade;
                                heroBaseObj.skillSlot[0].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill0;
                                heroBaseObj.skillSlot[1].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill1;
                                heroBaseObj.skillSlot[2].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill2;
                                heroBaseObj.skillSlot[3].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill3;
                                heroBaseObj.skillSlot[4].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill4;

                                heroBaseObj.SetUpdateCharStat();

                                ProtoAbility ability = new ProtoAbility();
                                ability.HitPoint = EpicTales.s_Instance.m_FriendInfo.HitPoint;
                                ability.AttackDamage = EpicTales.s_Instance.m_FriendInfo.AttackDamage;
                                ability.AbilityPower = EpicTales.s_Instance.m_FriendInfo.AbilityPower;
                                ability.Armor = EpicTales.s_Instance.m_FriendInfo.Armor;
                                ability.Resistance = EpicTales.s_Instance.m_FriendInfo.Resistance;
                                ability.CriticalChance = EpicTales.s_Instance.m_FriendInfo.CriticalChance;
                                ability.CriticalDamage = EpicTales.s_Instance.m_FriendInfo.CriticalDamage;
                                ability.ArmorPenetration = EpicTales.s_Instance.m_FriendInfo.ArmorPenetration;
                                ability.ResistReduction = EpicTales.s_Instance.m_FriendInfo.ResistReduction;
                                ability.HPRecovery = EpicTales.s_Instance.m_FriendInfo.HPRecovery;
                                ability.MPRecovery = EpicTales.s_Instance.m_FriendInfo.MPRecovery;
                                ability.HPSteal = EpicTales.s_Instance.m_FriendInfo.HPSteal;
                                ability.HPGrow = EpicTales.s_Instance.m_FriendInfo.HPGrow;
                                ability.Dodge = EpicTales.s_Instance.m_FriendInfo.Dodge;
                                ability.Hit = EpicTales.s_Instance.m_FriendInfo.Hit;

                                // The new BaseObj is stored in the shared hero data before
                                // spawning, so SpawnHeroCharObj and later code see the friend in
                                // slot j.
                                EpicTales.s_Instance.m_battleHeroInfo[j] = heroBaseObj;
                                EpicTales.s_Instance.m_battleHeroInfo[j].SetServerUpdateCharStat(ability);

                                CharObj spawnObj = SpawnHeroCharObj(EpicTales.s_Instance.m_battleHeroInfo[j].heroElement.heroID, j);
                                if (spawnObj != null)
                                {
                                    // bFriendHero marks this character as the friend's hero.
                                    spawnObj.bFriendHero = true;
                                    m_HeroCharList[j] = spawnObj;
                                }

                                // HeroId is cleared after the friend is placed, so later reads of
                                // m_FriendInfo.HeroId in this battle get 0.
                                EpicTales.s_Instance.m_FriendInfo.HeroId = 0;

                                friendInfo.SetFriendState(true);

                                // Only the first empty slot is filled, so at most one friend hero
                                // joins.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With a full team the friend's prefab is instantiated but kept inactive
                        // in respawnHeros, marked as a friend hero.
                        CharObj charObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj((int)EpicTales.s_Instance.m_FriendInfo.HeroId);
                        CharObj instObj = Instantiate(charObj).GetComponent<CharObj>();
                        instObj.bFriendHero = true;
                        instObj.gameObject.SetActive(false);
                        respawnHeros.Add(instObj);
                    }
                }
            }
            else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                     EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
            {
                // TreasureHunting and PointExchange place the friend in the same way as Adventure.
                // They require a friend Id and have no tutorial condition.
                if (EpicTales.s_Instance.m_FriendInfo.Id > 0)
                {
                    int heroCnt = 0;
                    for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
                    {
                        if (EpicTales.s_Instance.m_heroVnum[i] != 0)
                            heroCnt++;
                    }

                    if (heroCnt < 6)
                    {
                        for (int j = 0; j < EpicTales.s_Instance.m_battleHeroInfo.Length; j++)
                        {
                            if (EpicTales.s_Instance.m_battleHeroInfo[j] == null || EpicTales.s_Instance.m_battleHeroInfo[j].m_iVnum <= 0)
                            {
                                BaseObj heroBaseObj = new BaseObj(EpicTales.s_Instance.m_FriendInfo.HeroId);
                                heroBaseObj.m_iHeroLevel = EpicTales.s_Instance.m_FriendInfo.HeroLevel;
                                heroBaseObj.m_iGrade = EpicTales.s_Instance.m_FriendInfo.HeroGrade;
                                heroBaseObj.m_iUpgrade = EpicTales.s_Instance.m_FriendInfo.HeroUpGrade;
                                heroBaseObj.skillSlot[0].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill0;
                                heroBaseObj.skillSlot[1].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill1;
                                heroBaseObj.skillSlot[2].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill2;
                                heroBaseObj.skillSlot[3].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill3;
                                heroBaseObj.skillSlot[4].m_iLevel = EpicTales.s_Instance.m_FriendInfo.HeroSkill4;

                                heroBaseObj.SetUpdateCharStat();

                                ProtoAbility ability = new ProtoAbility();
                                ability.HitPoint = EpicTales.s_Instance.m_FriendInfo.HitPoint;
                                ability.AttackDamage = EpicTales.s_Instance.m_FriendInfo.AttackDamage;
                                ability.AbilityPower = EpicTales.s_Instance.m_FriendInfo.AbilityPower;
                                ability.Armor = EpicTales.s_Instance.m_FriendInfo.Armor;
                                ability.Resistance = EpicTales.s_Instance.m_FriendInfo.Resistance;
                                ability.CriticalChance = EpicTales.s_Instance.m_FriendInfo.CriticalChance;
                                ability.CriticalDamage = EpicTales.s_Instance.m_FriendInfo.CriticalDamage;
                                ability.ArmorPenetration = EpicTales.s_Instance.m_FriendInfo.ArmorPenetration;
                                ability.ResistReduction = EpicTales.s_Instance.m_FriendInfo.ResistReduction;
                                ability.HPRecovery = EpicTales.s_Instance.m_FriendInfo.HPRecovery;
                                ability.MPRecovery = EpicTales.s_Instance.m_FriendInfo.MPRecovery;
                                ability.HPSteal = EpicTales.s_Instance.m_FriendInfo.HPSteal;
                                ability.HPGrow = EpicTales.s_Instance.m_FriendInfo.HPGrow;
                                ability.Dodge = EpicTales.s_Instance.m_FriendInfo.Dodge;
                                ability.Hit = EpicTales.s_Instance.m_FriendInfo.Hit;

                                EpicTales.s_Instance.m_battleHeroInfo[j] = heroBaseObj;
                                EpicTales.s_Instance.m_battleHeroInfo[j].SetServerUpdateCharStat(ability);

                                CharObj spawnObj = SpawnHeroCharObj(EpicTales.s_Instance.m_battleHeroInfo[j].heroElement.heroID, j);
                                if (spawnObj != null)
                                {
                                    spawnObj.bFriendHero = true;
                                    m_HeroCharList[j] = spawnObj;
                                }

                                EpicTales.s_Instance.m_FriendInfo.HeroId = 0;

                                friendInfo.SetFriendState(true);

                                break;
                            }
                        }
                    }
                    else
                    {
                        CharObj charObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj((int)EpicTales.s_Instance.m_FriendInfo.HeroId);
                        CharObj instObj = Instantiate(charObj).GetComponent<CharObj>();
                        instObj.bFriendHero = true;
                        instObj.gameObject.SetActive(false);
                        respawnHeros.Add(instObj);
                    }
                }
            }

            // Logs the seconds spent since the start timestamp.
            DBG.Log("InitPlayerAwake End totalSec : " + (TimeManager.realtimeSinceStartup - now));

            // Starting buffs are cast once for each spawned hero, including a friend placed above.
            // The whole hero list is passed by ref together with each caster.
            for (int i = 0; i < m_HeroCharList.Length; i++)
            {
                if (m_HeroCharList[i] != null)
                {
                    TokkoBuffCaster.CastBuff(ref m_HeroCharList, m_HeroCharList[i]);
                }
            }
        }
    }




}
