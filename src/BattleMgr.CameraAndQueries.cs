/*
 * Runs the battle's camera and state side of BattleMgr. DungeonCameraMove is a long-lived
 * coroutine that scrolls the camera right to follow the leftmost living fighter. CoEndFinalSkill
 * and CoAbyssEndFinalSkill play out a final skill by counting down the shared m_iFinalSkillTime
 * each frame, switching overlays, panels, render layers and character animations at fixed
 * thresholds. While that timer is above zero the camera coroutine and IsGolbalPassiveSure treat
 * the battle as paused. The query helpers read m_GameState and the hero and enemy arrays, and the
 * kill-point methods keep running scores and labels in step through currIncPoint, killCount and
 * totalKillPoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public partial class BattleMgr : MonoBehaviour
{
	/// <summary>
	/// Camera state machine: Stop looks for a new target, Wait holds for one second, and Move steps
	/// the camera right until it reaches the target. The coroutine only acts while the state is
	/// ePLAYING and no final skill is running. It ends only when the camera reaches the stage's
	/// right limit.
	/// </summary>
	public IEnumerator DungeonCameraMove()
	{
		eCameraMoveType cameraMoveType = eCameraMoveType.Stop;

		// Nothing moves during the ready phase. The next wait then uses scaled time, so pausing
		// timeScale also delays it.
		while(m_GameState == eGameState.eREADY)
		{
			yield return null;
		}

		yield return new WaitForSeconds (4.0f);

		while(true)
		{
			if(m_GameState == eGameState.ePLAYING && m_iFinalSkillTime <= 0 )
			{
				if(cameraMoveType == eCameraMoveType.Stop)
				{
					yield return null;
					// The 999 start value means only fighters left of x = 999 can be picked. If
					// every fighter is dead or missing, findObj stays null and the state does not
					// change.
					float fPos = 999.0f;
					CharObj findObj = null;
					for (int i = 0; i < m_HeroCharList.Length; i++)
					{
                        CharObj obj = m_HeroCharList[i];
						if (obj == null || obj.IsDead())
						{
							continue;
						}

						if(fPos > obj.transform.position.x)
						{
							fPos = obj.transform.position.x;
							findObj = obj;
						}
					}

					for (int i = 0; i < m_EnemyCharList.Length; i++)
					{
                        CharObj obj = m_EnemyCharList[i];
                        if (obj == null || obj.IsDead())
						{
							continue;
						}

						if(fPos > obj.transform.position.x)
						{
							fPos = obj.transform.position.x;
							findObj = obj;
						}
					}

					if(findObj != null)
					{
						// The camera target sits 6.5 units right of the leftmost fighter. For
						// example, a fighter at x = 3 gives a target of x = 9.5. Targets at x <= 0
						// never start a move.
						UnityEngine.Vector3 pos = new Vector3(6.5f + findObj.transform.position.x, cameraPos.y , cameraPos.z);

						if(pos.x > 0 )
						{
							// This compares the whole vector, so a change in y or z alone would
							// also start the Wait step.
							if(movePos != pos)
								cameraMoveType = eCameraMoveType.Wait;
						}
					}
				}
				else if(cameraMoveType == eCameraMoveType.Wait)
				{
					yield return new WaitForSeconds(1.0f);
					cameraMoveType = eCameraMoveType.Move;
				}
				else if(cameraMoveType == eCameraMoveType.Move) {
					yield return null;
					float fPos = 999.0f;
					CharObj findObj = null;
					for (int i = 0; i < m_HeroCharList.Length; i++)
					{
                        CharObj obj = m_HeroCharList[i];
                        if (obj == null || obj.IsDead())
						{
							continue;
						}

						// Fighters 10 or more units left of the camera are ignored here, unlike in
						// Stop. For example, with the camera at x = 20, a fighter at x = 10 is
						// skipped because 10 - 20 = -10.
						if(obj.transform.position.x - cameraPos.x <= -10.0f)
						{
							continue;
						}

						if(fPos > obj.transform.position.x)
						{
							fPos = obj.transform.position.x;
							findObj = obj;
						}
					}

					for (int i = 0; i < m_EnemyCharList.Length; i++)
					{
                        CharObj obj = m_EnemyCharList[i];
                        if (obj == null || obj.IsDead())
						{
							continue;
						}

						if(obj.transform.position.x - cameraPos.x <= -10.0f)
						{
							continue;
						}

						if(fPos > obj.transform.position.x)
						{
							fPos = obj.transform.position.x;
							findObj = obj;
						}
					}

					// When no fighter qualifies, or a final skill has started, the machine falls
					// back to Stop.
					if(findObj != null && m_iFinalSkillTime <= 0.0f)
					{
                        UnityEngine.Vector3 tempPos = UnityEngine.Vector3.zero;
                        // cameraPos is overwritten with the target first. The branches below then
                        // move the real transform toward it and copy the result back.
                        cameraPos = new Vector3(6.5f + findObj.transform.position.x, cameraPos.y, cameraPos.z);
						// If the camera is already at or past the target, it snaps straight to the
						// target, which can be a move to the left, and goes back to Stop.
						if(cameraMainTrans.position.x >= cameraPos.x )
						{
							cameraMainTrans.position = cameraPos;
							movePos = cameraPos;
							cameraMoveType = eCameraMoveType.Stop;
						}
						else
						{
                            // Only the stage types listed here and in the Adventure/tutorial
                            // branch below move the camera. For any other stage type the state
                            // stays Move and nothing happens.
                            if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
                                EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands ||
                                EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
                                EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland ||
                                EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
                                EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
                            {
                                if (UnityEngine.Time.timeScale > 0)
                                {
                                    // Moves 2.5 units per second of smoothed frame time. For
                                    // example, at 0.02 s per frame the camera moves 0.05 units.
                                    // With timeScale 0 it stays put.
                                    tempPos = cameraMainTrans.position + cameraMainTrans.right * 2.5f * UnityEngine.Time.smoothDeltaTime;
                                }
                                else
                                {
                                    tempPos = cameraMainTrans.position;
                                }

                                if (tempPos.x >= cameraPos.x)
                                {
                                    cameraMainTrans.position = cameraPos;
                                }
                                else
                                {
                                    cameraMainTrans.position = tempPos;
                                }


                                // Clamps to the right edge of these stages. The exact 34.0f stored
                                // here is what the equality check below depends on.
                                if (tempPos.x > 34.0f)
                                {
                                    cameraMainTrans.position = new Vector3(34.0f, cameraPos.y, cameraPos.z);
                                }

                                cameraPos = cameraMainTrans.position;
                                movePos = cameraPos;
                                // The victory anchor, audio box, enemy spawn anchor (12 units
                                // ahead) and box (6.49 units ahead) follow the camera's x each
                                // frame, so they stay in view.
                                victoryPoints[0].transform.parent.position = new Vector3(cameraPos.x, victoryPoints[0].transform.parent.position.y, victoryPoints[0].transform.parent.position.z);
                                EpicTales.s_Instance.m_audioBoxMgr.gameObject.transform.position = new Vector3(cameraPos.x, 0, 0);
                                dungeonEnemyPoints[0].transform.parent.position = new Vector3(12.0f + cameraPos.x, dungeonEnemyPoints[0].transform.parent.position.y, dungeonEnemyPoints[0].transform.parent.position.z);
                                boxObj.transform.position = new Vector3(6.49f + cameraPos.x, boxObj.transform.position.y, boxObj.transform.position.z);

                                if (cameraPos.x == 34.0f)
                                {
                                    // Reaching the edge ends the coroutine, and the camera never
                                    // follows fighters again in this battle.
                                    break;
                                }
                            }
                            else
                            {
                                if (EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
                                    EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial)
                                {
                                    if (UnityEngine.Time.timeScale > 0)
                                    {
                                        tempPos = cameraMainTrans.position + cameraMainTrans.right * 2.5f * UnityEngine.Time.smoothDeltaTime;
                                    }
                                    else
                                    {
                                        tempPos = cameraMainTrans.position;
                                    }

                                    if (tempPos.x >= cameraPos.x)
                                    {
                                        cameraMainTrans.position = cameraPos;
                                    }
                                    else
                                    {
                                        cameraMainTrans.position = tempPos;
                                    }


                                    // These stage types use x = 6 as the right edge instead of 34.
                                    if (tempPos.x > 6.0f)
                                    {
                                        cameraMainTrans.position = new Vector3(6.0f, cameraPos.y, cameraPos.z);
                                    }

                                    cameraPos = cameraMainTrans.position;
                                    movePos = cameraPos;
                                    victoryPoints[0].transform.parent.position = new Vector3(cameraPos.x, victoryPoints[0].transform.parent.position.y, victoryPoints[0].transform.parent.position.z);
                                    EpicTales.s_Instance.m_audioBoxMgr.gameObject.transform.position = new Vector3(cameraPos.x, 0, 0);
                                    dungeonEnemyPoints[0].transform.parent.position = new Vector3(12.0f + cameraPos.x, dungeonEnemyPoints[0].transform.parent.position.y, dungeonEnemyPoints[0].transform.parent.position.z);
                                    boxObj.transform.position = new Vector3(6.49f + cameraPos.x, boxObj.transform.position.y, boxObj.transform.position.z);

                                    if (cameraPos.x == 6.0f)
                                    {
                                        break;
                                    }
                                }
                            }
						}
					}
					else
					{
						cameraMoveType = eCameraMoveType.Stop;
					}
				}
			}
			else
			{
				yield return null;
			}
		}
	}


    /// <summary>
    /// Plays out a final skill. It runs an optional one-second real-time freeze for a hero's full
    /// effect, then ticks m_iFinalSkillTime down each frame, switching effects at 1.3, 1, 0.5 and
    /// 0. It expects m_iFinalSkillTime to be set above 1.3 before it starts, and leaves it at 0
    /// when done.
    /// </summary>
    IEnumerator CoEndFinalSkill()
    {
        bSkillFinal = m_bSkillFinalEff;

        // Monster casters never get the full effect, even when the effect flag is on.
        if (finalObj.IsMonster())
        {
            bSkillFinal = false;
        }
        
        if (bSkillFinal){
            // Freezes game time for one real second while the character background and sound play.
            // The timing uses TimeManager.realtimeSinceStartup, because scaled time stands still
            // while timeScale is 0.
            UnityEngine.Time.timeScale = 0;
            finalObj.m_SoundPlayer.FinalSound(true);
            MaxFinalSkillMgr.s_Instance.InitCharBg(finalObj.baseObj.heroElement.heroID);
            float fCharTime = TimeManager.realtimeSinceStartup;
            while (true)
            {
                yield return null;
                if (TimeManager.realtimeSinceStartup - fCharTime > 1.0f)
                {
                    break;
                }
            }
            UnityEngine.Time.timeScale = 1;
            finalObj.m_SoundPlayer.FinalSound(false);

            MaxFinalSkillMgr.s_Instance.InitMaxFinal(finalObj);
        }
        else
        {
            // Without the full effect, the simple manager runs instead, and the skill name panel
            // replaces the HUD.
            simpleFinalMgr.InitMaxFinal(finalObj);
        }
        maxFinal = true;
        if (!bSkillFinal)
        {
            skillNamePanel.SetActive(true);
            hudPanel.SetActive(false);
        }
        float fInitTime = 0;

        float fRealTime = TimeManager.realtimeSinceStartup;
        while(true)
        {
            fRealTime = TimeManager.realtimeSinceStartup;
            if ( bTest || bSimulation )
            {
                if(m_iFinalSkillTime == 2)
                {
                    fInitTime = 0;
                }
                
                if ( finalChar != null )
                {
                    float fDeltaTime = TimeManager.realtimeSinceStartup - fRealTime;
                    fInitTime += fDeltaTime;
                    if(fInitTime >= 0.2f)
                    {
                        movePos = cameraPos;
                    }
                }
            }

            // Counts down in scaled time, so the effect slows or stops along with timeScale.
            m_iFinalSkillTime -= UnityEngine.Time.deltaTime;
            // The timer is pinned at 1.3 each frame until one of the branches below clears
            // maxFinal and starts the manager's end timing. Only after that can the countdown go
            // below 1.3.
            if (m_iFinalSkillTime <= 1.3f && maxFinal)
            {
                m_iFinalSkillTime = 1.3f;
                if (MaxFinalSkillMgr.s_Instance.gameObject.activeSelf)
                {
                    maxFinal = false;
                    MaxFinalSkillMgr.s_Instance.InitFinalTime();
                }
                else if (!bSkillFinal)
                {
                    maxFinal = false;
                    simpleFinalMgr.InitFinalTime();
                }
            }

			// From 1 second down, in test or simulation mode, characters play their end-of-skill
			// animations once the dark overlay is up. Characters in the FINAL skill's target list
			// get the special or hit variant, and everyone else except the caster gets the plain
			// one.
			if(  m_iFinalSkillTime <= 1 && finalChar == null )
			{
				if ( bTest || bSimulation )
				{
                    if (finalBgImage.gameObject.activeSelf)
                    {
                        List<CharObj> objList = finalObj.baseObj.GetSkill(eSkillType.FINAL).objList;

                        for (int i = 0; i < arrPlayerList.Count; i++)
						{
							if (arrPlayerList[i] == null)
							{
								continue;
							}

							if( objList.Contains(arrPlayerList[i]) )
							{
                                if (MaxFinalSkillMgr.s_Instance.finalSkill)
                                {
                                    arrPlayerList[i].SpecialAnimation();
                                }
                                else
                                {
                                    arrPlayerList[i].FinalAnimation(1,false,true);
                                }
							}
                            else if (finalObj != arrPlayerList[i])
							{
								arrPlayerList[i].FinalAnimation(1,false,false);
							}
						}

                        for (int i = 0; i < arrMonsterList.Count; i++)
						{
							if (arrMonsterList[i] == null)
							{
								continue;
							}

							if( objList.Contains(arrMonsterList[i]) )
							{
                                if (MaxFinalSkillMgr.s_Instance.finalSkill)
                                {
                                    arrMonsterList[i].SpecialAnimation();
                                }
                                else
                                {
                                    arrMonsterList[i].FinalAnimation(1,false,true);
                                }
							}
                            else if (finalObj != arrMonsterList[i])
                            {
                                arrMonsterList[i].FinalAnimation(1,false,false);
                            }
						}
                    }

                    if (!bSkillFinal)
                    {
                        hudPanel.SetActive(true);
                    }

					// In the last half second, movePos is reset to cameraPos.
					if(m_iFinalSkillTime <= 0.5f)
					{
						movePos = cameraPos;
					}
				}
				else
				{
                    // Outside test and simulation, this branch only keeps the overlay at 0.82
                    // alpha and the HUD hidden, and animations are left to the cleanup after the
                    // loop.
                    if (!bSkillFinal)
                    {
                        finalBgImage.color = new UnityEngine.Color(0, 0, 0, 0.82f);
                    }

                    finalBgImage.gameObject.SetActive(true);
                    if (!bSkillFinal)
                    {
                        hudPanel.SetActive(false);
                    }
				}
			}
			else if (finalChar == null)
			{
				if(bTest || bSimulation)
				{
                    if (!bSkillFinal)
                    {
                        finalBgImage.color = new UnityEngine.Color(0, 0, 0, 0.82f);
                    }
					finalBgImage.gameObject.SetActive(true);
				}
			}

			// At zero the overlay and panels are restored and the timer is forced to exactly 0.
			// That value is what lets DungeonCameraMove and IsGolbalPassiveSure resume.
			if(m_iFinalSkillTime <= 0 )
			{
				{
					finalBgImage.color = new UnityEngine.Color(0,0,0,1.0f);
					finalBgImage.gameObject.SetActive(false);
                    if (!bSkillFinal)
                    {
                        skillNamePanel.SetActive(false);
                        hudPanel.SetActive(true);
                    }
				}
				
				m_iFinalSkillTime = 0;
				break;
			}

			yield return null;
		}

   		// A culling mask of 1 leaves only layer 0 visible to the main camera.
   		UnityEngine.Camera.main.cullingMask = 1;
        MaxFinalSkillMgr.s_Instance.gameObject.SetActive(false);


		// A round clear goes on to the next speed battle. A finished battle (game over, give up or
		// stage clear) has timeScale restored to 1.
		if(IsRoundClear())
		{
			beforeSpeedBattle();
		}
		else
		{
			if(IsFinish())
			{
				UnityEngine.Time.timeScale = 1;
			}
		}

		// This cleanup runs after the loop whatever the last frame did. Every non-null hero and
		// monster is set back to FinalAnimation(1,false,false).
		finalBgImage.color = new UnityEngine.Color(0,0,0,1.0f);
		finalBgImage.gameObject.SetActive(false);
        if (!bSkillFinal)
        {
            skillNamePanel.SetActive(false);
            hudPanel.SetActive(true);
        }
		m_iFinalSkillTime = 0;
        if (bTest || bSimulation)
        {
            movePos = cameraPos;
        }
        
        for (int i = 0; i < arrPlayerList.Count; i++)
		{
			if (arrPlayerList[i] == null)
			{
				continue;
			}
			
			arrPlayerList[i].FinalAnimation(1,false,false);
		}
		
		for (int i = 0; i < arrMonsterList.Count; i++)
		{
			if (arrMonsterList[i] == null)
			{
				continue;
			}
			
			arrMonsterList[i].FinalAnimation(1,false,false);
		}
    }

    /// <summary>
    /// Abyss version of the final-skill sequence. The boss is always taken from enemy slot 0, and
    /// that slot has no null check here. Unlike CoEndFinalSkill, it also switches the render layers
    /// of the background objects and plays boss animations while the timer is above 1 second.
    /// </summary>
    IEnumerator CoAbyssEndFinalSkill()
    {
		bSkillFinal = m_bSkillFinalEff;

		if (finalObj.IsMonster())
		{
			bSkillFinal = false;
		}
		
		if (bSkillFinal){
			UnityEngine.Time.timeScale = 0;
			finalObj.m_SoundPlayer.FinalSound(true);
			MaxFinalSkillMgr.s_Instance.InitCharBg(finalObj.baseObj.heroElement.heroID);
			float fCharTime = TimeManager.realtimeSinceStartup;
			while (true)
			{
				yield return null;
				if (TimeManager.realtimeSinceStartup - fCharTime > 1.0f)
				{
					break;
				}
			}
			UnityEngine.Time.timeScale = 1;
			finalObj.m_SoundPlayer.FinalSound(false);

			MaxFinalSkillMgr.s_Instance.InitMaxFinal(finalObj);
		}
		else
		{
			simpleFinalMgr.InitMaxFinal(finalObj);
		}
		maxFinal = true;
		if (!bSkillFinal)
		{
			skillNamePanel.SetActive(true);
			hudPanel.SetActive(false);
		}
		float fInitTime = 0;
		
		float fRealTime = TimeManager.realtimeSinceStartup;
		while(true)
		{
			fRealTime = TimeManager.realtimeSinceStartup;
			if ( bTest || bSimulation )
			{
				if(m_iFinalSkillTime == 2)
				{
					fInitTime = 0;
				}
				
				if ( finalChar != null )
				{
					float fDeltaTime = TimeManager.realtimeSinceStartup - fRealTime;
					fInitTime += fDeltaTime;
					if(fInitTime >= 0.2f)
					{
						movePos = cameraPos;
					}
				}
			}

            m_iFinalSkillTime -= UnityEngine.Time.deltaTime;
            if (m_iFinalSkillTime <= 1.3f && maxFinal)
            {
                m_iFinalSkillTime = 1.3f;
                if (MaxFinalSkillMgr.s_Instance.gameObject.activeSelf)
                {
                    maxFinal = false;
                    MaxFinalSkillMgr.s_Instance.InitFinalTime();
                }
                else if (!bSkillFinal)
                {
                    maxFinal = false;
                    simpleFinalMgr.InitFinalTime();
                }
            }

			// Before the 1-second mark, the full effect moves the ground to the "Special" layer
			// and starts the boss's special animation. Otherwise, in test or simulation mode, it
			// shows a 0.52-alpha overlay over the "Default" background.
			if(  m_iFinalSkillTime > 1 && finalChar == null )
			{
				if(bSkillFinal)
				{
					AbyssGroundLayer("Special");
					m_EnemyCharList[0].FinalAnimation(0,true,true);
				}
				else
				{
					// 보스 타워 배경 처리
					if ( bTest || bSimulation )
					{
						AbyssBgLayer("Default");
						m_EnemyCharList[0].FinalAnimation(0,true,false);
						
						finalBgImage.color = new UnityEngine.Color(0,0,0,0.52f);
						finalBgImage.gameObject.SetActive(true);
					}
					// 보스 캐스팅 모션
					for (int i = 0; i < arrPlayerList.Count; i++)
					{
						if (arrPlayerList[i] == null)
						{
							continue;
						}
						if (arrPlayerList[i] != finalObj)
						{
							m_EnemyCharList[0].FinalAnimation(0,true,false);
													
						}
					}
				}
			}
			else if(  m_iFinalSkillTime <= 1 && finalChar == null )
			{
				// The branch depends on MaxFinalSkillMgr.finalSkill. When it is false, the layers
				// reset to "Default" and the boss, the caster and the other heroes play their end
				// animations. When it is true and the full effect is on, the ground stays on
				// "Special" and the caster, boss and targeted heroes play the special animation.
				if ( bTest || bSimulation )
				{
					if (!MaxFinalSkillMgr.s_Instance.finalSkill)
					{
						AbyssBgLayer("Default");
						if (bSkillFinal)
						{
							finalObj.FinalAnimation(1,false,false);
						}
						m_EnemyCharList[0].FinalAnimation(1,false,false);
						List<CharObj> objList = finalObj.baseObj.GetSkill(eSkillType.FINAL).objList;
						for (int i = 0; i < arrPlayerList.Count; i++)
						{
							if (arrPlayerList[i] == null)
							{
								continue;
							}
							if (arrPlayerList[i] != finalObj)
							{
								if( objList.Contains(arrPlayerList[i]) )
								{
								
									if (MaxFinalSkillMgr.s_Instance.finalSkill)
									{
										arrPlayerList[i].FinalAnimation(1,true,false);
									}
									else
									{
										arrPlayerList[i].FinalAnimation(1,false,true);
									}
								}
								else
								{
									arrPlayerList[i].FinalAnimation(1,false,false);
								}
							}
						}
					}
					else if (bSkillFinal)
					{
						AbyssGroundLayer("Special");
						finalObj.SpecialAnimation();
						m_EnemyCharList[0].SpecialAnimation();
						List<CharObj> objList = finalObj.baseObj.GetSkill(eSkillType.FINAL).objList;
						for (int i = 0; i < arrPlayerList.Count; i++)
						{
							if (arrPlayerList[i] == null)
							{
								continue;
							}
							{
								if (finalObj != arrPlayerList[i])
								{
									if( objList.Contains(arrPlayerList[i]) )
									{
										arrPlayerList[i].SpecialAnimation();
									}
								}
							}
						}
					}

                    if (!bSkillFinal)
                    {
                        hudPanel.SetActive(true);
                    }
					if(m_iFinalSkillTime <= 0.5f)
					{
						movePos = cameraPos;
					}
				}
				else
				{
                    if (!bSkillFinal)
                    {
                        finalBgImage.color = new UnityEngine.Color(0, 0, 0, 0.82f);
                    }
					finalBgImage.gameObject.SetActive(true);
                    if (!bSkillFinal)
                    {
                        hudPanel.SetActive(false);
                    }
				}
			}
			else if (finalChar == null)
			{
				if(bTest || bSimulation)
				{
                    if (!bSkillFinal)
                    {
                        finalBgImage.color = new UnityEngine.Color(0, 0, 0, 0.82f);
                    }
					finalBgImage.gameObject.SetActive(true);
				}
			}

			if(m_iFinalSkillTime <= 0 )
			{
				{
					finalBgImage.color = new UnityEngine.Color(0,0,0,1.0f);
					finalBgImage.gameObject.SetActive(false);
                    if (!bSkillFinal)
                    {
                        skillNamePanel.SetActive(false);
                        hudPanel.SetActive(true);
                    }
				}
				
				m_iFinalSkillTime = 0;
				break;
			}
			
			yield return null;
		}
		
   		UnityEngine.Camera.main.cullingMask = 1;
		MaxFinalSkillMgr.s_Instance.gameObject.SetActive(false);
		
		
		if(IsRoundClear())
		{
			beforeSpeedBattle();
		}
		else
		{
			if(IsFinish())
			{
				UnityEngine.Time.timeScale = 1;
			}
		}
		
		finalBgImage.color = new UnityEngine.Color(0,0,0,1.0f);
		finalBgImage.gameObject.SetActive(false);
		
		if (!bSkillFinal)
		{
			skillNamePanel.SetActive(false);
			hudPanel.SetActive(true);
		}
		
		m_iFinalSkillTime = 0;
		if (bTest || bSimulation)
		{
			movePos = cameraPos;
		}
		
		for (int i = 0; i < arrPlayerList.Count; i++)
		{
			if (arrPlayerList[i] == null)
			{
				continue;
			}
			
			arrPlayerList[i].FinalAnimation(1,false,false);
		}
		
		for (int i = 0; i < arrMonsterList.Count; i++)
		{
			if (arrMonsterList[i] == null)
			{
				continue;
			}
			
			arrMonsterList[i].FinalAnimation(1,false,false);
		}
		// Besides the shared cleanup, this version also resets the boss animation and returns both
		// background objects to the "Default" layer.
		m_EnemyCharList[0].FinalAnimation(1,false,false);
		AbyssBgLayer("Default");
    }

	/// <summary>
	/// Moves both the ground renderer and the abyss background to the named layer.
	/// LayerMask.NameToLayer returns -1 for a name that isn't defined in the project.
	/// </summary>
	public void AbyssBgLayer(string layer)
	{
		rendBg.gameObject.layer = LayerMask.NameToLayer(layer);
		abyssBg.layer = LayerMask.NameToLayer(layer);
	}

	/// <summary>
	/// Moves only the ground renderer, so the abyss background keeps its current layer.
	/// </summary>
	void AbyssGroundLayer(string layer)
	{
		rendBg.gameObject.layer = LayerMask.NameToLayer(layer);
	}

	/// <summary>
	/// Counts eNONE as ready, while IsReady accepts only eREADY.
	/// </summary>
	public bool IsGameReadyState()
	{
		if(m_GameState == eGameState.eREADY || m_GameState == eGameState.eNONE)
        {
			return true;
		}

		return false;
	}
	
	public bool IsReady()
	{
		return m_GameState == eGameState.eREADY;
	}
	
	public bool IsPlaying()
	{
		return m_GameState == eGameState.ePLAYING;
	}
	
	
	public bool IsClear()
	{
		return m_GameState == eGameState.eSTAGECLEAR;
	}

	public bool IsRoundClear()
	{
		return m_GameState == eGameState.eROUNDCLEAR;
	}
	
	/// <summary>
	/// Includes round clear, while IsFinish below does not. The final-skill coroutines rely on that
	/// difference to choose between starting the next round and restoring timeScale.
	/// </summary>
	public bool IsGameOver()
	{
		if( m_GameState == eGameState.eGAMEOVER || m_GameState == eGameState.eGIVEUP
		   || m_GameState == eGameState.eSTAGECLEAR || m_GameState == eGameState.eROUNDCLEAR)
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsFinish()
	{
		if(m_GameState == eGameState.eGAMEOVER || m_GameState == eGameState.eGIVEUP
		   || m_GameState == eGameState.eSTAGECLEAR)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// idx must be a valid index into the hero array. Null and dead heroes both come back as null.
	/// </summary>
	public CharObj GetCharAvailable(int idx)
	{
        if (m_HeroCharList[idx] != null && !m_HeroCharList[idx].IsDead())
		{
			return m_HeroCharList[idx];
		}
		
		return null;
	}
	
	public CharObj GetEnemyAvailable(int idx)
	{
		if(m_EnemyCharList[idx] != null && !m_EnemyCharList[idx].IsDead())
		{
			return m_EnemyCharList[idx];
		}
		
		return null;
	}
	
	/// <summary>
	/// The battle counts as lost only when every hero slot is empty or dead and every mercenary
	/// vnum is 0. A single nonzero vnum keeps the heroes alive.
	/// </summary>
	public bool IsAllHeroDead()
	{
		for( int a = 0; a<m_HeroCharList.Length; a++)
		{
			if(m_HeroCharList[a] != null && !m_HeroCharList[a].IsDead())
			{
				return false;
			}
		}

		for(int b=0; b<EpicTales.s_Instance.m_mercernaryHeroVnum.Length; b++)
		{
			if(EpicTales.s_Instance.m_mercernaryHeroVnum[b] != 0)
			{
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// On golden islands the enemies count as dead only after the wave-clear flag is set. In other
	/// non-dragon battles every enemy slot is checked. In a dragon battle, or when
	/// EpicTales.s_Instance is null, only slot 0 decides the result.
	/// </summary>
	public bool IsAllEnemyDead()
	{
		if(EpicTales.s_Instance != null && EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands)
		{
			if(goldenIslandWaveClear == true)
			{
				for(int iIndex = 0; iIndex<m_EnemyCharList.Length; iIndex++)
				{
					if(m_EnemyCharList[iIndex] != null && !m_EnemyCharList[iIndex].IsDead())
					{
						return false;
					}
				}
			}
			else
			{
				return false;
			}
		}
		else if(EpicTales.s_Instance != null && IsDragonBattle() == false)
		{
			for(int iIndex = 0; iIndex<m_EnemyCharList.Length; iIndex++)
			{
				if(m_EnemyCharList[iIndex] != null && !m_EnemyCharList[iIndex].IsDead())
				{
					return false;
				}
			}
		}
		else if (m_EnemyCharList[0] != null && !m_EnemyCharList[0].IsDead())
		{
			return false;
		}
		
		return true;
	}
	
	public void SetRewardItemDrop(UnityEngine.Vector3 pos, int enableCount)
	{
		RewardObject.MakeTreasure(treasureVFX, enableCount, pos);
	}
	
	public void SetRewardMoneyDrop(UnityEngine.Vector3 pos, int iMoney)
	{
		RewardObject.MakeMoney (moneyVFX, iMoney, pos);
	}
    
	/// <summary>
	/// Shows the currIncPoint left by IncKillMonster, which sets that value before this call and
	/// resets it to 0 afterwards.
	/// </summary>
	public void SetRewardPointTextDrop(CharObj deadChar)
	{
		deadChar.myHud.AddPointText("+ " + currIncPoint, UnityEngine.Color.yellow, 0, 0, 0.0f);
	}

    public void ClickShowChatWindow()
	{
		// 최후의 타격 인 경우 입력 창이 나타나지 않도록 합니다.
		if(BattleMgr.s_Instance.IsFinish() || simpleFinalMgr.gameObject.activeSelf)
		{
			return;
		}

		// A missing chat canvas is skipped without an error.
		if(EpicTales.s_Instance.chatCanvas != null)
		{
			EpicTales.s_Instance.chatCanvas.ShowChatWindow();
		}
	}

	/// <summary>
	/// Null and dead characters are skipped, so an empty or fully dead side counts as all standing.
	/// The loop stops at the first living character in any animation other than stand.
	/// </summary>
	public bool IsAllStand(bool bAlly = true)
	{
		// 전체가 애니메이션이 Stand 상태인 상태인지 아니면 어떤 다른 상태인지
		bool status = true;
		if (bAlly)
		{
			for (int i = 0; i < m_HeroCharList.Length; i++)
			{
				if (m_HeroCharList[i] == null) 
				{
					continue;
				}
                if (m_HeroCharList[i].IsDead())
                {
                    continue;
                }
                if (m_HeroCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.stand))
				{
					status = false;
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < m_EnemyCharList.Length; i++)
			{
				if (m_EnemyCharList[i] == null)
				{
					continue;
				}
                if (m_EnemyCharList[i].IsDead())
                {
                    continue;
                }
                if (m_EnemyCharList[i].anim.currentAnimation != EnumNames.GetName(AnimState.stand))
				{
					status = false;
					break;
				}
			}
		}
		return status;
	}
	
	/// <summary>
	/// Friend heroes and empty slots are not counted. A loss always gives 0 stars. For a win, no
	/// deaths give 3 stars, deaths up to half the team (rounded down) give 2, and more give 1. For
	/// example, with 5 heroes, count/2 is 2, so 2 deaths give 2 stars and 3 deaths give 1 star.
	/// </summary>
	public byte GetClearStar(bool bGameOver)
	{
		int count = 0;
		int deadCount = 0;
		for( int a = 0; a<m_HeroCharList.Length; a++)
		{
			if (m_HeroCharList[a] == null)
			{
				continue;
			}
			
			if( m_HeroCharList[a].bFriendHero )
			{
				continue;
			}
			
			count++;
			
			if(m_HeroCharList[a].IsDead() )
			{
				deadCount++;
			}
		}
		
		byte btStar = 0;
		
		if( !bGameOver )
		{
			if( deadCount == 0 )
			{
				btStar = 3;
			}
			else if( deadCount <= (count/2) )
			{
				btStar = 2;
			}
			else if( deadCount > (count/2) )
			{
				btStar = 1;
			}
		}
		return btStar;
	}


    /// <summary>
    /// Maps with index above 1200 keep the camera moving while the stage has fewer than 3 rounds or
    /// roundCount is below 2. Other maps use fewer than 2 rounds or roundCount below 1. For
    /// example, a 3-round stage on map 1100 stops moving once roundCount reaches 1.
    /// </summary>
    public bool GetCameraMove()
    {
        if (EpicTales.s_Instance.stageInfo.iMapIdx > 1200)
        {
            if (EpicTales.s_Instance.stageInfo.roundInfo.Count < 3 || roundCount < 2)
                return true;
            else
                return false;
        }
        else
        {
            if (EpicTales.s_Instance.stageInfo.roundInfo.Count < 2 || roundCount < 1)
                return true;
            else
                return false;
        }
    }	

    /// <summary>
    /// Returns false with no battle instance. It is true only while playing and no final skill
    /// timer is running.
    /// </summary>
    public static bool IsGolbalPassiveSure
    {
        get
        {
            if (s_Instance == null) return false;
            if (s_Instance.m_iFinalSkillTime <= 0 && s_Instance.m_GameState == eGameState.ePLAYING)
            {
                return true;
            }
            return false;
        }
    }

    public int BonusKillPoint
    {
        get
        {
            // Scales kills by the square of the wave count. For example, 10 kills on wave 3 give
            // 10 * 9 = 90 bonus points.
            return killCount * waveCount * waveCount;
        }
    }

    public int ResultKillPoint
    {
        get
        {
            return totalKillPoint + BonusKillPoint;
        }
    }

    /// <summary>
    /// Adds the points for one kill and updates the labels. Point monsters score 11 * wave² +
    /// level, multiplied by the monster's mulPoint. Normal monsters score 3 * wave² + level. For
    /// example, on wave 2 a level-5 point monster with mulPoint 2 scores (44 + 5) * 2 = 98, and a
    /// normal one scores 17.
    /// </summary>
    public void IncKillMonster(bool isPointMonster, CharObj killedMonster)
    {
        killCount++;

        if (isPointMonster)
        {
            currIncPoint = 11 * (waveCount * waveCount) + killedMonster.baseObj.m_iHeroLevel;
            currIncPoint *= killedMonster.mulPoint;
			pointMonsterKillPoint += currIncPoint;
        }
        else
        {
            currIncPoint = 3 * (waveCount * waveCount) + killedMonster.baseObj.m_iHeroLevel;
			normalMonsterKillPoint += currIncPoint;
        }
        
        totalKillPoint += currIncPoint;

        mt_killText.text = string.Format(Translation.GetStr(2150), killCount);
        mt_killPointText.text = totalKillPoint.ToString();

        // The HUD is marked not alive before the floating "+points" text is added.
        killedMonster.myHud.Alive = false;
        SetRewardPointTextDrop(killedMonster);

        // The value is cleared only after SetRewardPointTextDrop has shown it.
        currIncPoint = 0;
    }

    // senddie 메시지 수신 시 랭크 이벤트 킬 카운트 처리
    public void IncRankEventMonster( bool isBossMonster )
    {
        // Unlike IncKillMonster, this updates only totalKillPoint, without currIncPoint, the
        // per-type tallies or the floating text.
        killCount++;

        int killScore = 0;

        if (isBossMonster)
        {
            // The score comes from the rank-event table for the current map and stage. A map index
            // missing from rankEventElementDic makes the dictionary lookup throw.
            killScore = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).bossPt;
        }
        else
        {
            killScore = EpicTales.s_Instance.m_protoDataMgr.rankEventElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].GetStageElement(EpicTales.s_Instance.stageInfo.iStageIdx).normalPt;
        }
        // An active boost doubles the score. For example, a boss worth 50 points adds 100.
        if (EpicTales.s_Instance.m_iRankEventBoostUse > 0)
        {
            totalKillPoint += (killScore * 2);
        }
        else
        {
            totalKillPoint += killScore;
        }
        
        mt_killText.text = string.Format(Translation.GetStr(2150), killCount);
        mt_killPointText.text = totalKillPoint.ToString();
    }

}
