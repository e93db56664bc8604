using System;
using System.Collections.Generic;

/// <summary>
/// One stage of a map (adventure act, dungeon, abyss, hero story, island or event). The first
/// block is table data; the counters below it are the player's progress, which the server
/// answers write back into the row (EpicTales.SetAdventrueInfo and the battle ends).
/// </summary>
[Serializable]
public class StageElement
{
    /// <summary>Map number times 100 plus the stage's place on the map, e.g. 100103.</summary>
    public int StageNum;
    public eStageType StageType;
    /// <summary>0 normal, 1 hard (limited entries a day), 2 and up elite.</summary>
    public int BattleType;
    public string StageName = string.Empty;
    public int StageNameID;
    public int StageDescID;
    public int StageIcon;
    public int BgmIdx;
    /// <summary>Lord level needed to enter.</summary>
    public int RequireLv;
    /// <summary>Race most of the enemies belong to.</summary>
    public eHeroRace mainRace;
    /// <summary>Recommended battle power.</summary>
    public int BattlePower;
    /// <summary>Entries a day for limited stages.</summary>
    public int RepeatCnt;
    /// <summary>Waves of a ranking event stage.</summary>
    public int battleWave;
    /// <summary>Ranking event points for a boss kill and for a normal kill.</summary>
    public int bossPt;
    public int normalPt;
    /// <summary>Hero story opponent group.</summary>
    public int GroupNo;

    public StageReward Reward = new StageReward();
    /// <summary>Rewards the server grants on its own (shown in the enemy panel).</summary>
    public StageReward ServerReward = new StageReward();
    public HeroStoryRewardGoldElement herostoryReward = new HeroStoryRewardGoldElement();

    public List<RoundElement> roundElement = new List<RoundElement>();
    /// <summary>Enemies shown before the battle, with their grades and levels.</summary>
    public List<int> ShowEnemyList = new List<int>();
    public List<int> ShowEnemyGradeList = new List<int>();
    public List<int> ShowEnemyLevelList = new List<int>();

    // Player progress.
    public byte ClearStar;
    public int ClearCount;
    public int ChallengeCount;
    public int ChargeCnt;
    public int TotalCnt;
    public bool NeedGetReward;
    /// <summary>Hero story enemies' remaining hit points in percent, by slot.</summary>
    public List<short> HeroStoryMonsterHpList = new List<short>();
}
