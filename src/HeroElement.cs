using System;
using System.Collections.Generic;

/// <summary>
/// One row of the character table: heroes (10001-15999), summons (1001-1999) and monsters (3000
/// and up) all live in heroElementDic, keyed by heroID. The prefab of a row is
/// "WorldObj/Player/{heroID}_{heroName}" (ProtoDataMgr.GetCharObj).
/// </summary>
[Serializable]
public class HeroElement
{
    public int heroID;
    /// <summary>Model name; also the second half of the prefab name.</summary>
    public string heroName = string.Empty;
    public string heroTitle = string.Empty;
    public int heroNameID;
    public int heroTitleID;
    public int heroMainDescID;
    public int heroSubDescID;
    public int victoryDialogueID;
    public int heroIcon;
    /// <summary>False hides the hero from the hero lists.</summary>
    public bool used = true;

    public eRankType heroRank;
    public eHeroRace heroRace;
    public eHeroClass heroClass;
    public eBattleType battleType;
    public eBattlePosition battlePosition;
    public bool flight;
    public BasicCCType ccType;
    public eGaugeType gaugeType;

    public float attackSpeed;
    public float attackRange;
    public int targetType;
    public float splashRange;

    /// <summary>Grade a newly won hero starts at, and the highest grade it can reach.</summary>
    public int startGrade;
    public int endGrade;

    /// <summary>Default equipment vnums of the four slots.</summary>
    public int equipSlot1;
    public int equipSlot2;
    public int equipSlot3;
    public int equipSlot4;

    public StatData heroInitData = new StatData();
    /// <summary>Stat gain per level, indexed by grade.</summary>
    public List<StatData> heroGrowData = new List<StatData>();
    /// <summary>Gain at a full upgrade; heroUpgradeRatio gives the share of each step.</summary>
    public StatData reinforcementMaxData = new StatData();
    /// <summary>Gain per training point.</summary>
    public StatData heroTrainingData = new StatData();

    public List<ItemGetInfo> heroGetInfoList = new List<ItemGetInfo>();
}
