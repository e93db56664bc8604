/*
 * Coroutines that close out a finished battle, one per stage kind. Each builds a per-slot damage
 * log from heroRecordList, sends it with stage-specific fields through
 * NetworkMgr.GameServer.SendOPREncrypted, and waits on WaitUntilDoneWithLoadingBar. The server's
 * results are then applied to the shared EpicTales.s_Instance state, and the coroutine either
 * changes scene (on give-up or leaving) or shows a result screen through rewardUIMgr. Every
 * coroutine clears m_rewardItemInfo before anything else, and stage-clear bookkeeping runs before
 * the result UI is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Locus;
using Locus.NetMessage;
using LeagueSystem;
using FriendSystem;
using UnityEngine;

public partial class BattleMgr : MonoBehaviour {
    /// <summary>
    /// Ends a dungeon run; bGameOver true means the stage was not cleared. Map index, stage index
    /// and star are read before the request is sent and are later passed to SetClearStageAttribute.
    /// </summary>
    public IEnumerator CoEndDungeon(bool bGameOver = false) {
        // Cleared first so the reward list holds only the items SetRewardItem adds from this
        // response.
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        // The log gets exactly one entry per slot in m_heroVnum, paired with heroRecordList by
        // index. Slots beyond the recorded heroes get a default SvrDamageLog so the length still
        // matches. For example, 5 slots and 3 records give 3 filled entries and 2 default ones.
        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count) {
                dmgLog.Add(damage);
            }
            else {
                damage.HeroId   = (short)heroRecordList[i].vnum;
                // Damage is sent as an absolute value, so a negative total becomes positive.
                damage.Damage   = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal     = heroRecordList[i].HealAmount;

                dmgLog.Add(damage);
            }
        }

        // Result1 holds the reward items, Result2 a float turned into the daily init time, and
        // Result3 and Result4 are handed to SyncBlackStoneFromServer. The party slot comes from
        // PlayerPrefs (default 0) and is narrowed to a byte.
        var response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, float, int, float>("sendEndDungeonOPR"
            , EpicTales.s_Instance.stageInfo.stageType
            , bGameOver     //클리어 못했음.
            , EpicTales.s_Instance.stageInfo.iMapIdx
            , EpicTales.s_Instance.stageInfo.iStageIdx
            , (byte)PlayerPrefsMgr.LoadValueInt("DungeonPartySlotNum", 0)
            , dmgLog
        );
        // The coroutine suspends here; nothing below runs until the request has finished.
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded) {
            DBG.Log("End Treasure Cnt : " + response.Result1.Count);

            for (int i = 0; i < response.Result1.Count; ++i) {
                EpicTales.s_Instance.SetRewardItem(response.Result1[i], false);
            }

            // The server value is offset by the current realtimeSinceStartup to give a point on
            // the same clock. For example, 3600 received at 120 seconds gives 3720.
            EpicTales.s_Instance.m_fDailyInitTime = response.Result2 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.SyncBlackStoneFromServer(response.Result3, response.Result4);

            // Runs for a win and a loss alike, before the branch that picks the UI.
            SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, bGameOver, star, mapIdx, stageIdx);
            // A give-up skips the result screen and leaves the scene; any other loss shows the
            // Lose screen with 0 stars.
            if (bGameOver) {
                if (m_GameState == eGameState.eGIVEUP) {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
            else {
                rewardUIMgr.RewardInit(eRewardType.Perfect, star); //보상 UI 생성
            }
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughBlackStone) {
            DBG.LogError(((ErrorCode)ErrorCode.NotEnoughBlackStone).ToString() + " : " + response.ReturnCode);

            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageInfo) {
            DBG.LogError(((ErrorCode)ErrorCode.NoStageInfo).ToString() + " : " + response.ReturnCode);

            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Ends an adventure stage; unlike the dungeon request, this one also sends the star count and
    /// the companion's id.
    /// </summary>
    public IEnumerator CoEndAdventure(bool bGameOver = false) {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        // The companion id is captured before m_FriendInfo is replaced below, so the request still
        // carries it. A companion that is not yet a friend has its id and name kept in m_lfriendId
        // and m_sFriendName.
        long friendId = EpicTales.s_Instance.m_FriendInfo.Id;
        if (!EpicTales.s_Instance.m_FriendInfo.bIsFriend)
        {
            m_lfriendId = EpicTales.s_Instance.m_FriendInfo.Id;
            m_sFriendName = EpicTales.s_Instance.m_FriendInfo.PlayerName;
        }
        // The companion is reset before the request, whatever the server answers.
        EpicTales.s_Instance.m_FriendInfo = new CompanionHero();


        {
            List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
            for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
                SvrDamageLog damage = new SvrDamageLog();

                if (i >= heroRecordList.Count) {
                    dmgLog.Add(damage);
                }
                else {
                    damage.HeroId   = (short)heroRecordList[i].vnum;
                    damage.Damage   = Mathf.Abs(heroRecordList[i].totDmg);
                    damage.Heal     = heroRecordList[i].HealAmount;

                    dmgLog.Add(damage);
                }
            }

            // On success, Result2 is indexed [0] to [3] and Result3 [0] and [1], so the server
            // must send at least four ints and two floats. Result5 sets encounterBoss. Result4 is
            // not read here.
            var response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, List<int>, List<float>, List<SvrRewardItem>, bool>("sendEndAdventureOPR"
                , EpicTales.s_Instance.stageInfo.stageType
                , bGameOver     //클리어 못했음.
                , EpicTales.s_Instance.stageInfo.iMapIdx
                , EpicTales.s_Instance.stageInfo.iStageIdx
                , star
                , (byte)PlayerPrefsMgr.LoadValueInt("AdventurePartySlotNum", 0)
                , friendId
                , dmgLog
            );
            yield return response.WaitUntilDoneWithLoadingBar();

            if (response.IsSucceeded) {
                DBG.Log("End Treasure Cnt : " + response.Result1.Count);

                for (int i = 0; i < response.Result1.Count; ++i) {
                    EpicTales.s_Instance.SetRewardItem(response.Result1[i], false);
                }

                // The black stone sync takes its two values from different lists: the first int
                // and the second float.
                EpicTales.s_Instance.SyncBlackStoneFromServer(response.Result2[0], response.Result3[1]);

                EpicTales.s_Instance.m_fDailyInitTime = response.Result3[0] + TimeManager.realtimeSinceStartup;

                SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, bGameOver, star, mapIdx, stageIdx);

                if (bGameOver) {
                    if (m_GameState == eGameState.eGIVEUP) {
                        EpicTales.s_Instance.splashScreen.ShowSplash(false);

                        // A give-up with saved menu data goes back through GoToAdventureAndStage;
                        // otherwise it changes scene by stage type.
                        if (EpicTales.s_Instance.m_SaveMenuInfo.mb_setSaveData) {
                            EpicTales.s_Instance.GoToAdventureAndStage(true);
                        }
                        else {
                            SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                        }
                    }
                    else {
                        rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                    }
                }
                else {
                    // On a clear, the local stage element's ChallengeCount is incremented so the
                    // count matches without a reload.
                    AdventureElement ae = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx];
                    StageElement se = ae.GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                    ++se.ChallengeCount;

                    // Only one tutorial step is set per clear, and step 1 is checked before step
                    // 5.
                    if (EpicTales.IsTutorial(1)) {
                        EpicTales.SetTutorial(1);
                    }
                    else if (EpicTales.IsTutorial(5)) {
                        EpicTales.SetTutorial(5);
                    }

                    // Exp, gold and encounterBoss are assigned before RewardInit is called.
                    rewardUIMgr.iRewardHeroExp  = response.Result2[1];
                    rewardUIMgr.iRewardGold     = response.Result2[2];

                    rewardUIMgr.encounterBoss = response.Result5;

                    rewardUIMgr.RewardInit(eRewardType.Perfect, star); //보상 UI 생성

                    // The adventure hero step is stored only after the reward UI has been
                    // initialised.
                    EpicTales.s_Instance.m_iAdventureHeroStep = response.Result2[3];
                }
            }
            else if (response.ReturnCode == (int)ErrorCode.NotEnoughBlackStone) {
                DBG.LogError(((ErrorCode)ErrorCode.NotEnoughBlackStone).ToString() + " : " + response.ReturnCode);
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else if (response.ReturnCode == (int)ErrorCode.NotEnoughCount) {
                DBG.LogError(((ErrorCode)ErrorCode.NotEnoughCount).ToString() + " : " + response.ReturnCode);
                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else if (response.ReturnCode == (int)ErrorCode.NoStageInfo) {
                DBG.LogError(((ErrorCode)ErrorCode.NoStageInfo).ToString() + " : " + response.ReturnCode);

                rewardUIMgr.RewardInit(eRewardType.Lose, 0);
            }
            else {
                NetworkMgr.Instance.ProcessError(response);
                DBG.Log(response.ReturnCode);
            }
        }
    }

    /// <summary>
    /// Ends an arena battle. Only the partner id, a won flag (the inverse of bGameOver) and the
    /// damage log are sent; no stage indices or star, and SetClearStageAttribute is not called.
    /// </summary>
    public IEnumerator CoEndArena(bool bGameOver = false) {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        long partnerID = EpicTales.s_Instance.stageInfo.arenaPartnerID;

        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count) {
                dmgLog.Add(damage);
            }
            else {
                damage.HeroId   = (short)heroRecordList[i].vnum;
                damage.Damage   = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal     = heroRecordList[i].HealAmount;

                dmgLog.Add(damage);
            }
        }

        var response = NetworkMgr.GameServer.SendOPREncrypted<ArenaResultInfo, long, int, int>("sendEndArenaBattleOPR",
            partnerID,
            !bGameOver,
            dmgLog
        );
        yield return response.WaitUntilDoneWithLoadingBar();

        // Success is decided by ArenaErrorCheck on the return code rather than by IsSucceeded; a
        // false result goes straight to the Lose screen.
        if (EpicTales.s_Instance.ArenaErrorCheck(response.ReturnCode)) {
            // bNotRanked is read before it is set false below, so the first ranked win shows -1 as
            // the previous rank.
            bool notRanked = EpicTales.s_Instance.m_MyArena.bNotRanked;
            ArenaResultInfo result = response.Result1;
            // The long is taken as DateTime ticks. The cool time is stored on a win and on a loss.
            DateTime coolT = new DateTime(response.Result2);
            EpicTales.s_Instance.m_MyArena.CoolTime = coolT;

            if (bGameOver) {
                if (m_GameState == eGameState.eGIVEUP) {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);

                    SceneManager.s_Instance.ChangeSceneAndGoToArena();
                }
                else {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
            else {
                // On a win the rank is updated, Result3 becomes the previous rank, and Result4 is
                // added as Coin2 and also shown on the result screen.
                EpicTales.s_Instance.m_MyArena.Rank = result.resultMyRank;
                EpicTales.s_Instance.m_MyBeforeRank = response.Result3;
                EpicTales.s_Instance.AddCoin(eItemKind.Coin2, response.Result4);

                if (notRanked) {
                    rewardUIMgr.ArenaRewardInit(-1, EpicTales.s_Instance.m_MyArenaRank, result.rewardDia, result.rewardGold, response.Result4);
                }
                else {
                    rewardUIMgr.ArenaRewardInit(EpicTales.s_Instance.m_MyBeforeRank, EpicTales.s_Instance.m_MyArenaRank, result.rewardDia, result.rewardGold, response.Result4);
                }
                EpicTales.s_Instance.m_MyArena.bNotRanked = false;
                // The partner list is emptied after a win.
                EpicTales.s_Instance.m_ArenaPartner.Clear();

                // A player in a guild (myGuildId > 0) gets one Coin3 per arena win.
                if (EpicTales.s_Instance.myGuildId > 0) {
                    EpicTales.s_Instance.AddCoin(eItemKind.Coin3, 1);
                }
            }

            // For each non-null battle hero with a positive vnum, its stats are refreshed on both
            // the win and loss paths of a successful response.
            for (int i = 0; i < EpicTales.s_Instance.m_battleHeroInfo.Length; i++) {
                if (EpicTales.s_Instance.m_battleHeroInfo[i] != null && EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum > 0) {
                    EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum].SetUpdateCharStat();
                }
            }
        }
        else {
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
    }

    /// <summary>
    /// Ends a hero story stage. Besides the damage log, it sends hero HP and MP and monster HP as
    /// percentages, plus whether the player gave up.
    /// </summary>
    public IEnumerator CoEndHeroStory(bool bGameOver = false, bool bGiveUp = false) {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageNum = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        // stageIdx is the 1-based position of the entry whose StageNum equals iStageIdx, or -1 if
        // none matches. A match at i = 2 gives 3. It is sent as a byte, so an unchecked -1 becomes
        // 255.
        int stageIdx = -1;
        for (int i = 0; i < EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement.Count; ++i) {
            if (EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].stageElement[i].StageNum == EpicTales.s_Instance.stageInfo.iStageIdx) {
                stageIdx = i + 1;
                break;
            }
        }

        List<short> heroHpList = new List<short>();
        List<short> heroMpList = new List<short>();
        List<short> monHpList = new List<short>();

        if (bGameOver) {
            // On a give-up, the stored per-hero values (0 for an empty slot) and a copy of the
            // stage's saved monster HP list are sent.
            if (bGiveUp) {
                for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i) {
                    if (EpicTales.s_Instance.m_heroVnum[i] == 0) {
                        heroHpList.Add(0);
                        heroMpList.Add(0);
                        continue;
                    }

                    heroHpList.Add(EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_heroVnum[i]].m_HeroStoryHp);
                    heroMpList.Add(EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_heroVnum[i]].m_HeroStoryMp);
                }

                StageElement se = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].
                    GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);

                monHpList = new List<short>(se.HeroStoryMonsterHpList);
            }
            else {
                // On a loss without giving up, only null or dead heroes add a 0. Living heroes add
                // nothing, so these lists can be shorter than m_HeroCharList.
                for (int i = 0; i < m_HeroCharList.Length; ++i) {
                    if (m_HeroCharList[i] == null || m_HeroCharList[i].IsDead()) {
                        heroHpList.Add(0);
                        heroMpList.Add(0);
                    }
                }

                for (int i = 0; i < m_EnemyCharList.Length; ++i) {
                    if (m_EnemyCharList[i] == null || m_EnemyCharList[i].IsDead()) {
                        monHpList.Add(0);
                        continue;
                    }

                    // HP is sent as percent of max, cast to short. A living unit that rounds to 0
                    // is raised to 1, so 0 means dead or absent.
                    short hp = (short)((m_EnemyCharList[i].Hp / m_EnemyCharList[i].MaxHp) * 100);
                    if (hp == 0) {
                        hp = 1;
                    }
                    monHpList.Add(hp);
                }
            }
        }
        else {
            for (int i = 0; i < m_HeroCharList.Length; ++i) {
                if (m_HeroCharList[i] == null || m_HeroCharList[i].IsDead()) {
                    heroHpList.Add(0);
                    heroMpList.Add(0);
                    continue;
                }

                //히어로 스토리 모험에 필요한 캐릭들...
                if (m_HeroCharList[i].m_iVnum == 12019 || m_HeroCharList[i].m_iVnum == 13033 || m_HeroCharList[i].m_iVnum == 15023) {
                    // For these three heroes with summon 1207 in the first summon slot, the
                    // summon's HP is added to the hero's, capped at MaxHp. For example, 700 + 500
                    // with MaxHp 1000 gives 1000, which is 100 percent.
                    if (m_HeroCharList[i].summonList.Count > 0 && m_HeroCharList[i].summonList[0].m_iVnum == 1207) {
                        float fHp = m_HeroCharList[i].Hp + m_HeroCharList[i].summonList[0].Hp;
                        if (fHp > m_HeroCharList[i].MaxHp) {
                            fHp = m_HeroCharList[i].MaxHp;
                        }

                        // fHp is a float, so the division is fractional. 30 of 4000 gives 0.75,
                        // which the cast cuts to 0 and the floor raises to 1.
                        short hp = (short)((fHp / m_HeroCharList[i].MaxHp) * 100);
                        if (hp == 0) {
                            hp = 1;
                        }
                        heroHpList.Add(hp);
                    }
                    else {
                        short hp = (short)((m_HeroCharList[i].Hp / m_HeroCharList[i].MaxHp) * 100);
                        if (hp == 0) {
                            hp = 1;
                        }
                        heroHpList.Add(hp);
                    }
                }
                else {
                    short hp = (short)((m_HeroCharList[i].Hp / m_HeroCharList[i].MaxHp) * 100);
                    if (hp == 0) {
                        hp = 1;
                    }
                    heroHpList.Add(hp);
                }

                //히어로 스토리에서는  재 도전시 인게임마나로 전투 재개
                short mp = (short)((m_HeroCharList[i].ManaPoint / m_HeroCharList[i].MaxManaPoint) * 100);
                if (mp == 0) {
                    mp = 1;
                }
                heroMpList.Add(mp);
            }

            // On a clear, every monster slot is sent as 0 HP.
            for (int i = 0; i < m_EnemyCharList.Length; ++i) {
                monHpList.Add(0);
            }
        }

        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count) {
                dmgLog.Add(damage);
            }
            else {
                damage.HeroId   = (short)heroRecordList[i].vnum;
                damage.Damage   = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal     = heroRecordList[i].HealAmount;

                dmgLog.Add(damage);
            }
        }

        // The only result is the float used for the daily init time.
        var response = NetworkMgr.GameServer.SendOPREncrypted<float>("sendEndHeroStoryOPR"
            , EpicTales.s_Instance.stageInfo.stageType
            , heroHpList
            , heroMpList
            , monHpList
            , bGameOver
            , bGiveUp
            , (byte)stageIdx
            , dmgLog
        );
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded) {
            EpicTales.s_Instance.m_fDailyInitTime = response.Result + TimeManager.realtimeSinceStartup;

            // Uses the stage number, not the list position computed above.
            SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, bGameOver, star, mapIdx, stageNum);
            if (bGameOver) {
                if (m_GameState == eGameState.eGIVEUP) {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);

                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else {
                    // On a plain loss, each filled slot's stored HP is set to 0. The stage's saved
                    // monster HP is overwritten by index from monHpList, which must be at least as
                    // long as that saved list.
                    for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; ++i) {
                        if (EpicTales.s_Instance.m_heroVnum[i] == 0) {
                            continue;
                        }

                        EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_heroVnum[i]].m_HeroStoryHp = 0;
                    }

                    StageElement se = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                    for (int i = 0; i < se.HeroStoryMonsterHpList.Count; ++i) {
                        se.HeroStoryMonsterHpList[i] = monHpList[i];
                    }

                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
            else {
                // On a clear, each hero is matched to its slot by vnum and its HP and MP are
                // stored. heroHpList[i] lines up with m_HeroCharList[i] because the clear branch
                // adds exactly one entry per element.
                for (int i = 0; i < m_HeroCharList.Length; ++i) {
                    if (m_HeroCharList[i] == null) {
                        continue;
                    }

                    for (int j = 0; j < EpicTales.s_Instance.m_heroVnum.Length; ++j) {
                        if (EpicTales.s_Instance.m_heroVnum[j] == 0) {
                            continue;
                        }

                        if (m_HeroCharList[i].m_iVnum == EpicTales.s_Instance.m_heroVnum[j]) {
                            EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_heroVnum[j]].m_HeroStoryHp = heroHpList[i];
                            EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_heroVnum[j]].m_HeroStoryMp = heroMpList[i];
                            break;
                        }
                    }
                }

                // The stage's saved monster HP is zeroed so a later attempt starts fresh.
                StageElement se = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx);
                for (int i = 0; i < se.HeroStoryMonsterHpList.Count; ++i) {
                    se.HeroStoryMonsterHpList[i] = 0;
                }

                if (stageIdx == 12) {
                    EpicTales.s_Instance.AchievementUpdate(18, 1);
                }

                rewardUIMgr.RewardInit(eRewardType.Perfect, star); //보상 UI 생성
            }

            // Runs after both the win and loss paths, refreshing stats from the HP and MP just
            // stored.
            for (int i = 0; i < EpicTales.s_Instance.m_battleHeroInfo.Length; i++) {
                if (EpicTales.s_Instance.m_battleHeroInfo[i] != null && EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum > 0) {
                    EpicTales.s_Instance.baseObjDic[EpicTales.s_Instance.m_battleHeroInfo[i].m_iVnum].SetUpdateCharStat();
                }
            }
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageInfo) {
            DBG.Log(((ErrorCode)ErrorCode.NoStageInfo).ToString() + " : " + response.ReturnCode);

            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Ends an abyss stage. The open abyss value from m_contentOpenMgr is sent, and Result3 comes
    /// back as the clear step.
    /// </summary>
    public IEnumerator CoEndAbyss(bool bGameOver = false) {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int mapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int stageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count) {
                dmgLog.Add(damage);
            }
            else {
                damage.HeroId   = (short)heroRecordList[i].vnum;
                damage.Damage   = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal     = heroRecordList[i].HealAmount;

                dmgLog.Add(damage);
            }
        }

        var response = NetworkMgr.GameServer.SendOPREncrypted<List<SvrRewardItem>, float, short>("sendEndAbyssOPR"
            , EpicTales.s_Instance.stageInfo.stageType
            , bGameOver
            , mapIdx
            , stageIdx
            , EpicTales.s_Instance.m_contentOpenMgr.iOpenAbyss
            , dmgLog
        );
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded) {
            for (int i = 0; i < response.Result1.Count; ++i) {
                EpicTales.s_Instance.SetRewardItem(response.Result1[i], false);
            }

            EpicTales.s_Instance.m_fDailyInitTime = response.Result2 + TimeManager.realtimeSinceStartup;

            SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, bGameOver, star, mapIdx, stageIdx);
            if (bGameOver) {
                if (m_GameState == eGameState.eGIVEUP) {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
            else {
                rewardUIMgr.RewardInit(eRewardType.Perfect, star); //보상 UI 생성

                // Achievement 17 is credited only when the server's step is above the local
                // ClearStep. The local value is then set to the server's step either way.
                if (EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].ClearStep < response.Result3) {
                    EpicTales.s_Instance.AchievementUpdate(17, 1);
                }
                EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].ClearStep = response.Result3;
            }
        }
        else if (response.ReturnCode == (int)ErrorCode.NotEnoughCount) {
            DBG.Log(((ErrorCode)ErrorCode.NotEnoughCount).ToString() + " : " + response.ReturnCode);
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (response.ReturnCode == (int)ErrorCode.NoStageInfo) {
            DBG.Log(((ErrorCode)ErrorCode.NoStageInfo).ToString() + " : " + response.ReturnCode);

            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }
    }

    /// <summary>
    /// Ends a golden island battle. endGame true sends ResultKillPoint as the score; false sends 0
    /// and leaves for the island.
    /// </summary>
    public IEnumerator CoEndGoldenIsland(bool endGame = true) {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();

        int score = 0;
        // The kill points are added to today's total before the request is sent.
        if (endGame) {
            // The end label is optional; it is shown only when it is assigned.
            if (goldenIslandEndLabel != null) {
                goldenIslandEndLabel.SetActive(true);
            }
            score = ResultKillPoint;
            EpicTales.s_Instance.m_goldenIslandTodayPoint += ResultKillPoint;
        }

        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++) {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count) {
                dmgLog.Add(damage);
            }
            else {
                damage.HeroId   = (short)heroRecordList[i].vnum;
                damage.Damage   = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal     = heroRecordList[i].HealAmount;
                dmgLog.Add(damage);
            }
        }

        var response = NetworkMgr.GameServer.SendOPREncrypted<int>("sendEndGoldenIslandBattleOPR"
            , EpicTales.s_Instance.stageInfo.stageType
            , endGame   //게임 오버?
            , 0         //클리어 유무. 딱히 확인할 필요가 없다.
            , score
            , dmgLog
        );
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded) {
            // The result replaces the gold total outright rather than being added to it.
            EpicTales.s_Instance.m_iGold = response.Result;
            DBG.Log("Success update");

            // When leaving early there is no result screen: the splash is shown and GoToRedIsland
            // is called.
            if (!endGame) {
                EpicTales.s_Instance.splashScreen.ShowSplash(false);

                EpicTales.s_Instance.GoToRedIsland();
            }
            else {
                rewardUIMgr.GoldenIslandRewardInit(true); //보상 UI 생성
            }
        }
        else if (response.ReturnCode == (int)LeagueErrorCode.dailyRefresh) {
            DBG.Log(((LeagueErrorCode)LeagueErrorCode.dailyRefresh).ToString() + " : " + response.ReturnCode);

            if (!endGame) {
                EpicTales.s_Instance.splashScreen.ShowSplash(false);

                EpicTales.s_Instance.GoToRedIsland();
            }
            else {
                EpicTales.s_Instance.m_goldenIslandTodayPoint -= ResultKillPoint;
                rewardUIMgr.GoldenIslandRewardInit(false);
            }
        }
        else {
            // Any other code is handled by GoldenIslandErrorCheck, and no result UI is opened
            // here.
            EpicTales.s_Instance.GoldenIslandErrorCheck(response.ReturnCode);
            DBG.Log(response.ReturnCode);
        }
    }
}
