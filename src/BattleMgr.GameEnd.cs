/*
 * Ends a battle round or stage and sends the result to the next round, to a local record or to a
 * game server report. CoGameEnd runs when a round or stage ends. It waits up to about five scaled
 * seconds for characters to stand and clears area effects, then either calls GameFinish or fades
 * the screen to black and starts the next round. GameFinish branches on m_GameState, the
 * bSimulation, bTest and bLive flags, the network connection and the stage type. When connected it
 * starts a per-stage coroutine; otherwise it records the result with SetClearStageAttribute and
 * opens the reward UI or changes scene. The three CoEnd coroutines shown clear pending rewards,
 * grade stars, build a damage log, send an encrypted request, wait behind a loading bar and apply
 * the reply before showing rewards or leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Locus.NetMessage;

public partial class BattleMgr : MonoBehaviour {
    #region Member function
    /// <summary>
    /// Dispatches on the state already stored in m_GameState; any state other than eSTAGECLEAR,
    /// eGAMEOVER and eGIVEUP does nothing here. A stage clear ignores the mode flags and checks
    /// only the connection. A loss or give up is handled per mode, and if none of bSimulation,
    /// bTest or bLive is set nothing happens.
    /// </summary>
    public void GameFinish()
    {
        if (m_GameState == eGameState.eSTAGECLEAR)
        {
            // When connected, the result goes to the server through a stage-specific coroutine; a
            // stage type missing from this chain, such as tutorial or None, starts nothing and
            // leaves the screen as it is.
            if (NetworkMgr.IsConnected() == true)
            {
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                    StartCoroutine(CoEndAdventure());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
                    StartCoroutine(CoEndDungeon());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                    StartCoroutine(CoEndArena());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                    StartCoroutine(CoEndHeroStory());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                    StartCoroutine(CoEndGoldenIsland(true));
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
                    StartCoroutine(CoEndAbyss());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
                    StartCoroutine(CoEndHuntingIsland());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
                    StartCoroutine(CoEndBossRaid());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                    StartCoroutine(CoEndRankEvent());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
                    StartCoroutine(CoEndTreasureEvent());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                    StartCoroutine(CoEndPointEvent());
                else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                    StartCoroutine(CoEndEventBossRaid());
            }
            else
            {
                // Offline, the clear is graded and recorded locally with no server round trip;
                // GetClearStar(false) grades it as a win, and the same star value feeds both the
                // record and the Perfect reward screen.
                byte bstar = GetClearStar(false);
                SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, false, bstar,
                              EpicTales.s_Instance.stageInfo.iMapIdx,
                              EpicTales.s_Instance.stageInfo.iStageIdx);

                rewardUIMgr.RewardInit(eRewardType.Perfect, bstar);
            }
        }
        else if (m_GameState == eGameState.eGAMEOVER || m_GameState == eGameState.eGIVEUP)
        {
            // Simulation runs restart straight away: both counters go back to 3 and the simulation
            // scene reloads, with no reward or record step.
            if (bSimulation)
            {
                EpicTales.s_Instance.m_iRCnt = 3;
                EpicTales.s_Instance.stageInfo.iBoxCnt = 3;

                // Time.timeScale is a global Unity setting that carries into the loaded scene, so
                // a give up puts it back to 1 before loading.
                if (m_GameState == eGameState.eGIVEUP)
                    Time.timeScale = 1f;

                SceneDefine.LoadScene("SimulationScene");
            }
            else if (bTest)
            {
                // A test run with a real stage type reports like a live run; with stageType None
                // it is a bare test battle that simply reloads TestScene.
                if (EpicTales.s_Instance.stageInfo.stageType != eStageType.None)
                {
                    // 보상 처리.
                    if (NetworkMgr.IsConnected())
                    {
                        // Most branches pass true as the first argument, which the shown CoEnd
                        // coroutines take as bGameOver; HeroStory and GoldenIslands instead pick
                        // their arguments by whether the state is a game over or a give up.
                        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                            StartCoroutine(CoEndAdventure(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
                            StartCoroutine(CoEndDungeon(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                            StartCoroutine(CoEndArena(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                        {
                            // A game over passes (true, false) and a give up (true, true), so the
                            // second argument is what separates the two for HeroStory.
                            if (m_GameState == eGameState.eGAMEOVER)
                                StartCoroutine(CoEndHeroStory(true, false));
                            else if (m_GameState == eGameState.eGIVEUP)
                                StartCoroutine(CoEndHeroStory(true, true));
                        }
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
                            StartCoroutine(CoEndAbyss(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                        {
                            // GoldenIslands uses its single argument to tell the cases apart: true
                            // for a game over, false for a give up.
                            if (m_GameState == eGameState.eGAMEOVER)
                                StartCoroutine(CoEndGoldenIsland(true));
                            else if (m_GameState == eGameState.eGIVEUP)
                                StartCoroutine(CoEndGoldenIsland(false));
                        }
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
                            StartCoroutine(CoEndHuntingIsland(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
                            StartCoroutine(CoEndBossRaid(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                            StartCoroutine(CoEndRankEvent(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
                            StartCoroutine(CoEndTreasureEvent(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                            StartCoroutine(CoEndPointEvent(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                            StartCoroutine(CoEndEventBossRaid(true));
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                            EndTutorial();
                        else
                        {
                            // Connected stage types with no end routine skip reporting and go back
                            // to the main scene.
                            EpicTales.s_Instance.splashScreen.ShowSplash(false);
                            SceneManager.s_Instance.ChangeScene("MainScene");
                        }
                    }
                    else
                    {
                        // Offline losses are recorded locally with bGameOver true and a star count
                        // of 0 before choosing what to show.
                        SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, true, 0,
                                   EpicTales.s_Instance.stageInfo.iMapIdx,
                                   EpicTales.s_Instance.stageInfo.iStageIdx);

                        // A give up skips the reward screen and returns to the scene for the
                        // current stage type; a game over shows a loss screen, with GoldenIslands
                        // using its own reward screen.
                        if (m_GameState == eGameState.eGIVEUP)
                        {
                            EpicTales.s_Instance.splashScreen.ShowSplash(false);
                            SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                        }
                        else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                        {
                            // The end label is optional and is only shown when it is assigned.
                            if (goldenIslandEndLabel != null)
                                goldenIslandEndLabel.SetActive(true);
                            rewardUIMgr.GoldenIslandRewardInit(true);
                        }
                        else
                        {
                            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                        }
                    }
                }
                else
                {
                    // Same reset as the simulation path: both counters back to 3, normal speed
                    // restored on a give up, then TestScene reloads.
                    EpicTales.s_Instance.m_iRCnt = 3;
                    EpicTales.s_Instance.stageInfo.iBoxCnt = 3;

                    if (m_GameState == eGameState.eGIVEUP)
                        Time.timeScale = 1f;

                    SceneDefine.LoadScene("TestScene");
                }
            }
            else if (bLive)
            {
                // Live mode reports the loss or give up to the server when connected. Tutorial
                // has no branch here, so nothing starts for it.
                if (NetworkMgr.IsConnected())
                {
                    // Each connected branch matches the test branch above except GoldenIslands,
                    // which passes true for both a game over and a give up.
                    if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
                        StartCoroutine(CoEndAdventure(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
                        StartCoroutine(CoEndDungeon(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
                        StartCoroutine(CoEndArena(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory)
                    {
                        if (m_GameState == eGameState.eGAMEOVER)
                            StartCoroutine(CoEndHeroStory(true, false));
                        else if (m_GameState == eGameState.eGIVEUP)
                            StartCoroutine(CoEndHeroStory(true, true));
                    }
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
                        StartCoroutine(CoEndAbyss(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                        StartCoroutine(CoEndGoldenIsland(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland)
                        StartCoroutine(CoEndHuntingIsland(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid)
                        StartCoroutine(CoEndBossRaid(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland)
                        StartCoroutine(CoEndRankEvent(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
                        StartCoroutine(CoEndTreasureEvent(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                        StartCoroutine(CoEndPointEvent(true));
                    else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                        StartCoroutine(CoEndEventBossRaid(true));
                }
                else
                {
                    // Offline live losses are recorded with star 0. Unlike the test path there is
                    // no GoldenIslands reward screen, so a game over there also shows the plain
                    // Lose screen.
                    SetClearStageAttribute(EpicTales.s_Instance.stageInfo.stageType, true, 0,
                               EpicTales.s_Instance.stageInfo.iMapIdx,
                               EpicTales.s_Instance.stageInfo.iStageIdx);
                    if (m_GameState == eGameState.eGIVEUP)
                    {
                        EpicTales.s_Instance.splashScreen.ShowSplash(false);
                        SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                    }
                    else
                    {
                        rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs when a round or the stage ends. In live mode or a staged test run, eSTAGECLEAR finishes
    /// through GameFinish and ends early, and so does eGAMEOVER in every mode. Every other case,
    /// eROUNDCLEAR included, falls through to the mode blocks at the bottom. Those either reload a
    /// scene or set up the next round.
    /// </summary>
    public IEnumerator CoGameEnd()
    {
        nextBtn.gameObject.SetActive(false);

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
        {
            tutorialFrame.HideText();
        }

        if (m_GameState == eGameState.eROUNDCLEAR)
        {
            // Waits for IsAllStand(true), capped at 5 seconds of scaled time. fTime drops by
            // Time.deltaTime after each frame, so at timeScale 2 the cap comes after about 2.5
            // real seconds. Hitting the cap breaks out even if not everyone stands.
            float fTime = 5f;
            while (IsAllStand(true) == false)
            {
                yield return null;

                fTime -= Time.deltaTime;
                if (fTime <= 0f)
                    break;
            }

            // Pending area effects are cleared before heroes are reset for the next round.
            AOEObserver.Instance.RemoveAll();

            // The extra second is spent only when auto battle is on and the stage is not
            // GoldenIslands.
            if(EpicTales.s_Instance.stageInfo.stageType != eStageType.GoldenIslands && s_Instance.m_bAutoBattle)
                yield return new WaitForSeconds(1f);

            // Prepares each living hero for the next round. Null and dead slots are skipped, and
            // summons flagged bExtinction are removed. The revive flag is cleared, and the hero
            // either recovers HP on GoldenIslands or plays its run animation elsewhere.
            for (int i = 0; i < m_HeroCharList.Length; i++)
            {
                if (m_HeroCharList[i] == null)
                    continue;
                if (m_HeroCharList[i].IsDead() == true)
                    continue;

                for (int cnt = 0; cnt < m_HeroCharList[i].summonList.Count; ++cnt)
                {
                    var iter = m_HeroCharList[i].summonList[cnt];
                    if (iter.IsSummon() && iter.summonData.bExtinction)
                        iter.SetExtinction();
                }

                if (m_HeroCharList[i].IsReviveTarget)
                    m_HeroCharList[i].IsReviveTarget = false;

                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
                {
                    m_HeroCharList[i].RoundClearHpRecover();
                }
                else
                {
                    m_HeroCharList[i].RunAnim();
                }
            }

            // After this 0.75 second scaled pause, eROUNDCLEAR falls through to the mode blocks
            // below, which fade out and start the next round.
            yield return new WaitForSeconds(.75f);

            // Multiplies the current speed by c_STOPTIME_WHEN_READY rather than setting it, so the
            // result depends on the speed already in effect.
            Time.timeScale *= c_STOPTIME_WHEN_READY;
        }
        else if( m_GameState == eGameState.eSTAGECLEAR )
        {
            // A live stage clear waits like a round clear, then pauses 3 seconds before
            // GameFinish; yield break keeps the next-round code below from also running.
            if( bLive == true )
            {
                float fTime = 5f;
                while (IsAllStand(true) == false)
                {
                    yield return null;

                    fTime -= Time.deltaTime;
                    if (fTime <= 0f)
                        break;
                }
                AOEObserver.Instance.RemoveAll();
                yield return new WaitForSeconds(3);
                GameFinish();
                yield break;
            }
            else if ( bTest == true && EpicTales.s_Instance.stageInfo.stageType != eStageType.None )
            {
                // Staged test runs do the same with a 4 second pause; a test run with stageType
                // None is not caught here and falls through to the TestScene reload below.
                float fTime = 5f;
                while (IsAllStand(true) == false)
                {
                    yield return null;

                    fTime -= Time.deltaTime;
                    if (fTime <= 0f)
                        break;
                }
                AOEObserver.Instance.RemoveAll();
                yield return new WaitForSeconds(4);
                GameFinish();
                yield break;
            }
        }
        else if (m_GameState == eGameState.eGAMEOVER)
        {
            // Game over waits on IsAllStand(false) instead of true, with the same 5 second cap,
            // and does not clear area effects before GameFinish.
            float fTime = 5f;
            while (IsAllStand(false) == false)
            {
                yield return null;

                fTime -= Time.deltaTime;
                if (fTime <= 0f)
                    break;
            }
            yield return new WaitForSeconds(3);
            GameFinish();
            yield break;
        }

        // Reached by eROUNDCLEAR, by a stage clear not caught above, and by any state without its
        // own block.
        if (bSimulation)
        {
            // Simulation mode waits, then resets both counters to 3 and reloads the simulation
            // scene instead of continuing.
            float fTime = 5f;
            while (IsAllStand(true) == false)
            {
                yield return null;

                fTime -= Time.deltaTime;
                if (fTime <= 0f)
                    break;
            }
            yield return new WaitForSeconds(3);
            EpicTales.s_Instance.m_iRCnt = 3;
            EpicTales.s_Instance.stageInfo.iBoxCnt = 3;

            SceneDefine.LoadScene("SimulationScene");
        }
        else if (bTest)
        {
            // GoldenIslands in test mode fades out at once with no one-second pause and does not
            // increment roundCount, unlike the other next-round paths.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
            {
                fadePanel.SetActive(true);
                float fFadeTime = 0f;
                fadeBgImage.color = new Color(0, 0, 0, 0);
                // Fades to black over 0.5 scaled seconds, alpha being elapsed time over 0.5, so
                // after 0.25 seconds alpha is 0.5. The last frame can overshoot, for example 0.52
                // / 0.5 = 1.04, so alpha is pinned at exactly 1 after the loop.
                while (fFadeTime < 0.5f)
                {
                    fFadeTime += Time.deltaTime;
                    fadeBgImage.color = new Color(0, 0, 0, fFadeTime / 0.5f);
                    yield return null;
                }
                fadeBgImage.color = new Color(0, 0, 0, 1);

                // Character objects are cached and huddleDepth is reset while the screen is black,
                // before the state goes back to eREADY.
                CachingGoldenIslandsCharObj();

                huddleDepth = 0;
                AOEObserver.Instance.RemoveAll();
                // Setting eREADY takes the battle out of the round-end states that CoGameEnd and
                // GameFinish branch on, before the next round is started.
                m_GameState = eGameState.eREADY;

                beforeSpeedBattle();

                NextRoundPlayerAwake();
            }
            else if (EpicTales.s_Instance.stageInfo.stageType != eStageType.None)
            {
                // Area effects are cleared both before the pause and again after the fade, so any
                // left or created in between are removed too.
                AOEObserver.Instance.RemoveAll();
                yield return new WaitForSeconds(1);
                fadePanel.SetActive(true);

                float fFadeTime = 0f;
                fadeBgImage.color = new Color(0, 0, 0, 0);
                while (fFadeTime < 0.5f)
                {
                    fFadeTime += Time.deltaTime;
                    fadeBgImage.color = new Color(0, 0, 0, fFadeTime / 0.5f);
                    yield return null;
                }
                fadeBgImage.color = new Color(0, 0, 0, 1);

                //홀딩상태였던것들을 초기화.
                AOEObserver.Instance.RemoveAll();
                m_GameState = eGameState.eREADY;
                // roundCount advances once per round here and on the live path.
                roundCount++;

                beforeSpeedBattle();

                NextRoundPlayerAwake(); 
            }
            else
            {
                {
                    // A bare test battle with stageType None waits for everyone to stand and
                    // pauses 3 seconds, then resets the counters and reloads TestScene.
                    float fTime = 5f;
                    while (IsAllStand(true) == false)
                    {
                        yield return null;

                        fTime -= Time.deltaTime;
                        if (fTime <= 0f)
                            break;
                    }
                    yield return new WaitForSeconds(3);
                }
                EpicTales.s_Instance.m_iRCnt = 3;
                EpicTales.s_Instance.stageInfo.iBoxCnt = 3;

                SceneDefine.LoadScene("TestScene");
            }
        }
        else if (bLive == true)
        {
            // Live mode clears area effects at once. GoldenIslands resets huddleDepth and skips
            // the one-second pause that other stages take. Both then fade out and start the next
            // round.
            AOEObserver.Instance.RemoveAll();
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
            {
                huddleDepth = 0;
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
            fadePanel.SetActive(true);

            float fFadeTime = 0f;
            fadeBgImage.color = new Color(0,0,0,0);
            while (fFadeTime < 0.5f)
            {
                fFadeTime += Time.deltaTime;
                fadeBgImage.color = new Color(0, 0, 0, fFadeTime / 0.5f);
                yield return null;
            }
            fadeBgImage.color = new Color(0, 0, 0, 1);

            // Unlike the test GoldenIslands path, live mode increments roundCount for every stage
            // type.
            m_GameState = eGameState.eREADY;
            roundCount++;

            beforeSpeedBattle();

            NextRoundPlayerAwake();
        }
        // Paths that end with yield break return before this line, so coGameEndRoutine is reset to
        // null only when the coroutine runs to its end.
        coGameEndRoutine = null;
    }


    /// <summary>
    /// Stores eGIVEUP before calling GameFinish, which reads m_GameState to choose the give-up
    /// path; swapping the two lines would handle whatever state was there before.
    /// </summary>
    public void GiveUpStage()
    {
        m_GameState = eGameState.eGIVEUP;
        GameFinish();
    }

    /// <summary>
    /// Reports a PointExchange stage result to the server and applies the reply. bGameOver false
    /// means a win; true covers both a game over and a give up, which are later told apart by
    /// m_GameState. The request sends stage type, result, map and stage indexes, star count, the
    /// saved party slot, the companion id and the damage log.
    /// </summary>
    public IEnumerator CoEndPointEvent(bool bGameOver = false)
    {
        // Earlier reward items are cleared so only this reply's items reach the reward screen.
        EpicTales.s_Instance.m_rewardItemInfo.Clear();
        // Indexes are captured now and used for the local record after the server wait.
        int iMapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int iStageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        // The companion id is read before m_FriendInfo is replaced below; when the companion is
        // not a friend, its id and name are also kept in m_lfriendId and m_sFriendName.
        long friendId = EpicTales.s_Instance.m_FriendInfo.Id;
        if(!EpicTales.s_Instance.m_FriendInfo.bIsFriend)
        {
            m_lfriendId = EpicTales.s_Instance.m_FriendInfo.Id;
            m_sFriendName = EpicTales.s_Instance.m_FriendInfo.PlayerName;
        }

        // m_FriendInfo is reset to a new CompanionHero only after its id and name have been read,
        // so this reset has to stay after those reads.
        EpicTales.s_Instance.m_FriendInfo = new FriendSystem.CompanionHero();

        //영웅 활동기록 추출
        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        // Builds one log entry per slot in m_heroVnum; slots past heroRecordList.Count get an
        // empty SvrDamageLog. With 5 slots and 3 records the list holds 3 filled and 2 empty
        // entries. Damage is sent as an absolute value, so a total of -1200 goes out as 1200, and
        // vnum is cast to short.
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count)
            {
                dmgLog.Add(damage);
            }
            else
            {
                damage.HeroId = (short)heroRecordList[i].vnum;
                damage.Damage = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal = heroRecordList[i].HealAmount;
                dmgLog.Add(damage);
            }
        }

        // The party slot is read from PlayerPrefs and cast to byte. The reply carries reward
        // items, a daily reset value and two values passed on to SyncBlackStoneFromServer.
        Response<List<SvrRewardItem>, float, int, float> rTreasureHunting = NetConnectionExtension.SendOPREncrypted<List<SvrRewardItem>, float, int, float>(NetworkMgr.GameServer, "sendEndPointExchangeOPR",
            EpicTales.s_Instance.stageInfo.stageType,
            bGameOver,
            EpicTales.s_Instance.stageInfo.iMapIdx,
            EpicTales.s_Instance.stageInfo.iStageIdx,
            star,
            (byte)PlayerPrefsMgr.LoadValueInt("PointExchangeEventPartySlotNum"),
            friendId,
            dmgLog);

        // Waits behind the loading bar until the request completes, whether it succeeded or not.
        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(rTreasureHunting);

        if (rTreasureHunting.IsSucceeded)
        {
            DBG.Log("End Treasure Cnt : " + rTreasureHunting.Result1.Count);
            for (int i = 0; i < rTreasureHunting.Result1.Count; ++i)
            {
                EpicTales.s_Instance.SetRewardItem(rTreasureHunting.Result1[i]);
            }
            // The daily reset value is offset by TimeManager.realtimeSinceStartup into a point on
            // that clock: a reply of 3600 at a current time of 120 stores 3720.
            EpicTales.s_Instance.m_fDailyInitTime = rTreasureHunting.Result2 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.SyncBlackStoneFromServer(rTreasureHunting.Result3, rTreasureHunting.Result4);

            // Local stage state is recorded only after a successful reply, using the indexes
            // captured before the request.
            SetClearStageAttribute(
                EpicTales.s_Instance.stageInfo.stageType,
                bGameOver,
                star,
                iMapIdx,
                iStageIdx);

            if (bGameOver == false)
            {
                rewardUIMgr.RewardInit(eRewardType.Perfect, star);
            }
            else
            {
                // A give up leaves for the stage type's scene without a reward screen; a game over
                // shows the Lose screen.
                if (m_GameState == eGameState.eGIVEUP)
                {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else
                {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
        }
        else if (rTreasureHunting.ReturnCode == (short)ErrorCode.NoStageInfo)
        {
            // NoStageInfo logs an error and shows the Lose screen without recording the stage.
            DBG.LogError(ErrorCode.NoStageInfo.ToString() + " : " + rTreasureHunting.ReturnCode);
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else
        {
            // Any other failure goes to NetworkMgr's error handling, and no reward screen is
            // opened from here.
            NetworkMgr.Instance.ProcessError(rTreasureHunting);
            DBG.Log(rTreasureHunting.ReturnCode);
        }
    }

    /// <summary>
    /// Follows CoEndPointEvent's flow for TreasureHunting stages, with its own request name and
    /// saved party slot. The reply has a fifth value, a box list stored on the reward UI.
    /// </summary>
    public IEnumerator CoEndTreasureEvent(bool bGameOver = false)
    {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();
        int iMapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int iStageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        long friendId = EpicTales.s_Instance.m_FriendInfo.Id;
        if(!EpicTales.s_Instance.m_FriendInfo.bIsFriend)
        {
            m_lfriendId = EpicTales.s_Instance.m_FriendInfo.Id;
            m_sFriendName = EpicTales.s_Instance.m_FriendInfo.PlayerName;
        }

        EpicTales.s_Instance.m_FriendInfo = new FriendSystem.CompanionHero();

        //영웅 활동기록 추출
        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count)
            {
                dmgLog.Add(damage);
            }
            else
            {
                damage.HeroId = (short)heroRecordList[i].vnum;
                damage.Damage = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal = heroRecordList[i].HealAmount;
                dmgLog.Add(damage);
            }
        }

        Response<List<SvrRewardItem>, float, int, float, List<SvrRewardItem>> rTreasureHunting = NetConnectionExtension.SendOPREncrypted<List<SvrRewardItem>, float, int, float, List<SvrRewardItem>>(NetworkMgr.GameServer, "sendEndTreasureOPR",
            EpicTales.s_Instance.stageInfo.stageType,
            bGameOver,
            EpicTales.s_Instance.stageInfo.iMapIdx,
            EpicTales.s_Instance.stageInfo.iStageIdx,
            star,
            (byte)PlayerPrefsMgr.LoadValueInt("TreasureEventPartySlotNum"),
            friendId,
            dmgLog);

        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(rTreasureHunting);

        if (rTreasureHunting.IsSucceeded)
        {
            DBG.Log("End Treasure Cnt : " + rTreasureHunting.Result1.Count);
            for (int i = 0; i < rTreasureHunting.Result1.Count; ++i)
            {
                // Each reward item is set with true as the second argument, unlike the point and
                // rank event paths.
                EpicTales.s_Instance.SetRewardItem(rTreasureHunting.Result1[i], true);
            }
            // Box information is stored on rewardUIMgr before RewardInit runs below, so it is in
            // place when the reward screen opens.
            rewardUIMgr.m_rewardBoxInfo = rTreasureHunting.Result5;
            EpicTales.s_Instance.m_fDailyInitTime = rTreasureHunting.Result2 + TimeManager.realtimeSinceStartup;
            EpicTales.s_Instance.SyncBlackStoneFromServer(rTreasureHunting.Result3, rTreasureHunting.Result4);

            SetClearStageAttribute(
                EpicTales.s_Instance.stageInfo.stageType,
                bGameOver,
                star,
                iMapIdx,
                iStageIdx);

            if (bGameOver == false)
            {
                rewardUIMgr.RewardInit(eRewardType.Perfect, star);
            }
            else
            {
                if (m_GameState == eGameState.eGIVEUP)
                {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else
                {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
        }
        else if (rTreasureHunting.ReturnCode == (short)ErrorCode.NoStageInfo)
        {
            DBG.LogError(ErrorCode.NoStageInfo.ToString() + " : " + rTreasureHunting.ReturnCode);
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(rTreasureHunting);
            DBG.Log(rTreasureHunting.ReturnCode);
        }
    }

    /// <summary>
    /// Reports a VolcanoIsland rank event result. Unlike the other two, it sends no star and no
    /// companion id and leaves m_FriendInfo untouched; it sends totalKillPoint and
    /// m_iRankEventStageIdx instead. The star is still computed locally for the record and the
    /// reward screen.
    /// </summary>
    public IEnumerator CoEndRankEvent(bool bGameOver = false)
    {
        EpicTales.s_Instance.m_rewardItemInfo.Clear();
        int iMapIdx = EpicTales.s_Instance.stageInfo.iMapIdx;
        int iStageIdx = EpicTales.s_Instance.stageInfo.iStageIdx;
        byte star = GetClearStar(bGameOver);

        //영웅 활동기록 추출
        List<SvrDamageLog> dmgLog = new List<SvrDamageLog>();
        for (int i = 0; i < EpicTales.s_Instance.m_heroVnum.Length; i++)
        {
            SvrDamageLog damage = new SvrDamageLog();

            if (i >= heroRecordList.Count)
            {
                dmgLog.Add(damage);
            }
            else
            {
                damage.HeroId = (short)heroRecordList[i].vnum;
                damage.Damage = Mathf.Abs(heroRecordList[i].totDmg);
                damage.Heal = heroRecordList[i].HealAmount;
                dmgLog.Add(damage);
            }
        }

        // The reply holds reward items, a rank record, a flag, a list of ints and a float. The
        // list needs at least two entries, since index 1 goes to SyncBlackStoneFromServer and
        // index 0 to the reward UI.
        Response<List<SvrRewardItem>, RankEventSystem.RankEventRecord, bool, List<int>, float> rTreasureHunting = NetConnectionExtension.SendOPREncrypted<List<SvrRewardItem>, RankEventSystem.RankEventRecord, bool, List<int>, float>
            (NetworkMgr.GameServer, "sendEndRankEventOPR",
            EpicTales.s_Instance.stageInfo.stageType,
            bGameOver,
            EpicTales.s_Instance.stageInfo.iMapIdx,
            EpicTales.s_Instance.stageInfo.iStageIdx,
            (byte)PlayerPrefsMgr.LoadValueInt("VolcanoIslandPartySlotNum"),
            totalKillPoint,
            EpicTales.s_Instance.m_iRankEventStageIdx,
            dmgLog);

        yield return ResponseExtention.WaitUntilDoneWithLoadingBar(rTreasureHunting);

        if (rTreasureHunting.IsSucceeded)
        {
            DBG.Log("End Treasure Cnt : " + rTreasureHunting.Result1.Count);
            for (int i = 0; i < rTreasureHunting.Result1.Count; ++i)
            {
                EpicTales.s_Instance.SetRewardItem(rTreasureHunting.Result1[i]);
            }
            // Index 1 of Result4 is synced together with Result5 whether the stage was won or
            // lost.
            EpicTales.s_Instance.SyncBlackStoneFromServer(rTreasureHunting.Result4[1] , rTreasureHunting.Result5);

            SetClearStageAttribute(
                EpicTales.s_Instance.stageInfo.stageType,
                bGameOver,
                star,
                iMapIdx,
                iStageIdx);

            // The rank record, reach flag and boost item are stored only on a win, before
            // RewardInit, so the reward screen sees them; on a loss those fields keep their
            // earlier values.
            if (bGameOver == false)
            {
                myRankRecord = rTreasureHunting.Result2;
                bReachRankPoint = rTreasureHunting.Result3;
                rewardUIMgr.iBoostItem = rTreasureHunting.Result4[0];
                rewardUIMgr.RewardInit(eRewardType.Perfect, star);
            }
            else
            {
                if (m_GameState == eGameState.eGIVEUP)
                {
                    EpicTales.s_Instance.splashScreen.ShowSplash(false);
                    SceneManager.s_Instance.ChangeScene(EpicTales.s_Instance.stageInfo.stageType);
                }
                else
                {
                    rewardUIMgr.RewardInit(eRewardType.Lose, 0);
                }
            }
        }
        else if (rTreasureHunting.ReturnCode == (short)ErrorCode.NotEnoughBlackStone)
        {
            // NotEnoughBlackStone and NoStageInfo both log an error and show the Lose screen
            // without recording the stage; other failures go to NetworkMgr's error handling.
            DBG.LogError(ErrorCode.NotEnoughBlackStone.ToString() + " : " + rTreasureHunting.ReturnCode);
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else if (rTreasureHunting.ReturnCode == (short)ErrorCode.NoStageInfo)
        {
            DBG.LogError(ErrorCode.NoStageInfo.ToString() + " : " + rTreasureHunting.ReturnCode);
            rewardUIMgr.RewardInit(eRewardType.Lose, 0);
        }
        else
        {
            NetworkMgr.Instance.ProcessError(rTreasureHunting);
            DBG.Log(rTreasureHunting.ReturnCode);
        }
    }
    #endregion
}
