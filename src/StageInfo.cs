/*
 * Holds one battle stage's data: names, music, stone cost, rewards and a per-round enemy lineup.
 * Each SetStageInfo overload first empties the round and reward item lists. It then copies values
 * either from a proto-data stage element chosen by map index, or from arena partner, golden
 * island, arena story or personal boss data. Battle code afterwards reads rounds by index through
 * GetNowRoundData. The iBoxCnt setter also writes the count into the shared
 * EpicTales.s_Instance.m_iRCnt, so the two match after any assignment through the property.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StageInfo
{
    public int              iStageNum;
    public eStageType       stageType;
    public int              iBattleType;
    public int              stageNameID;                    
    public int              stageDescID;      
    public int              iBgmIdx;                          //배경음악 번호
    public int              iReqStone;
    public int              iRewardLordExp;                   //드랍 유저exp
    public int              iRewardHeroExp;                   //드랍 영웅exp
    public int              iRewardGold;                      //드랍 골드
    public int              iMapIdx;
    public int              iStageIdx;
    /// <summary>
    /// One RoundInfo per battle round, in the order of the source round elements; the arena, golden
    /// island and arena story overloads add exactly one.
    /// </summary>
    public List<RoundInfo>  roundInfo    = new List<RoundInfo> ();
    public string           stageName    = string.Empty;
    /// <summary>
    /// itemID, itemChance and itemCnt are parallel lists read by the same index, each copied from
    /// the stage reward so edits here leave the table data untouched.
    /// </summary>
    public List<int>        itemID       = new List<int> ();
    public List<float>      itemChance   = new List<float> ();

    public List<int>        itemCnt      = new List<int> ();

    /// <summary>
    /// Set only by the two arena overloads in this class; the other overloads leave the previous
    /// value in place.
    /// </summary>
    public long arenaPartnerID = 0;
    /// <summary>
    /// Set only by the personal boss overload and otherwise left as it was.
    /// </summary>
    public long eventBossRaidNo = 0;

    /// <summary>
    /// Backing field for iBoxCnt; writing it directly skips the mirror into m_iRCnt.
    /// </summary>
    public int              iBoxCntValue;
    public int              iBoxCnt
    {
        get
        {
            return iBoxCntValue;
        }
        set
        {
            iBoxCntValue = value;
            // Keeps the shared EpicTales.s_Instance.m_iRCnt equal to the box count on every
            // assignment through the property.
            EpicTales.s_Instance.m_iRCnt = value;
        }
	}
	//-----------------------------------------------------------------------------------
	//-----------------------------------------------------------------------------------
	public void SetStageInfo (int iMapIdx, int iStageIdx)
    {
        // Looks up a stage element by map index and stage index, then copies its header, its
        // reward data and every round into this instance.
        this.iMapIdx = iMapIdx;
        this.iStageIdx = iStageIdx;
        // The item lists are replaced by fresh copies below, and itemCnt is replaced there without
        // being cleared here.
        roundInfo.Clear ();
        itemID.Clear ();
        itemChance.Clear ();

        StageElement se = null;

        // Map index ranges pick the source table: 0 is the tutorial, 1001 to 1999 adventure, 2001
        // to 2999 dungeon, and so on in blocks of a thousand, e.g. iMapIdx 1005 reads
        // adventureElementDic[1005]. Bounds are exclusive, so iMapIdx must be 0 or lie strictly
        // inside one range; values such as 1000, 2000, or anything from 3000 to 4000 or 5000 to
        // 6000, match no branch and leave se null.
        if (iMapIdx == 0)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.tutorialElementDic[iMapIdx].GetStageElement (iStageIdx);
        }
        else if (1000 < iMapIdx && iMapIdx < 2000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[iMapIdx].GetStageElement (iStageIdx);
        }
        else if (2000 < iMapIdx && iMapIdx < 3000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[iMapIdx].GetStageElement (iStageIdx);
        }
        else if (4000 < iMapIdx && iMapIdx < 5000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[iMapIdx].GetStageElement (iStageIdx);
        }
        else if(6000 < iMapIdx && iMapIdx < 7000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[iMapIdx].GetStageElement(iStageIdx);
        }
        else if (7000 < iMapIdx && iMapIdx < 8000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.huntingIslandElementDic[iMapIdx].GetStageElement(iStageIdx);
        }
        else if (8000 < iMapIdx && iMapIdx < 9000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[iMapIdx].GetStageElement(iStageIdx);
        }
        else if (9000 < iMapIdx && iMapIdx < 10000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[iMapIdx].GetStageElement(iStageIdx);
        }
        else if (10000 < iMapIdx && iMapIdx < 11000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[iMapIdx].GetStageElement(iStageIdx);
        }
        else if (11000 < iMapIdx && iMapIdx < 12000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[iMapIdx].GetStageElement(iStageIdx);
        }
        else if (12000 < iMapIdx && iMapIdx < 13000)
        {
            // This range does not use iMapIdx as a key and reads the first event boss raid entry,
            // so only iStageIdx selects the stage.
            se = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].GetStageElement(iStageIdx);
        }



        iStageNum                = se.StageNum;
        stageType                =se.StageType;
        iBattleType              = se.BattleType;
        stageName                = se.StageName;  
        stageNameID              = se.StageNameID;
        stageDescID              = se.StageDescID;
        iBgmIdx                  = se.BgmIdx;
                                 
        iReqStone                = se.Reward.ReqStone;
        iRewardLordExp           = se.Reward.RewardLordExp;
        iRewardHeroExp           = se.Reward.RewardHeroExp;
        iRewardGold              = se.Reward.RewardGold;
        itemID                   = new List<int> (se.Reward.ItemIDList);
        itemChance               = new List<float> (se.Reward.ItemChanceList);
        itemCnt                  = new List<int> (se.Reward.ItemCntList);

        // Builds one RoundInfo per round element in order, so roundInfo[i] matches
        // se.roundElement[i] and GetNowRoundData(i) returns it.
        for (int i = 0; i < se.roundElement.Count; i++)
        {
            RoundElement re = se.roundElement[i];
            RoundInfo ri = new RoundInfo ();                  //Each Round Info
            // The enemy, HP and dead lists are assigned, not copied, so a RoundInfo shares them
            // with the round element it came from.
            ri.enemyID       = re.EnemyIDList;
            ri.enemyGrade    = re.EnemyGradeList;
            ri.enemyLevel    = re.EnemyLevelList;

            ri.enemyBig      = re.EnemyBigList;
            ri.enemyHp       = re.EnemyHpList;
            ri.dead          = re.DeadList;

            ri.iRoundNum     = re.RoundNum;
            ri.iBgNum        = re.BgNum;
            ri.sBgName       = re.BgName;
            ri.sFrontName    = re.FrontName;
            ri.fRoundTime    = re.RoundTime;
            ri.iBossSlot     = re.BossSlot;
            ri.cBossData     = re.BossData;

            roundInfo.Add (ri);
        }
    }

    /// <summary>
    /// Builds a one-round arena battle against another player's lineup with no table lookup: header
    /// fields and rewards are zeroed and the stage name is the opponent's player name.
    /// </summary>
    public void SetStageInfo(ArenaSystem.Arena partnerInfo)
    {
        iMapIdx = 0;
        iStageIdx = 0;
        roundInfo.Clear();
        itemID.Clear();
        // The reward item lists are emptied and not refilled here, and itemCnt is not touched.
        itemChance.Clear();

        arenaPartnerID = partnerInfo.Id;

        iStageNum = 0;
        stageType = eStageType.Arena;
        iBattleType = 0;
        stageName = partnerInfo.PlayerName;
        stageNameID = 0;
        stageDescID = 0;
        iBgmIdx = 0;

        iReqStone = 0;
        iRewardLordExp = 0;
        iRewardHeroExp = 0;
        iRewardGold = 0;

        RoundInfo ri = new RoundInfo(); //Each Round Info

        //아레나는 target유닛만 사용하므로 RoundInfo를 쉽게 만든다
        List<int> enemyID = new List<int>();
        List<int> enemyGrade = new List<int>();
        List<int> enemyUpGrade = new List<int>();
        List<int> enemyLevel = new List<int>();
        // Builds nine slot-indexed entries for positions 0 to 8: the first hero whose LocNo
        // matches fills a slot and empty slots get 0. Example: heroes at LocNo 2 and 5 give
        // enemyID [0,0,a,0,0,b,0,0,0]; a hero with LocNo outside 0 to 8 is never placed.
        for (int locNo = 0; locNo < 9; ++locNo)
        {
            bool findHero = false;
            for (int i = 0; i < partnerInfo.heroList.Count; ++i)
            {
                ArenaSystem.ArenaHero hero = partnerInfo.heroList[i];
                if (hero.LocNo == locNo)
                {
                    enemyID.Add((int)hero.HeroId);
                    enemyGrade.Add((int)hero.HeroGrade);
                    enemyUpGrade.Add((int)hero.HeroUpGrade);
                    enemyLevel.Add((int)hero.HeroLevel);
                    findHero = true;
                    break;
                }
            }
            if (!findHero)
            {
                enemyID.Add(0);
                enemyGrade.Add(0);
                enemyUpGrade.Add(0);
                enemyLevel.Add(0);
            }
        }

        // Only ID, grade and level reach the round; enemyBig, enemyHp and dead are left as
        // RoundInfo created them.
        ri.enemyID = enemyID;
        ri.enemyGrade = enemyGrade;
        ri.enemyLevel = enemyLevel;

        //단일 대상으로 싸우므로 다음은 무시
        ri.iRoundNum = 0;
        ri.iBgNum = 0;
        // Arena rounds use this fixed background and a round time of 180.0f instead of table data.
        ri.sBgName = "Battlemap/arena";
        ri.sFrontName = string.Empty;
        ri.fRoundTime = 180.0f;
        ri.iBossSlot = 0;
        ri.cBossData = new BossData();

        roundInfo.Add(ri);
    }

    /// <summary>
    /// Builds one round for a golden island map from its stage element, taking enemies and visuals
    /// from the first round element only; the stage type is forced to GoldenIslands and all reward
    /// numbers are zero.
    /// </summary>
    public void SetStageInfo(GoldenIslandElement ge)
    {
        iMapIdx = ge.MapNum;
        iStageIdx = 0;
        roundInfo.Clear();
        itemID.Clear();
        itemChance.Clear();

        iStageNum = ge.stageElement.StageNum;
        stageType = eStageType.GoldenIslands;
        iBattleType = ge.stageElement.BattleType;
        stageName = ge.stageElement.StageName;
        stageNameID = ge.stageElement.StageNameID;
        stageDescID = ge.stageElement.StageDescID;
        iBgmIdx = ge.stageElement.BgmIdx;

        iReqStone = 0;
        iRewardLordExp = 0;
        iRewardHeroExp = 0;
        iRewardGold = 0;

        RoundInfo ri = new RoundInfo(); //Each Round Info

        //solo
        ri.enemyID = ge.stageElement.roundElement[0].EnemyIDList;
        ri.enemyGrade = ge.stageElement.roundElement[0].EnemyGradeList;
        ri.enemyLevel = ge.stageElement.roundElement[0].EnemyLevelList;


        ri.iRoundNum = ge.stageElement.roundElement[0].RoundNum;
        // The background number comes from the first round element.
        ri.iBgNum = ge.stageElement.roundElement[0].BgNum;
        ri.sBgName = ge.stageElement.roundElement[0].BgName;
        ri.sFrontName = string.Empty;
        ri.fRoundTime = ge.stageElement.roundElement[0].RoundTime;
        ri.iBossSlot = 0;
        ri.cBossData = new BossData();

        // Only the first DeadList value is appended to ri.dead, unlike the table overload, which
        // assigns the whole list.
        ri.dead.Add(ge.stageElement.roundElement[0].DeadList[0]);

        roundInfo.Add(ri);
    }

    /// <summary>
    /// Story-mode arena fight: stage header, reward numbers and round visuals come from a hero
    /// story stage element, while the stage name and the enemy lineup come from the partner's data.
    /// </summary>
    public void SetStageInfo(ArenaSystem.ArenaStoryDTO partnerInfo, int iMapIdx, int iStageIdx)
    {
        this.iMapIdx = iMapIdx;
        this.iStageIdx = iStageIdx;
        roundInfo.Clear();
        itemID.Clear();
        itemChance.Clear();

        StageElement se = null;

        // Only hero story map indexes 4001 to 4999 set se; any other iMapIdx leaves it null, so
        // callers must pass one in that range.
        if (4000 < iMapIdx && iMapIdx < 5000)
        {
            se = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[iMapIdx].GetStageElement(iStageIdx);
        }

        arenaPartnerID = partnerInfo.Id;

        iStageNum = se.StageNum;
        stageType = se.StageType;
        iBattleType = se.BattleType;
        stageName = partnerInfo.PlayerName;
        stageNameID = se.StageNameID;
        stageDescID = se.StageDescID;
        iBgmIdx = se.BgmIdx;

        iReqStone = se.Reward.ReqStone;
        iRewardLordExp = se.Reward.RewardLordExp;
        iRewardHeroExp = se.Reward.RewardHeroExp;
        iRewardGold = se.Reward.RewardGold;

        RoundInfo ri = new RoundInfo(); //Each Round Info

        //아레나는 target유닛만 사용하므로 RoundInfo를 쉽게 만든다
        List<int> enemyID = new List<int>();
        List<int> enemyGrade = new List<int>();
        List<int> enemyUpGrade = new List<int>();
        List<int> enemyLevel = new List<int>();
        // Same nine-slot placement as the arena overload: first hero per LocNo, zeros for empty
        // slots.
        for (int locNo = 0; locNo < 9; ++locNo)
        {
            bool findHero = false;
            for (int i = 0; i < partnerInfo.heroList.Count; ++i)
            {
                ArenaSystem.ArenaStoryHeroDTO hero = partnerInfo.heroList[i];
                if (hero.LocNo == locNo)
                {
                    enemyID.Add((int)hero.HeroId);
                    enemyGrade.Add((int)hero.HeroGrade);
                    enemyUpGrade.Add((int)hero.HeroUpGrade);
                    enemyLevel.Add((int)hero.HeroLevel);
                    findHero = true;
                    break;
                }
            }
            if (!findHero)
            {
                enemyID.Add(0);
                enemyGrade.Add(0);
                enemyUpGrade.Add(0);
                enemyLevel.Add(0);
            }
        }

        ri.enemyID = enemyID;
        ri.enemyGrade = enemyGrade;
        ri.enemyLevel = enemyLevel;

        // Round visuals, time and boss data come from the stage's first round; later round
        // elements are ignored.
        ri.iRoundNum = se.roundElement[0].RoundNum;
        ri.iBgNum = se.roundElement[0].BgNum;
        ri.sBgName = se.roundElement[0].BgName;
        ri.sFrontName = se.roundElement[0].FrontName;
        ri.fRoundTime = se.roundElement[0].RoundTime;
        ri.iBossSlot = se.roundElement[0].BossSlot;
        ri.cBossData = se.roundElement[0].BossData;

        roundInfo.Add(ri);
    }

    /// <summary>
    /// Loads a personal boss stage from the first event boss raid entry, using the boss type as the
    /// stage index; iMapIdx and iStageIdx are not changed and keep their previous values.
    /// </summary>
    public void SetStageInfo(PersonalBossSystem.PersonalBoss bossInfo, bool bReTry)
    {
        roundInfo.Clear();
        itemID.Clear();
        itemChance.Clear();

        eventBossRaidNo = bossInfo.bossNo;

        StageElement se = null;
        se = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].GetStageElement((int)bossInfo.bossType);

        iStageNum = se.StageNum;
        stageType = se.StageType;
        iBattleType = se.BattleType;
        stageName = se.StageName;
        stageNameID = se.StageNameID;
        stageDescID = se.StageDescID;
        iBgmIdx = se.BgmIdx;

        // A retry sets iReqStone to se.RepeatCnt and a first attempt sets it to 0;
        // se.Reward.ReqStone is not read here.
        if (bReTry)
            iReqStone = se.RepeatCnt;
        else
            iReqStone = 0;       
        iRewardLordExp = se.Reward.RewardLordExp;
        iRewardHeroExp = se.Reward.RewardHeroExp;
        iRewardGold = se.Reward.RewardGold;
        itemID = new List<int>(se.Reward.ItemIDList);
        itemChance = new List<float>(se.Reward.ItemChanceList);
        itemCnt = new List<int>(se.Reward.ItemCntList);

        // Copies every round as the table overload does, sharing the round lists with the stage
        // element.
        for (int i = 0; i < se.roundElement.Count; i++)
        {
            RoundElement re = se.roundElement[i];
            RoundInfo ri = new RoundInfo();                  //Each Round Info
            ri.enemyID = re.EnemyIDList;
            ri.enemyGrade = re.EnemyGradeList;
            ri.enemyLevel = re.EnemyLevelList;

            ri.enemyBig = re.EnemyBigList;
            ri.enemyHp = re.EnemyHpList;
            ri.dead = re.DeadList;

            ri.iRoundNum = re.RoundNum;
            ri.iBgNum = re.BgNum;
            ri.sBgName = re.BgName;
            ri.sFrontName = re.FrontName;
            ri.fRoundTime = re.RoundTime;
            ri.iBossSlot = re.BossSlot;
            ri.cBossData = re.BossData;

            roundInfo.Add(ri);
        }
    }

	//-----------------------------------------------------------------------------------
	//-----------------------------------------------------------------------------------
	public void SetBoxCnt (int boxCnt)
    {
        // Assigning the property already writes m_iRCnt, so after this call iBoxCntValue and
        // m_iRCnt both hold boxCnt.
        iBoxCnt = boxCnt;
        EpicTales.s_Instance.m_iRCnt = boxCnt;
    }

	//-----------------------------------------------------------------------------------
	//-----------------------------------------------------------------------------------
	public RoundInfo GetNowRoundData (int round)
    {
        // round is a zero-based index; the single-round overloads leave 0 as the only valid value,
        // and any index at or past roundInfo.Count throws.
        return roundInfo[round];
    }
}
