/*
 * Character type whose skills fire through bullet shooters and whose hits apply its own debuffs.
 * In battle, SkillProcess looks up a shooter for the skill and passes it a hit callback that
 * matches the skill type. When no shooter exists it applies hits directly, and outside battle it
 * only plays the shot in the viewer. Hits reach SetEffectApply, which picks deportation for the
 * final skill and silence for the second auto skill before deferring to the base class. At start,
 * the party skill buffs living allies and the passive raises effect-resist level, but only when a
 * battle manager exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Locus.NetMessage;


public class DaehoObj : CharObj
{
    bool isActiveShelter = false;
    bool isUsedActiveShelter = false;

    bool usedDaehoAuto3 = true;

    public DaehoObj() : base()
    {}

    /// <summary>
    /// base.Start runs before the battle-only passives. Without a battle manager instance, the
    /// party buff and the passive are skipped.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null)
            return;
        
        DaehoLeader();
        DaehoPassiveCast();
    }

    #region 스킬 관련
    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;
        
        bool isRangedAttack = true;

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooter = null;

            // A missing shooter marks the skill as non-ranged, so its hits are applied at once
            // through SetSkillHit with no bullet.
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter))
            {
                isRangedAttack = false;
            }

            // Copies skill.objList so the shooter works on its own list.
            List<CharObj> hitterList = new List<CharObj>(skill.objList);

            if (isRangedAttack)
            {
                List<CharObj> hittedList = new List<CharObj>(hitterList);
                switch (skill.m_eSkillType)
                {
                    // Each skill type gets its own hit callback: basic attacks use SetAttackHit,
                    // the first auto skill uses Auto1Hit, and the second auto and final skills use
                    // SetSkillHit. Any other type fires nothing.
                    case eSkillType.ATTACK:
                        shooter.ShootBullet(this, skill.targetPos, hitterList, skill, SetAttackHit);
                        break;
                    case eSkillType.AUTO1:
                        shooter.ShootBullet(this, skill.targetPos, hitterList, skill, Auto1Hit);
                        break;
                    case eSkillType.AUTO2:
                        shooter.ShootBullet(this, skill.targetPos, hitterList, skill, SetSkillHit);
                        break;
                    case eSkillType.FINAL:
                        // The final skill aims at this character's own targetPos when it is set,
                        // and otherwise at the skill's target position; a zero vector counts as
                        // unset.
                        Vector3 tempPos = Vector3.zero;
                        if (targetPos != Vector3.zero)
                        {
                            tempPos = targetPos;
                        }
                        else
                        {
                            tempPos = skill.targetPos;
                        }

                        shooter.InjectAvailable = true;
                        shooter.ShootBulletByPOS(this, tempPos, hitterList, skill, SetSkillHit);
                        break;
                }
            }
            else
            {
                SetSkillHit(hitterList, skill);
            }
        }
        else
        {
            // Outside battle, the skill type only picks which shooter plays its shot in the
            // viewer. AUTO2 maps to None, so it plays only if a None shooter is registered.
            eShooterType shotType = eShooterType.None;
            switch (skill.m_eSkillType)
            {
                case eSkillType.AUTO1:
                    shotType = eShooterType.Auto1;
                    break;
                case eSkillType.ATTACK:
                    shotType = eShooterType.Attack;
                    break;
                case eSkillType.FINAL:
                    shotType = eShooterType.Final;
                    break;
            }

            BulletShooter singleShooter = null;

            if (shooterDic.TryGetValue(shotType, out singleShooter))
                singleShooter.ShootBulletInViewer(this, null);
            else
                isRangedAttack = false;
        }

        if (skill == null)
            return;
        // Skill effects run after the shot or hit has started, in both battle and viewer modes.
        EffectSkillProcess(skill, iEffectIdx);
    }

    /// <summary>
    /// Targets that pass IsActiveChar get deportation from the final skill or silence from the
    /// second auto skill. The first auto skill adds nothing here because its debuff is cast from
    /// Auto1Hit. The base handling runs afterwards for every skill type.
    /// </summary>
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if(IsActiveChar(hitTarget))
                DaehoDeportaionDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
        else if (hitSkill.m_eSkillType == eSkillType.AUTO2)
        {
            if (IsActiveChar(hitTarget))
                DaehoSilenceDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
        else if (hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
        }
        
        base.SetEffectApply(hitSkill, hitTarget);
    }
    #endregion

    #region 다애 패시브 관련 함수
    /// <summary>
    /// Requires the party skill to be learned. Each non-null, living ally from GetAllyPlayerList
    /// then gets a DaehoPartyBuff cast by this character.
    /// </summary>
    private void DaehoLeader()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        if (skill == null || skill.learnSkill == false)
            return;
        
        List<CharObj> allyPlayerList = GetAllyPlayerList();

        for (int i = 0; i < allyPlayerList.Count; ++i)
        {
            CharObj ally = allyPlayerList[i];
            if (ally == null || ally.IsDead())
                continue;

            DaehoPartyBuff.CastBuffTo(skill, this, ally);
        }
    }

    /// <summary>
    /// Hit callback for the first auto skill. It tries the debuff on every hit enemy, each attempt
    /// landing or failing on its own, and always reports true.
    /// </summary>
    bool Auto1Hit(List<CharObj> enemyList, ProtoSkill skill)
    {
        for (int i = 0; i < enemyList.Count; ++i)
        {
            DaehoAuto1DeBuff.CastBuffTo(skill, this, enemyList[i]);
        }
        return true;
    }

    /// <summary>
    /// Adds the passive's first value to AddedEffectResistLevel each time Start reaches this call;
    /// e.g. a value of 10 lifts it by 10.
    /// </summary>
    private void DaehoPassiveCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false)
            return;
        AddedEffectResistLevel += skill.skillinfo.val[0];
    }
    #endregion
}

/// <summary>
/// Lowers the target's attack and ability values while it lasts, registering itself with the
/// target's BuffMgr as both kinds of calculator. Its resist check weighs the target's effect-resist
/// level against the caster's hero level.
/// </summary>
class DaehoAuto1DeBuff : VFXBuffAttribute, iAbilityCalculate, iAttackCalculate, iRemoveAbleBuff, iDebuff
{
    float effectLv;
    private List<BuffLevel> _BuffLv;
    
    float decAbilityVal;
    float decAttackval;

    int _buffIdx = 1;

    private DaehoAuto1DeBuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        :base(_skill, _caster, _attacedChar)
    {
        // Only the lifetime comes from the data here; the effect level is set later by CastBuffTo.
        lifeTime = buffData.mf_Value3;
    }

    public int BuffIndex
    {
        get { return _buffIdx; }
    }

    public static DaehoAuto1DeBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        // Applied only if it passes the dispel and resist checks defined on this type.
        DaehoAuto1DeBuff newBuff = new DaehoAuto1DeBuff(skill, buffCaster, effectedTarget);

        // effectLv must be filled in before CheckCrowdControlApply, which reads it, so these steps
        // cannot be reordered.
        if (newBuff.CheckDispel() == false)
            return null;

        newBuff.effectLv = buffCaster.baseObj.m_iHeroLevel;

        if (newBuff.CheckCrowdControlApply() == false)
            return null;

        newBuff.OnDrawBuff();

        effectedTarget.AddBuffAttr(newBuff);

        // A target without a BuffMgr still holds the debuff in its buff list but gets no
        // calculator registration.
        BuffMgr myBuff = effectedTarget.myBuff;
        if ( myBuff != null )
        {
            myBuff.InjectNewBuff((iAttackCalculate)newBuff, newBuff.isDebuff);
            myBuff.InjectNewBuff((iAbilityCalculate)newBuff, newBuff.isDebuff);
        }

        return newBuff;
    }

    /// <summary>
    /// Ignores both arguments and returns the negated data value; e.g. a second value of 15 gives
    /// -15. CalcAttack does the same with the first value.
    /// </summary>
    public float CalcAbility(CharObj hitTarget, float abilityVal)
    {
        return -buffData.mf_Value2;
    }

    public float CalcAttack(CharObj hitTarget, float attack)
    {
        return -buffData.mf_Value1;
    }

    public bool CheckDispel()
    {
        if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
            return false;
        
        return true;
    }

    public void RemoveBuff()
    {
        ReleaseBuff();
    }

    /// <summary>
    /// Passes the target's effect-resist level and the caster's hero level, captured in CastBuffTo,
    /// to IsSkillActivate, whose result decides whether the debuff lands.
    /// </summary>
    public bool CheckCrowdControlApply()
    {
        float selfLv = effectedTarget.effectResistLevel;
        float targetLv = effectLv;
        
        return IsSkillActivate(selfLv, targetLv);
    }
}

[Serializable]
class DaehoPartyBuff : BeastTypePartyBuff
{
    private DaehoPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _attachedChar)
        : base(_skill, _caster, _attachedChar)
    {}

    /// <summary>
    /// The buff is returned only when CompareAfterApply accepts it. The ally's party resist bonus
    /// is passed by ref, so that call can update it.
    /// </summary>
    public static DaehoPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        DaehoPartyBuff newBuff = new DaehoPartyBuff(skill, buffCaster, effectedTarget);

        if (newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fResistByParty) == false)
            return null;

        return newBuff;
    }
}
