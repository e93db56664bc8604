using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Locus.NetMessage; // for NetMessage
using ArenaSystem;
using Protocol_Arena;

/// <summary>
/// Arena client: opponents to challenge, the player's rank and defence team, other players' teams
/// and the ranker list. arenaType selects the arena (1 is the hero arena). Every answer carries the
/// server time, kept with the client time it arrived at so that server times such as an arena
/// record's CoolTime can be read on the client clock.
/// </summary>
public class ArenaMgr : MonoBehaviour
{
    public GameObject mg_NetWorkCircleLoading;

    public static ArenaMgr s_Instance = null;

    static public NetConnection GameServer { get; private set; }

    private DateTime serverTime;            // 서버시간
    private DateTime clientTimeWhenSync;    // 서버시간을 Sync할 때의 클라이언트의 시간

    private List<Arena> targetList = new List<Arena>();
    private List<Arena> rankerList = new List<Arena>();

    /// <summary>Lock flag and rank from the last rank or defence update answer.</summary>
    public bool myArenaLocked;
    public int myArenaRank;

    void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        s_Instance = this;
        DontDestroyOnLoad(this);
        serverTime = DateTime.UtcNow;
        clientTimeWhenSync = DateTime.UtcNow;
    }

    public DateTime ServerTime
    {
        get { return serverTime; }
    }

    static public void SetNetConnection(NetConnection gameServer)
    {
        GameServer = gameServer;
    }

    public void OnConnected()
    {
        DBG.Log("OnConnected, here is ArenaMgr");
    }

    public void OnDisconnected(string reason)
    {
        DBG.Log("OnDisconnected, here is ArenaMgr");
    }

    /// <summary>
    /// Without a loading indicator object the response's own waiting routine is used instead of the
    /// static coroutine that toggles the indicator.
    /// </summary>
    public static Coroutine WaitUntilDoneWithLoadingBar(ResponseBase baseObj)
    {
        if (s_Instance.mg_NetWorkCircleLoading == null)
        {
            return baseObj.WaitUntilDoneWithLoadingBar();
        }

        return StaticCoroutine.StartStaticCoroutine(_WaitUntilDoneWithLoadingBar(baseObj));
    }

    public static IEnumerator _WaitUntilDoneWithLoadingBar(ResponseBase baseObj)
    {
        if (s_Instance.mg_NetWorkCircleLoading != null)
        {
            s_Instance.mg_NetWorkCircleLoading.SetActive(true);
        }

        yield return baseObj.WaitUntilDone();

        if (s_Instance.mg_NetWorkCircleLoading != null)
        {
            s_Instance.mg_NetWorkCircleLoading.SetActive(false);
        }
    }

    public void SyncServerTime(DateTime serverTime)
    {
        this.serverTime = serverTime;
        this.clientTimeWhenSync = DateTime.UtcNow;
    }

    /// <summary>
    /// Time left until a server-clock instant, measured on the client clock; negative once passed.
    /// </summary>
    public TimeSpan GetRemainTime(DateTime checkTime)
    {
        TimeSpan deltaServerToThis = checkTime - serverTime;
        DateTime clientTemp = clientTimeWhenSync + deltaServerToThis;
        return clientTemp - DateTime.UtcNow;
    }

    public List<Arena> getTargetList()
    {
        return targetList;
    }

    public List<Arena> getRankerList()
    {
        return rankerList;
    }

    /// <summary>
    /// Asks for opponents to challenge. With bRefresh the server draws new ones; otherwise it hands
    /// back the ones drawn last time. On failure the callback gets the previous list.
    /// </summary>
    public IEnumerator getArenaTargetOPR(byte arenaType, bool bRefresh, Action<sbyte, List<Arena>> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<List<Arena>, DateTime>("getArenaTargetOPR", arenaType, bRefresh);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result2);
            targetList = task.Result1 ?? new List<Arena>();
        }

        if (delegateAction != null)
        {
            delegateAction(task.ReturnCode, targetList);
        }
    }

    /// <summary>
    /// Asks for the player's current rank and whether the record is locked by a battle.
    /// </summary>
    public IEnumerator getMyArenaRankOPR(byte arenaType, Action<sbyte, bool, int> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<bool, int, DateTime>("getMyArenaRankOPR", arenaType);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result3);
            myArenaLocked = task.Result1;
            myArenaRank = task.Result2;
        }

        if (delegateAction != null)
        {
            delegateAction(task.ReturnCode, myArenaLocked, myArenaRank);
        }
    }

    /// <summary>
    /// Fetches another player's full arena record (team with stats) before a battle against it.
    /// myRank is the rank the client believes it holds, so the server can refuse a challenge against
    /// a lower-ranked record. On success the cached opponent with the same Id is replaced.
    /// </summary>
    public IEnumerator getOtherArenaOPR(_BattleMethod battleMethod, long targetId, int myRank, Action<sbyte, Arena> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<Arena, DateTime>("getOtherArenaOPR", battleMethod, targetId, myRank);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result2);
            if (task.Result1 != null)
            {
                for (int i = 0; i < targetList.Count; ++i)
                {
                    if (targetList[i] != null && targetList[i].Id == task.Result1.Id)
                    {
                        targetList[i] = task.Result1;
                        break;
                    }
                }
            }

            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, task.Result1);
            }
        }
        else
        {
            if (delegateAction != null)
            {
                delegateAction(task.ReturnCode, null);
            }
        }
    }

    /// <summary>
    /// Registers the defence team: one hero vnum per board slot, 0 for an empty slot. The server
    /// answers with the lock flag and the rank, which registering can give a player not ranked yet.
    /// </summary>
    public IEnumerator updateMyArenaHeroOPR(byte arenaType, List<short> defenceHeroes, Action<sbyte, bool, int> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<bool, int, DateTime>("updateMyArenaHeroOPR", arenaType, defenceHeroes);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result3);
            myArenaLocked = task.Result1;
            myArenaRank = task.Result2;
        }

        if (delegateAction != null)
        {
            delegateAction(task.ReturnCode, myArenaLocked, myArenaRank);
        }
    }

    /// <summary>
    /// Fetches the top rankers with their teams. On failure the callback gets the previous list.
    /// </summary>
    public IEnumerator getArenaRankerListOPR(byte arenaType, Action<sbyte, List<Arena>> delegateAction)
    {
        var task = GameServer.SendOPREncrypted<List<Arena>, DateTime>("getArenaRankerListOPR", arenaType);
        yield return WaitUntilDoneWithLoadingBar(task);

        if (task.IsSucceeded)
        {
            SyncServerTime(task.Result2);
            rankerList = task.Result1 ?? new List<Arena>();
        }

        if (delegateAction != null)
        {
            delegateAction(task.ReturnCode, rankerList);
        }
    }
}
