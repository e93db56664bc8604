/*
 * Runs the Nasr hero. Start casts the party buff on living allies and the passive buff on Nasr
 * itself. In battle, SkillProcess sends ATTACK and AUTO2 through a bullet shooter whenever one
 * exists for the skill, with hit callbacks. Without a shooter, ATTACK hits directly, AUTO1 puts a
 * tornado debuff on targets, FINAL drains HP and mana through AirDrain, and every other skill goes
 * to SetSkillHit. SetEffectApply freezes targets hit by AUTO2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NasrObj : CharObj
{
    /// <summary>
    /// Set to maxRatio when FINAL runs. AirDrain treats any nonzero value as a critical and uses it
    /// as a percent boost to the mana stolen.
    /// </summary>
    private float criticalRate = 0f;    // 공격 증폭용 변수 (통찰) 이용

    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null)
            return;

        NasrLeader();
        NasrPersonalBuffCast();
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx = 0)
    {
        if (skill == null)
            return;

        bool bUsingShooter = true;

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooter = null;
            // When no shooter exists for the skill's type, bUsingShooter goes false and the skill
            // takes the direct branch below.
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter))
            {
                bUsingShooter = false;
            }

            List<CharObj> allyList = new List<CharObj>();
            List<CharObj> enemyList = new List<CharObj>();

            GetCaptivateList(ref allyList, ref enemyList, skill.m_eSkillType);

            List<CharObj> targetList = new List<CharObj>(skill.objList);

            if (bUsingShooter == true)
            {
                // Only ATTACK and AUTO2 are shot. If a shooter is found for another type, nothing
                // happens here, and because bUsingShooter stays true, EffectSkillProcess is not
                // called either.
                switch (skill.m_eSkillType)
                {
                    case eSkillType.ATTACK:
                        shooter.ShootBullet(this, skill.targetPos, targetList, skill, SetAttackHit);
                        break;

                    case eSkillType.AUTO2:
                        shooter.ShootBullet(this, skill.targetPos, targetList, skill, SetSkillHit);
                        break;

                    default:
                        break;
                }
            }
            else
            {
                if (skill.m_eSkillType == eSkillType.ATTACK)
                {
                    SetAttackHit(targetList, skill);
                }
                else if (skill.m_eSkillType == eSkillType.AUTO1)
                {
                    if (targetList.Count > 0)
                    {
                        // The tornado debuff is cast only on targets that pass IsActiveChar.
                        for (int i = 0; i < targetList.Count; i++)
                        {
                            if (IsActiveChar(targetList[i]))
                                NasrTornadoDebuff.CastBuffTo(skill, this, targetList[i]);
                        }
                    }
                }
                else if (skill.m_eSkillType == eSkillType.FINAL)
                {
                    criticalRate = maxRatio;

                    // FINAL values 0 and 1 are the HP steal amount and the mana steal percentage.
                    float stealHp = skill.skillinfo.val[0];
                    float stealMpRate = skill.skillinfo.val[1];

                    AirDrain(targetList, allyList, skill, stealHp, stealMpRate);
                }
                else
                    SetSkillHit(targetList, skill);
            }
        }
        else
        {
            // Outside battle only ATTACK maps to a shooter, which plays in the viewer; every other
            // skill falls back to EffectSkillProcess.
            eShooterType shooterType = eShooterType.None;

            switch (skill.m_eSkillType)
            {
                case eSkillType.ATTACK:
                    shooterType = eShooterType.Attack;
                    break;
            }

            BulletShooter shooter;

            if (shooterDic.TryGetValue(shooterType, out shooter))
            {
                shooter.ShootBulletInViewer(this);
            }
            else
            {
                bUsingShooter = false;
            }
        }

        if (bUsingShooter == false)
        {
            if (skill == null)
                return;

            EffectSkillProcess(skill, iEffectIdx);
        }
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.AUTO2 && IsActiveChar(hitTarget))
        {
            NasrFreezeDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
    }

    private void SetTargetInCyclone(CharObj target)
    {
        target.bStopMotion = true;
    }

    private void AirDrain(List<CharObj> enemyList, List<CharObj> allyList, ProtoSkill skill, float stealHp, float stealMpRate)
    {
        float allHp = 0;
        float allMp = 0;

        bool bCritical = false;

        // 클라 에서 치명타 확인. 크리가 터졌으면 체력, 마나 흡수 * 크리 데미지 * 피해 감소
        if (criticalRate != 0f)
            bCritical = true;

        allHp = StealHp(enemyList, skill, stealHp);

        for (int i = 0; i < enemyList.Count; i++)
        {
            // In a dragon battle only the first enemy loses mana.
            if (BattleMgr.IsDragonBattle() && i > 0)
                break;

            CharObj target = enemyList[i];
            float MpSteal = 0f;
            if (target != null && target.IsDead() == false)
            {
                // Example: MaxManaPoint 500 at 10% gives 50. A criticalRate of 50 raises that to
                // 75, and an m_fDamageDiv of 1 keeps it at 75. allMp adds whatever StealMp
                // returns.
                MpSteal = target.MaxManaPoint * (stealMpRate / 100f);

                MpSteal *= (1 + criticalRate / 100f);

                MpSteal /= skill.m_fDamageDiv;

                allMp += target.StealMp(MpSteal);
            }
        }

        // The totals are split evenly by allyList.Count, which includes allies skipped below.
        float selfHP = allHp / allyList.Count;
        float selfMP = allMp / allyList.Count;

        for (int i = 0; i < allyList.Count; i++)
        {
            CharObj myTarget = allyList[i];

            // Summons whose bHeal is false get neither the heal nor the mana.
            if (myTarget.IsSummon() == true && myTarget.summonData.bHeal == false)
                continue;

            if (myTarget != null && myTarget.IsDead() == false)
            {
                if (selfHP > 0f)
                {
                    myTarget.SetHeal(this, selfHP);
                }

                // Mana is added even when there is no positive HP share.
                myTarget.AddMana(selfMP, true);
            }
        }
        if (straussNotifyAciton != null)
        {
            // Each delegate in the invocation list is called with this hero and the total HP
            // stolen.
            for (int i = 0; i < straussNotifyAciton.GetInvocationList().Length; ++i)
            {
                Delegate[] d = straussNotifyAciton.GetInvocationList();
                if (d == null)
                    break;
                ActionNotifyEventSteal eventFunc = d[i] as ActionNotifyEventSteal;
                eventFunc(this, allHp);
            }
        }
    }

    private void NasrLeader()
    {
        // Cast on living allies only if the PARTY skill exists and has been learned.
        ProtoSkill pSkill = baseObj.GetSkill(eSkillType.PARTY);
        if (pSkill == null || pSkill.learnSkill == false)
            return;

        List<CharObj> allyList = GetAllyPlayerList();
        for (int i = 0; i < allyList.Count; i++)
        {
            CharObj target = allyList[i];
            if (target == null || target.IsDead() == true)
                continue;

            NasrPartyBuff.CastBuffTo(pSkill, this, target);
        }
    }

    private void NasrPersonalBuffCast()
    {
        // Cast on Nasr itself only if the PASSIVE skill exists and has been learned.
        ProtoSkill pSkill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (pSkill == null || pSkill.learnSkill == false)
            return;

        NasrPersonalBuff.CastBuffTo(pSkill, this, this);
    }

}
