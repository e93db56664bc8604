/*
 * Defines serializable data records: an arena result whose fields carry the LidParam attribute and
 * can be set in one constructor call, and a base record with dirty and del flags that SyncInfo
 * extends with a sync value.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

using Locus.NetMessage;


[Serializable]
public class ArenaResultInfo
{
    [LidParam]
    public int resultMyRank;
    [LidParam]
    public int resultMyOldTopRank;
    [LidParam]
    public int rewardDia;
    [LidParam]
    public int rewardGold;
    [LidParam]
    public byte playCount;
    [LidParam]
    public int  totalWin;

    public ArenaResultInfo() { }
    public ArenaResultInfo(int _myRank, int _oldTop, int _dia, int _gold, byte _playCount, int _totalWin)
    {
        resultMyRank        = _myRank;
        resultMyOldTopRank  = _oldTop;
        rewardDia           = _dia;
        rewardGold          = _gold;
        playCount           = _playCount;
        totalWin            = _totalWin;
    }
}


[Serializable]
public class BaseDBInfo
{
    /// <summary>
    /// Every new record, and so every SyncInfo, starts with dirty set to true, while del starts
    /// false.
    /// </summary>
    public BaseDBInfo()
    {
        dirty = true;
    }

    public virtual bool dirty
    {
        get;
        set;
    }

    public virtual bool del
    {
        get;
        set;
    }
}

[Serializable]
public class SyncInfo : BaseDBInfo
{
    public SyncInfo() { }

    public virtual eSyncFlagData sync
    {
        get;
        set;
    }
}
