/*
 * Drives a character's per-frame combat behaviour: timers for buffs, skill cooldowns and animation
 * locks count down, ExecuteAI routes the character through a state machine of stand, search,
 * attack and chase, and AttackOrder turns a chosen animation state into a basic attack, auto skill
 * or user skill. Targets come from SearchMainTarget, which scans the opposing side's list held by
 * BattleMgr and runs at most every 0.2 seconds while searching. tempAnimState and skillAnimState
 * are shared gates: SelectSkill, StartSkill and StartUserSkill set them, AniReduction clears them
 * when m_fPlayAniTime runs out, and AttackOrder refuses new orders while either is set. Skill
 * visuals play through each ProtoSkill's effectPlayer, and every effect helper returns quietly
 * when the skill or its player is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CharObj : MonoBehaviour
{
	/// <summary>
	/// Counts the self-passive timer down to a floor of zero and advances every buff by this
	/// frame's delta. The loop walks from the end so that removals from buffAttrList during the
	/// loop do not shift entries not yet visited.
	/// </summary>
	void BuffReduction()
	{
		if(fSelfPassiveTime > 0f)
		{
			fSelfPassiveTime -= Time.deltaTime;

			if(fSelfPassiveTime <= 0f)
			{
				fSelfPassiveTime = 0f;
			}
		}

		//버프
		for(int i=buffAttrList.Count-1; i>-1; i--)
		{
			if(buffAttrList.Count <= 0)
				continue;

			buffAttrList[i].UpdateTimeDelta(Time.deltaTime);
		}
	}

	//스킬 쿨타임 차감
	void CoolTimeReduction()
	{
		if (hasCoolTimePausingCC) { return;  }	//CC, 시간 정지, 토네이도 관련 버프 및 스킬이 있으면 쿨타임 차감 제한

		for(int i=0; i<skillCoolTime.Length; i++)
		{
			if(skillCoolTime[i] > 0f)
			{
				skillCoolTime[i] -= Time.deltaTime;
				if(skillCoolTime[i] <= 0f)
				{
					skillCoolTime[i] = 0f;
				}
			}
		}	
	}

	/// <summary>
	/// Ends animation locks: each active flag drains the shared m_fPlayAniTime, and on reaching
	/// zero the flag and its anim state are cleared, which is what lets AttackOrder accept the next
	/// order. Skill and user-skill endings also drop invincible, undoing what StartUserSkill sets
	/// for certain vnums.
	/// </summary>
	void AniReduction()
	{
		//평타 애니메이션 중일때
		if (m_bUsingAttack)
		{
			m_fPlayAniTime -= Time.deltaTime;

			if (m_fPlayAniTime <= 0.0f)
			{
				m_bUsingAttack = false;
				tempAnimState= AnimState.none;
				m_fPlayAniTime = 0.0f;
			}
		}

		if (m_bUsingSkill)
		{
			//스킬 애니메이션 중일때

			m_fPlayAniTime -= Time.deltaTime;

			if (m_fPlayAniTime <= 0.0f)
			{
				m_bUsingSkill = false;
				tempAnimState = AnimState.none;
				m_fPlayAniTime = 0.0f;

				invincible = false;
				
			}
		}

		if (m_bUsingUserSkill)
		{
			//궁극기 애니메이션 중일때

			m_fPlayAniTime -= Time.deltaTime;

			if (m_fPlayAniTime <= 0.0f)
			{
				m_bUsingUserSkill = false;
				skillAnimState= AnimState.none;
				m_fPlayAniTime = 0.0f;

				invincible = false;
				
			}
		}

		// When the camera shake timer expires, the battle camera is put back on its Camera_Stand
		// clip.
		if (fShakeTime > 0f)
		{
			fShakeTime -= Time.deltaTime;

			if (fShakeTime <= 0f)
			{
				AnimationClip clip = BattleMgr.s_Instance.cameraAnim.GetClip("Camera_Stand");

				BattleMgr.s_Instance.cameraAnim.clip = clip;
				BattleMgr.s_Instance.cameraAnim.Play();
				fShakeTime = 0f;
			}
        }

	}

	/// <summary>
	/// Special cases are checked in a fixed order, each returning early, before the state machine
	/// runs; moving the state checks above these gates would let busy or restricted characters act.
	/// </summary>
	public void ExecuteAI()
	{
		if(bTutoSkill)
			return;

		// While the summon animation plays, only the target is refreshed; no state or movement
		// logic runs.
		if (isSummonAni)
		{
			m_MainTarget = SearchMainTarget(Sight);
			return;
		}

		if (IsAvailable() == false)
		{
			m_MainTarget = null;
			return;
		}

		if (m_FSMMgr == null)
			return;

		// Any animation lock or control effect halts path finding and skips all state logic for
		// this call; AniReduction is what eventually clears the animation flags.
		if (m_bUsingAttack || m_bUsingSkill || m_bUsingUserSkill || bSleepMotion || bStunMotion || bStopMotion || IsForcedMove || isTornado || IsReviveTarget)
		{
			StopPathFinding();
			return;
		}

		// Vine-restricted characters never move: the target is re-picked within AttackDistance
		// only, and Attack_AI runs only if one is in reach.
		if (isVineRestriction)
		{
			m_MainTarget = null;
			StopPathFinding();
			m_MainTarget = SearchMainTarget(AttackDistance);
			if (m_MainTarget != null)
				Attack_AI();
			return;
		}

		// Vnums 1119, 1120 and 1121 take no AI action here, and NonSearchTarget also hides them
		// from searches when they are summons.
		if (m_iVnum == 1119 || m_iVnum == 1120 || m_iVnum == 1121)
			return;

		// These vnums bypass the state machine: they refresh the target at most every 0.2 seconds
		// and call Chase_AI on every call.
		if (m_iVnum == 1106 || m_iVnum == 1107 || m_iVnum == 1110)
		{
			//용조각상, 원판, 탱중
			if (m_fSearchTime > 0f)
			{
				m_fSearchTime -= Time.deltaTime;
			}
			else
			{
				m_fSearchTime = 0.200f;
				m_MainTarget = SearchMainTarget(Sight);
			}

			Chase_AI();
			return;
		}

		if (m_bAttackCancel)//Attack_AI()에서 원치않는 타겟팅을 캔슬하기 위함-!
			return;

		//STAND
		if (m_FSMMgr.GetCurrentStateInfo(eStateType.eSTAND))
		{
			m_FSMMgr.StateTransition(1);
		}

		//SEARCH
		if (m_FSMMgr.GetCurrentStateInfo(eStateType.eSEARCH))
		{
			// Searching is throttled: with m_fSearchTime at 0.2, about 12 frames at 60 fps pass
			// between searches, and each waiting frame returns before the attack and chase checks.
			if (m_fSearchTime > 0f)
			{
				m_fSearchTime -= Time.deltaTime;
				return;
			}
			else
			{
				m_fSearchTime = 0.200f;
				Search_AI();
            }
        }
		

		//ATTACK
		if (m_FSMMgr.GetCurrentStateInfo(eStateType.eATTACK))
		{
			Attack_AI();
		}

		//SKILL
		if (m_FSMMgr.GetCurrentStateInfo(eStateType.eSKILL))
		{
		}

		//CHASE
		if (m_FSMMgr.GetCurrentStateInfo(eStateType.eCHASE))
		{
			Chase_AI();
		}
	}

	/// <summary>
	/// A target is usable only when it exists and is not dead; a dead target is treated the same as
	/// none.
	/// </summary>
	protected bool CheckMainTarget()
	{
		if (m_MainTarget == null)
			return false;

		if (m_MainTarget.IsDead() == true)
			return false;

		return true;
	}

	/// <summary>
	/// Keeps a living target, otherwise searches within Sight, and takes FSM transition 4 only once
	/// a usable target is held.
	/// </summary>
	protected void Search_AI()
	{
		if (!CheckMainTarget())
			m_MainTarget = SearchMainTarget(Sight);

		if (CheckMainTarget())
			m_FSMMgr.StateTransition(4);
	}

	/// <summary>
	/// Outside simulation, the AI-chosen order is tried first for characters not summoned,
	/// captivated or deported; a basic attack follows only once the attack delay has run out.
	/// </summary>
	protected void Attack_AI()
	{
		if (CheckMainTarget())
		{
			if(!BattleMgr.s_Instance.bSimulation)
			{
				if ((IsSummon() == false && isCaptivate == false && isDeportation == false))
				{
					AttackOrder(true, AnimState.attack);
				}

				// m_fAttackRandomDelayTime is set by SelectSkill to AttackDelay plus
				// fAddAttackSpeed; only once it has gone below zero is a basic attack ordered,
				// otherwise control falls through to the range check.
				if(m_fAttackRandomDelayTime < 0f)
				{
					m_fAttackRandomDelayTime = 0f;

					// A summon whose target is on its own side, player with player or monster with
					// monster, drops that target and restarts searching instead of attacking it.
					if (IsSummon() && isCaptivate == false && ((IsPlayer() && m_MainTarget.IsPlayer()) || (IsMonster() && m_MainTarget.IsMonster())))
					{
						AttackToSearch();
					}
					else
					{
						AttackOrder(false, AnimState.attack);
					}

					return;
				}
			}

			float fDist = Vector3.Distance(myTransform.position, m_MainTarget.transform.position);

			// Out of range with a searchable target goes back to searching unless vine-restricted;
			// every other case re-picks the target within Sight without changing state.
			if (AttackDistance < fDist && !m_MainTarget.NonSearchTarget())
			{
				if (!isVineRestriction)
					AttackToSearch();
			}
			else if (AttackDistance < fDist && m_MainTarget.NonSearchTarget())
			{
				m_MainTarget = SearchMainTarget(Sight);
			}
			else
			{
				m_MainTarget = SearchMainTarget(Sight);
			}
        }
		else
		{
			// With no usable target, the animation timer and state are reset before transition 9
			// so a leftover attack state cannot block AttackOrder later.
			m_fPlayAniTime = 0;
			tempAnimState = AnimState.none;

			m_FSMMgr.StateTransition(9);
        }
	}

	/// <summary>
	/// Moves toward chaseTransform by a fraction of the remaining offset each frame (offset ×
	/// m_fmoveSpeed × deltaTime), so steps shrink while closing in: at speed 2 and 0.016 s per
	/// frame, a 5-unit gap closes by about 0.16. Movement pauses while m_bStateStop is set, and the
	/// loop ends once the distance measured before the step is under 0.1.
	/// </summary>
	IEnumerator follwingUpdate(Transform chaseTransform)
    {
		float fDist = Vector3.Distance(myTransform.position, chaseTransform.position);

		while(fDist >= 0.1f)
        {
			if (!m_bStateStop)
	        {
		        fDist = Vector3.Distance(myTransform.position, chaseTransform.position);
		        Vector3 dir = chaseTransform.position - myTransform.position;
		        myTransform.position = myTransform.position + dir * m_fmoveSpeed * Time.deltaTime;
            }

	        yield return null;

			
        }

		// Clearing the handle lets Chase_AI start a new follow coroutine; while it is non-null,
		// Chase_AI will not start another.
		followMoveUpdate = null;

    }

	protected void Chase_AI()
	{
		if (m_bUsingAttack || m_bUsingSkill || m_bUsingUserSkill || bSleepMotion || bStunMotion || bStopMotion || isTornado || isVineRestriction)
		{
			return;
		}

		if (CheckMainTarget())
		{
			float dist = 0f;

			// Vnums 1106 and 1107 chase their owner's chasePoint1 or chasePoint2 instead of the
			// target, using the follow coroutine rather than path finding.
			if (m_iVnum == 1106)
            {
				dist =Vector3.Distance(myTransform.position, ownerObj.chasePoint1.transform.position);

				if (dist >= AttackDistance)
                {
					if (followMoveUpdate == null)
					{
						followMoveUpdate = follwingUpdate(ownerObj.chasePoint1.transform);
						StartCoroutine(followMoveUpdate);
					}

					//run
					baseAnimState = AnimState.run;
				}            
				else
                {
					m_FSMMgr.StateTransition(6);
					baseAnimState = AnimState.stand;
				}
            }
			else if(m_iVnum == 1107)
            {
				dist = Vector3.Distance(myTransform.position, ownerObj.chasePoint2.transform.position);

				if (dist >= AttackDistance)
				{
					if (followMoveUpdate == null)
					{
						followMoveUpdate = follwingUpdate(ownerObj.chasePoint2.transform);
						StartCoroutine(followMoveUpdate);
					}

					//run
					baseAnimState = AnimState.run;
				}
				else
				{
					m_FSMMgr.StateTransition(6);
					baseAnimState = AnimState.stand;
				}
			}
			else
			{
				dist =Vector3.Distance(myTransform.position, m_MainTarget.transform.position);

			    // A target that IsForcedMove is not chased even when out of range; the else branch
			    // then treats it as reached.
			    if (dist > AttackDistance && !m_MainTarget.IsForcedMove)
                {
					StartPathFinding();

					if(IsSummon() && !summonData.bBump)
                    {
						baseAnimState = AnimState.run;
                    }    
					else if (agent.IsMoved)
					{
						if (guardUpBuff || ((m_iVnum == 14028 || m_iVnum == 15037) && m_MainTarget.IsAllyCharacter(this) == true))
		                	baseAnimState = AnimState.run_active;
		                else
		                	baseAnimState = AnimState.run;
	                }
			    }
				else
                {
					// Monsters that are not abyss bosses keep walking even within range while they
					// stand 8.5 or more units right of the camera position, the same offset
					// players use in SearchMainTarget to ignore opponents farther right.
					if(IsMonster() && bAbyssBoss == false)
                    {
						if (myTransform.position.x >= BattleMgr.s_Instance.cameraPos.x + 8.5f && !m_MainTarget.IsForcedMove)
						{
							StartPathFinding();

							if (IsSummon() && !summonData.bBump)
							{
								baseAnimState = AnimState.run;
							}
							else if (agent.IsMoved)
							{
								if (guardUpBuff || ((m_iVnum == 14028 || m_iVnum == 15037) && m_MainTarget.IsAllyCharacter(this) == true))
									baseAnimState = AnimState.run_active;
								else
									baseAnimState = AnimState.run;
							}
						}
                        else
						{
							StopPathFinding();

							m_FSMMgr.StateTransition(6);
							if (guardUpBuff)
								baseAnimState = AnimState.stand_active;
							else
								baseAnimState = AnimState.stand;
                        }
                    }
					else
                    {
						StopPathFinding();

						m_FSMMgr.StateTransition(6);
						if (guardUpBuff)
							baseAnimState = AnimState.stand_active;
						else
							baseAnimState = AnimState.stand;
                    }
                }
			
			}
		}
		else
		{
			// With no usable target, path finding stops and the state is set directly with
			// SetState(1) rather than through StateTransition.
			StopPathFinding();

			m_FSMMgr.SetState(1);
			if (guardUpBuff)
				baseAnimState = AnimState.stand_active;
			else
				baseAnimState = AnimState.stand;
		}
	}

	/// <summary>
	/// Vnums 1106 and 1107 always return the owner, and 1019 keeps a living previous target.
	/// Otherwise the opposing list is chosen by side, swapped when captivated, and filtered; the
	/// nearest opponent within fSearchRange wins, so with range 4 and opponents at 3 and 5 units
	/// the one at 3 is picked, while 1204 picks the one farthest from its owner.
	/// </summary>
	public CharObj SearchMainTarget(float fSearchRange)
	{
		CharObj oldTarget = m_MainTarget;
		CharObj resultTarget = null;
		float fNearDist = 999.0f;
		float fFarDist = 0f;

		if(m_iVnum == 1106 || m_iVnum == 1107)
        {
			return ownerObj;
        }

		if (m_iVnum == 1019 && oldTarget != null && oldTarget.IsDead() == false)
			return oldTarget;

		// oppList refers to BattleMgr's own list, not a copy, so the null removal below changes
		// that shared list. The empty new list remains only for a character that is neither player
		// nor monster, giving no candidates.
		List<CharObj> oppList = new List<CharObj>();
		if (IsPlayer())
		{
			if (isCaptivate)
				oppList = BattleMgr.s_Instance.arrPlayerList;
			else
				oppList = BattleMgr.s_Instance.arrMonsterList;
		}
		else if (IsMonster())
		{
			if (isCaptivate)
				oppList = BattleMgr.s_Instance.arrMonsterList;
			else
				oppList = BattleMgr.s_Instance.arrPlayerList;
		}

		for (int i = 0; i < oppList.Count; i++)
		{
			CharObj oppC = oppList[i];
			if (oppC == null)
			{
				oppList.Remove(oppC);
				continue;
			}

			//토네이도 버프 상태 체크-!
			bool tornado = false;
			// Short-range attackers skip opponents in the tornado state; other battle types may
			// still target them.
			if (oppC.isTornado && baseObj.m_eBattleType == eBattleType.Short)
			{
				tornado = true;
			}
			if (oppC.IsDead() || oppC.NonSearchTarget() || tornado || oppC == this)
			{
				continue;
			}

			// Players ignore opponents more than 8.5 units right of the camera position, but only
			// once cameraPos.x is above zero.
			if (IsPlayer())
            {
				if(BattleMgr.s_Instance.cameraPos.x > 0f)
                {
					float dist = oppC.transform.position.x - BattleMgr.s_Instance.cameraPos.x;
					if(dist > 8.5f)
                    {
						//overlab
						continue;
                    }
                }
            }

			// Vnum 1204 skips opponents 10 or more units from the main camera on x, except dummy
			// monsters, and prefers the one farthest from its owner; fSearchRange is not applied
			// to it.
			if (m_iVnum == 1204) //무한불꽃 용사상
			{
				float dist = BattleMgr.s_Instance.cameraMainTrans.position.x - oppC.transform.position.x;

				if (Mathf.Abs(dist) >= 10f && oppC.bDummyMon == false)
					continue;

				float fdist = Vector3.Distance(ownerObj.transform.position, oppC.transform.position);
				if (fdist > fFarDist)
				{
					fFarDist = fdist;
					resultTarget = oppC;


					if (m_MarkTarget != null && m_MarkTarget.IsDead() == false)
					{
						resultTarget = m_MarkTarget;
					}
				}
			}
			else
			{
				float dist = Vector3.Distance(myTransform.position, oppC.transform.position);

				if (dist > fSearchRange)
				{
					continue;
				}

				float tempt = dist;

				if(tempt < fNearDist)
                {
					fNearDist = tempt;
					resultTarget = oppC;
				}                

				// Because this runs after each in-range candidate, a living mark target overrides
				// the nearest pick whenever at least one opponent is in range, even if the marked
				// one is not.
				if (m_MarkTarget != null && m_MarkTarget.IsDead() == false)
				{
					resultTarget = m_MarkTarget;
				}
			}
		}

		// A dummy monster never gets a target, whatever the scan found.
		if (bDummyMon)
		{
			resultTarget = null;
		}

		// Summons with no opponent fall back to their owner while the battle is not cleared.
		if (resultTarget == null && IsSummon() && BattleMgr.s_Instance.IsClear() == false)
		{
			resultTarget = ownerObj;
		}


		// The character snaps to face the result (time 0) only when the target changes.
		if (resultTarget && resultTarget != oldTarget)
		{
			RotateToTarget(this, resultTarget, 0f);
		}

		return resultTarget;
	}

	/// <summary>
	/// True for abyss bosses, invincible or hidden characters, and summons with the listed vnums;
	/// SearchMainTarget skips these, and Attack_AI re-searches instead of chasing them when they
	/// are out of range.
	/// </summary>
	public bool NonSearchTarget()
	{
		return
			bAbyssBoss ||

			invincible ||
			 yuiHide ||
			 
			(IsSummon() &&
			(m_iVnum == 1204 ||
			m_iVnum == 1106 || m_iVnum == 1107 || 
			 m_iVnum == 1119 || m_iVnum == 1120 || m_iVnum == 1121));
	}

	/// <summary>
	/// Turns on the ground plane toward vLookDir: y is removed before normalizing, and a direction
	/// that is zero after that leaves the rotation unchanged. An fTime of zero or less snaps;
	/// otherwise it is a slerp rate, e.g. 10 at 60 fps covers about a sixth of the remaining angle
	/// per frame.
	/// </summary>
	public void RotateToDir(Vector3 vLookDir, float fTime)
	{
        if(bAbyssBoss)
            return;

		
		// Vnums 1106 and 1107 copy their owner's facing while their current animation is stand,
		// ignoring vLookDir.
		if (m_iVnum == 1106 || m_iVnum == 1107)
        {
			//용조각상
			if(anim.currentAnimation == EnumNames.GetName(AnimState.stand))
            {
				if(fTime <= 0f)
                {
					myTransform.rotation = ownerObj.transform.rotation;
				}
                else
                {
					myTransform.rotation = Quaternion.Slerp(myTransform.rotation, ownerObj.transform.rotation, Time.deltaTime * fTime);
				}

				return;
            }
        }

		vLookDir.y = 0f; // Y값이 커지지 않게
		vLookDir.Normalize();

        if (vLookDir != Vector3.zero)
		{
			Quaternion lookRot = Quaternion.LookRotation(vLookDir);
			if(fTime <= 0f)
            {
				myTransform.rotation =lookRot;
            }                
			else
            {
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, lookRot, Time.deltaTime * fTime);
			}
		}
	}

	/// <summary>
	/// The abyss and obstacle checks read this object's state, but the rotation is applied to
	/// sourceChar. Vnums 1106 and 1107 aim at the target's chase point, which falls back to the
	/// world origin when that point is null.
	/// </summary>
	public void RotateToTarget(CharObj sourceChar, CharObj TargetChar, float fTime = 0f)
	{
        if(bAbyssBoss)
            return;

		if (obstacle != null && obstacle.enabled == false)
			return;

		if(object.Equals(sourceChar, TargetChar))
			return;

		bool nullCheck1 = sourceChar != null;
		bool nullCheck2 = TargetChar != null;

		if (nullCheck1 && nullCheck2)
		{ 

			Vector3 dir = Vector3.zero;
			if (sourceChar.m_iVnum == 1106)
            {
				//용조각상
				Vector3 tempVector = Vector3.zero;
				if(TargetChar.chasePoint1 != null)
					tempVector = TargetChar.chasePoint1.transform.position;

				dir = (tempVector - sourceChar.transform.position);
			}
			else if (sourceChar.m_iVnum == 1107)
			{
				Vector3 tempVector = Vector3.zero;
				if (TargetChar.chasePoint2 != null)
					tempVector = TargetChar.chasePoint2.transform.position;

				dir = (tempVector - sourceChar.transform.position);
			}
			else
			{
				dir = (TargetChar.transform.position - sourceChar.transform.position);
			}

			sourceChar.RotateToDir(dir, fTime);
		}
	}

	public void AttackOrder(bool bSkill, AnimState animState = AnimState.attack, bool bSimulaton = false)
	{
		if (IsDeadHp())
			return;						

		try
		{
			int abyssIdx = 0;

			if (bSimulaton)
				Heroinfo.state = animState;
			else if (bSkill)
			{                
				// ai_obj decides which state the character wants; a disabled obstacle aborts the
				// order after that decision.
				Heroinfo = ai_obj.OnAttack(GetHeroInfo());

				if (obstacle != null && obstacle.enabled == false)
					return;
			}
			else
			{
				if (bAbyssBoss)
				{
					// abyssIdx follows SelectSkill's mapping: roll 0 gives attack1 with idx 1,
					// roll 1 gives attack3 with idx 2, and roll 2 gives attack2 with idx 3.
					int iRand = GetAbyssAttack();

					if (iRand == 0)
					{
						Heroinfo.state = AnimState.attack1;
						abyssIdx = 1;
					}
					else if (iRand == 1)
					{
						Heroinfo.state = AnimState.attack3;
						abyssIdx = 2;
					}
					else
					{
						Heroinfo.state = AnimState.attack2;
						abyssIdx = 3;
					}
				}
				else
					Heroinfo.state = AnimState.attack;
			}

			// A pending anim state means an animation is still locked; AniReduction clears these
			// when the timer runs out.
			if (tempAnimState != AnimState.none || skillAnimState != AnimState.none)
			{
				return;
			}

			if (Heroinfo.state == AnimState.none)
			{
				return;
			}

			//escape Loop
			if (anim.currentAnimation != EnumNames.GetName(AnimState.attack) && anim.currentAnimation != EnumNames.GetName(AnimState.attack1) && anim.currentAnimation != EnumNames.GetName(AnimState.attack2) && anim.currentAnimation != EnumNames.GetName(AnimState.attack3) && anim.currentAnimation == EnumNames.GetName(Heroinfo.state))
			{
				// Reached when the current clip is not an attack but already is the requested
				// state, so a running skill clip is not restarted, while attack clips can be
				// ordered again.
				return;
			}

			if (Heroinfo.state == AnimState.skill_auto1 || Heroinfo.state == AnimState.skill_auto2 || Heroinfo.state == AnimState.skill_auto3)
			{
				// With AskUsingSkill set, the auto skill is not played; its full cooldown is
				// started instead, so it stays unavailable as if used.
				if (AskUsingSkill)
				{
					int idx = 0;
					if (Heroinfo.state == AnimState.skill_auto1) { idx = baseObj.GetSkillIndex(eSkillType.AUTO1); }
					else if (Heroinfo.state == AnimState.skill_auto2) { idx = baseObj.GetSkillIndex(eSkillType.AUTO2); }
					else if (Heroinfo.state == AnimState.skill_auto3) { idx = baseObj.GetSkillIndex(eSkillType.AUTO3); }

					skillCoolTime[idx] = baseObj.skillSlot[idx].m_fSkillCooltime;
					return;
				}
			}
			if (Heroinfo.state == AnimState.skill_final)
			{
				// The final skill is refused while its cooldown is above zero.
				if (baseObj.GetSkillIndex(eSkillType.FINAL) != -1f && skillCoolTime[baseObj.GetSkillIndex(eSkillType.FINAL)] > 0)
				{
					return;
				}
			}

			// AskUsingSkill stops every non-attack state from reaching dispatch.
			if (Heroinfo.state != AnimState.attack && Heroinfo.state != AnimState.attack1 && Heroinfo.state != AnimState.attack2 && Heroinfo.state != AnimState.attack3)
			{
				if (AskUsingSkill)
				{
					return;
				}
			}

			// Basic attacks always proceed; auto skills need a learned ProtoSkill and a finished
			// cooldown in StartSkill, and final and active skills go through StartUserSkill, with
			// final skipped while IsOnCC.
			if (Heroinfo.state == AnimState.attack || Heroinfo.state == AnimState.attack1 || Heroinfo.state == AnimState.attack2 || Heroinfo.state == AnimState.attack3)
			{
				//공격일때 
				
				SelectSkill(eSkillType.ATTACK, abyssIdx);
			}
			else if (Heroinfo.state == AnimState.skill_auto1)
			{
				//스킬1
				bool ret = false;

				ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);
				if (skill != null && skill.learnSkill == true)
				{
					ret = SelectSkill(eSkillType.AUTO1);
				}

				if (!ret)
					return;
			}
			else if (Heroinfo.state == AnimState.skill_auto2)
			{
				//스킬2
				bool ret = false;

				ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO2);
				if (skill != null && skill.learnSkill == true)
				{
					ret = SelectSkill(eSkillType.AUTO2);
				}

				if (!ret)
					return;
			}
			else if (Heroinfo.state == AnimState.skill_auto3)
			{
				//스킬3
				bool ret = false;

				ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO3);
				if (skill != null && skill.learnSkill == true)
				{
					ret = SelectSkill(eSkillType.AUTO3);
				}
				if (!ret)
					return;
			}
			else if (Heroinfo.state == AnimState.skill_final && !IsOnCC)
			{
				//궁극기
				bool ret = false;

				ProtoSkill skill = baseObj.GetSkill(eSkillType.FINAL);
				if (skill != null && skill.learnSkill == true)
				{
					ret = StartUserSkill(this, eSkillType.FINAL);
				}

				if (!ret)
					return;
			}
			else if (Heroinfo.state == AnimState.skill_active)
			{
				//액티브 스킬
				bool ret = false;

				ProtoSkill skill = baseObj.GetSkill(eSkillType.ACTIVE);
				if (skill != null && skill.learnSkill == true)
				{
					ret = StartUserSkill(this, eSkillType.ACTIVE);
				}

				if (!ret)
					return;
			}
		}
		catch (Exception e)
		{
			// Any exception while ordering goes to AIUtility.LogErrorAndPause instead of reaching
			// the caller.
			AIUtility.LogErrorAndPause(e);
		}
	}

    /// <summary>
    /// Returns 0, 1 or 2, since the int overload of Random.Range excludes its upper bound.
    /// </summary>
    protected virtual int GetAbyssAttack()
    {
		return UnityEngine.Random.Range(0, 3);
    }

	public virtual CharObj GetAbyssAttackTarget()
    {
		return null;
    }

    /// <summary>
    /// Zeroing m_fSearchTime makes the next SEARCH tick search at once instead of waiting 0.2
    /// seconds.
    /// </summary>
    void AttackToSearch()
	{
		m_fSearchTime = 0.0f;
		m_MainTarget = null;
		m_FSMMgr.StateTransition(9);
		tempAnimState = AnimState.none;
	}

	/// <summary>
	/// Basic attacks skip cooldowns and instead restart the attack delay checked in Attack_AI, with
	/// guardUpBuff overriding idx. Other types are mapped to a slot index and started by
	/// StartSkill.
	/// </summary>
	public virtual bool SelectSkill(eSkillType skillType, int idx = 0)
	{
		int skillIdx = 0;

		if (skillType == eSkillType.ATTACK)
		{
			m_fAttackRandomDelayTime = AttackDelay + fAddAttackSpeed;

			if (guardUpBuff)
				tempAnimState = AnimState.attack_active;
			else if (idx == 1)
				tempAnimState = AnimState.attack1;
			else if (idx == 2)
				tempAnimState = AnimState.attack3;
			else if (idx == 3)
				tempAnimState = AnimState.attack2;
			else
				tempAnimState = AnimState.attack;		

			bAttack = true;

			EffectStartProcess(baseObj.attackSlot);			

			return true;
		}

		skillIdx = baseObj.GetSkillIndex(skillType);

		return StartSkill(skillIdx);
	}

	public bool StartSkill(int idx)
	{
		// Simulation ignores the remaining cooldown but still restarts it.
		if (skillCoolTime[idx] > 0f && BattleMgr.s_Instance.bSimulation == false)
			return false;

		// The cooldown scales with animDeplayRatio: a 10 second slot at a ratio of 1.2 waits 12
		// seconds.
		skillCoolTime[idx] = baseObj.skillSlot[idx].m_fSkillCooltime * animDeplayRatio;

		// Active skills are held in skillAnimState and others in tempAnimState; AttackOrder blocks
		// while either is set.
		if (baseObj.skillSlot[idx].m_eSkillType == eSkillType.ACTIVE)
		{
			skillAnimState = baseObj.skillSlot[idx].aniState;
		}
		else
		{
			tempAnimState = baseObj.skillSlot[idx].aniState;

			// For these vnums, auto2 also triggers OgongIllusionSkill on the first summon with
			// vnum 1102, 1103 or 1104.
			if (m_iVnum == 12008 || m_iVnum == 13016 || m_iVnum==15010)
			{
				if (tempAnimState == AnimState.skill_auto2)
				{
					for(int i = 0; i < summonList.Count; i++)
                    {
						if (summonList[i].m_iVnum == 1104 || summonList[i].m_iVnum == 1103 || summonList[i].m_iVnum == 1102)
                        {
							summonList[i].OgongIllusionSkill();
							break;
                        }
                    }					
				}
			}
			
		}

		EffectStartProcess(baseObj.skillSlot[idx]);

		return true;
	}

	/// <summary>
	/// Plays skill slot 2 on this summon without checking or changing any cooldown.
	/// </summary>
	public bool OgongIllusionSkill()
    {
		tempAnimState = baseObj.skillSlot[2].aniState;
		EffectStartProcess(baseObj.skillSlot[2]);

        return true;
    }

	/// <summary>
	/// Refuses when dead, when the battle is not playing, or when a user skill is already running.
	/// Otherwise mana is emptied, the slot's animation and start effect play, and a final skill
	/// picks one presentation: player cut-in, monster cut-in in certain stage types, an abyss-boss
	/// touch gauge, or a level-based ratio roll for hero monsters.
	/// </summary>
	public bool StartUserSkill(CharObj obj, eSkillType skillType)
	{
		if (IsDead())
		{
			return false;
		}

		if (!BattleMgr.s_Instance.IsPlaying())
			return false;

		if(m_bUsingUserSkill)
        {
			return false;
        }

		int skillIdx = 0;
		skillIdx = baseObj.GetSkillIndex(skillType);

		if (m_iVnum == 12005 || m_iVnum == 13010 || m_iVnum==15006)
		{
			PlayToggleStandAnim();
		}

		ManaPoint = 0;
		skillAnimState = baseObj.skillSlot[skillIdx].aniState;

		EffectStartProcess(baseObj.skillSlot[skillIdx]);

		if (skillType == eSkillType.FINAL)
		{
			if (IsPlayer() && BattleMgr.s_Instance.bShowFinish)
			{
                //컷인: 플레이어
				BattleMgr.s_Instance.StartFinalSkill(true, obj);
			}
			else if (((IsMonster() && (EpicTales.s_Instance.stageInfo.stageType == eStageType.Arena 
										|| EpicTales.s_Instance.stageInfo.stageType == eStageType.HeroStory 
										|| BattleMgr.s_Instance.bSimulation
										|| EpicTales.s_Instance.stageInfo.stageType == eStageType.GoldenIslands) && BattleMgr.s_Instance.bShowFinish)))
			{
				//컷인: 몬스터-!
				BattleMgr.s_Instance.StartFinalSkill(false, obj);
			}
			else if (bAbyssBoss)
			{
				BattleMgr.s_Instance.m_iFinalSkillTime = 2.0f; //터치이벤트 발생까지= 2.0초
				BattleMgr.s_Instance.m_bAbyssFinalSkill = true;

				// The stage's rune type selects a band of click types and the HP ratio selects
				// within it: type 1 gives 0 above 70%, 1 from 30% to 70%, and 2 at 30% or less;
				// types 2 and 3 shift these by 3 and 6, and any other type keeps 0. For example,
				// type 2 at 25% HP gives 5.
				int type = 1;
				if(EpicTales.s_Instance.stageInfo.stageType == eStageType.Abyss)
				{
					type = EpicTales.s_Instance.m_protoDataMgr.abyssElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum].runeType;
				}
				else if(EpicTales.s_Instance.stageInfo.stageType == eStageType.EventBossRaid)
                {
					type = EpicTales.s_Instance.m_protoDataMgr.eventBossRaidList[0].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum].runeType;
				}
                else
                {
					type = EpicTales.s_Instance.m_protoDataMgr.BossRaidElementDic[EpicTales.s_Instance.stageInfo.iMapIdx].abyssAttrElement[EpicTales.s_Instance.stageInfo.iStageNum].runeType;
				}

				int iClickType = 0;
				float fHpRatio = obj.Hp / obj.MaxHp;


				if (type == 1)
				{
					iClickType = 0;

					if (fHpRatio <= 0.30f)
					{
						iClickType = 2;
					}
					else if (fHpRatio <= 0.70f)
					{
						iClickType = 1;
					}
				}
				else if (type == 2)
				{
					iClickType = 3;

					if (fHpRatio <= 0.30f)
					{
						iClickType = 5;
					}
					else if (fHpRatio <= 0.70f)
					{
						iClickType = 4;
					}
				}
				else if (type == 3)
				{
					iClickType = 6;

					if (fHpRatio <= 0.30f)
					{
						iClickType = 8;
					}
					else if (fHpRatio <= 0.70f)
					{
						iClickType = 7;
					}
				}

				TouchGageMgr.s_Instance.InitTouchGage(this, iClickType);

			}
			else if (IsMonster() && EpicTales.s_Instance.IsHero(baseObj.m_iVnum))
			{
				if ((//means same as stage adv
					EpicTales.s_Instance.stageInfo.stageType == eStageType.invalid ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.Adventure ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.tutorial ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.Dungeon ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.HuntingIsland ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.VolcanoIsland ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.TreasureHunting ||
					EpicTales.s_Instance.stageInfo.stageType == eStageType.PointExchange)
					&& BattleMgr.s_Instance.bShowFinish)
				{
					string skillText = string.Empty;

					// An invalid stage type always sets maxRatio to 100 and returns at once,
					// skipping the invincibility step below.
					if (EpicTales.s_Instance.stageInfo.stageType == eStageType.invalid)
					{
						maxRatio = 100;
						skillText = Translation.GetStr(6068);
						if (myHud)
						{
							myHud.AddSkillText(skillText, Color.white, 0f, 0f, 0f);
						}
						return true;
					}

					// Chance of the better result by level: up to 50 it is level × 2 percent for
					// maxRatio 50 (else 0), so level 30 has 60% and level 50 always succeeds; from
					// 51 to 68 it is (level − 50) × 5 percent for 100 (else 50), so level 60 has
					// 50%; above 68 it is 90%.
					if (baseObj.m_iHeroLevel <= 50)
					{
						float percent = (baseObj.m_iHeroLevel - 0) * 2;

						if (percent >= UnityEngine.Random.Range(0f, 100f))
						{
							maxRatio = 50;
							skillText = Translation.GetStr(6067);
						}
						else
						{
							maxRatio = 0;
							skillText = Translation.GetStr(6066);
						}
					}
					else if (baseObj.m_iHeroLevel >= 51 && baseObj.m_iHeroLevel <= 68)
					{
						float percent = ((baseObj.m_iHeroLevel - 50) * 5);

						if (percent >= UnityEngine.Random.Range(0f, 100f))
						{
							maxRatio = 100;
							skillText = Translation.GetStr(6068);
						}
						else
						{
							maxRatio = 50;
							skillText = Translation.GetStr(6067);
						}
					}
					else
					{
						float percent = 90;

						if (percent >= UnityEngine.Random.Range(0f, 100f))
						{
							maxRatio = 100;
							skillText = Translation.GetStr(6068);
						}
						else
						{
							maxRatio = 50;
							skillText = Translation.GetStr(6067);
						}
					}

					if (myHud)
					{
						myHud.AddSkillText(skillText, Color.white, 0f, 0f, 0f);
					}
				
				}
			}
		}

        // 무적 처리
        if (m_iVnum == 10005 || m_iVnum == 12033 || m_iVnum == 14013 || m_iVnum == 11015 || m_iVnum == 12036 || m_iVnum == 14018)
		{
			// These vnums become invincible for the skill; AniReduction clears invincible when the
			// skill animation timer runs out.
			invincible = true;
        }

		return true;
	}

	//onevent skill event
	public void EffectEventProcess(ProtoSkill skill, int iEffectIdx)
	{
		// A missing skill or effect player makes this a no-op, as in the other effect helpers
		// below.
		if (skill == null)
		{
			return;
		}

		if (skill.effectPlayer == null)
		{
			return;
		}

		skill.effectPlayer.PlayEventEffect(this, iEffectIdx);
	}

	public virtual void EffectSkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null)
		{
			return;
		}

		if (skill.effectPlayer == null)
		{
			return;
		}

		skill.effectPlayer.PlayAttackEffect(this, iEffectIdx);
	}

	public virtual void EffectStartProcess(ProtoSkill skill)
	{
		if (skill == null)
		{
			return;
		}

		if (skill.effectPlayer == null)
		{
			return;
		}

		skill.effectPlayer.PlayStartEffect(this);
	}

	public virtual void EffectHitProcess(CharObj obj, ProtoSkill skill)
	{
		if (skill == null)
		{
			return;
		}

		if (skill.effectPlayer == null)
		{
			return;
		}

		skill.effectPlayer.PlayHitEffect(obj);
	}

	/// <summary>
	/// idx 0 reads the active slot's cooldown and 1 the final slot's; a negative slot index returns
	/// 0, and any other idx reads slot 0.
	/// </summary>
	public float GetUserSkillCoolTime(int idx)
	{
		int skillIdx = 0;

		if (idx == 0)
			skillIdx = baseObj.GetSkillIndex(eSkillType.ACTIVE);
		else if (idx == 1)
			skillIdx = baseObj.GetSkillIndex(eSkillType.FINAL);

		if (skillIdx < 0)
		{
			return 0f;
		}

		return skillCoolTime[skillIdx];
	}

	/// <summary>
	/// Passes an effect index to the event effect of the basic attack slot; the handlers below do
	/// the same for each skill type through EffectEvent_x.
	/// </summary>
	protected virtual void OnEffectAttack(int idx)
	{
		EffectEventProcess(baseObj.attackSlot, idx);
	}

	protected virtual void OnEffectAuto1(int idx)
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);

		EffectEvent_x(skill, idx);
	}

	protected virtual void OnEffectAuto2(int idx)
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO2);

		EffectEvent_x(skill, idx);


	}

	protected virtual void OnEffectAuto3(int idx)
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO3);

		EffectEvent_x(skill, idx);
	}

	void OnEffectActive(int idx)
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.ACTIVE);

		EffectEvent_x(skill, idx);
	}

	protected virtual void OnEffectFinal(int idx)
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.FINAL);

		EffectEvent_x(skill, idx);
	}

	void EffectEvent_x(ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null)
			return;

		EffectEventProcess(skill, iEffectIdx);
	}
}
