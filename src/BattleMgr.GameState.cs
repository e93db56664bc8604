/*
 * Runs the battle's state machine and its end-of-battle flow. CoHideSplash opens the battle: for
 * dragon battles it spawns an intro prefab after a delay, and for other battles it waits until the
 * state leaves eREADY. It then picks the background music by stage type, hides the splash and
 * queues first-visit dialogues. ProcessUIUpdate counts m_fReadyTime down and draws fRoundTime.
 * CheckGameState switches to ePLAYING once m_fReadyTime runs out, ticks fRoundTime and, when one
 * side is wiped out, calls GameOver, RoundEnd or GameEnd. Each of those three ends in
 * StartGameEnd, which starts CoGameEnd only if coGameEndRoutine is still null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class BattleMgr : MonoBehaviour {

	/// <summary>
	/// Dragon battles do not wait on m_GameState; they only pause half a second. Every other battle
	/// polls once per frame until CheckGameState moves the state out of eREADY.
	/// </summary>
	public IEnumerator CoHideSplash() {

		if (IsDragonBattle()) {
			yield return new WaitForSeconds(0.5f);

			// The first enemy of the current round picks the intro prefab, for example id 4002
			// loads "Prefabs/Battle/4002_GoldDragon_start".
			int enemyId = EpicTales.s_Instance.stageInfo.GetNowRoundData( roundCount ).enemyID[0];
			string dragonPath = string.Empty;
			if( enemyId == 4001 ) {
				dragonPath = "4001_EarthDragon_start";
			}
			else if( enemyId == 4002 ) {
				dragonPath = "4002_GoldDragon_start";
			}
			else if( enemyId == 4003 ) {
				dragonPath = "4003_PheonixDragon_start";
			}
			else if( enemyId == 4004) {
				dragonPath = "4004_WaterDragon_start";
			}
			else if( enemyId == 4005) {
				dragonPath = "4005_BoneDragon_start";
			}

			GameObject prefab = BundleResources.Load("Prefabs/Battle/" + dragonPath) as GameObject;
			// The intro is spawned at x = 1000 rather than at the world origin.
			GameObject obj = (GameObject)Object.Instantiate( prefab, new Vector3(1000f, 0f, 0f), Quaternion.identity );
		} else {
			while (m_GameState == eGameState.eREADY) {
				yield return null;
			}
		}

		// The first matching branch wins. A dragon battle whose stage type is one of the types
		// checked earlier gets that type's track instead of the dragon track.
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon) {
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(3);
		} else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory) {
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(4);
		} else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland) {
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(11);
        } else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
        {
            EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(9);
        } else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland) {
            EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(10);
		} else if (IsDragonBattle()) {
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(5);
        }
		else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
		{
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(6);
		}
		else {
			EpicTales.s_Instance.m_audioBoxMgr.PlayBgm(2);
		}

		// The splash is hidden only after the music has started and, for dragon battles, after the
		// intro prefab exists.
		EpicTales.s_Instance.splashScreen.HideSplash();

		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial) {
			EpicTales.s_Instance.tutorialMgr.SetDialogueData(1, false);
			// StartCoroutine is called with a string here, so it needs a coroutine method named
			// TutorialDesc on this behaviour.
			StartCoroutine ("TutorialDesc");
		}
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure) {
			// The stage dialogue is queued only when three checks pass: the map is in the
			// adventure table, this stage's ClearCount is 0, and a dialogue is keyed by the stage
			// index.
			if( EpicTales.s_Instance.m_protoDataMgr.adventureElementDic.ContainsKey(EpicTales.s_Instance.stageInfo.iMapIdx) 
				&& EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).ClearCount == 0
				&& EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(EpicTales.s_Instance.stageInfo.iStageIdx) ) {
				EpicTales.s_Instance.tutorialMgr.SetDialogueData(EpicTales.s_Instance.stageInfo.iStageIdx, false);
			}

			if( EpicTales.IsTutorial( 1 ) ) {
				// WaitForSeconds runs in scaled time, so the two-second wait must finish before
				// timeScale is set to 0. A wait placed after the freeze would never end.
				yield return new WaitForSeconds( 2f );
				Time.timeScale = 0;

				List<string> textList = new List<string>();
				textList.Add( Translation.GetStr( 611 ) );
				textList.Add( Translation.GetStr( 612 ) );
				textList.Add( Translation.GetStr( 613 ) );
				textList.Add( Translation.GetStr( 614 ) );
				textList.Add( Translation.GetStr( 615 ) );
				textList.Add( Translation.GetStr( 616 ) );
				textList.Add( Translation.GetStr( 617 ) );
				textList.Add( Translation.GetStr( 618 ) );
				tutorialFrame.SetText( textList, false );
			}
		}
		else if(EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting)
		{
			// Gets the stage number within its map. For example, iMapIdx 3 and iStageIdx 306 give
			// 306 % 300 = 6.
			int iStageNum = (int)(EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100));
			if (iStageNum == 3 || iStageNum == 6 || iStageNum == 9 || iStageNum == 12)
			{
				// The keys are copied into a list so they can be read by index. The dialogue is
				// shown only if, for every map in the table, stage key*100+iStageNum has
				// ClearCount 0. For stage 6, maps 1 and 2 check stages 106 and 206.
				List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.treasureElementDic.Keys);

				bool bRet = true;
				for (int i = 0; i < keys.Count; ++i)
				{
					if((int)EpicTales.s_Instance.m_protoDataMgr.treasureElementDic[keys[i]].GetStageElement(keys[i] * 100 + iStageNum).ClearCount > 0)
					{
						bRet = false;
						break;
					}
				}

				if(bRet)
				{
					// The dialogue id uses the first key in the dictionary's enumeration order as
					// its map number.
					int iDialogueNum = keys[0] * 100 + iStageNum;
					if (EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(iDialogueNum))
					{
						EpicTales.s_Instance.tutorialMgr.SetDialogueData(iDialogueNum, false);
					}
				}
			}
		}
		else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
		{
			// Same first-clear rule as the treasure branch, applied to the point-exchange table.
			int iStageNum = (int)(EpicTales.s_Instance.stageInfo.iStageIdx % (EpicTales.s_Instance.stageInfo.iMapIdx * 100));
			if (iStageNum == 3 || iStageNum == 6 || iStageNum == 9 || iStageNum == 12)
			{
				List<int> keys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic.Keys);

				bool bRet = true;
				for (int i = 0; i < keys.Count; ++i)
				{
					if ((int)EpicTales.s_Instance.m_protoDataMgr.pointExchangeElementDic[keys[i]].GetStageElement(keys[i] * 100 + iStageNum).ClearCount > 0)
					{
						bRet = false;
						break;
					}
				}

				if (bRet)
				{
					int iDialogueNum = keys[0] * 100 + iStageNum;
					if (EpicTales.s_Instance.m_protoDialogueMgr.dialogueElementDic.ContainsKey(iDialogueNum))
					{
						EpicTales.s_Instance.tutorialMgr.SetDialogueData(iDialogueNum, false);
					}
				}
			}
		}
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland) {
			// The wave counter goes up before WaveTextMove starts, so the first wave shown is the
			// incremented value.
			waveCount++;
			StartCoroutine( WaveTextMove() );
		}
	}

    /// <summary>
    /// Updates the repeat indicator and the round timer label each time it is called. Its only
    /// state change is m_fReadyTime, which CheckGameState reads to leave eREADY.
    /// </summary>
    private void ProcessUIUpdate()
    {
		if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure || EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon)
		{
			// The "now/total" repeat text appears only in Adventure or Dungeon and only when a
			// repeat count is set. It is hidden in every other case.
			if (EpicTales.s_Instance.m_iRepeatCnt > 0)
			{
				repeatInfo.SetActive(true);
				repeatText.text = string.Format(Translation.GetStr(6088), EpicTales.s_Instance.m_iNowRepeatCnt, EpicTales.s_Instance.m_iRepeatCnt);
			}
			else
			{
				repeatInfo.SetActive(false);
			}
		}
		else repeatInfo.SetActive(false);

		switch (m_GameState) {
			case eGameState.eREADY:
				// The ready timer counts down in scaled time and may end slightly below zero.
				// CheckGameState treats any value at or below zero as finished.
				if (m_fReadyTime > 0) m_fReadyTime -= Time.deltaTime;
				break;
			case eGameState.ePLAYING:
				break;
			case eGameState.ePAUSE:
				break;
			case eGameState.eGAMEOVER:
				break;
			case eGameState.eSTAGECLEAR:
				break;
			case eGameState.eGIVEUP:
				break;
		}

		// Exactly one label is updated, chosen by battle kind: the dragon label, the Arena label
		// or the default label. All three use the same formatting and blinking.
		if( IsDragonBattle() ) {
			if( mt_AbyssRoundTime != null ) {
				float time = fRoundTime;

				string str1 = string.Empty;
				string str2 = string.Empty;
				// The red colour is chosen before the clamp to zero, so an overrun timer is still
				// shown in red.
				if( time < 30.0f ) {
					str1 = "<color=red>";
					str2 = "</color>";
				}

				if( time < 0f ) {
					time = 0f;
				}

				// Shows minutes and seconds. For example, 75.4 becomes "01:15", and 25 becomes
				// "<color=red>00:25</color>".
				string str = string.Format( "{0}{1:00}:{2:00}{3}", str1, (int)( time / 60 ), (int)( time % 60 ), str2 );
				mt_AbyssRoundTime.text = str;

				// Under ten seconds the label blinks: hidden for 0.3 s, then shown for 0.7 s. When
				// m_fBlink drops below zero, the label's current visibility picks the next phase.
				// m_fBlink is shared by all three labels.
				if( time < 10f ) {
					m_fBlink -= Time.deltaTime;
					if( m_fBlink < 0 ) {
						if( mt_AbyssRoundTime.enabled ) {
							m_fBlink = 0.3f;
							mt_AbyssRoundTime.enabled = false;
						}
						else {
							m_fBlink = 0.7f;
							mt_AbyssRoundTime.enabled = true;
						}
					}
				}
				else {
					// The label is forced visible at ten seconds or more, so a blink never leaves
					// it hidden.
					mt_AbyssRoundTime.enabled = true;
				}
			}
		}
		else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena)
		{
			// Arena uses its own label with the same colour, clamp and blink rules.
			if (mt_ArenaRoundTime != null)
			{
				float time = fRoundTime;

				string str1 = string.Empty;
				string str2 = string.Empty;
				if (time < 30.0f)
				{
					str1 = "<color=red>";
					str2 = "</color>";
				}

				if (time < 0f)
				{
					time = 0f;
				}

				string str = string.Format("{0}{1:00}:{2:00}{3}", str1, (int)(time / 60), (int)(time % 60), str2);
				mt_ArenaRoundTime.text = str;

				if (time < 10f)
				{
					m_fBlink -= Time.deltaTime;
					if (m_fBlink < 0)
					{
						if (mt_ArenaRoundTime.enabled)
						{
							m_fBlink = 0.3f;
							mt_ArenaRoundTime.enabled = false;
						}
						else
						{
							m_fBlink = 0.7f;
							mt_ArenaRoundTime.enabled = true;
						}
					}
				}
				else
				{
					mt_ArenaRoundTime.enabled = true;
				}
			}
		}
		else {
			// All other battles use the default label with the same rules.
			if( mt_RoundTime != null ) {
				float time = fRoundTime;

				string str1 = string.Empty;
				string str2 = string.Empty;
				if( time < 30.0f ) {
					str1 = "<color=red>";
					str2 = "</color>";
				}

				if( time < 0f ) {
					time = 0f;
				}
                
				string str = string.Format( "{0}{1:00}:{2:00}{3}", str1, (int)( time / 60 ), (int)( time % 60 ), str2 );
				mt_RoundTime.text = str;

				if( time < 10f ) {
					m_fBlink -= Time.deltaTime;
					if( m_fBlink < 0 ) {
						if( mt_RoundTime.enabled ) {
							m_fBlink = 0.3f;
							mt_RoundTime.enabled = false;
						}
						else {
							m_fBlink = 0.7f;
							mt_RoundTime.enabled = true;
						}

					}
				}
				else {
					mt_RoundTime.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns false while the battle should not advance: when given up, unset, over, paused or
	/// still in eREADY. Stage or round clear returns true at once, without ticking the timer. When
	/// eREADY ends, control falls through in the same call, so the timer starts ticking on that
	/// frame.
	/// </summary>
	public bool CheckGameState() {

		if (m_GameState == eGameState.eGIVEUP) {
			return false;
		}

		if (m_GameState == eGameState.eNONE) {
			return false;
		}

		if (m_GameState == eGameState.eSTAGECLEAR) {
			return true;
		}

		if (m_GameState == eGameState.eROUNDCLEAR) {
			return true;
		}

		if (m_GameState == eGameState.eGAMEOVER) {
			return false;
		}

		if (m_GameState == eGameState.eREADY) {
			if (m_fReadyTime <= 0) {
				m_GameState = eGameState.ePLAYING;
				if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
				{
					// For these three types the real-time baseline is reset when play starts, so
					// the first real-time delta is measured from this moment.
					lastRealTime = TimeManager.realtimeSinceStartup;
				}
			}
			else {
				return false;
			}
		}

		if (m_GameState == eGameState.ePAUSE) {
			return false;
		}

		// dt is how much fRoundTime dropped in this call. It stays 0 when the timer is held, so
		// the zero-crossing test below cannot fire on that call.
		float dt = 0;

		// In test or simulation the timer runs only while m_iFinalSkillTime <= 1. Arena and the
		// raid types subtract real elapsed time, so timeScale does not affect them. When
		// m_iSpeedBattle is nonzero, that time is scaled by c_STOPTIME_WHEN_READY.
		if(bTest || bSimulation)
		{
			if(m_iFinalSkillTime <= 1f)
			{
				if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
				{
					dt = TimeManager.realtimeSinceStartup - lastRealTime;
					if(m_iSpeedBattle == 0)
						fRoundTime -= dt * 1f;
					else
						fRoundTime -= (dt *= c_STOPTIME_WHEN_READY);   // dt is what the timer lost, for the zero crossing below

					lastRealTime = TimeManager.realtimeSinceStartup;
				}
				else
				{
					dt = Time.deltaTime;
					fRoundTime -= dt;
				}
			}
			else
			{
				if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena || EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
				{
					// The baseline is still refreshed while a final skill holds the timer, so the
					// held time is not charged once the timer resumes.
					lastRealTime = TimeManager.realtimeSinceStartup;
				}
			}
		}
		else
		{
			
			// Outside test and simulation the timer runs only when m_iFinalSkillTime is at most 0,
			// in scaled time.
			if (m_iFinalSkillTime <= 0) {
				dt = Time.deltaTime;
				fRoundTime -= dt;
			}
		}

		// This is true only on the call where the timer crosses zero. For example, 0.01 minus dt
		// 0.02 gives -0.01, and -0.01 + 0.02 >= 0. On the next call, -0.03 + 0.02 < 0, so it
		// fails. On timeout every living hero is set to 0 HP and killed, which leads to the
		// all-heroes-dead check.
		if( fRoundTime < 0 && fRoundTime + dt >= 0 ) {
			for( int i = 0; i < m_HeroCharList.Length; i++ ) {
				if( m_HeroCharList[i] != null && m_HeroCharList[i].IsDead() == false ) {
					m_HeroCharList[i].Hp = 0;
					m_HeroCharList[i].SetDead( false );
				}
			}

			if(EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
			{
				// On a GoldenIslands timeout, every mercenary hero vnum is set to 0.
				for(int i = 0; i < EpicTales.s_Instance.m_mercernaryHeroVnum.Length; i++) {
					EpicTales.s_Instance.m_mercernaryHeroVnum[i] = 0;
				}
			}
			// On a BossRaid timeout, beforeSpeedBattle is called in both branches. Only when
			// bLockBtn is set is timeScale also scaled. The pause panel is then closed.
			if( EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid ) {
				if( s_Instance.bLockBtn ) {
					s_Instance.beforeSpeedBattle();
					Time.timeScale *= c_STOPTIME_WHEN_READY;
				}
				else {
					s_Instance.beforeSpeedBattle();
					
				}
				s_Instance.pausePanel.SetActive( false );
			}
		}

		// The hero wipe is checked first, so if both sides die on the same frame the battle counts
		// as a game over. The tutorial never ends this way.
		if ( IsAllHeroDead () && EpicTales.s_Instance.stageInfo.stageType != eStageType.tutorial ) {
			m_GameState = eGameState.eGAMEOVER;
			GameOver (); // 게임오버를 미리 처리.
		} else if (IsAllEnemyDead ()) { 

			// 지속시간이 남은 전투
			if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon
				|| EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland
                || (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure && GetCameraMove())
				|| EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland || EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting || EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange) {
				// For these types the round ends only once iTotalMonster reaches 0. Until then an
				// empty field just returns true and waits for more monsters.
				if (iTotalMonster > 0) {
					return true;
				}
            } else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss || EpicTales.s_Instance.stageInfo.stageType == eStageType.BossRaid || EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
            {
				// Abyss and raid battles never reach the round or stage logic below. AbyssBossDie
				// runs once, guarded by bAbyssEnd.
				if (bAbyssEnd == false) {
					AbyssBossDie ();
				}
				return true;
			} else if (EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial) {
				// In round 0 the tutorial waits for remaining monsters like the types above. In
				// any later round it clears the stage once, guarded by bTutorialEnd, which
				// TutorialEnd sets.
				if (s_Instance.roundCount == 0) {
					if (iTotalMonster > 0) {
						return true;
					}
				} else {
					if (bTutorialEnd == false) {
						m_GameState = eGameState.eSTAGECLEAR;
						StartCoroutine (TutorialEnd (2.0f));
					}
					return true;
				}
			}

			// The mode flags pick how the round count is judged: simulation, test, live, or a
			// fixed three rounds for all other cases.
			if (bSimulation) {
				if( roundCount + 1 >= 1 ) { // 모두 라운드를 완료.
					m_GameState = eGameState.eSTAGECLEAR;
					GameEnd ();
				} else {
					m_GameState = eGameState.eROUNDCLEAR;
					RoundEnd ();
				}
			} else if( bTest ) {

				// In test mode GoldenIslands always ends as a round clear, never as a stage clear.
				if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
				{
					m_GameState = eGameState.eROUNDCLEAR;
					RoundEnd();
				}
				else if (roundCount + 1 >= EpicTales.s_Instance.stageInfo.roundInfo.Count) { // 모두 라운드를 완료.
					m_GameState = eGameState.eSTAGECLEAR;
					GameEnd();
				} else {
					m_GameState = eGameState.eROUNDCLEAR;
					RoundEnd();
				}
			} else if (bLive) {
				if (EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
				{
					// In live mode GoldenIslands skips RoundEnd's hero and summon cleanup and goes
					// straight to the end routine.
					m_GameState = eGameState.eROUNDCLEAR;
					StartGameEnd();
					return true;
				}

				if ( roundCount + 1 >= EpicTales.s_Instance.stageInfo.roundInfo.Count ) { // 모두 라운드를 완료.
					m_GameState = eGameState.eSTAGECLEAR;
					GameEnd();
				} else {
					m_GameState = eGameState.eROUNDCLEAR;
					RoundEnd();
				}
			} else {
				// Outside the other modes, three rounds are assumed, so roundCount 2 ends the
				// stage.
				if( roundCount + 1 >= 3 ) { // 모두 라운드를 완료.
					m_GameState = eGameState.eSTAGECLEAR;
					GameEnd(); 
				} else {
					m_GameState = eGameState.eROUNDCLEAR;
					RoundEnd();
				}
			}
		}
		// true means the battle is running or has just moved into an end state this call.
		return true;
	}

	/// <summary>
	/// Runs the tutorial finale in order. It sets bTutorialEnd, plays the clear action for living
	/// heroes, then dialogue 6, a camera shake and dialogue 7. Last, it spawns the prologue prefab
	/// and destroys the player objects.
	/// </summary>
	IEnumerator TutorialEnd( float time ) {
		bTutorialEnd = true;
		for (int i = 0; i < m_HeroCharList.Length; i++) {
			if (m_HeroCharList [i] == null)
				continue;
			
			if (m_HeroCharList [i].IsDead ())
				continue;
			else {
				m_HeroCharList [i].RoundClear (true);
			}
		}
		yield return new WaitForSeconds (time);

		EpicTales.s_Instance.tutorialMgr.SetDialogueData(6, false);
		// Polls every frame until the tutorial manager reports the dialogue has ended.
		while(!EpicTales.s_Instance.tutorialMgr.dialogueEnd) {
			yield return null;
		}

		originAmount = cameraMainTrans.localPosition;
		Transform trans = cameraMainTrans;
		bool bShake = false;
		float fShakeTime = 2f;
		// Moves the camera 0.1 up or down on y every 0.05 s for 2 s, which is 40 steps. It then
		// restores the saved position.
		while( fShakeTime > 0f ) {
			bShake = !bShake;
			fShakeTime -= 0.05f;
			if( bShake ) {
				trans.localPosition = originAmount - new Vector3( 0f, 0.1f, 0f );
			}
			else {
				trans.localPosition = originAmount + new Vector3( 0f, 0.1f, 0f );
			}
			yield return new WaitForSeconds( 0.05f );
		}
		trans.localPosition = originAmount;

		EpicTales.s_Instance.tutorialMgr.SetDialogueData(7, false);
		while(!EpicTales.s_Instance.tutorialMgr.dialogueEnd) {
			yield return null;
		}

		GameObject prefab = BundleResources.Load("Prefabs/Battle/EarthDragon_Prologue") as GameObject;
		GameObject obj = (GameObject)Object.Instantiate(prefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		// Destroys the player objects after the prologue prefab is spawned. Null entries are
		// skipped, but no entry is removed from the list.
		for( int i = 0; i < arrPlayerList.Count; i++ ) {
			CharObj obj1 = arrPlayerList[i];
			if( obj1 == null ) {
				continue;
			}
			Object.DestroyObject( obj1.gameObject );
		}
	}

	/// <summary>
	/// Survivors play the non-final clear action and lose their revive flag. Enemy summons are then
	/// cleaned up, area effects are cleared, and the end routine starts.
	/// </summary>
	void RoundEnd () {
		for (int i = 0; i < m_HeroCharList.Length; i++) {
			if (m_HeroCharList [i] == null)
				continue;
			
			if (m_HeroCharList [i].IsDead ())
				continue;
            else
            {
                m_HeroCharList[i].RoundClear(false);
                if( m_HeroCharList[i].IsReviveTarget )
                    m_HeroCharList[i].IsReviveTarget = false;
            }
        }

		for (int i = 0; i < m_EnemyCharList.Length; i++) {
			if (m_EnemyCharList [i] == null)
				continue;
			
			CharObj team = m_EnemyCharList [i];

			for (int j = 0; j < team.summonList.Count; j++) {

				// Extinction summons and the listed earth dragon parts are extinguished if still
				// alive. Other summons are cleared unless their owner is alive and bWithDead is
				// set, in which case they are left as they are.
				if (team.summonList[j].summonData.bExtinction ||
					team.summonList[j].m_iVnum == (int)eNpcVnum.Earth_Dragon_ss || team.summonList[j].m_iVnum == (int)eNpcVnum.Earth_Dragon_bottom || team.summonList[j].m_iVnum == (int)eNpcVnum.Earth_Dragon_head) {
					if (!team.summonList[j].IsDead ()) {
						team.summonList [j].SetExtinction (null);
					}
				} else {
					if (!team.IsDead () && team.summonList [j].summonData.bWithDead) {
						continue;
					}
					team.summonList[j].RoundClear(false);
				}
			}
		}
        AOEObserver.Instance.RemoveAll();
        StartGameEnd();
	}

	/// <summary>
	/// Resets the speed-battle setting. It then records every hero's activity, including dead
	/// heroes, and plays the final clear action for survivors while counting them.
	/// </summary>
	void GameEnd() {
        m_iSpeedBattle = 0;

        // Row n-1 holds the victory animation indices for n surviving heroes. For example, three
        // survivors use {0,3,4}.
        List<int[]> tt = new List<int[]>();
		tt.Add(new int[]{0});
		tt.Add(new int[]{1,2});
		tt.Add(new int[]{0,3,4});
		tt.Add(new int[]{1,2,5,6});
		tt.Add(new int[]{0,3,4,7,8});
		tt.Add(new int[]{1,2,5,6,9,10});

		int aliveCount = 0;
		for (int i = 0; i < m_HeroCharList.Length; i++) {
			if (m_HeroCharList [i] == null)
				continue;

			if (m_HeroCharList [i].activityRecord == null) {
				DBG.LogWarning ("not found activity record");
			} else {
				m_HeroCharList [i].activityRecord.vnum = m_HeroCharList [i].m_iVnum;
				m_HeroCharList [i].activityRecord.friendHero = m_HeroCharList [i].bFriendHero;
				heroRecordList.Add (m_HeroCharList [i].activityRecord);
			}

			if (m_HeroCharList [i].IsDead ())
				continue;
			else {
				m_HeroCharList [i].RoundClear (true);

				if (m_HeroCharList [i].IsReviveTarget)
					m_HeroCharList [i].IsReviveTarget = false;
				
				aliveCount++;
			}
		}

		int[] anim = tt[aliveCount-1]; // 한명 = 0, 두명 = 1 2, 세명 = 0 3 4, 네명 = 1 2 5 6, 다섯명 = 0 3 4 7 8, 여섯명 = 1 2 5 6 9 10
		int index = 0;
		// The records are sorted by SortDamageHero. Each record is matched to its hero by vnum and
		// friend flag. A dead match is skipped without using an animation slot. The first living
		// match gets anim[0] and the true flag.
		List<HeroActivityRecord> sortedList = new List<HeroActivityRecord> (heroRecordList);

		// 데미지 순 정렬하여, 애니메이션 설정.
		sortedList.Sort (new SortDamageHero ());

		for (int i = 0; i < sortedList.Count; i++) {
			for (int j = 0; j < m_HeroCharList.Length; j++) {
				if (m_HeroCharList [j] == null)
					continue;
				
				if (sortedList [i].vnum == m_HeroCharList [j].m_iVnum && sortedList [i].friendHero == m_HeroCharList [j].bFriendHero) {

					if (m_HeroCharList [j].IsDead())
						break;
					
					m_HeroCharList [j].VictroyAnim (anim[index], index == 0 ? true : false);
					index++;
					break;
				}
			}
		}
		// Handles enemy summons like RoundEnd, but with the final clear action.
		for (int i = 0; i < m_EnemyCharList.Length; i++) {
			if (m_EnemyCharList [i] == null)
				continue;
			
			CharObj team = m_EnemyCharList [i];
			for (int j = 0; j < team.summonList.Count; j++) {

				if (team.summonList[j].summonData.bExtinction ||
					team.summonList[j].m_iVnum == (int)eNpcVnum.Earth_Dragon_ss || team.summonList[j].m_iVnum == (int)eNpcVnum.Earth_Dragon_bottom || team.summonList[j].m_iVnum == (int)eNpcVnum.Earth_Dragon_head) {
					if (!team.summonList[j].IsDead ()) {
						team.summonList [j].SetExtinction (null);
					}
				} else {
					if (!team.IsDead () && team.summonList [j].summonData.bWithDead)
						continue;

					team.summonList [j].RoundClear (true);
				}
			}
		}

		for (int i = 0; i < arrMonsterList.Count; i++) {
			CharObj obj = arrMonsterList [i];
			if (obj == null)
				continue;
			// Any monster-list summon without bWithDead that is still alive is extinguished,
			// except vnum 1207.
			if (obj.IsSummon () && !obj.summonData.bWithDead) {
				if (obj.m_iVnum != 1207 && !obj.IsDead ()) {
					obj.SetExtinction (null);
				}
			}
		}
        AOEObserver.Instance.RemoveAll();
		StartGameEnd();
	}

	/// <summary>
	/// Records every hero's activity on defeat. Surviving enemies play the final clear action and
	/// lose their revive flag before the end routine starts.
	/// </summary>
	void GameOver() {
        m_iSpeedBattle = 0;

        for (int i = 0; i < m_HeroCharList.Length; i++) {
			if (m_HeroCharList [i] == null)
				continue;

			if (m_HeroCharList [i].activityRecord == null) {
				DBG.LogWarning ("not found activity record");
			} else {
				m_HeroCharList [i].activityRecord.vnum = m_HeroCharList [i].m_iVnum;
				m_HeroCharList [i].activityRecord.friendHero = m_HeroCharList [i].bFriendHero;
				heroRecordList.Add (m_HeroCharList [i].activityRecord);
			}
		}
		for (int i = 0; i < m_EnemyCharList.Length; i++) {
			if (m_EnemyCharList [i] == null)
				continue;

			if (m_EnemyCharList [i].IsDead ())
				continue;
			else {
				m_EnemyCharList [i].RoundClear (true);

				if (m_EnemyCharList [i].IsReviveTarget)
					m_EnemyCharList [i].IsReviveTarget = false;
			}
		}
        AOEObserver.Instance.RemoveAll();
		StartGameEnd();
	}

	/// <summary>
	/// Starts CoGameEnd only while coGameEndRoutine is null, so repeated calls from the end paths
	/// start it at most once.
	/// </summary>
	public void StartGameEnd() {
		if (coGameEndRoutine == null) {
			coGameEndRoutine = CoGameEnd ();
			StartCoroutine (coGameEndRoutine);
		}
	}
}
