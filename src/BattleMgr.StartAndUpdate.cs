/*
 * Sets up a battle and runs it frame by frame. Start preloads effect prefabs, creates the heroes
 * only when none exist yet, builds the skill buttons and moves the state from loading to ready. At
 * each new round, NextRoundPlayerAwake resets the camera and markers for scrolling stage types and
 * picks the background, round label and round time by battle mode. It then replaces the enemies,
 * moves the heroes back to their start points and fades in through CoFadeOut, which starts the
 * camera scroll and CoReady. Update handles Escape, runs the UI and state checks, ticks the
 * passive timers set through the Regist and Release methods, and spawns queued monsters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class BattleMgr : MonoBehaviour
{
    #region 초기화
    //튜토리얼 전용
    IEnumerator TutorialDesc()
    {
        // Waits half a second, then hands two translated lines to the tutorial frame as a new
        // list.
        yield return new WaitForSeconds(0.5f);
        List<string> textList = new List<string>();
        textList.Add(Translation.GetStr(589));
        textList.Add(Translation.GetStr(590));
        tutorialFrame.SetText(textList, false, 3f, 0.5f);
    }

    /// <summary>
    /// Prepares the round given by roundCount. It resets positions and the monster count, sets the
    /// background, label and fRoundTime by battle mode, swaps in this round's enemies, moves the
    /// heroes back and starts the fade-in. roundCount must index an existing entry in
    /// stageInfo.roundInfo, or the lookups throw.
    /// </summary>
    void NextRoundPlayerAwake()
    {
 #region 라운드가 변경될때마다 호출되는 부분(클리어시간, 적숫자 저장)
        // Only stage types whose camera scrolls through the map get their camera and markers moved
        // back to the left side before the new round.
        if ( EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
        {
            // The name form is needed here, because Unity only stops a coroutine by name when it
            // was started by name, as CoFadeOut does with DungeonCameraMove.
            StopCoroutine("DungeonCameraMove");
            cameraPos = new Vector3(0, cameraPos.y, cameraPos.z);
            movePos = cameraPos;
            cameraMainTrans.position = cameraPos;

            // 포탈 이동.
            victoryPoints[0].transform.parent.position = new Vector3(0, victoryPoints[0].transform.parent.position.y, victoryPoints[0].transform.parent.position.z);
            EpicTales.s_Instance.m_audioBoxMgr.gameObject.transform.position = Vector3.zero;

            // The enemy spawn points are moved as a group by their shared parent, so each point
            // keeps its offset from the others.
            dungeonEnemyPoints[0].transform.parent.position = new Vector3(12, dungeonEnemyPoints[0].transform.parent.position.y, dungeonEnemyPoints[0].transform.parent.position.z);

            boxObj.transform.position = new Vector3(6.49f, boxObj.transform.position.y, boxObj.transform.position.z);
            int count = 0;

            // Golden Islands keeps its own counters, set in the test branch below, so only the
            // other scrolling types count their enemies here.
            if (EpicTales.s_Instance.stageInfo.stageType != eStageType.GoldenIslands)
            {
                for (int i = 0; i < EpicTales.s_Instance.stageInfo.roundInfo[roundCount].enemyID.Count; ++i)
                {
                    if (EpicTales.s_Instance.stageInfo.roundInfo[roundCount].enemyID[i] != 0)
                        count++;
                }

                // Zero IDs are empty slots and are not counted. For example, enemy IDs {101, 0,
                // 205} give iTotalMonster 2, and the death count starts again at 0.
                iTotalMonster = count;
                iDaedMonster = 0;
            }
        }
#endregion

        string bgName = string.Empty;
        // Only the first true flag is used, in the order simulation, test, live. If none is set,
        // the label, round time and enemy data are left as they were.
        if( bSimulation )
        {
            bgName = ("Battlemap/castle_inside");  // 모의전투 배경은 여기밖에 없슴. 어쩔수 없지 뭐.. 이쁜배경이라 상관없음.....
            mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, 1);

            // 시간은 무한대.
            fRoundTime = 9000;
        }
        else if( bTest )
        {
            // No background or round label is set for Golden Islands, and the texture load below
            // is also skipped for this type.
            if( EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands )
            {
                // 황금 섬은 웨이브 정보가 스테이지 웨이브만큼 한번에 넘어온다.
                daedMonsterCount = 7;
                goldenIslandWaveClear = false;

                // 황금섬 전투는 huddleIndex를 사용하지 않는다.
                huddleDepth = 0; 
            }
            else if(EpicTales.s_Instance.stageInfo.stageType != eStageType.PvP)
            {
                // PvP falls through to the fixed cave background further down. Every other type
                // reads its background name from the current round data.
                bgName = MapPath + EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).sBgName;

                if( EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                    @mt_RoundText.text = Translation.GetStr((int)EpicTales.s_Instance.stageInfo.stageNameID);
                else if( EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory )
                {
                    // The partner whose Id matches the stage element's GroupNo is searched for.
                    // When no partner matches, iPartnerIdx stays at -1 and the label is shown
                    // without a name.
                    var element = EpicTales.s_Instance.m_protoDataMgr.heroStoryElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageNum);
                    int iPartnerIdx = -1;
                    for( int i=0;i<EpicTales.s_Instance.m_ArenaStoryPartner.Count;i++ )
                    {
                        if( EpicTales.s_Instance.m_ArenaStoryPartner[i].Id == element.GroupNo )
                        {
                            iPartnerIdx = i;
                            break;
                        }
                    }
                    if ( iPartnerIdx > -1 )
                    {
                        // Only the stage number modulo 400100 is shown. For example, iStageNum
                        // 400103 is shown as 3.
                        @mt_RoundText.text = string.Format(Translation.GetStr(367) + "{0} ({1})", EpicTales.s_Instance.stageInfo.iStageNum % 400100, EpicTales.s_Instance.m_ArenaStoryPartner[iPartnerIdx].PlayerName);
                    }
                    else
                    {
                        @mt_RoundText.text = string.Format(Translation.GetStr(367) + "{0}", EpicTales.s_Instance.stageInfo.iStageNum % 400100);
                    }

                }
                else if( EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure )
                {
                    // For example, iMapIdx 102 and iStageIdx 10205 give chapter 102 % 100 = 2 and
                    // stage 10205 % 10200 = 5. In round 1 of 3 this shows "ACT 2-5 ROUND 1/3".
                    int nChapter = EpicTales.s_Instance.stageInfo.iMapIdx % 100;
                    int nStage = EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100);
                    mt_RoundText.text = string.Format("ACT {0}-{1} ROUND {2}/{3}", nChapter, nStage, roundCount + 1, EpicTales.s_Instance.stageInfo.roundInfo.Count);
                }
                else
                    mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, EpicTales.s_Instance.stageInfo.roundInfo.Count);

                // The array is sized to this round's enemy list and filled with its IDs before
                // SetServerToBattleEnemyInfo runs for the same round.
                EpicTales.s_Instance.m_monsterVnum = new int[EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID.Count];
                for( int i=0; i < EpicTales.s_Instance.m_monsterVnum.Length; ++i )
                {
                    EpicTales.s_Instance.m_monsterVnum[i] = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[i];
                }
                EpicTales.s_Instance.SetServerToBattleEnemyInfo(roundCount);
                // The round time comes from the round data, unlike the fixed 9000 used in
                // simulation and PvP.
                fRoundTime = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).fRoundTime;
            }
            else
            {
                // This branch covers PvP and gets a fixed background, a single-round label and the
                // same long round time as simulation.
                bgName = ("BattleMap/CaveOfDestiny/cave02_normal");  // 모의전투 배경은 여기밖에 없슴. 어쩔수 없지 뭐.. 이쁜배경이라 상관없음.....
                mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, 1);
                fRoundTime = 9000;
            }
        }
        else if( bLive )
        {
            // The live mode follows the same steps as the test mode's general case, but it always
            // uses the "ROUND n/total" label.
            bgName = MapPath + EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).sBgName;
            mt_RoundText.text = string.Format("ROUND {0}/{1}", roundCount + 1, EpicTales.s_Instance.stageInfo.roundInfo.Count);
            EpicTales.s_Instance.m_monsterVnum = new int[EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID.Count];

            for( int i=0; i < EpicTales.s_Instance.m_monsterVnum.Length; ++i )
            {
                EpicTales.s_Instance.m_monsterVnum[i] = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).enemyID[i];
            }
            EpicTales.s_Instance.SetServerToBattleEnemyInfo(roundCount);
            fRoundTime = EpicTales.s_Instance.stageInfo.GetNowRoundData(roundCount).fRoundTime;
        }

        // Golden Islands never sets bgName above, so its background texture is left unchanged.
        if(EpicTales.s_Instance.stageInfo.stageType != eStageType.GoldenIslands)
        {
            rendBg.material.mainTexture = BundleResources.Load<Texture>(bgName);
        }

        // 이전 라운드 몬스터들 지우기.
        for (int i = 0; i < m_EnemyCharList.Length; ++i)
        {
            // Empty slots are skipped. Unity destroys the objects at the end of the frame, not at
            // once.
            if (m_EnemyCharList[i] != null)
                Destroy(m_EnemyCharList[i].gameObject);
        }


        // 골든섬의 경우 웨이브별 몬스터가 모두 넘어당 옴
        if(EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
        {
            // Golden Islands gets all its waves in one go, so the enemies come from the spawn
            // queue, which Update also works on each frame.
            MonsterSpawnByQueue();     
        }
        else
        {
            // 현재 스테이지 몬스터들 생성.
            for (int i = 0; i < EpicTales.s_Instance.m_battleEnemyInfo.Length; ++i)
            {
                // A slot is skipped when it has no data, a monster number of zero or less, or no
                // hero element.
                if (EpicTales.s_Instance.m_battleEnemyInfo[i] == null) continue;
                if (EpicTales.s_Instance.m_battleEnemyInfo[i].m_iVnum <= 0) continue;
                if (EpicTales.s_Instance.m_battleEnemyInfo[i].heroElement == null) continue;
                // For scrolling stage types, enemies past the last dungeon spawn point are not
                // placed at all, so the loop stops there.
                if ((EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon
                    || (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && GetCameraMove()) 
                    || (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                    && i >= dungeonEnemyPoints.Count)
                    break;
                // Scrolling stage types place enemies on the dungeon points, and all others use
                // the test points with the same index. Adventure counts as scrolling only while
                // GetCameraMove() returns true.
                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon
                    || (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && GetCameraMove())
                    || (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting 
                    || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                {
                    m_EnemyCharInfo[i].transform.position = dungeonEnemyPoints[i].transform.position;
                    m_EnemyCharInfo[i].gameObject.SetActive(true);
                    m_EnemyCharList[i] = m_EnemyCharInfo[i];
                    m_EnemyCharList[i].InitCharacter();
                }
                else
                {
                    m_EnemyCharInfo[i].transform.position = testEnemyPoints[i].transform.position;
                    m_EnemyCharInfo[i].gameObject.SetActive(true);
                    m_EnemyCharList[i] = m_EnemyCharInfo[i];
                    m_EnemyCharList[i].InitCharacter();
                }
            }
        }
        // Empty and inactive hero slots are skipped, so only the heroes still in play are reset.
        for ( int i = 0; i < m_HeroCharList.Length; ++i )
        {
            var tempHero = m_HeroCharList[i];
            if( tempHero == null ) continue;
            if (tempHero.gameObject.activeSelf == false) continue;
            // Hero slot i always goes to ally point i, so testAllyPoints needs at least as many
            // entries as the active slots.
            tempHero.gameObject.transform.position = testAllyPoints[i].transform.position;
            tempHero.SetHeroinfo();
            tempHero.OnNextRoundAwake();
        }

        // It is started by name so that it matches the string-based coroutine calls elsewhere in
        // this class.
        StartCoroutine("CoFadeOut");
    }
    #endregion

    /// <summary>
    /// Fades the black cover from opaque to clear over half a second, hides the panel, and then
    /// starts the round's camera scroll, the tutorial steps and CoReady.
    /// </summary>
    IEnumerator CoFadeOut()
    {
        float fFadeTime = 0;
        fadeBgImage.color = new Color(0, 0, 0, 1);
        while (fFadeTime < 0.5f )
        {
            fFadeTime += Time.deltaTime;
            // The alpha falls in a straight line with elapsed time. With frames of 0.1 s, it reads
            // 0.8, 0.6, 0.4 and so on.
            fadeBgImage.color = new Color(0, 0, 0, 1 - ( fFadeTime / 0.5f ) );
            yield return null;
        }
        // The last frame can push the computed alpha below zero, so it is set to exactly 0 before
        // the panel is hidden.
        fadeBgImage.color = new Color(0, 0, 0, 0);
        fadePanel.SetActive(false);

        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon 
            || (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && GetCameraMove()) 
            || (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting 
            || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange )
        {
            // This is the same list of stage types that NextRoundPlayerAwake resets, so the scroll
            // starts again from the reset camera position.
            StartCoroutine("DungeonCameraMove");
        }


        // 0.5 이닛과 약속된 튜토리얼이라 여기 배치 하였습니다
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
        {
            EpicTales.s_Instance.tutorialMgr.SetDialogueData(4);
            //툴팁  - 7	#1에서는 11:21부터 스킬사용
            StartCoroutine(StartTutorialSkill(6.0f, 5, 2, -70));
        }

        // CoReady only starts after the fade has ended, so it runs once the screen is fully
        // visible.
        StartCoroutine(CoReady());
    }

    /// <summary>
    /// Adds one kill's gold to the running total and shows it. bFinal picks iMonLastGold instead of
    /// iMonGold.
    /// </summary>
    public void SetBattleGold(bool bFinal = false)
    {
        if( bFinal )
        {
            iSumBattleGold += iMonLastGold;
        }
        else
        {
            iSumBattleGold += iMonGold;
        }

        // "n0" adds group separators from the current culture and no decimals. For example, 12345
        // is shown as "12,345" under an English culture.
        mt_GoldText.text = iSumBattleGold.ToString("n0");
    }

    /// <summary>
    /// Fills the skill panels from the hero list or the enemy list, one panel per slot index. Slots
    /// past the end of a UI list are skipped, and empty slots hide their panel.
    /// </summary>
    public void SetButton(bool ally)
    {
        CharObj[] tempCharObj = null;

        if (ally)
        {
            tempCharObj = m_HeroCharList;
        }
        else
        {
            tempCharObj = m_EnemyCharList;
        }

        for (int i = 0; i < tempCharObj.Length; ++i)
        {
            // This check keeps a longer character array from reading past the end of the skill UI
            // list.
            if (i >= skillUIMgrList.Count) continue;

            var tmpCharObj = tempCharObj[i];
            
            SkillUIMgr skill = null;
            if (tmpCharObj == null)
            {
                // 소환 부분.
                skill = skillUIMgrList[i];
                skill.gameObject.SetActive(false);
            }
            else
            {
                // For the ally list, the slot at nullIndex keeps its panel hidden even when it
                // holds a character.
                if( ally && nullIndex == i )
                {
                    // 소환 부분.
                    skill = skillUIMgrList[i];
                    skill.gameObject.SetActive(false);
                }
                else
                {
                    // 스킬 부분.
                    skill = skillUIMgrList[i];
                    skill.gameObject.SetActive(true);
                    // The name passed on is the object name with "(Clone)" removed and its first
                    // four characters cut off. For example, "abcdKnight(Clone)" gives "Knight". A
                    // name shorter than four characters makes Substring throw.
                    skill.InitSkillUI(i, tmpCharObj.gameObject.name.Replace("(Clone)", string.Empty).Substring(4), tmpCharObj.baseObj.heroElement.heroIcon, tmpCharObj.baseObj.m_iGrade, (int)tmpCharObj.baseObj.skillSlot[0].m_eTargetKind);
                    // The first skill button of each panel is always hidden here.
                    skill.skillBtn[0].gameObject.SetActive(false);
                }
            }
        }

        for (int i = 0; i < tempCharObj.Length; ++i)
        {
            if (i >= autoSkillUIMgrList.Count) continue;
            // Auto-skill panels are shown only in simulation battles. In all other modes, each
            // panel in range is hidden.
            if (!bSimulation)
            {
                autoSkillUIMgrList[i].gameObject.SetActive(false);
                continue;
            }
            
            var tmpCharObj = tempCharObj[i];
            if (tmpCharObj == null)
            {
                autoSkillUIMgrList[i].gameObject.SetActive(false);
            }
            else
            {
                autoSkillUIMgrList[i].gameObject.SetActive(true);

                autoSkillUIMgrList[i].InitAutoSkillUI(i, tmpCharObj.gameObject.name.Replace("(Clone)", string.Empty).Substring(4));

                // Button 0 is skipped. Every other button is shown only if the character has a
                // skill of that button's type.
                for( int j=1; j < autoSkillUIMgrList[i].skillBtn.Length; j++ )
                {
                    ProtoSkill  skillinfo = tmpCharObj.baseObj.GetSkill(autoSkillUIMgrList[i].skillBtn[j].skillType);

                    if ( skillinfo == null )
                        autoSkillUIMgrList[i].skillBtn[j].gameObject.SetActive(false);
                    else
                        autoSkillUIMgrList[i].skillBtn[j].gameObject.SetActive(true);
                }
            }
        }
    }

    #region 시작
	
    /// <summary>
    /// Start runs in this order: preload the effects, create the heroes if needed, build the ally
    /// skill buttons, then mark the battle ready.
    /// </summary>
    void Start()
    {
		treasureVFX = BundleResources.Load("Prefabs/UI/UIEff/Fx_Box") as GameObject;
		// A copy of each effect is made high above the scene and destroyed after one second. The
		// loaded prefab stays in its field for later use.
		GameObject t = GameObject.Instantiate(treasureVFX, Vector3.up * 20, Quaternion.identity) as GameObject;
		Destroy(t, 1);
		
		moneyVFX = BundleResources.Load("Prefabs/UI/UIEff/Fx_Gold") as GameObject;
		GameObject mt = GameObject.Instantiate(moneyVFX, Vector3.up * 20, Quaternion.identity) as GameObject;
		Destroy(mt, 1);
		
		//세팅하면서 미리 로드함;
		GameObject maxCamera = GameObject.Instantiate( BundleResources.Load("Prefabs/Battle/MaxFinal") , Vector3.zero , Quaternion.identity ) as GameObject;		
        // Heroes are created only when every hero slot is still empty.
        InitPlayer();

        SetButton(true);
		
        // This moves the state to ready and starts CoReady(true) and hiding the splash screen.
        FadeOutComplete();
    }
    /// <summary>
    /// InitPlayerAwake is called only if no slot in m_HeroCharList holds a hero. An empty array
    /// also counts as all empty.
    /// </summary>
    public void InitPlayer()
    {
        bool bAllNull = true;
        for( int i=0; i < m_HeroCharList.Length; ++i )
        {
            if( m_HeroCharList[i] != null )
            {
                bAllNull = false;
                break;
            }
        }

        if( bAllNull )
            InitPlayerAwake();
    }
    #endregion

    #region 매 프레임 업데이트
    /// <summary>
    /// Runs once a frame. It handles Escape, UI updates and state checks, skill timers, passive
    /// hero timers during play, and the monster spawn queue.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 웹접속 창 열린 상태에서는 Escape 키를 수행하지 않는다. 2015.06.29
            if( EpicTales.s_Instance != null && EpicTales.s_Instance.warningPopup.gameObject.activeSelf == true)
            {
                EpicTales.s_Instance.warningPopup.InputEscape();
                return;
            }
            
            // 로그인, 데이터 로딩 여부에 따라 제외.
            if(EpicTales.s_Instance != null)
            {
                // Escape does nothing more while the network spinner or splash screen is shown, or
                // while the tutorial flag is set.
                if (EpicTales.s_Instance.mg_NetWorkCircleLoading.activeSelf || EpicTales.s_Instance.isTutorial || EpicTales.s_Instance.splashScreen.gameObject.activeSelf)
                    return;
            }

            // Each reward popup is checked on its own, so one key press can close several of them.
            // The pause toggle below still runs after they close.
            if (rewardUIMgr.gameObject.activeSelf && rewardUIMgr.battleLog.gameObject.activeSelf)
			{
				rewardUIMgr.battleLog.HidePopup();
			}
            if (rewardUIMgr.gameObject.activeSelf && rewardUIMgr.requestFriendPopup != null && rewardUIMgr.requestFriendPopup.gameObject.activeSelf)
            {
                rewardUIMgr.requestFriendPopup.HidePopup();
            }
            if (rewardUIMgr.gameObject.activeSelf && rewardUIMgr.rankEventResultPopup != null && rewardUIMgr.rankEventResultPopup.gameObject.activeSelf)
            {
                rewardUIMgr.rankEventResultPopup.HidePopup();
            }
            if (rewardUIMgr.gameObject.activeSelf && rewardUIMgr.eventBossResult != null && rewardUIMgr.eventBossResult.encounterPopup.gameObject.activeSelf)
            {
                rewardUIMgr.eventBossResult.ClickCancle();
            }
            // While paused, Escape closes the repeat popup if it is open, and otherwise closes the
            // pause panel. When not paused, it opens the pause panel.
            if( pausePanel.activeSelf )
            {
                if( s_Instance.repeatPopup != null && s_Instance.repeatPopup.gameObject.activeSelf == true )
                {
                    s_Instance.repeatPopup.OnHidePopup();
                }
                else
                {
                   pauseBtn.HideClick(); 
                }
            }
            else
            {
                pauseBtn.OnClick();
            }

            // In the tutorial, the same key press also opens or closes the skip panel.
            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
            {
                if ( skipPanel.activeSelf)
                {
                    skipBtn.HideClick();
                }
                else
                {
                    skipBtn.OnClick();
                }
            }
            
        }

        // The UI and game state are updated before the skill timers and passives on every frame,
        // whether or not Escape was pressed.
        ProcessUIUpdate();
        CheckGameState();

        SkillUITimer();

        // Passive timers only run while the game is playing and no final skill time remains, so
        // they are paused during final skills.
        if ( m_iFinalSkillTime <= 0 && m_GameState == eGameState.ePLAYING )
        {
            if ( heroThrymObj != null )
            {
                heroThrymDelayTime -= Time.deltaTime;
                if (heroThrymDelayTime <= 0)
                {
                    // Each passive action returns the delay until its next use, which starts the
                    // countdown again.
                    heroThrymDelayTime = heroThrymObj.ThrymPassiveAction();
                }
                else if (heroThrymDelayTime <= 0.5f && !heroThrymObj.OnPreCastVFX )
                {
                    // The cast effect appears once the timer is within half a second of firing.
                    // For example, a delay of 3 s shows it after 2.5 s. OnPreCastVFX stops it from
                    // being shown again.
                    heroThrymObj.ShowPrecastVFX();
                }
            }

            if ( enemyThrymObj != null )
            {
                enemyThrymDelayTime -= Time.deltaTime;
                if (enemyThrymDelayTime <= 0)
                {
                    enemyThrymDelayTime = enemyThrymObj.ThrymPassiveAction();
                }
                else if (enemyThrymDelayTime <= 0.5f && !enemyThrymObj.OnPreCastVFX)
                {
                    enemyThrymObj.ShowPrecastVFX();
                }
            }

            // Captain Silver and Xiaotian use the same countdown, but without a cast effect
            // beforehand.
            if(heroCaptainSilverObj != null)
            {
                heroCaptainSilverDelayTime -= Time.deltaTime;
                if(heroCaptainSilverDelayTime <= 0)
                {
                    heroCaptainSilverDelayTime = heroCaptainSilverObj.CaptainSilverPassiveAction();
                }
            }

            if(enemyCaptainSilverObj != null)
            {
                enemyCaptainSilverDelayTime -= Time.deltaTime;
                if(enemyCaptainSilverDelayTime <= 0)
                {
                    enemyCaptainSilverDelayTime = enemyCaptainSilverObj.CaptainSilverPassiveAction();
                }
            }

            if(heroXiaotianObj != null)
            {
                heroXiaotianDelayTime -= Time.deltaTime;
                if (heroXiaotianDelayTime <= 0)
                {
                    heroXiaotianDelayTime = heroXiaotianObj.XiaotianPassive();
                }
            }

            if(enemyXiaotianObj != null)
            {
                enemyXiaotianDelayTime -= Time.deltaTime;
                if (enemyXiaotianDelayTime <= 0)
                {
                    enemyXiaotianDelayTime = enemyXiaotianObj.XiaotianPassive();
                }
            }
        }

        // The spawn queue is worked on every frame, whatever the game state is.
        MonsterSpawnByQueue();    
    }
	#endregion

    /// <summary>
    /// Each side has one Thrym slot. A new registration replaces the old one, and time sets the
    /// first countdown.
    /// </summary>
    public void RegistThrym( bool isPlayer , ThrymObj thrym , float time )
    {
        if( isPlayer )
        {
            heroThrymObj = thrym;
            heroThrymDelayTime = time;
        }
        else
        {
            enemyThrymObj = thrym;
            enemyThrymDelayTime = time;
        }
    }

    public void RegistCaptain(bool isPlayer, CaptainSilverObj captain, float time)
    {
        if (isPlayer)
        {
            heroCaptainSilverObj = captain;
            heroCaptainSilverDelayTime = time;
        }
        else
        {
            enemyCaptainSilverObj = captain;
            enemyCaptainSilverDelayTime = time;
        }
    }

    public void RegistXiaotian(bool isPlayer, XiaotianObj xiaotian, float time)
    {
        if (isPlayer)
        {
            heroXiaotianObj = xiaotian;
            heroXiaotianDelayTime = time;
        }
        else
        {
            enemyXiaotianObj = xiaotian;
            enemyXiaotianDelayTime = time;
        }
    }

    /// <summary>
    /// The hero side is checked first. Only the side whose object matches is cleared and its timer
    /// set to 0, and an object that is not registered changes nothing.
    /// </summary>
    public void ReleaseThrym(ThrymObj thrym)
    {
        if (heroThrymObj != null && heroThrymObj.Equals(thrym))
        {
            heroThrymObj = null;
            heroThrymDelayTime = 0;
            return;
        }

        if(enemyThrymObj != null && enemyThrymObj.Equals(thrym) )
        {
            enemyThrymObj = null;
            enemyThrymDelayTime = 0;
            return;
        }

    }

    /// <summary>
    /// Follows the same steps as ReleaseThrym, but for the Captain Silver slots.
    /// </summary>
    public void ReleaseCaptain(CaptainSilverObj captain)
    {
        if (heroCaptainSilverObj != null && heroCaptainSilverObj.Equals(captain))
        {
            heroCaptainSilverObj = null;
            heroCaptainSilverDelayTime = 0;
            return;
        }

        if (enemyCaptainSilverObj != null && enemyCaptainSilverObj.Equals(captain))
        {
            enemyCaptainSilverObj = null;
            enemyCaptainSilverDelayTime = 0;
            return;
        }

    }

    #region 인원수 카운트 / 게임 상태 확인
    /// <summary>
    /// Only the loading state moves to ready. Any later state is kept when this runs again.
    /// </summary>
    void FadeOutComplete()
    {
        // 게임스테이트 READY
        if( m_GameState == eGameState.eLOADING ) m_GameState = eGameState.eREADY;

        // CoReady runs here with true, while CoFadeOut starts it without an argument at each round
        // change.
        StartCoroutine(CoReady(true));
        StartCoroutine(CoHideSplash());
        // For Adventure stages, the log shows the real time since EpicTales.testTime was recorded.
        if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure)
            DBG.Log("##############BattleMgr End totalSec : " + (TimeManager.realtimeSinceStartup - EpicTales.s_Instance.testTime));
    }
    #endregion
}
