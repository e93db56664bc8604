/*
 * Base class for bullets tied to one TargetObj. OnTrigger delivers the hit once, depending on
 * which hit callback is set: either a single hit on the target plus splash hits on nearby targets,
 * or one array hit built by OnExplosiveListTrigger.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 스스로 찾아가는 탄환.
/// 유도 미사일의 경우 targetPosition을 실시간 경신을 통해 쫒아간다.
/// </summary>
public abstract class TargetingBullet : BulletBase
{

    #region Instance Variables					
    /// <summary>
    /// 따라갈 Target을 지정하고 실시간 경신한다.
    /// </summary>
    public CharObj TargetObj;

    /// <summary>
    /// AoE 스킬의 Hit정보는 첫 히트만 보내야 한다.
    /// </summary>
    protected bool isHitOnTarget;
    #endregion // Instance Variables

    #region Methods 

    /// <summary>
    /// 트리거 처리.
    /// </summary>
    protected virtual void OnTrigger()
    {
        // isHitOnTarget makes a delivered hit final; when both callbacks or neither are set,
        // nothing happens.
        if (isHitOnTarget)
            return;

        if (hitEventAction != null && hitArrayEventAction == null)
        {
            //단일 타격
            if (TargetObj != null)
            {
                isHitOnTarget = true;
                HitAction(TargetObj, true, false);	// Bullet End
            }

            if (hitTargetList != null)
            {
                for (int i = 0; i < hitTargetList.Count; ++i)
                {
                    if (hitTargetList[i] == null)
                    {
                        continue;
                    }
                    // Each entry goes through OnExplosiveTrigger, which ignores the main target,
                    // so splash does not hit it a second time.
                    OnExplosiveTrigger(hitTargetList[i]); // Hit Vfx False
                }
            }
        }
        else if (hitEventAction == null && hitArrayEventAction != null)
        {
            List<CharObj> explosionList = null;
            explosionList = OnExplosiveListTrigger();
            if (explosionList != null)
            {
                // OnExplosiveListTrigger always returns a list, so this branch always marks the
                // hit, even when the list is empty.
                isHitOnTarget = true;
                HitAction(explosionList, true, true);
            }
        }
    }

    /// <summary>
    /// 폭발 타격 처리.
    /// </summary>
    /// <param name="explosiveTarget">Target explosive chr.</param>
    protected virtual void OnExplosiveTrigger(CharObj explosiveTarget)
    {
        // Splash hits land within explosionAmount of the aim point and show hit effects unless
        // onlyShowHitVFXOnTarget is set.
        float distance = DistanceFromAimPosToTarget(explosiveTarget.transform.position);
        if (distance <= explosionAmount && !explosiveTarget.Equals(TargetObj))
        {
            HitAction(explosiveTarget, !onlyShowHitVFXOnTarget, false);
        }
    }

    /// <summary>
    /// Builds the array hit: the target first if it is not invincible, then every other non-null,
    /// non-invincible entry within explosionAmount of the aim point.
    /// </summary>
    protected virtual List<CharObj> OnExplosiveListTrigger()
    {
        List<CharObj> explosiveList = new List<CharObj>();
        if (TargetObj != null && !TargetObj.invincible)
        {
            explosiveList.Add(TargetObj);
        }

        if (hitTargetList != null && hitTargetList.Count > 0)
        {
            for (int i = 0; i < hitTargetList.Count; ++i)
            {
                if (hitTargetList[i] == null)
                {
                    continue;
                }
                CharObj hitTarget = hitTargetList[i];

                float distance = DistanceFromAimPosToTarget(hitTarget.transform.position);
                if (distance <= explosionAmount && !hitTarget.Equals(TargetObj) && !hitTarget.invincible)
                {
                    explosiveList.Add(hitTarget);
                }
            }
        }

        return explosiveList;
    }

    /// <summary>
    /// 필살기 연출상 탄환을 발사하지 못하는 상황 체크.
    /// </summary>
    /// <returns><c>true</c>, if finishing was ised, <c>false</c> otherwise.</returns>
    protected override bool IsFinishing()
    {
        // Counts as finishing only while final-skill time runs, and then in every case except a
        // running attacker firing a FINAL skill.
        if (BattleMgr.s_Instance == null)
        {
            return false;
        }
        if (BattleMgr.s_Instance.m_iFinalSkillTime <= 0f)
        {
            return false;
        }
        if (attacker.m_bStateStop == false)
        {
            return skillArg.m_eSkillType != eSkillType.FINAL;
        }
        return true;
    }

    protected override bool IsTargetAlive()
    {
        // A missing target or attacker reports alive, so only a known dead target counts as dead.
        if (TargetObj == null || attacker == null)
        {
            return true;
        }
        return !TargetObj.IsDead();
    }
    #endregion // Methods
}//end of class TargetingBullet
