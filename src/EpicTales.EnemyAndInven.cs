/*
 * Builds enemy data for battles and keeps the item inventory and production state in step with
 * server responses. The two round builders fill m_battleEnemyInfo and
 * BattleMgr.s_Instance.m_EnemyCharInfo slot by slot from m_monsterVnum and stage round data. They
 * create a hidden character object, with HP and buff HUD clones, for each slot that has a prefab.
 * The arena and hero-story builders fill only m_battleEnemyInfo, indexed by each server hero's
 * LocNo, from server-sent stats. The inventory helpers read and change itemInven.
 * CheckItemNeedHero walks owned heroes' next equipment upgrades and up to three recipe levels to
 * decide whether an item is still needed.
 */
using System;
 using System.Linq;
 using System.Security.Cryptography;
using System.Collections.Generic;
using ArenaSystem;
using SimpleJson;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class EpicTales : MonoBehaviour
{
    //서버에 있는 정보로(placedHeroList) 배틀 에너미 세팅
    //BattleEnemyInfo를 서버에서 받아온 걸로 세팅
    public void SetServerToBattleEnemyInfo(int roundCnt = -1)
    {
        // Both arrays are sized from m_monsterVnum and indexed by the same slot, so entry i of
        // each describes the same enemy. Slots that are skipped stay null in both arrays.
        m_battleEnemyInfo = new BaseObj[m_monsterVnum.Length];

        BattleMgr.s_Instance.m_EnemyCharInfo = new CharObj[m_monsterVnum.Length];

        for (int i = 0; i < m_monsterVnum.Length; i++)
        {
            // Only the VolcanoIsland branch can clear this flag. For other stage types it stays
            // true, but it is only read together with a VolcanoIsland check when grade and level
            // are assigned.
            bool bBoss = true;

            if (stageInfo.stageType == eStageType.VolcanoIsland)
            {
                //보스전
                if (s_Instance.m_bRankEventBoss)
                {
                    // iBossSlot is 1-based, and 0 means the round has no boss. With iBossSlot 3,
                    // slot 2 becomes the boss. Its vnum is written back into m_monsterVnum, so the
                    // shared array holds the boss id after this call.
                    if (s_Instance.stageInfo.GetNowRoundData(roundCnt).iBossSlot > 0 && i == s_Instance.stageInfo.GetNowRoundData(roundCnt).iBossSlot - 1)
                    {
                        m_monsterVnum[i] = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossId;
                    }
                    else
                    {
                        bBoss = false;
                    }
                }
                else
                {
                    bBoss = false;
                }
            }

            // A vnum of 0 marks an empty slot. Both output arrays keep null there.
            if (m_monsterVnum[i] == 0)
            {
                continue;
            }

            // Start time for the whole-slot timing log written at the end of the iteration.
            float fTime = TimeManager.realtimeSinceStartup;
            m_battleEnemyInfo[i] = new BaseObj(m_monsterVnum[i]);

            #region set Etc

            // The default roundCnt of -1 means there is no round data. The else branch then sets
            // grade, upgrade and hero level to 1 instead of reading the round tables.
            if (roundCnt > -1)
            {
                if (bBoss && stageInfo.stageType == eStageType.VolcanoIsland)
                {
                    m_battleEnemyInfo[i].m_iGrade = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossGrade;
                    // Upgrade is set equal to grade here, so a boss of grade 4 also gets upgrade
                    // 4.
                    m_battleEnemyInfo[i].m_iUpgrade = m_battleEnemyInfo[i].m_iGrade;
                    m_battleEnemyInfo[i].m_iHeroLevel = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossLevel;

                    m_battleEnemyInfo[i].m_fBigger = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossBig;
                    m_battleEnemyInfo[i].m_fHpRatio = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossHp;

                    m_battleEnemyInfo[i].m_bBoss = true;
                }
                else
                {
                    // Normal enemies read their grade, level, size and HP ratio from the round's
                    // per-slot arrays at index i. Those arrays must cover every slot of
                    // m_monsterVnum.
                    m_battleEnemyInfo[i].m_iGrade = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyGrade[i];
                    m_battleEnemyInfo[i].m_iUpgrade = m_battleEnemyInfo[i].m_iGrade;
                    m_battleEnemyInfo[i].m_iHeroLevel = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyLevel[i];

                    m_battleEnemyInfo[i].m_fBigger = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyBig[i];
                    m_battleEnemyInfo[i].m_fHpRatio = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyHp[i];
                }

                //공방조커
                if (stageInfo.stageType == eStageType.HeroStory)
                {
                    // In HeroStory stages, HP comes from the stage's HeroStoryMonsterHpList at the
                    // same slot index, and MP starts at 0.
                    m_battleEnemyInfo[i].m_HeroStoryHp = s_Instance.m_protoDataMgr.heroStoryElementDic[
                        stageInfo.iMapIdx].GetStageElement(stageInfo.iStageIdx)
                        .HeroStoryMonsterHpList[i];
                    m_battleEnemyInfo[i].m_HeroStoryMp = 0;

                    // A table HP of 0 removes the enemy. The slot is nulled before any stat or
                    // prefab work, so no character object is created for it.
                    if (m_battleEnemyInfo[i].m_HeroStoryHp == 0)
                    {
                        m_battleEnemyInfo[i] = null;
                        continue;
                    }
                }

                //hero일때만(血統斗技에 대한 처리, 원래 스킬 레벨에서 무리한다 현재 레벨 + 등급에 따른 레벨), 사실 hero만 처리하는게 아니라 monster 도 처리해 줘야 한다 vnum을 이용해서
                if(s_Instance.IsHero(m_monsterVnum[i]))
                {
                    // heroLevel is a local copy. The stage scaling below changes only which skill
                    // levels are reached, not m_iHeroLevel itself.
                    int heroLevel = m_battleEnemyInfo[i].m_iHeroLevel;

                    if (s_Instance.stageInfo.stageType == eStageType.HeroStory)
                    {
                        // The listed HeroStory stage indices scale the level by a factor from 0.1
                        // to 0.9, rounded up. For example, level 33 at 0.1 gives 3.3, which
                        // becomes 4. Stages not listed keep the full level.
                        if (s_Instance.stageInfo.iStageIdx == 400101 || s_Instance.stageInfo.iStageIdx == 400102)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.1f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400103 || s_Instance.stageInfo.iStageIdx == 400104)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.2f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400105)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.3f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400106)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.4f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400107)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.5f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400108)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.6f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400109)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.7f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400110)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.8f);
                        }
                        else if (s_Instance.stageInfo.iStageIdx == 400111)
                        {
                            heroLevel = Mathf.CeilToInt(heroLevel * 0.9f);
                        }
                    }

                    // Every one of the five skill slots is scanned against the same (possibly
                    // scaled) heroLevel.
                    for (int j = 0; j < 5; j++) //5는 스킬 갯수
                    {
                        // The first required level above heroLevel sets the skill level to k - 1.
                        // With requirements [1, 10, 20] and heroLevel 15, k stops at 2, giving
                        // level 1. If the very first requirement is already too high, the result
                        // is -1. If every requirement is met, no break happens and m_iLevel keeps
                        // the value BaseObj set.
                        for (int k = 0; k < m_battleEnemyInfo[i].skillSlot[j].m_arrSkillReqLevel.Count; k++)
                        {
                            int reqLv = m_battleEnemyInfo[i].skillSlot[j].m_arrSkillReqLevel[k];

                            if (reqLv > heroLevel)
                            {
                                m_battleEnemyInfo[i].skillSlot[j].m_iLevel = k - 1;
                                break;
                            }
                        }
                    }
                }
                else if (m_monsterVnum[i] >= 4001 && m_monsterVnum[i] <= 4005)
                {
                    int heroLevel = m_battleEnemyInfo[i].m_iHeroLevel;
         
                    for (int k = 0; k < m_protoDataMgr.skillLevelElementDic[1].skillReqLevel.Count; k++)
                    {
                        int reqLv = m_protoDataMgr.skillLevelElementDic[1].skillReqLevel[k];

                        if (reqLv > heroLevel)
                        {
                            m_battleEnemyInfo[i].skillSlot[1].m_iLevel = k - 1;
                            break;
                        }
                    }
                }
            }
            else
            {
                m_battleEnemyInfo[i].m_iGrade = 1;
                m_battleEnemyInfo[i].m_iUpgrade = 1;
                m_battleEnemyInfo[i].m_iHeroLevel = 1;
            }

            #endregion

            #region Stat Setting

            // Stats sent by the server for this round, keyed by roundCnt, take priority.
            // monsterStat[i] is read by slot, so the list must cover every non-empty slot.
            // Otherwise the stats are computed locally after a log line.
            if (s_Instance.monsterStatDic.ContainsKey(roundCnt))
            {
                //static 라운드번호를 배틀시작할때 받아온 값으로 셋팅
                List<ProtoAbility> monsterStat = s_Instance.monsterStatDic[roundCnt];
                m_battleEnemyInfo[i].SetServerUpdateMonsterStat(monsterStat[i]);
            }
            else
            {
                DBG.Log("Not Receive Round MonsterStat");
                m_battleEnemyInfo[i].SetUpdateMonsterStat();
            }

            #endregion

            // Every enemy built in this file gets object type 1.
            m_battleEnemyInfo[i].m_iObjType = 1;
            float fTime1 = TimeManager.realtimeSinceStartup;
            // The prefab is looked up by the hero id of the BaseObj. If none is found, the BaseObj
            // stays in m_battleEnemyInfo but m_EnemyCharInfo[i] stays null.
            CharObj oBuf = m_protoDataMgr.GetCharObj(m_battleEnemyInfo[i].heroElement.heroID);
            DBG.Log("GetEnemyObj End totalSec " + (oBuf != null ? oBuf.name : "") + " : " + (TimeManager.realtimeSinceStartup - fTime1));
            if (oBuf == null)
                continue;

            float fTime2 = TimeManager.realtimeSinceStartup;
            // The clone is placed at the origin with the prefab's rotation. Its local rotation is
            // then replaced with a 270 degree yaw.
            GameObject go = Instantiate(oBuf.gameObject, Vector3.zero, oBuf.gameObject.transform.rotation) as GameObject;
            DBG.Log("Instantiate Enemy End totalSec " + oBuf.name + " : " + (TimeManager.realtimeSinceStartup - fTime2));
            CharObj oBufEnemy = go.GetComponent<CharObj>();
            oBufEnemy.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));

            // The prefab must carry a RuntimeAnimAdder. Its AddClipsFromResources result becomes
            // the character's animation name list.
            var animAdder = go.gameObject.GetComponent<RuntimeAnimAdder>();

            oBufEnemy.baseObj = m_battleEnemyInfo[i];
            oBufEnemy.animNameList = animAdder.AddClipsFromResources();
            
            // Only non-dummy enemies get their own HP HUD and buff display. Each clone is parented
            // under its canvas, then its local position and scale are reset so it starts at the
            // canvas origin with unit scale.
            if (oBufEnemy.bDummyMon == false)
            {
                float fTime3 = TimeManager.realtimeSinceStartup;
                HudMgr hudMgr = Instantiate(BattleMgr.s_Instance.hudText.gameObject).GetComponent<HudMgr>();

                hudMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
                hudMgr.gameObject.transform.localPosition = Vector3.zero;
                hudMgr.gameObject.transform.localScale = Vector3.one;

                // The HUD and the character reference each other both ways. The buff manager is
                // linked the same way below.
                hudMgr.charObj = oBufEnemy;
                oBufEnemy.myHud = hudMgr;

                BuffMgr buffMgr = Instantiate(BattleMgr.s_Instance.buffMgr.gameObject).GetComponent<BuffMgr>();

                buffMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);
                buffMgr.gameObject.transform.localPosition = Vector3.zero;
                buffMgr.gameObject.transform.localScale = Vector3.one;

                buffMgr.charObj = oBufEnemy;
                oBufEnemy.myBuff = buffMgr;
                DBG.Log("HudMgr BuffMgr Enemy End totalSec " + oBuf.name + " : " + (TimeManager.realtimeSinceStartup - fTime3));
            }
            else
            {
                // Dummy enemies copy the race of slot 0, so slot 0 must already hold a BaseObj
                // when a dummy appears in a later slot.
                m_battleEnemyInfo[i].m_eHeroRace = m_battleEnemyInfo[0].m_eHeroRace;
            }

            // The enemy is registered in its slot but deactivated, so it stays invisible until
            // other code enables it.
            BattleMgr.s_Instance.m_EnemyCharInfo[i] = oBufEnemy;
            BattleMgr.s_Instance.m_EnemyCharInfo[i].gameObject.SetActive(false);
            DBG.Log("SetServerToBattleEnemyInfo End totalSec " + oBufEnemy.name + " : " + (TimeManager.realtimeSinceStartup - fTime));
        }
    }

    /// <summary>
    /// Same slot loop as SetServerToBattleEnemyInfo, with several differences. There is no
    /// HeroStory HP handling, no stage-based level scaling and no timing logs. Stats are always
    /// computed locally by SetUpdateMonsterStat instead of coming from monsterStatDic.
    /// </summary>
    public void SetBattleEnemyInfo(int roundCnt = -1)
    {
        m_battleEnemyInfo = new BaseObj[m_monsterVnum.Length];

        BattleMgr.s_Instance.m_EnemyCharInfo = new CharObj[m_monsterVnum.Length];

        for (int i = 0; i < m_monsterVnum.Length; i++)
        {
            bool bBoss = true;

            if (stageInfo.stageType == eStageType.VolcanoIsland)
            {
                //보스전
                if (s_Instance.m_bRankEventBoss)
                {
                    // Same 1-based boss slot rule as the server version. The boss id is also
                    // written back into m_monsterVnum.
                    if (s_Instance.stageInfo.GetNowRoundData(roundCnt).iBossSlot > 0 && i == s_Instance.stageInfo.GetNowRoundData(roundCnt).iBossSlot - 1)
                    {
                        m_monsterVnum[i] = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossId;
                    }
                    else
                    {
                        bBoss = false;
                    }
                }
                else
                {
                    bBoss = false;
                }
            }

            if (m_monsterVnum[i] == 0)
            {
                continue;
            }

            m_battleEnemyInfo[i] = new BaseObj(m_monsterVnum[i]);

            #region set Etc

            if(roundCnt > -1)
            {
                if (bBoss && stageInfo.stageType == eStageType.VolcanoIsland)
                {
                    m_battleEnemyInfo[i].m_iGrade = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossGrade;
                    m_battleEnemyInfo[i].m_iUpgrade = m_battleEnemyInfo[i].m_iGrade;
                    m_battleEnemyInfo[i].m_iHeroLevel = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossLevel;

                    m_battleEnemyInfo[i].m_fBigger = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossBig;
                    m_battleEnemyInfo[i].m_fHpRatio = s_Instance.stageInfo.GetNowRoundData(roundCnt).cBossData.BossHp;

                    m_battleEnemyInfo[i].m_bBoss = true;
                }
                else
                {
                    m_battleEnemyInfo[i].m_iGrade = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyGrade[i];
                    m_battleEnemyInfo[i].m_iUpgrade = m_battleEnemyInfo[i].m_iGrade;
                    m_battleEnemyInfo[i].m_iHeroLevel = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyLevel[i];

                    m_battleEnemyInfo[i].m_fBigger = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyBig[i];
                    m_battleEnemyInfo[i].m_fHpRatio = s_Instance.stageInfo.GetNowRoundData(roundCnt).enemyHp[i];
                }

                //hero일때만(血統斗技에 대한 처리, 원래 스킬 레벨에서 무리한다 현재 레벨 + 등급에 따른 레벨), 사실 hero만 처리하는게 아니라 monster 도 처리해 줘야 한다 vnum을 이용해서
                if (s_Instance.IsHero(m_monsterVnum[i]))
                {
                    // The unscaled m_iHeroLevel drives skill levels here, because this builder has
                    // no per-stage scaling.
                    int heroLevel = m_battleEnemyInfo[i].m_iHeroLevel;

                    for (int j = 0; j < 5; j++) //5는 스킬 갯수
                    {
                        for (int k = 0; k < m_battleEnemyInfo[i].skillSlot[j].m_arrSkillReqLevel.Count; k++)
                        {
                            int reqLv = m_battleEnemyInfo[i].skillSlot[j].m_arrSkillReqLevel[k];

                            if (reqLv > heroLevel)
                            {
                                m_battleEnemyInfo[i].skillSlot[j].m_iLevel = k - 1;
                                break;
                            }
                        }
                    }
                }
                else if(m_monsterVnum[i] >= 4001 && m_monsterVnum[i] <= 4005)
                {
                    int heroLevel = m_battleEnemyInfo[i].m_iHeroLevel;
         
                    for (int k = 0; k < m_protoDataMgr.skillLevelElementDic[1].skillReqLevel.Count; k++)
                    {
                        int reqLv = m_protoDataMgr.skillLevelElementDic[1].skillReqLevel[k];

                        if (reqLv > heroLevel)
                        {
                            m_battleEnemyInfo[i].skillSlot[1].m_iLevel = k - 1;
                            break;
                        }
                    }
                }
            }
            else
            {
                m_battleEnemyInfo[i].m_iGrade = 1;
                m_battleEnemyInfo[i].m_iUpgrade = 1;
                m_battleEnemyInfo[i].m_iHeroLevel = 1;
            }

            #endregion

            // Local stat calculation runs after grade, upgrade, level and skill levels have all
            // been assigned for the slot.
            m_battleEnemyInfo[i].SetUpdateMonsterStat();
            m_battleEnemyInfo[i].m_iObjType = 1;
            CharObj oBuf = m_protoDataMgr.GetCharObj(m_battleEnemyInfo[i].heroElement.heroID);

            if (oBuf == null)
                continue;

            GameObject go = Instantiate(oBuf.gameObject, Vector3.zero, oBuf.gameObject.transform.rotation) as GameObject;
            CharObj oBufEnemy = go.GetComponent<CharObj>();
            oBufEnemy.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));

            var animAdder = go.gameObject.GetComponent<RuntimeAnimAdder>();

            oBufEnemy.baseObj = m_battleEnemyInfo[i];
            oBufEnemy.animNameList = animAdder.AddClipsFromResources();

            // The HUD and buff setup matches the server version. Dummy enemies again copy slot 0's
            // race.
            if (oBufEnemy.bDummyMon == false)
            {
                HudMgr hudMgr = Instantiate(BattleMgr.s_Instance.hudText.gameObject).GetComponent<HudMgr>();

                hudMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
                hudMgr.gameObject.transform.localPosition = Vector3.zero;
                hudMgr.gameObject.transform.localScale = Vector3.one;

                hudMgr.charObj = oBufEnemy;
                oBufEnemy.myHud = hudMgr;

                BuffMgr buffMgr = Instantiate(BattleMgr.s_Instance.buffMgr.gameObject).GetComponent<BuffMgr>();

                buffMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);
                buffMgr.gameObject.transform.localPosition = Vector3.zero;
                buffMgr.gameObject.transform.localScale = Vector3.one;

                buffMgr.charObj = oBufEnemy;
                oBufEnemy.myBuff = buffMgr;
            }
            else
            {
                m_battleEnemyInfo[i].m_eHeroRace = m_battleEnemyInfo[0].m_eHeroRace;
            }

            BattleMgr.s_Instance.m_EnemyCharInfo[i] = oBufEnemy;
            BattleMgr.s_Instance.m_EnemyCharInfo[i].gameObject.SetActive(false);
        }
    }

    //realtime arena
    public Arena SetServerToArenaEnemyInfo(long partnerID)
    {
        // Stays null unless a matching partner is found. The null is returned to the caller as the
        // failure signal.
        Arena turAbe = null;

        // Partners that are null or have Id 0 or Rank 0 are skipped. The first remaining entry
        // whose Id equals partnerID is used.
        for(int i = 0; i < s_Instance.m_ArenaPartner.Count; i++)
        {
            if (s_Instance.m_ArenaPartner[i] == null)
                continue;

            if (s_Instance.m_ArenaPartner[i].Id == 0 || s_Instance.m_ArenaPartner[i].Rank == 0)
                continue;

            if (s_Instance.m_ArenaPartner[i].Id == partnerID)
            {
                turAbe = s_Instance.m_ArenaPartner[i];
                break;
            }
        }

        // With no match the method logs an error and returns null without touching
        // m_battleEnemyInfo.
        if (turAbe == null)
        {
            DBG.LogError("Not found partner info!!");
            return turAbe;
        }

        // Sized by m_monsterVnum but filled by each hero's LocNo, so every LocNo must be below
        // that length. Positions without a hero stay null. No character objects are created here.
        m_battleEnemyInfo = new BaseObj[m_monsterVnum.Length];

        //HelpMe 포메이션은 배틀때 세팅되니 여기서는 제외
        for (int i = 0; i < turAbe.heroList.Count; i++)
        {
            //파트너의 정보를 세팅함(BaseObj)
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo] = new BaseObj(turAbe.heroList[i].HeroId);
            // Grade, upgrade and level come straight from the server hero instead of round tables.
            ArenaHero hero = turAbe.heroList[i];
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].m_iGrade = hero.HeroGrade;
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].m_iUpgrade = hero.HeroUpGrade;
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].m_iHeroLevel = hero.HeroLevel;            

            // Skill levels are copied from the server values directly, not derived from
            // requirement lists.
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].skillSlot[0].m_iLevel = hero.HeroSkill0;
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].skillSlot[1].m_iLevel = hero.HeroSkill1;
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].skillSlot[2].m_iLevel = hero.HeroSkill2;
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].skillSlot[3].m_iLevel = hero.HeroSkill3;
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].skillSlot[4].m_iLevel = hero.HeroSkill4;

            // A fresh ProtoAbility is cleared before filling. Any stat not copied below keeps its
            // cleared value.
            ProtoAbility unitStat = new ProtoAbility();
            unitStat.Clear();

            unitStat.AttackDamage = hero.AttackDamage;
            unitStat.AbilityPower = hero.AbilityPower;
            // Server hit points are doubled, so 1200 becomes 2400.
            unitStat.HitPoint = hero.HitPoint * 2;
            unitStat.Armor = hero.Armor;
            unitStat.Resistance = hero.Resistance;
            unitStat.CriticalChance = hero.CriticalChance;
            unitStat.CriticalDamage = hero.CriticalDamage;
            unitStat.ArmorPenetration = hero.ArmorPenetration;
            unitStat.ResistReduction = hero.ResistReduction;
            unitStat.Dodge = hero.Dodge;
            unitStat.HPRecovery = hero.HPRecovery;
            unitStat.MPRecovery = hero.MPRecovery;
            unitStat.HPSteal = hero.HPSteal;
            unitStat.HPGrow = hero.HPGrow;
            unitStat.Hit = hero.Hit;

            // The server-built stat set is applied through SetServerUpdateCharStat rather than the
            // monster stat path used for round enemies.
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].SetServerUpdateCharStat(unitStat);
            m_battleEnemyInfo[(int)turAbe.heroList[i].LocNo].m_iObjType = 1;
        }

        return turAbe;
    }


    /// <summary>
    /// Builds the hero-story roster from m_ArenaHeroStory.heroList, placing each hero at its LocNo.
    /// HP is taken from the stage table rather than server stats, and stats otherwise follow the
    /// arena rules, including doubled hit points.
    /// </summary>
    public void SetServerToHeroStoryEnemyInfo()
    {
        m_battleEnemyInfo = new BaseObj[m_monsterVnum.Length];

        for (int i = 0; i < m_ArenaHeroStory.heroList.Count; i++)
        {
            //파트너의 정보를 세팅함(BaseObj)
            m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo] = new BaseObj(m_ArenaHeroStory.heroList[i].HeroId);
            ArenaStoryHeroBase hero = m_ArenaHeroStory.heroList[i];
            m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_iGrade = hero.HeroGrade;
            m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_iUpgrade = hero.HeroUpGrade;
            m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_iHeroLevel = hero.HeroLevel;

            // The table HP is read at the hero's LocNo, not at its list index.
            m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_HeroStoryHp = s_Instance.m_protoDataMgr.heroStoryElementDic[stageInfo.iMapIdx].GetStageElement(stageInfo.iStageIdx).HeroStoryMonsterHpList[(int)m_ArenaHeroStory.heroList[i].LocNo];
            m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_HeroStoryMp = 0;

            // Zero table HP nulls the position, so that hero gets no skills or stats and takes no
            // part in the battle.
            if (m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_HeroStoryHp == 0)
            {
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo] = null;
            }
            else
            {
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].skillSlot[0].m_iLevel = hero.HeroSkill0;
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].skillSlot[1].m_iLevel = hero.HeroSkill1;
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].skillSlot[2].m_iLevel = hero.HeroSkill2;
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].skillSlot[3].m_iLevel = hero.HeroSkill3;
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].skillSlot[4].m_iLevel = hero.HeroSkill4;

                ProtoAbility unitStat = new ProtoAbility();
                unitStat.Clear();

                unitStat.AttackDamage = hero.AttackDamage;
                unitStat.AbilityPower = hero.AbilityPower;
                unitStat.HitPoint = hero.HitPoint * 2;
                unitStat.Armor = hero.Armor;
                unitStat.Resistance = hero.Resistance;
                unitStat.CriticalChance = hero.CriticalChance;
                unitStat.CriticalDamage = hero.CriticalDamage;
                unitStat.ArmorPenetration = hero.ArmorPenetration;
                unitStat.ResistReduction = hero.ResistReduction;
                unitStat.Dodge = hero.Dodge;
                unitStat.HPRecovery = hero.HPRecovery;
                unitStat.MPRecovery = hero.MPRecovery;
                unitStat.HPSteal = hero.HPSteal;
                unitStat.HPGrow = hero.HPGrow;
                unitStat.Hit = hero.Hit;

                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].SetServerUpdateCharStat(unitStat);
                m_battleEnemyInfo[(int)m_ArenaHeroStory.heroList[i].LocNo].m_iObjType = 1;
            }
        }
    }

    #region Inven Hero List
    public bool CheckItemNeedHero(int Vnum)
    {
        // The hero list is built on demand when it is empty. It is then replaced by a new list
        // holding the contents of s_Instance.mlst_BaseObj.
        if(mlst_BaseObj.Count <= 0)
        {
            setGradeSortBaseObjList();
            mlst_BaseObj = new List<BaseObj>(s_Instance.mlst_BaseObj);

        }

        // Unknown vnums and items that are not EquipUpgradeMaterial are never reported as needed.
        if (!m_protoDataMgr.itemElementDic.ContainsKey(Vnum))
            return false;
        if (m_protoDataMgr.itemElementDic[Vnum].ItemType != eItemType.EquipUpgradeMaterial)
            return false;


        for (int i = 0; i < mlst_BaseObj.Count; ++i)
        {
            // Heroes with grade 0 or below are ignored.
            if (mlst_BaseObj[i].m_iGrade <= 0)
                continue;

            for (int j = 0; j < mlst_BaseObj[i].equipSlot.Length; ++j)
            {
                ProtoEquip tempEquip = mlst_BaseObj[i].equipSlot[j];
                // totalUpgrade indexes the next upgrade step. Equipment whose upgrade list has no
                // entry at that index is skipped.
                if (tempEquip.equipElement.EquipUpgradeInfoList.Count <= tempEquip.totalUpgrade)
                    continue;

                EquipUpgradeMaterial tempEquipUp = tempEquip.equipElement.EquipUpgradeInfoList[tempEquip.totalUpgrade];

                for (int k = 0; k < tempEquipUp.EquipUpgradeMaterialList.Count; ++k)
                {
                    int MaterialVnum = tempEquipUp.EquipUpgradeMaterialList[k].materialID;
                    // The stock check compares the held count with the quantity one upgrade step
                    // needs. For example, holding 2 of a material that needs 3 counts as short.
                    if (EpicTales.s_Instance.itemInven.ContainsKey(MaterialVnum))
                    {
                        if (EpicTales.s_Instance.itemInven[MaterialVnum].Count >= tempEquipUp.EquipUpgradeMaterialList[k].quantity)
                        {
                            // If the searched item is a material that is already fully stocked,
                            // the whole search ends with false, even if other heroes or equipment
                            // might still lack it.
                            if (MaterialVnum == Vnum)
                                return false;
                        }
                        else
                        {
                            // A short material that is the searched item returns true at once.
                            // Otherwise its recipe is walked up to three levels deep, and the
                            // first short match returns true.
                            if (MaterialVnum == Vnum)
                                return true;
                            // Every material and recipe ingredient id must exist in
                            // itemElementDic, because the indexer is used without a check.
                            ItemElement tempItem0 = s_Instance.m_protoDataMgr.itemElementDic[MaterialVnum];
                            for (int l = 0; l < tempItem0.itemMakeInfoList.Count; ++l)
                            {
                                if (ChildMaterialSetting(tempItem0.itemMakeInfoList[l].materialID, tempItem0.itemMakeInfoList[l].quantity, Vnum))
                                    return true;
                                ItemElement tempItem1 = s_Instance.m_protoDataMgr.itemElementDic[tempItem0.itemMakeInfoList[l].materialID];
                                for (int m = 0; m < tempItem1.itemMakeInfoList.Count; ++m)
                                {

                                    if (ChildMaterialSetting(tempItem1.itemMakeInfoList[m].materialID, tempItem1.itemMakeInfoList[m].quantity, Vnum))
                                        return true;
                                    ItemElement tempItem2 = s_Instance.m_protoDataMgr.itemElementDic[tempItem1.itemMakeInfoList[m].materialID];
                                    for (int n = 0; n < tempItem2.itemMakeInfoList.Count; ++n)
                                    {
                                        if (ChildMaterialSetting(tempItem2.itemMakeInfoList[n].materialID, tempItem2.itemMakeInfoList[n].quantity, Vnum))
                                            return true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A material missing from the inventory is treated like a short one: a
                        // direct match returns true, then its recipe tree is walked.
                        if (MaterialVnum == Vnum)
                            return true;
                        ItemElement tempItem0 = s_Instance.m_protoDataMgr.itemElementDic[MaterialVnum];
                        for (int l = 0; l < tempItem0.itemMakeInfoList.Count; ++l)
                        {
                            if (ChildMaterialSetting(tempItem0.itemMakeInfoList[l].materialID, tempItem0.itemMakeInfoList[l].quantity, Vnum))
                                return true;
                            ItemElement tempItem1 = s_Instance.m_protoDataMgr.itemElementDic[tempItem0.itemMakeInfoList[l].materialID];
                            for (int m = 0; m < tempItem1.itemMakeInfoList.Count; ++m)
                            {

                                if (ChildMaterialSetting(tempItem1.itemMakeInfoList[m].materialID, tempItem1.itemMakeInfoList[m].quantity, Vnum))
                                    return true;
                                ItemElement tempItem2 = s_Instance.m_protoDataMgr.itemElementDic[tempItem1.itemMakeInfoList[m].materialID];
                                for (int n = 0; n < tempItem2.itemMakeInfoList.Count; ++n)
                                {
                                    if (ChildMaterialSetting(tempItem2.itemMakeInfoList[n].materialID, tempItem2.itemMakeInfoList[n].quantity, Vnum))
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns true only when Vnum is CheckVnum and the inventory holds fewer than Quantity, or
    /// none at all. Every other case returns false, so the recipe walk simply continues.
    /// </summary>
    private bool ChildMaterialSetting(int Vnum, int Quantity, int CheckVnum)
    {
        int vnum = Vnum;
        int quant = Quantity;
        if (s_Instance.itemInven.ContainsKey(vnum))
        {
            if (s_Instance.itemInven[vnum].Count >= quant)
            {
                if (CheckVnum == vnum)
                    return false;
            }
            else
            {
                if (CheckVnum == vnum)
                    return true;
            }
        }
        else
        {
            if (CheckVnum == vnum)
                return true;
        }

        return false;
    }
    #endregion

    //ItemElement
    public void SetInvenItem(int iVnum, int Count = -1)
    {
        // An existing entry is changed in place. With the default Count of -1, one is added; any
        // other Count, including 0, is added as given. For example, Count 5 on a held 3 gives 8.
        if (itemInven.ContainsKey(iVnum))
        {
            ProtoItem itemProto = itemInven[iVnum];
            if (Count == -1)
                itemProto.Count += 1;
            else
                itemProto.Count += Count;
        }
        else
        {
            // A new ProtoItem receives the same increment on top of the count its constructor
            // sets, then it is stored under iVnum.
            ProtoItem itemProto = new ProtoItem(iVnum);
            if (Count == -1)
                itemProto.Count += 1;
            else
                itemProto.Count += Count;
            itemInven.Add(iVnum, itemProto);
        }
    }
    /// <summary>
    /// Returns null when the item is not held, so callers must check the result.
    /// </summary>
    public ProtoItem GetInvenItem(int iVnum)
    {
        if (itemInven.ContainsKey(iVnum))
        {
            return itemInven[iVnum];
        }
        return null;
    }
    /// <summary>
    /// Returns 0 for items not in the inventory.
    /// </summary>
    public int GetInvenItemCount(int iVnum)
    {
        if (itemInven.ContainsKey(iVnum))
        {
            return itemInven[iVnum].Count;
        }
        return 0;
    }
    /// <summary>
    /// If more than Count is held, Count is subtracted. Otherwise the entry is removed. Removing 3
    /// from 3, or 5 from 3, deletes the entry and never leaves a negative count. Unknown vnums are
    /// ignored.
    /// </summary>
    public void DelInvenItem(int iVnum, int Count = 1)
    {
        if (itemInven.ContainsKey(iVnum))
        {
            if (itemInven[iVnum].Count > Count)
                itemInven[iVnum].Count -= Count;
            else
                itemInven.Remove(iVnum);
        }
    }
    //MEvent
    public void SetProductionInfo(SvrProductionTown town)
    {
        // The dictionary is cleared first, so it ends with exactly three entries, keys 0 to 2, one
        // per server slot.
        townProductionDic.Clear();
        ProductionTown townInfo = new ProductionTown();
        townInfo.HeroID     = town.HeroId1;
        townInfo.Reward     = town.Dispatch1;
        // Remaining seconds become an absolute point on the realtime clock. For example, 120
        // remaining at 1000 seconds after startup is stored as 1120.
        townInfo.RemainTime = (town.RemainTime1 + TimeManager.realtimeSinceStartup);
        townProductionDic.Add(0, townInfo);
        townInfo = new ProductionTown();
        townInfo.HeroID     = town.HeroId2;
        townInfo.Reward     = town.Dispatch2;
        townInfo.RemainTime = (town.RemainTime2 + TimeManager.realtimeSinceStartup);
        townProductionDic.Add(1, townInfo);
        townInfo = new ProductionTown();
        townInfo.HeroID     = town.HeroId3;
        townInfo.Reward     = town.Dispatch3;
        townInfo.RemainTime = (town.RemainTime3 + TimeManager.realtimeSinceStartup);
        townProductionDic.Add(2, townInfo);        
    }
    public void SetProductionInfo(SvrProductionMine mine)
    {
        // The delay is stored as an absolute realtime point, in the same way as the town timers.
        m_ProductionMine.mf_DelayTime = (mine.DelayTime + TimeManager.realtimeSinceStartup);
        m_ProductionMine.mi_OpenCount = mine.OpenCount;
        m_ProductionMine.mi_UseMineCount = mine.UseMineCount;
        // The three lists are cleared and refilled in parallel so index i matches across them.
        // SlotOpen and ItemCount must have at least as many entries as ItemVnum.
        m_ProductionMine.mlst_SlotOpen.Clear();
        m_ProductionMine.mlst_ItemVnum.Clear();
        m_ProductionMine.mlst_ItemCount.Clear();

        for (int i = 0; i < mine.ItemVnum.Count; ++i)
        {
            m_ProductionMine.mlst_ItemVnum.Add(mine.ItemVnum[i]);
            m_ProductionMine.mlst_SlotOpen.Add(mine.SlotOpen[i]);
            m_ProductionMine.mlst_ItemCount.Add(mine.ItemCount[i]);
        }
    }
    public void SetProductionInfo(SvrProductionMagicSociety MagicSociety)
    {
        // These fields are set before the item kind is checked, so they keep their new values even
        // when the default case returns early.
        m_ProductionMagicSociety.mi_Vnum = MagicSociety.ItemVnum;
        m_ProductionMagicSociety.mi_UseMakeCount = MagicSociety.UseMakeCount;
        m_ProductionMagicSociety.ml_UseMakeItemSlot = MagicSociety.UseMakeItemSlot;
        // Production time is stored as an absolute realtime point.
        m_ProductionMagicSociety.mf_ProductionTime = MagicSociety.ProductTime + TimeManager.realtimeSinceStartup;

        int iVnum = MagicSociety.ItemVnum;
        int iGrade = 0;
        // The item kind decides which table supplies the grade. Gems are fixed at grade 1. Seeds
        // look up the hero under the negated vnum and add 6 to its start grade. Any other kind
        // sets the start time to 0 and returns.
        switch (TYPE_COMMON.FindType(iVnum))
        {
            case eItemKind.Gem:
                iGrade = 1;
                break;
            case eItemKind.SoulStone:
                iGrade = s_Instance.m_protoDataMgr.soulStoneElementDic[iVnum].Quality;
                break;
            case eItemKind.Hero:
                iGrade = s_Instance.m_protoDataMgr.heroElementDic[iVnum].startGrade;
                break;
            case eItemKind.Seed:
                iGrade = s_Instance.m_protoDataMgr.heroElementDic[-iVnum].startGrade + 6;
                break;
            case eItemKind.Item:
                iGrade = s_Instance.m_protoDataMgr.itemElementDic[iVnum].ItemGrade;
                break;
            default:
                m_ProductionMagicSociety.mf_StartProductionTime = 0;
                return;
        }

        // The list is indexed by grade minus one, so grade 1 reads entry 0. The grade must be at
        // least 1 and within the list.
        SpellAcademyData spellAcademyData = s_Instance.m_protoDataMgr.SpellAcademyDataElement.spellAcademyDataList[iGrade - 1];
        m_ProductionMagicSociety.mf_StartProductionTime = spellAcademyData.Time;
    }
}
