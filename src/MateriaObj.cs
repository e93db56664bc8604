/*
 * A battle character whose skills are fired through registered BulletShooters and whose hits
 * become crowd-control debuffs. In battle, Start also adds a passive mana-gain bonus and casts a
 * resistance party buff on allies. SkillProcess picks a shooter for the skill and passes
 * SetAttackHit or SetSkillHit as the hit callback. SetEffectApply then maps FINAL to paralyze,
 * AUTO1 to sleep, and AUTO2 to stun plus bleeding. Each nested buff class has a CastBuffTo that
 * constructs the buff, runs its acceptance checks and attaches it, returning null when the buff is
 * refused.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MateriaObj : CharObj
{
    public MateriaObj() : base() { }
    public override void Start()
    {
        base.Start();
        // Passive and party setup run only when a battle manager exists, so a scene without
        // BattleMgr.s_Instance gets neither.
        if (BattleMgr.s_Instance != null)
        {
            Passive();
            PartyBuffCast();
        }
    }
    #region Custom Skill Proc

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        bool processed = true;

        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooter = null;
            // When no shooter is registered, processed becomes false and the switch below is
            // skipped.
            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) == false)
                processed = false;

            // Copies skill.objList so the shooter gets its own list; the FINAL case may replace
            // this copy with every enemy.
            List<CharObj> enemyCharList = new List<CharObj>(skill.objList);

            // Skill types missing from this switch do nothing here, yet processed stays true, so
            // base.SkillProcess is not reached for them.
            if (processed) switch (skill.m_eSkillType)
            {
                case eSkillType.ATTACK:
                    shooter.ShootBullet(this, skill.targetPos, enemyCharList, skill, SetAttackHit);
                    break;

                case eSkillType.AUTO1:
                    // AUTO1 and AUTO2 set the shooter's explosionAmount from the skill's splash
                    // range before firing.
                    shooter.explosionAmount = skill.m_fSplashRange;
                    shooter.ShootBullet(this, skill.targetPos, enemyCharList, skill, SetSkillHit);
                    break;

                case eSkillType.FINAL:
                    // The first FINAL, while the stored targetPos is still zero, copies the
                    // skill's point and keeps the skill's targets. Once targetPos is non-zero,
                    // FINAL fires at that stored point against the full list from
                    // GetEnemyCharList.
                    if (targetPos == Vector3.zero)
                        targetPos = skill.targetPos;
                    else
                        enemyCharList = GetEnemyCharList();

                    shooter.ShootBullet(this, targetPos, enemyCharList, skill, SetSkillHit);
                    break;

                case eSkillType.AUTO2:
                    shooter.explosionAmount = skill.m_fSplashRange;
                    shooter.ShootBullet(this, skill.targetPos, enemyCharList, skill, SetSkillHit);
                    break;
            }
        }
        else
        {
            BulletShooter shooter = null;
            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) == false)
                processed = false;

            // Outside battle only ATTACK fires, through the viewer path. FINAL and other types do
            // nothing but still count as processed.
            if (processed) switch (skill.m_eSkillType)
            {
                case eSkillType.ATTACK:
                    shooter.ShootBulletInViewer(this, null);
                    break;

                case eSkillType.FINAL:
                    break;
            }
        }

        // Reached when no shooter is registered for the skill's shooter type; the base class then
        // handles the skill.
        if (processed == false) //SkillProcess
        {
            if (skill == null)
                return;
            base.SkillProcess(skill, iEffectIdx);
        }
    }
    #endregion

    #region Buff Cast
    /// <summary>
    /// Called for each hit target. Only FINAL, AUTO1 and AUTO2 apply anything, and inactive targets
    /// are skipped.
    /// </summary>
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if (IsActiveChar(hitTarget) == true)
                MateriaParalyzeDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
        else if (hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
            if (IsActiveChar(hitTarget) == true)
                MateriaSleepDebuff.CastBuffTo(hitSkill, this, hitTarget);         
        }
        else if (hitSkill.m_eSkillType == eSkillType.AUTO2)
        {
            if (IsActiveChar(hitTarget) == true)
            {
                // Stun and bleeding are cast independently, so either one can land without the
                // other.
                MateriaStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
                MateriaBleeding.CastBuffTo(hitSkill, this, hitTarget);
            }               
        }
    }
    #endregion

    #region Passive/Party
    public void Passive()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);

        if (skill == null || skill.learnSkill == false)
            return;

        // Adds the first passive value to incManaGainVal rather than replacing it, so each call
        // accumulates.
        incManaGainVal += skill.skillinfo.val[0];
    }

    public void PartyBuffCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        if (skill == null || skill.learnSkill == false)
            return;

        // The list is filled from GetAllyCharList despite its name, so the party buff goes to
        // allies.
        List<CharObj> enemyCharList = GetAllyCharList();

        // No null, dead or self filtering happens here; every list entry goes straight to
        // CastBuffTo.
        for (int i = 0; i < enemyCharList.Count; i++)
        {
            CharObj playerCharObj = enemyCharList[i];
            MateriaPartyBuff.CastBuffTo(skill, this, playerCharObj);
        }
    }
    #endregion

    #region BuffCassets
    /// <summary>
    /// A human-type party buff applied through CompareAfterApply against the target's
    /// fResistByParty field, passed by reference; CastBuffTo returns null when that call reports
    /// false.
    /// </summary>
    [System.Serializable]
    private class MateriaPartyBuff : HumanTypePartyBuff
    {
        MateriaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
        : base(_skill, _caster, _effectTarget) { }

        public static MateriaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            MateriaPartyBuff MateriaPartyBuff = new MateriaPartyBuff(skill, buffCaster, effectedTarget);
            if (MateriaPartyBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fResistByParty) == false)
                return null;
            return MateriaPartyBuff;
        }
    }

    /// <summary>
    /// A paralyze debuff with effect level mf_Value2 and duration mf_Value3. CastBuffTo needs both
    /// the crowd-control roll and CheckDispel to pass, and it draws the effect before AddBuffAttr.
    /// </summary>
    [System.Serializable]
    class MateriaParalyzeDebuff : ParalyzeAttr
    {
        MateriaParalyzeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
            : base(_skill, _Caster, _attacedChar)
        {
            SetBuffLv(_skill, buffData.mf_Value2);
            isPermanent = false;
            lifeTime = buffData.mf_Value3;
        }
        public static MateriaParalyzeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
        {
            MateriaParalyzeDebuff ParalyzeAttr = new MateriaParalyzeDebuff(skill, caster, effectedChar);

            if (ParalyzeAttr.CheckCrowdControlApply() == true &&
              ParalyzeAttr.CheckDispel() == true)
            {
                ParalyzeAttr.OnDrawBuff();
                effectedChar.AddBuffAttr(ParalyzeAttr);
                return ParalyzeAttr;
            }
            return null;
        }
    }

    /// <summary>
    /// A sleep debuff with level mf_Value1 and duration mf_Value2, built with a mana-drain percent
    /// of 10. When it lands, it also removes that share of the target's maximum mana.
    /// </summary>
    [System.Serializable]
    public class MateriaSleepDebuff : SleepAttr
    {
        MateriaSleepDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar, float _decManaPer)
         : base(_skill, _caster, _attacedChar, _decManaPer)
        {
            SetBuffLv(_skill, buffData.mf_Value1);
            lifeTime = buffData.mf_Value2;
        }

        public static MateriaSleepDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
        {
            if (effectedChar == null || effectedChar.IsDead())
                return null;

            MateriaSleepDebuff _sleepDebuff = new MateriaSleepDebuff(skill, buffCaster, effectedChar, 10f);

            if (_sleepDebuff.CheckCrowdControlApply() == true &&
              _sleepDebuff.CheckDispel() == true)
            {
                effectedChar.AddBuffAttr(_sleepDebuff);
                _sleepDebuff.OnDrawBuff();
                // The drain is MaxManaPoint × manaDecPer / 100, negated. For example, a manaDecPer
                // of 10 on 200 maximum mana gives AddMana(-20).
                effectedChar.AddMana(-(effectedChar.MaxManaPoint * (_sleepDebuff.manaDecPer / 100f)), true);
                return _sleepDebuff;
            }

            return null;
        }
    }

    /// <summary>
    /// A stun debuff with level mf_Value1 and duration mf_Value4, gated by the same crowd-control
    /// roll and CheckDispel as the paralyze. Null or dead targets are rejected before construction.
    /// </summary>
    [System.Serializable]
    class MateriaStunDebuff : StunAttr
    {
        protected MateriaStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
         : base(_skill, _caster, _attacedChar)
        {
            SetBuffLv(_skill, buffData.mf_Value1);
            isPermanent = false;
            lifeTime = buffData.mf_Value4;
        }

        public static MateriaStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
        {
            if (effectedChar == null || effectedChar.IsDead())
                return null;

            MateriaStunDebuff _stunDebuff = new MateriaStunDebuff(skill, buffCaster, effectedChar);

            if (_stunDebuff.CheckCrowdControlApply() == true &&
              _stunDebuff.CheckDispel() == true)
            {
                _stunDebuff.OnDrawBuff();
                effectedChar.AddBuffAttr(_stunDebuff);
                return _stunDebuff;
            }

            return null;
        }
    }

    /// <summary>
    /// A damage-over-time debuff fed mf_Value3, mf_Value5 and mf_Value2 in that order by
    /// SetDotDamageInfo. Only CheckDispel gates it, with no crowd-control roll. It turns the
    /// target's bleeding skin on while in the Effected state and off again in DeleteBuff.
    /// </summary>
    [System.Serializable]
    public class MateriaBleeding : DoTAttr, iRemoveAbleBuff
    {
        private MateriaBleeding(ProtoSkill skill, CharObj _caster, CharObj _attachedChar)
            : base(skill, _caster, _attachedChar)
        {
            buffData.mb_Permanent = false;
            SetDotDamageInfo(skill, buffData.mf_Value3, buffData.mf_Value5, buffData.mf_Value2);

            #region VFX
            // Uses the skill's first buff-effect prefab when one exists; otherwise the effect is
            // loaded by the fixed path.
            if (skill.effectPlayer.BuffEffGroup0.Length > 0)
            {
                VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
            }
            else
            {
                VFXPath = "Common/Fx_Bleeding";
            }
            #endregion
            vfxLifeTime = 1f;
            liveVfxBone = _attachedChar.headBone;
            isNeedRotation = false;
            isShowOnWorldPos = true;
        }

        public static MateriaBleeding CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead())
                return null;

            MateriaBleeding _bleedingDebuff = new MateriaBleeding(skill, buffCaster, effectedTarget);

            if (_bleedingDebuff.CheckDispel() == true)
            {
                _bleedingDebuff.OnDrawBuff();
                effectedTarget.AddBuffAttr(_bleedingDebuff);
                return _bleedingDebuff;
            }

            return null;
        }

        /// <summary>
        /// Exposes the inherited BuffIndex under the lower-case name that iRemoveAbleBuff uses.
        /// </summary>
        public int buffIndex
        {
            get { return this.BuffIndex; }
        }

        public void RemoveBuff()
        {
            ReleaseBuff();
        }

        public override void DeleteBuff()
        {
            // The skin is cleared before base deletion runs.
            effectedTarget.SetBleedingSkin(false);
            base.DeleteBuff();
        }

        protected override GameObject OnDrawBuff()
        {
            // The skin switches on only when the buff is in the Effected state, before the base
            // draws the effect.
            if (stateSign == eBuffState.Effected)
                effectedTarget.SetBleedingSkin(true);

            return base.OnDrawBuff();
        }
    }
    #endregion
}
