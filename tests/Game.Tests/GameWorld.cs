using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the tests see it: the engine stand-in is global, so the game is started once, the way
/// the logo scene does it (the EpicTales prefab, then ClientDataLoadingManager's LoadMgrData), and every
/// test starts and ends on an empty scene. EpicTales and its tables live on (DontDestroyOnLoad).
/// </summary>
public static class GameWorld
{
    static bool s_Booted;

    public static EpicTales Tales { get { return EpicTales.s_Instance; } }

    public static ProtoDataMgr Data { get { return EpicTales.s_Instance.m_protoDataMgr; } }

    public static void Boot()
    {
        if (s_Booted && EpicTales.s_Instance != null)
            return;
        s_Booted = true;
        string dir = Path.Combine(Path.GetTempPath(), "game_tests_" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(dir, true); } catch (IOException) { } };
        EngineLoop.PersistentDataPath = dir;
        EngineLoop.PlayerPrefsPath = Path.Combine(dir, "PlayerPrefs.json");
        EngineLoop.LoadScene("LogoScene");
        UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EpicTales/EpicTales"));
        EpicTales.s_Instance.LoadMgrData();
        Reset();
    }

    /// <summary>Leaves the current objects behind: an empty scene, no battle.</summary>
    public static void Reset()
    {
        if (BattleMgr.s_Instance != null)
            UnityEngine.Object.Destroy(BattleMgr.s_Instance.gameObject);
        BattleMgr.s_Instance = null;
        EngineLoop.LoadScene("TestScene");
    }

    /// <summary>
    /// A battle in the state the fighters see while it runs: the BattleMgr singleton with its fighter
    /// lists (its object kept inactive, so its scene start-up does not run).
    /// </summary>
    public static BattleMgr StartBattle()
    {
        GameObject go = new GameObject("BattleMgr");
        go.SetActive(false);
        BattleMgr mgr = go.AddComponent<BattleMgr>();
        mgr.arrPlayerList = new System.Collections.Generic.List<CharObj>();
        mgr.arrMonsterList = new System.Collections.Generic.List<CharObj>();
        BattleMgr.s_Instance = mgr;
        return mgr;
    }

    /// <summary>A fighter spawned as BattleMgr spawns one (hero prefab, BaseObj, animations, InitCharacter) and started.</summary>
    public static CharObj Spawn(int vnum, int level, bool player = true)
    {
        CharObj prefab = Data.GetCharObj(vnum);
        Assert.NotNull(prefab);
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab.gameObject);
        CharObj fighter = go.GetComponent<CharObj>();
        BaseObj baseObj = new BaseObj(vnum);
        baseObj.m_iGrade = 1;
        baseObj.m_iHeroLevel = level;
        baseObj.m_iObjType = (int)(player ? eBattleObjType.HERO : eBattleObjType.MONSTER);
        fighter.baseObj = baseObj;
        fighter.animNameList = go.GetComponent<RuntimeAnimAdder>().AddClipsFromResources();
        fighter.InitCharacter();
        EngineLoop.RunFrame(1f / 30f);    // Start: race matchups, activity record (the battle is still getting ready)
        return fighter;
    }

    /// <summary>One frame of the fighter's buffs, as CharObj.BuffReduction runs them.</summary>
    public static void TickBuffs(CharObj fighter, float seconds)
    {
        for (int i = fighter.buffAttrList.Count - 1; i >= 0; i--)
        {
            if (i < fighter.buffAttrList.Count)
                fighter.buffAttrList[i].UpdateTimeDelta(seconds);
        }
    }
}

/// <summary>Base of the test classes: the game is up and the scene is empty before and after each test.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        GameWorld.Boot();
        GameWorld.Reset();
    }

    public void Dispose()
    {
        GameWorld.Reset();
    }
}
