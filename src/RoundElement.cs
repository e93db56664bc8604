using System;
using System.Collections.Generic;

/// <summary>
/// One round (wave) of a stage. The enemy lists are parallel: entry i of each describes the
/// enemy in formation slot i of nine (vnum 0 leaves the slot empty). StageInfo hands the lists
/// on to RoundInfo by reference.
/// </summary>
[Serializable]
public class RoundElement
{
    public int RoundNum;
    public int BgNum;
    public string BgName = string.Empty;
    public string FrontName = string.Empty;
    /// <summary>Seconds the round may last.</summary>
    public float RoundTime;
    /// <summary>1-based slot whose enemy BossData replaces (ranking event boss rounds); 0 for none.</summary>
    public int BossSlot;
    public BossData BossData = new BossData();

    public List<int> EnemyIDList = new List<int>();
    public List<int> EnemyGradeList = new List<int>();
    public List<int> EnemyLevelList = new List<int>();
    /// <summary>Scale of each enemy model.</summary>
    public List<float> EnemyBigList = new List<float>();
    /// <summary>Hit point multiplier of each enemy.</summary>
    public List<float> EnemyHpList = new List<float>();
    /// <summary>Kill counts at which the next enemy waves come in (entries 0 and 1); 0 for none.</summary>
    public List<int> DeadList = new List<int>();
}
