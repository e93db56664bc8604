using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A whole battle as the test scene runs it: BattleMgr spawns two small parties from the hero and
/// monster prefabs and tables, and the frames run until it reports a result.
/// </summary>
public class BattleRunTests : GameTest
{
    const string Scene = "BattleRunScene";
    const int Elin = 14001;     // ranged; her basic hits may stun
    const int Valka = 14011;    // melee front; her basic hits may make the target bleed
    const int Goblin = 3001;    // melee; its basic hits may make the target bleed
    const int Imp = 3002;       // ranged
    const int Wisp = 3003;      // ranged
    const int Bandit = 3004;    // melee front
    const int MaxFrames = 3000; // 100 s at 30 frames a second

    [Fact]
    public void TwoPartiesFightToAResultWithSkillsControlAndBleeding()
    {
        EpicTales tales = GameWorld.Tales;
        Dictionary<int, (int level, int grade)> saved = new[] { Elin, Valka }.ToDictionary(v => v, v => (tales.baseObjDic[v].m_iHeroLevel, tales.baseObjDic[v].m_iGrade));
        try
        {
            // The heroes as the server hands them.
            foreach (int v in new[] { Elin, Valka })
            {
                tales.baseObjDic[v].m_iHeroLevel = 1;
                tales.baseObjDic[v].m_iGrade = 1;
            }
            InTestScene(new[] { Elin, 0, Valka, 0, 0, 0, 0, 0, 0 }, new[] { Goblin, 0, Imp, Bandit, Wisp, 0, 0, 0, 0 }, battle =>
            {
                Assert.NotNull(battle);
                Assert.True(battle.bTest);
                Assert.Equal(2, battle.arrPlayerList.Count);
                Assert.Equal(4, battle.arrMonsterList.Count);
                // The basic-hit riders of the prefabs (Elin stuns, Valka and the goblin make bleed) always fire here;
                // the stun is kept short so that the stunned still get to swing.
                foreach (OnAttackController rider in battle.arrPlayerList.Concat(battle.arrMonsterList).Select(c => c.GetComponent<OnAttackController>()).Where(r => r != null))
                {
                    rider.percent = 100f;
                    if (rider.ccType != BasicCCType.Bleeding)
                        rider.durationTime = 0.5f;
                }
                List<CharObj> fighters = battle.arrPlayerList.Concat(battle.arrMonsterList).ToList();

                bool skill = false, control = false, bleeding = false;
                int frames = 0;
                while (!battle.IsFinish() && frames < MaxFrames)
                {
                    EngineLoop.RunFrame(1f / 30f);
                    frames++;
                    foreach (CharObj fighter in fighters.Where(f => f != null))
                    {
                        skill |= fighter.IsPlayer() && fighter.GetComponent<RuntimeAnimAdder>().currentAnimation.StartsWith("skill_");
                        control |= fighter.buffAttrList.Any(b => b is CrowdControlAttr && b.IsEffected);
                        bleeding |= fighter.buffAttrList.Any(b => b is DoTAttr && b.IsEffected);
                    }
                }

                Assert.True(battle.IsFinish(), "no result after " + frames + " frames");
                Assert.True(battle.IsClear() || battle.IsAllHeroDead());
                Assert.True(skill, "no hero used a skill");
                Assert.True(control, "no crowd control landed");
                Assert.True(bleeding, "no damage over time landed");
            });
        }
        finally
        {
            foreach (KeyValuePair<int, (int level, int grade)> kv in saved)
            {
                tales.baseObjDic[kv.Key].m_iHeroLevel = kv.Value.level;
                tales.baseObjDic[kv.Key].m_iGrade = kv.Value.grade;
            }
        }
    }

    [Fact]
    public void EightRandomHitsWithNoEnemyInRangeEndWithNoTarget()
    {
        BattleMgr battle = GameWorld.StartBattle();
        battle.cameraMainTrans = Make("Camera").transform;
        CharObj hero = GameWorld.Spawn(Elin, 20);
        CharObj enemy = GameWorld.Spawn(Valka, 20, false);
        hero.transform.position = Vector3.zero;
        enemy.transform.position = new Vector3(5f, 0f, 0f);
        ProtoSkill skill = hero.baseObj.GetSkill(eSkillType.AUTO1);
        skill.m_iTargetType = 14;
        skill.m_fTargetRange = 1f;

        var pick = System.Threading.Tasks.Task.Run(() => skill.GetHitPlayer(enemy, new List<CharObj> { hero }, new List<CharObj> { enemy }).Count);
        Assert.True(pick.Wait(5000), "target picking never ends");
        Assert.Equal(0, pick.Result);
    }

    /// <summary>
    /// The abyss dragon's basic attack picks its target by its stage's propensity; with its only enemy deported
    /// (the dragon's own attack effect) there is none, and the attack goes on without one.
    /// </summary>
    [Fact]
    public void AbyssDragonAttacksWithItsOnlyEnemyDeported()
    {
        EpicTales tales = GameWorld.Tales;
        StageInfo stage = tales.stageInfo;
        AbyssAttrElement row = GameWorld.Data.abyssElementDic[6001].abyssAttrElement[60010002];
        (eStageType type, int map, int idx, int num, int propensity) saved = (stage.stageType, stage.iMapIdx, stage.iStageIdx, stage.iStageNum, row.propensity);
        try
        {
            BattleMgr battle = GameWorld.StartBattle();
            CharObj hero = GameWorld.Spawn(Elin, 20);
            battle.m_HeroCharList = new CharObj[] { hero };
            stage.stageType = eStageType.Abyss;
            stage.iMapIdx = 6001;
            stage.iStageIdx = stage.iStageNum = 60010002;
            foreach (int propensity in new[] { 1, 2, 3, 4 })
            {
                row.propensity = propensity;
                DragonObj dragon = (DragonObj)GameWorld.Spawn(4001, 20, false);
                OnAttackController rider = dragon.GetComponent<OnAttackController>();
                rider.ccType = BasicCCType.Deportation;
                rider.percent = 100f;
                rider.SetEffect(dragon, hero);
                Assert.True(hero.IsDeportation);

                var attack = System.Threading.Tasks.Task.Run(() => dragon.AttackOrder(false));
                Assert.True(attack.Wait(5000), "the dragon's target picking never ends (propensity " + propensity + ")");
                Assert.Null(dragon.GetAbyssAttackTarget());
                Assert.Equal(AnimState.attack1, dragon.Heroinfo.state);
            }
        }
        finally
        {
            (stage.stageType, stage.iMapIdx, stage.iStageIdx, stage.iStageNum, row.propensity) = saved;
        }
    }

    /// <summary>In the tutorial, an ultimate held and released too far from its required target is cancelled and the battle runs on.</summary>
    [Fact]
    public void TutorialUltimateReleasedOffTargetLetsTheBattleRunOn()
    {
        EpicTales tales = GameWorld.Tales;
        InTestScene(new[] { Elin, 0, 0, 0, 0, 0, 0, 0, 0 }, new[] { Wisp, 0, 0, 0, 0, 0, 0, 0, 0 }, battle =>
        {
            CharObj elin = battle.arrPlayerList[0];
            for (int frames = 0; frames < MaxFrames && !(battle.IsPlaying() && !elin.IsOnCC && !elin.IsRun()); frames++)
                EngineLoop.RunFrame(1f / 30f);

            // The tutorial's ultimate is held: full mana, the preview freezes the battle.
            tales.stageInfo.stageType = eStageType.tutorial;
            elin.bTutoSkill = true;
            elin.ManaPoint = elin.MaxManaPoint;
            System.Array.Clear(elin.skillCoolTime, 0, elin.skillCoolTime.Length);
            battle.skillDescInfo = new GameObject("SkillDescInfo").AddComponent<SkillDescInfo>();
            SkillBtn button = new GameObject("SkillBtn").AddComponent<SkillBtn>();
            button.iIdx = System.Array.IndexOf(battle.m_HeroCharList, elin);
            button.Down();
            Assert.Equal(0f, Time.timeScale);

            // Released far from the required target: cancelled, and the battle runs at its speed again.
            elin.targetPos = new Vector3(10f, 0f, 0f);
            button.Up();
            Assert.Null(battle.finalChar);
            Assert.Equal(battle.m_iSpeedBattle == 0 ? 1f : 2f, Time.timeScale);
        });
    }

    /// <summary>
    /// Loads the test scene with this lineup (nine slots each, as the formation screen leaves it; no supporters)
    /// and runs the job on its BattleMgr; the lineup, the stage type and the time scale are put back after.
    /// </summary>
    static void InTestScene(int[] heroes, int[] monsters, System.Action<BattleMgr> job)
    {
        EpicTales tales = GameWorld.Tales;
        int[] savedHeroes = tales.m_heroVnum, savedMonsters = tales.m_monsterVnum, mercenaries = tales.m_mercernaryHeroVnum;
        eStageType stageType = tales.stageInfo.stageType;
        try
        {
            tales.stageInfo.stageType = eStageType.None;
            tales.m_heroVnum = heroes;
            tales.m_monsterVnum = monsters;
            tales.m_mercernaryHeroVnum = mercenaries ?? new int[0];   // no supporters (a serialized array of the prefab)
            tales.SetBattleHeroInfo();
            EngineLoop.RegisterScene(Scene, BuildScene);
            EngineLoop.LoadScene(Scene);
            job(BattleMgr.s_Instance);
        }
        finally
        {
            Time.timeScale = 1f;
            tales.stageInfo.stageType = stageType;
            tales.m_heroVnum = savedHeroes;
            tales.m_monsterVnum = savedMonsters;
            tales.m_mercernaryHeroVnum = mercenaries;
        }
    }

    /// <summary>
    /// The test scene's objects that BattleMgr reads: the mode object, the main camera under CameraParent, the
    /// stage map (camera anchors, background planes with renderers), the spawn points and the panels it switches.
    /// </summary>
    static void BuildScene()
    {
        Make("TestMode");
        GameObject camera = Make("Main Camera", Make("CameraParent"));
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        Make("Test_Background_Effect", camera).SetActive(false);
        GameObject map = Make("TestStageMap");
        GameObject anchors = Make("BattleMap", map);
        foreach (string name in new[] { "position1_origin", "position1_zoomout", "position1_zoomin", "position1_Victory" })
            Make(name, anchors);
        foreach (string name in new[] { "arena_Plane", "BG_Plane", "dungeon_Plane" })
            Make(name, map).AddComponent<MeshRenderer>();

        GameObject ui = Make("BattleUI");
        BattleMgr battle = Make("BattleMgr").AddComponent<BattleMgr>();
        GameObject points = Make("Points");
        battle.testAllyPoints = Points("Ally", points, -6f);
        battle.testEnemyPoints = Points("Enemy", points, 6f);
        battle.dungeonEnemyPoints = Points("DungeonEnemy", points, 6f);
        battle.abyssEnemyPoints = Points("AbyssEnemy", points, 6f);
        battle.abyssHeroPoints = Points("AbyssHero", points, -6f);
        battle.victoryPoints = Points("Victory", points, 0f);
        battle.m_HeroCharList = new CharObj[9];
        battle.m_EnemyCharList = new CharObj[9];
        battle.skillUIMgrList = new List<SkillUIMgr>();
        battle.autoSkillUIMgrList = new List<SkillUIMgr>();
        battle.hudText = ((GameObject)Resources.Load("Prefabs/Battle/HudMgr")).GetComponent<HudMgr>();
        battle.buffMgr = ((GameObject)Resources.Load("Prefabs/Battle/BuffMgr")).GetComponent<BuffMgr>();
        battle.skipBtn = Make("SkipBtn", ui).AddComponent<OpeningSkipBtn>();
        battle.abyssGage = Make("AbyssGage", ui).AddComponent<AbyssGageMgr>();
        battle.arenaGage = Make("ArenaGage", ui).AddComponent<ArenaBattleInfo>();
        battle.friendInfo = Make("FriendInfo", ui).AddComponent<FriendInfo>();
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>Nine spawn points in three rows of three, x growing away from the middle.</summary>
    static List<GameObject> Points(string name, GameObject parent, float x)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < 9; i++)
        {
            GameObject point = Make(name + i, parent);
            point.transform.position = new Vector3(x + Mathf.Sign(x) * 2f * (i / 3), 0f, (i % 3 - 1) * 2.5f);
            list.Add(point);
        }
        return list;
    }
}
