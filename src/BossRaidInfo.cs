/*
 * A serializable SyncInfo holding a raid's activation, number, boss HP, encounter time and
 * founder.
 */
using System;

using Locus.NetMessage;

[Serializable]
public class BossRaidInfo : SyncInfo
{
    [LidParam]
    public bool isActivate;
    [LidParam]
    public float raidNum;
    [LidParam]
    public float bossHp;
    [LidParam]
    public float encountTime;
    [LidParam]
    public long founderId;
}
