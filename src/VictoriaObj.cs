/*
 * Sets up a character whose skills act through buffs declared inside its class. The final skill
 * adds a stacking buff that raises maximum HP and sets a flat attack value. The passive scales
 * attack and armor by a step counter, AUTO2 gives a timed attack-speed change, and a party buff
 * goes to allies. Start casts the passive and party buffs, then records the base move speed. The
 * first AUTO1 effect only picks a target; StartAuto1Move, Update and ReleaseAuto1 then run a
 * doubled-speed approach to it before the active animation plays.
 */
using System.Collections.Generic;
using Locus.NetMessage;
using UnityEngine;
using UnityEngine.UI;

public class VictoriaObj : CharObj
{
    #region VictoriaPartyBuff
    [System.Serializable]
    class VictoriaPartyBuff : HumanTypePartyBuff
    {
        private VictoriaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
            : base(_skill, _caster, _effectTarget)
        {
        }

        /// <summary>
        /// Hands the target's fAbilityByParty by reference to the base CompareAfterApply; when that
        /// returns false the buff is dropped and null is returned. Unlike the other CastBuffTo
        /// methods, no null or death check is made first.
        /// </summary>
        public static VictoriaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            var buff = new VictoriaPartyBuff(skill, buffCaster, effectedTarget);
            if (!buff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAbilityByParty))
                return null;
            return buff;
        }
    }
    #endregion

    /// <summary>
    /// Permanent final-skill buff that stacks up to three times on one target. Each stack swaps the
    /// target's previous MaxHp bonus for a larger one and raises the flat attack value that
    /// CalcAttack returns, and DeleteBuff walks the stacks back down.
    /// </summary>
    public class VictoriaFinalBuff : VFXBuffAttribute, iAttackCalculate, iRemoveAbleBuff
    {
        int stackCount = 0;
        float criticalRate;
        float attackDmg;
        float baseMaxHp;
        /// <summary>
        /// MaxHp bonus currently applied by this buff, kept so the next adjustment can subtract it
        /// before adding the new one.
        /// </summary>
        float beforeAdjustHp;

        protected VictoriaFinalBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget, float _criticalRate) : base(_skill, _caster, _effectedTarget)
        {
            isPermanent = true;
            criticalRate = _criticalRate;
            liveVfxBone = _effectedTarget.transform;

            isShowOnWorldPos = true;
            vfxLifeTime = 3;
            isNeedRotation = false;
            baseMaxHp = _effectedTarget.MaxHp;
        }

        public int BuffIndex
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Reuses the first VictoriaFinalBuff already in the target's buffAttrList instead of
        /// adding a second one. Its criticalRate is always overwritten, even at full stacks. At
        /// three stacks only the visual is redrawn and null is returned. Otherwise the existing
        /// buff is re-injected into the BuffMgr, gains a stack, is readjusted and returned.
        /// </summary>
        public static VictoriaFinalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float criticalRate)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            BuffMgr buffMgr = effectedTarget.myBuff;
            if (effectedTarget.buffAttrList.Count > 0)
            {
                for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
                {
                    if (effectedTarget.buffAttrList[i] is VictoriaFinalBuff)
                    {
                        VictoriaFinalBuff buff = effectedTarget.buffAttrList[i] as VictoriaFinalBuff;
                        buff.criticalRate = criticalRate;
                        if (buff.stackCount >= 3)
                        {
                            buff.OnDrawBuff();
                            return null;
                        }
                        if (buffMgr != null)
                        {
                            buffMgr.InjectNewBuff(buff, buff.isDebuff);
                        }
                        buff.stackCount += 1;
                        buff.AdjustStatus();
                        buff.OnDrawBuff();

                        return buff;
                    }
                }
            }

            // First cast on this target: AdjustStatus runs while stackCount is still 0, so it
            // applies the base values mf_Value1 and mf_Value2 before the counter becomes 1.
            var newBuff = new VictoriaFinalBuff(skill, buffCaster, effectedTarget, criticalRate);

            if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget)) return null;

            newBuff.AdjustStatus();
            newBuff.stackCount += 1;

            effectedTarget.AddBuffAttr(newBuff);
            if (buffMgr != null)
            {
                buffMgr.InjectNewBuff(newBuff, newBuff.isDebuff);
            }
            newBuff.OnDrawBuff();

            return newBuff;
        }

        /// <summary>
        /// Ignores the incoming attack and returns the stack's flat attackDmg raised by
        /// criticalRate percent; for example, attackDmg 50 with criticalRate 20 gives 50 * 1.2 =
        /// 60.
        /// </summary>
        public float CalcAttack(CharObj hitTarget, float attack)
        {
            if (this.criticalRate != 0)
                return this.attackDmg * (1 + this.criticalRate / 100);
            return this.attackDmg;
        }

        /// <summary>
        /// Replaces the previously applied MaxHp bonus with the one for the current stack count.
        /// For example, with mf_Value1 100, mf_Value3 50 and MaxHp 1000, the first cast gives 1100
        /// and beforeAdjustHp 100. The second cast (stackCount 2) computes 150 and sets 1100 + 150
        /// - 100 = 1150. Attack grows the same way from mf_Value2, by mf_Value4 per extra stack.
        /// </summary>
        private void AdjustStatus()
        {
            if (stackCount > 0)
            {
                float newHpMax = buffData.mf_Value1 + (buffData.mf_Value3 * (stackCount - 1));
                effectedTarget.MaxHp = (effectedTarget.MaxHp + newHpMax) - beforeAdjustHp;
                beforeAdjustHp = newHpMax;
                attackDmg = buffData.mf_Value2 + (buffData.mf_Value4 * (stackCount - 1));
            }
            else
            {
                effectedTarget.MaxHp = (effectedTarget.MaxHp + buffData.mf_Value1) - beforeAdjustHp;
                beforeAdjustHp = buffData.mf_Value1;
                attackDmg = buffData.mf_Value2;
            }
        }

        public void RemoveBuff()
        {
            this.ReleaseBuff();
        }

        /// <summary>
        /// Removes one stack and reapplies the bonus for the count left. Going from 1 to 0 takes
        /// AdjustStatus's zero branch, which keeps the base bonus. Only below zero is the bonus
        /// taken off MaxHp and the buff deleted.
        /// </summary>
        public override void DeleteBuff()
        {
            stackCount--;
            if (stackCount < 0)
            {
                effectedTarget.MaxHp -= beforeAdjustHp;
                beforeAdjustHp = 0;
                base.DeleteBuff();
            }
            else
            {
                this.AdjustStatus();
            }
        }
    }

    [System.Serializable]
    public class VictoriaPassiveBuff : VFXBuffAttribute, iArmorCalculate, iAttackCalculate
    {
        List<ParticleSystem> vfxParticle = new List<ParticleSystem>();

        int step = 1;
        protected VictoriaPassiveBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget) : base(_skill, _caster, _effectedTarget)
        {
            isPermanent = true;
            VfxResource = _skill.effectPlayer.BuffEffGroup0[0].effect.GetValue();
            liveVfxBone = _skill.effectPlayer.BuffEffGroup0[0].bone;
            isShowOnWorldPos = true;

            infinite = true;
            vfxLifeTime = -1;
            deadlyVfxLifeTime = -1;
            // Adds mf_Value3 to the target's effect resist level once, at construction.
            effectedTarget.AddedEffectResistLevel += buffData.mf_Value3;
        }

        /// <summary>
        /// Draws the visual so that liveVfx and the particle list exist, then hides it at once.
        /// IncStep shows it again only when stepping up from zero.
        /// </summary>
        public static VictoriaPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            var buff = new VictoriaPassiveBuff(skill, buffCaster, effectedTarget);
            if (BuffCastChecker.IsDeniedCastBuff(buff, effectedTarget)) return null;
            effectedTarget.AddBuffAttr(buff);
            buff.OnDrawBuff();
            buff.liveVfx.SetActive(false);
            return buff;
        }

        /// <summary>
        /// Collects the ParticleSystem of each direct child of liveVfx so the step methods can set
        /// their emission; every call appends to the list again.
        /// </summary>
        protected override GameObject OnDrawBuff()
        {
            base.OnDrawBuff();
            for (int i = 0; i < liveVfx.transform.childCount; i++)
            {
                vfxParticle.Add(liveVfx.transform.GetChild(i).GetComponent<ParticleSystem>());
            }
            return liveVfx;
        }

        /// <summary>
        /// Stops at 5. The new step is written as the emission rate's constantMax on every
        /// collected particle system, so stepping from 2 to 3 sets it to 3.
        /// </summary>
        public void IncStep()
        {
            if (step >= 5)
                return;
            if (step == 0)
            {
                liveVfx.SetActive(true);
            }
            step++;

            if (vfxParticle == null)
                return;

            for (int i = 0; i < vfxParticle.Count; i++)
            {
                // The emission module and the rate curve are structs, so the changed rate must be
                // assigned back through emission.rate to take effect.
                var emission = vfxParticle[i].emission;
                var rate = emission.rate;
                rate.constantMax = step;
                emission.rate = rate;
            }
        }

        /// <summary>
        /// Stops at 0. Reaching 0 hides the visual, and CalcAttack and CalcArmor then return 0.
        /// </summary>
        public void DecStep()
        {
            if (step == 0)
                return;
            step--;
            if (step == 0)
            {
                if (liveVfx == null)
                {
                    DBG.Log("NOT found roktau passive vfx");
                    return;
                }
                liveVfx.SetActive(false);
            }
            if (vfxParticle == null)
                return;

            for (int i = 0; i < vfxParticle.Count; i++)
            {
                var emission = vfxParticle[i].emission;
                var rate = emission.rate;
                rate.constantMax = step;
                emission.rate = rate;
            }
        }

        #region iBuff implementation
        public int BuffIndex
        {
            get
            {
                return 1;
            }
        }
        #endregion

        public float CalcAttack(CharObj hitTarget, float attack)
        {
            return buffData.mf_Value1 * step;
        }

        public float CalcArmor(CharObj attacker, float armorVal)
        {
            return buffData.mf_Value2 * step;
        }
    }
    [System.Serializable]
    public class VictoriaAuto2Buff : VFXBuffAttribute, iRemoveAbleBuff
    {
        /// <summary>
        /// Amount subtracted from the target's fAddAttackSpeed, kept so that a denied cast and
        /// DeleteBuff can add back exactly that amount.
        /// </summary>
        float incAttackSpeed;

        /// <summary>
        /// Timed buff with a lifeTime of mf_Value2. The change is made in the constructor: base
        /// attack speed times mf_Value1 percent is subtracted from fAddAttackSpeed, and the attack
        /// delay is cleared. For example, 1.5 with mf_Value1 20 gives 0.3. A negative mf_Value2
        /// skips this, and incAttackSpeed stays 0.
        /// </summary>
        public VictoriaAuto2Buff(ProtoSkill _skill, CharObj _Caster, CharObj _attachedChar) : base(_skill, _Caster, _attachedChar)
        {
            isPermanent = false;

            lifeTime = buffData.mf_Value2;
            vfxLifeTime = lifeTime;

            if (buffData.mf_Value2 >= 0)
            {
                float incValue = buffData.mf_Value1 / 100f;
                incAttackSpeed = effectedTarget.baseObj.m_fAttackSpeed * incValue;
                effectedTarget.fAddAttackSpeed -= incAttackSpeed;
                effectedTarget.ClearAttackDelay();
            }
        }

        public static VictoriaAuto2Buff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;
            var buff = new VictoriaAuto2Buff(skill, buffCaster, effectedTarget);
            // The constructor has already changed the attack speed, so a denied cast gives the
            // amount back before returning null.
            if (BuffCastChecker.IsDeniedCastBuff(buff, effectedTarget))
            {
                effectedTarget.fAddAttackSpeed += buff.incAttackSpeed;
                return null;
            }
            effectedTarget.AddBuffAttr(buff);
            buff.OnDrawBuff();

            return buff;
        }

        public override void DeleteBuff()
        {
            effectedTarget.fAddAttackSpeed += incAttackSpeed;
            base.DeleteBuff();
        }

        #region iBuff implementation
        public int BuffIndex
        {
            get
            {
                return 0;
            }
        }

        public void RemoveBuff()
        {
            this.ReleaseBuff();
        }


        #endregion
    }

    /// <summary>
    /// Null when the passive is not learned or its cast is refused; AddHp and AddDotHp then skip
    /// the step logic.
    /// </summary>
    VictoriaPassiveBuff passiveBuff;
    /// <summary>
    /// Health ratio at the last step change; starts at 0.
    /// </summary>
    float beforePer;
    bool isStartAuto1 = false;
    float defaultMoveSpeed;
    public CharObj auto1Target;
    /// <summary>
    /// Minimum time the AUTO1 run must last before the active animation may play.
    /// </summary>
    public float minRunActiveTime = 0.535f;
    float runActiveDurTime = 0;

    public VictoriaObj() : base()
    {
    }

    /// <summary>
    /// Without a BattleMgr instance no buffs are cast and defaultMoveSpeed keeps its default.
    /// MoveSpeed is read only after both casts.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null)
            return;

        VictoriaPassiveCast();
        VictoriaPartyBuffCast();

        defaultMoveSpeed = MoveSpeed;
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (BattleMgr.s_Instance != null)
        {
            List<CharObj> targetList = new List<CharObj>(skill.objList);
            if (skill.m_eSkillType == eSkillType.FINAL)
            {
                for (int i = 0; i < targetList.Count; i++)
                {
                    CharObj target = targetList[i];
                    if (CharObj.IsActiveChar(target) == false) continue;

                    // maxRatio is passed as the critical rate, so every hit of the final skill
                    // also updates it on an existing stack.
                    VictoriaFinalBuff.CastBuffTo(skill, this, target, this.maxRatio);
                }
            }
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            {
                // Effect 0 only chooses and stores auto1Target, then returns before
                // base.SkillProcess. It reads targetList[0], so objList must not be empty.
                if (iEffectIdx == 0)
                {
                    // A summon target is swapped for the non-summon ally with the lowest Hp/MaxHp.
                    // lowPer starts at 1, so a full-health ally still qualifies, and <= lets a
                    // later ally with an equal ratio win. If every ally is a summon, target stays
                    // null.
                    if (targetList[0].IsSummon())
                    {
                        targetList = GetAllyCharList();
                        CharObj target = null;
                        float lowPer = 1;
                        for (int i = 0; i < targetList.Count; i++)
                        {
                            if (!targetList[i].IsSummon())
                            {
                                float checkPer = targetList[i].Hp / targetList[i].MaxHp;
                                if (checkPer <= lowPer)
                                {
                                    lowPer = checkPer;
                                    target = targetList[i];
                                }
                            }
                        }
                        targetList[0] = target;
                    }
                    auto1Target = targetList[0];
                    return;
                }
                else if (iEffectIdx == 1)
                {
                    var skillInfo = this.baseObj.GetSkill(eSkillType.AUTO1);
                    if (CharObj.IsActiveChar(m_MainTarget))
                    {
                        m_MainTarget.SetHeal(this, skillInfo, 0);
                    }
                }
            }
            else if (skill.m_eSkillType == eSkillType.AUTO2)
            {
                for (int i = 0; i < targetList.Count; i++)
                {
                    CharObj target = targetList[i];
                    if (CharObj.IsActiveChar(target) == false) continue;

                    VictoriaAuto2Buff.CastBuffTo(skill, this, target);
                }
            }
        }

        base.SkillProcess(skill, iEffectIdx);
    }

    /// <summary>
    /// Doubles move speed and forces a run at auto1Target. If the target is this character,
    /// runActiveDurTime starts at minRunActiveTime, so the active animation can play as soon as
    /// Update's distance check passes. Otherwise the run must first last minRunActiveTime.
    /// </summary>
    public void StartAuto1Move()
    {
        if (auto1Target != null)
        {
            MoveSpeed = defaultMoveSpeed * 2;
            if (auto1Target == this)
            {
                runActiveDurTime = minRunActiveTime;
            }
            else
            {
                runActiveDurTime = 0;
            }

            ForceRunToTarget(auto1Target);
            isStartAuto1 = true;
        }
    }

    public void VictoriaPassiveCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null) return;
        if (skill.learnSkill == false) return;

        passiveBuff = VictoriaPassiveBuff.CastBuffTo(skill, this, this);
    }

    public void VictoriaPartyBuffCast()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        if (skill == null || skill.learnSkill == false) return;
        List<CharObj> targetList = GetAllyCharList();

        for (int i = 0; i < targetList.Count; i++)
        {
            CharObj target = targetList[i];

            VictoriaPartyBuff.CastBuffTo(skill, this, target);
        }
    }

    /// <summary>
    /// Moves the passive step when the ratio has drifted more than 0.15 from beforePer: a drop
    /// calls IncStep, a rise calls DecStep, and beforePer takes the ratio. The ratio is read before
    /// base.AddHp applies hpVal. For example, beforePer 1.0 and ratio 0.8 give IncStep. Because
    /// beforePer starts at 0, the first call at full health takes DecStep, moving step from 1 to 0.
    /// </summary>
    public override float AddHp(CharObj attacker, float hpVal, float subHpVal = 0)
    {
        if (passiveBuff != null && Mathf.Abs(beforePer - (Hp / MaxHp)) > 0.15f)
        {
            if (beforePer - (Hp / MaxHp) > 0)
            {
                passiveBuff.IncStep();
                beforePer = (Hp / MaxHp);
            }
            else
            {
                passiveBuff.DecStep();
                beforePer = (Hp / MaxHp);
            }
        }
        return base.AddHp(attacker, hpVal, subHpVal);
    }

    /// <summary>
    /// Same step logic as AddHp, applied to damage-over-time changes.
    /// </summary>
    public override float AddDotHp(float hpVal, bool bCritical = false)
    {
        if (passiveBuff != null && Mathf.Abs(beforePer - (Hp / MaxHp)) > 0.15f)
        {
            if (beforePer - (Hp / MaxHp) > 0)
            {
                passiveBuff.IncStep();
                beforePer = (Hp / MaxHp);
            }
            else
            {
                passiveBuff.DecStep();
                beforePer = (Hp / MaxHp);
            }
        }
        return base.AddDotHp(hpVal, bCritical);
    }

    /// <summary>
    /// AttackDistance is saved here and restored after base.Update, so the shortened value holds
    /// only for this frame's base logic.
    /// </summary>
    public override void Update()
    {
        float attackRange = AttackDistance;
        if (CharObj.IsActiveChar(auto1Target) && isStartAuto1)
        {
            m_MainTarget = auto1Target;
            runActiveDurTime += Time.deltaTime;
            float dist = Vector3.Distance(myTransform.position, m_MainTarget.transform.position);
            // Sets the attack distance just under the current distance to the target; for example,
            // 3.0 becomes 2.9.
            AttackDistance = dist - 0.1f;
            RotateToDir(auto1Target.transform.position - this.myTransform.position, 0f);
            // Arrival is judged against half the saved range; for example, a range of 4 gives 2.
            // Before minRunActiveTime has passed, the run animation is forced again. After that
            // the skill fires and auto1Target is cleared, which ends this block on later frames.
            if (dist < (attackRange * 0.5f))
            {
                if (runActiveDurTime < minRunActiveTime)
                {
                    this.PlayForceRun();
                }
                else
                {
                    m_bUsingSkill = true;
                    bAttack = true;
                    this.PlayForceActiveAnim();
                    auto1Target = null;
                }
            }
        }
        base.Update();
        AttackDistance = attackRange;
    }

    /// <summary>
    /// Undoes StartAuto1Move: restores defaultMoveSpeed, clears the main target and the run flag,
    /// and returns to the stand animation.
    /// </summary>
    public void ReleaseAuto1()
    {
        m_MainTarget = null;
        MoveSpeed = defaultMoveSpeed;
        isStartAuto1 = false;
        SetBaseAnim(AnimState.stand);
    }

    /// <summary>
    /// Runs after the base round clear, so any AUTO1 run is ended between rounds.
    /// </summary>
    public override void RoundClear(bool gameEnd = true)
    {
        base.RoundClear(gameEnd);
        ReleaseAuto1();
    }
}
