/*
 * Each request runs as a coroutine on this object through ArenaMgr.s_Instance, so that instance
 * and its server connection must be set first, and the matching sample_ delegate is passed as its
 * callback. The rank stored in myRank by rank and defence answers is the one RequestOtherArena
 * later sends, so a rank request should come before an opponent lookup. arenaType goes with every
 * request except RequestOtherArena, which sends _BattleMethod.Arena instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ArenaSystem;
using Protocol_Arena;

/// <summary>
/// Debug receiver for arena server replies (TestArenaSystemScene): the Request* methods start
/// ArenaMgr operations, and each sample_*Delegate logs the outcome and caches the latest payload.
/// </summary>
public class ArenaGUI : MonoBehaviour
{
    void Awake()
    {
        // Passing the component still keeps its whole GameObject across scene loads, so the cached
        // replies and myRank outlive the test scene.
        DontDestroyOnLoad(this);
    }

    #region Requests

    public void RequestTargets(bool bRefresh)
    {
        StartCoroutine(ArenaMgr.s_Instance.getArenaTargetOPR(arenaType, bRefresh, sample_getArenaTargetOPRDelegate));
    }

    public void RequestMyRank()
    {
        StartCoroutine(ArenaMgr.s_Instance.getMyArenaRankOPR(arenaType, sample_getMyArenaRankOPRDelegate));
    }

    public void RequestOtherArena(long targetId)
    {
        // myRank is whatever the last successful rank or defence answer set, and 0 before any such
        // answer.
        StartCoroutine(ArenaMgr.s_Instance.getOtherArenaOPR(_BattleMethod.Arena, targetId, myRank, sample_getOtherArenaOPRDelegate));
    }

    /// <summary>Registers the heroes of defenceHeroes (one vnum per board slot).</summary>
    public void UpdateDefence()
    {
        // The array is copied into a new list, so later edits to defenceHeroes do not change the
        // request already sent.
        StartCoroutine(ArenaMgr.s_Instance.updateMyArenaHeroOPR(arenaType, new List<short>(defenceHeroes), sample_updateMyArenaHeroOPRDelegate));
    }

    public void RequestRankers()
    {
        StartCoroutine(ArenaMgr.s_Instance.getArenaRankerListOPR(arenaType, sample_getArenaRankerListOPRDelegate));
    }

    #endregion

    public void sample_getArenaTargetOPRDelegate(sbyte returnCode, List<Arena> targets)
    {
        if (returnCode == 0)
            DBG.Log("[getArenaTargetOPR] Success! Count : " + (targets == null ? 0 : targets.Count));
        else
            DBG.Log("[getArenaTargetOPR] response FAIL. returnCode : " + (ArenaErrorCode)returnCode);

        // Stored even on failure: ArenaMgr then hands back its previous list, so the cache keeps
        // the last good one.
        targetListRecv = targets;
        LogArenas(targets);
    }

    public void sample_getMyArenaRankOPRDelegate(sbyte returnCode, bool bLocked, int rank)
    {
        if (returnCode == 0)
        {
            DBG.Log("[getMyArenaRankOPR] Success! rank : " + rank + " locked : " + bLocked);
            // Only a successful answer moves myRank; on failure ArenaMgr passes its stored values,
            // which are ignored here.
            myRank = rank;
        }
        else
            DBG.Log("[getMyArenaRankOPR] response FAIL. returnCode : " + (ArenaErrorCode)returnCode);
    }

    public void sample_getOtherArenaOPRDelegate(sbyte returnCode, Arena other)
    {
        if (returnCode == 0)
            DBG.Log("[getOtherArenaOPR] Success! " + (other == null ? "-" : other.PlayerName + " heroes : " + other.heroList.Count));
        else
            DBG.Log("[getOtherArenaOPR] response FAIL. returnCode : " + (ArenaErrorCode)returnCode);

        // On failure ArenaMgr passes null, so the cached opponent is cleared.
        otherArenaRecv = other;
    }

    public void sample_updateMyArenaHeroOPRDelegate(sbyte returnCode, bool bLocked, int rank)
    {
        if (returnCode == 0)
        {
            DBG.Log("[updateMyArenaHeroOPR] Success! rank : " + rank + " locked : " + bLocked);
            myRank = rank;
        }
        else
            DBG.Log("[updateMyArenaHeroOPR] response FAIL. returnCode : " + (ArenaErrorCode)returnCode);
    }

    public void sample_getArenaRankerListOPRDelegate(sbyte returnCode, List<Arena> rankers)
    {
        if (returnCode == 0)
            DBG.Log("[getArenaRankerListOPR] Success! Count : " + (rankers == null ? 0 : rankers.Count));
        else
            DBG.Log("[getArenaRankerListOPR] response FAIL. returnCode : " + (ArenaErrorCode)returnCode);

        rankerListRecv = rankers;
        LogArenas(rankers);
    }

    /// <summary>
    /// A null list and null entries are skipped, and a missing hero list counts as 0 heroes, so
    /// partial replies still log.
    /// </summary>
    static void LogArenas(List<Arena> arenas)
    {
        if (arenas == null)
            return;

        for (int i = 0; i < arenas.Count; ++i)
        {
            Arena arena = arenas[i];
            if (arena == null)
                continue;
            DBG.Log(string.Format("[Arena] rank:{0} id:{1} name:{2} Lv{3} power:{4} heroes:{5}", arena.Rank, arena.Id, arena.PlayerName, arena.LordLevel, arena.BattlePower, arena.heroList == null ? 0 : arena.heroList.Count));
        }
    }

    #region Local Variables

    List<Arena> targetListRecv = null;
    List<Arena> rankerListRecv = null;
    Arena otherArenaRecv = null;

    #endregion

    /// <summary>
    /// Defaults to 1, which ArenaMgr documents as the hero arena.
    /// </summary>
    public byte arenaType = 1;
    public int myRank = 0;
    /// <summary>Defence team used by UpdateDefence, one hero vnum per board slot (0 empty).</summary>
    public short[] defenceHeroes = new short[9];
}
