/*
 * Sets up and runs one playable character in battle. Start sets an auto-attack proc rate, a
 * permanent self armor buff and a party attack buff, and each step is skipped unless its skill is
 * learned. SkillProcess fires the final skill as a bullet with the field critical rate raised, and
 * it turns each auto-attack into hits plus a follow-up through the attack slot. SetEffectApply
 * adds bleeding to auto-attack targets and a captivate damage-over-time debuff to final-skill
 * targets. AddHp and AddDotHp move the passive buff's step to match the current HP fraction, and
 * they add or remove the legend buff around 30% HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class KarinaObj : CharObj {

    #region 일반 공격
    /// <summary>
    /// 자동바이탈 발생 확률
    /// </summary>
    int auto1ActiveRate = 0;

    /// <summary>
    /// 일반 공격이 바이탈에 활성화 되어있는지
    /// </summary>
    public bool ActiveAuto1
    {
        get
        {
            // Rolls only when a rate has been set and no random attack delay is pending; otherwise
            // the answer is always false.
            if (auto1ActiveRate > 0 && m_fAttackRandomDelayTime <= 0f)
            {
                bool rtn = false;
                // Random.Range with ints returns 0 to 99, and the check below is inclusive, so a
                // rate of 15 succeeds on rolls 0 through 15.
                int rnd = Random.Range(0, 100);
                if (auto1ActiveRate >= rnd)
                    rtn = true;

                return rtn;
            }
            return false;
        }
    }
    #endregion

    #region passive

    /// <summary>
    /// Stays null until SetPassiveBuff casts it, and null again if the cast is denied; AddHp and
    /// AddDotHp skip all step handling while it is null.
    /// </summary>
    KarinaPassiveBuff passiveBuff = null;
    [System.Serializable]
    public class KarinaPassiveBuff : VFXBuffAttribute, iArmorCalculate, iBuff
    {
        protected KarinaPassiveBuff(ProtoSkill _skill, CharObj _Caster, CharObj _effectedTarget)
            : base(_skill, _Caster, _effectedTarget)
        {
            infinite = true;

            if (_skill.effectPlayer.BuffEffGroup0.Length != 0) {
                VfxResource = _skill.effectPlayer.BuffEffGroup0[0].effect.GetValue();
            }
            vfxLifeTime = 0f;
            isPermanent = true;
            isNeedRotation = false;
            // Reads BuffEffGroup0[0] only when the effect group is not empty.
            if (_skill.effectPlayer.BuffEffGroup0.Length != 0)
                liveVfxBone = _skill.effectPlayer.BuffEffGroup0[0].bone;

            Caster = _Caster;
            effectedTarget = _effectedTarget;
            // Both values come from buffData after the base constructor has run; CalcArmor
            // combines them with the current step.
            incArmor = buffData.mf_Value1;
            decArmor = buffData.mf_Value2;
            buffData.buffType = eBuffType.Good;
        }

        private int _index = 1;
        public int BuffIndex
        {
            get { return _index; }
        }

        /// <summary>
        /// The caster is both source and target. A denied cast returns null before any VFX is drawn
        /// or any manager registration happens.
        /// </summary>
        public static KarinaPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
        {
            KarinaPassiveBuff newBuff = new KarinaPassiveBuff(skill, buffCaster, buffCaster);
            if (BuffCastChecker.IsDeniedCastBuff(newBuff, buffCaster))
                return null;
            
            // Drawn before registration so that liveVfx and vfxParticle already exist when AddHp
            // starts changing the step.
            newBuff.OnDrawBuff();

            {
                BuffMgr buffMgr = buffCaster.myBuff;
                if (buffMgr != null)
                {
                    // The same object is injected twice, once per calculator interface, so the
                    // buff manager can query it for both armor and resist.
                    buffMgr.InjectNewBuff(newBuff as iArmorCalculate, newBuff.isDebuff);
                    buffMgr.InjectNewBuff(newBuff as iResistCalculate, newBuff.isDebuff);
                }

                buffCaster.AddBuffAttr(newBuff);
            }
            return newBuff;
        }

        protected override GameObject OnDrawBuff()
        {
            base.OnDrawBuff();
            // Collects the ParticleSystem of each direct child of the live VFX; IncStep and
            // DecStep rescale these when the step changes.
            for (int i = 0; i < liveVfx.transform.childCount; ++i)
            {
                vfxParticle.Add(liveVfx.transform.GetChild(i).GetComponent<ParticleSystem>());
            }
            return liveVfx;
        }

        private float incArmor;
        private float decArmor;
        /// <summary>
        /// Ignores both arguments. With incArmor 50 and decArmor 5, step 5 gives 25 and step 0
        /// gives 50, so lower HP steps give more armor.
        /// </summary>
        public float CalcArmor(CharObj attacker, float armorVal)
        {
            return incArmor - decArmor * step;
        }

        List<ParticleSystem> vfxParticle = new List<ParticleSystem>();
        /// <summary>
        /// Starts at 5, the top band for full HP. The step range is 0 to 5, and IncStep and DecStep
        /// clamp to it.
        /// </summary>
        private int step = 5;
        public int Step
        {
            get { return step; }
        }

        public void IncStep()
        {
            // Stops at 5. Leaving step 0 re-shows the VFX that DecStep hid.
            if (step >= 5)
                return;

            if (step == 0)
                liveVfx.SetActive(true);

            ++step;
            

            for (int i = 0; i < vfxParticle.Count; ++i)
            {
                ParticleSystem.EmissionModule emi = vfxParticle[i].emission;
                ParticleSystem.MinMaxCurve rate = emi.rate;
                // Emission scales linearly with the step: step 3 gives a max rate of 15, and step
                // 5 gives 25.
                rate.constantMax = step * 5;
                emi.rate = rate;
            }
        }

        public void DecStep()
        {
            if (step == 0)
                return;

            --step;
            // Reaching step 0 hides the VFX. If liveVfx is missing, the method logs and returns
            // before any emission is updated.
            if (step == 0)
            {
                if (liveVfx == null)
                {
                    DBG.Log("NOT found karinna passive vfx");
                    return;
                }

                liveVfx.SetActive(false);
            }
            
            for (int i = 0; i < vfxParticle.Count; ++i)
            {
                ParticleSystem.EmissionModule emi = vfxParticle[i].emission;
                ParticleSystem.MinMaxCurve rate = emi.rate;
                rate.constantMax = step * 5;
                emi.rate = rate;
            }
        }
    }
    #endregion

    #region party

    public override void Start()
    {
        base.Start();
        // Outside a battle, only the base setup runs, and no rates or buffs are applied.
        if (BattleMgr.s_Instance == null) return;

        SetAuto1Rate();
        SetPassiveBuff();
        SetPartyBuff();
    }

    void SetAuto1Rate()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);

        if (skill == null || !skill.learnSkill)
            return;

        // A learned AUTO1 enables the ActiveAuto1 roll at this fixed rate; an unlearned one leaves
        // the rate at 0.
        auto1ActiveRate = 15;
    }

	void SetPassiveBuff()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);

        if (skill == null || !skill.learnSkill)
            return;

        passiveBuff = KarinaPassiveBuff.CastBuffTo(skill, this);
    }

    [System.Serializable]
    class KarinaPartyBuff : HumanTypePartyBuff
    {
        private KarinaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
            : base(_skill, _caster, _effectTarget)
        {
        }

        public static KarinaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            KarinaPartyBuff newBuff = new KarinaPartyBuff(skill, buffCaster, effectedTarget);
            if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAttackByParty))
                return null;
            
            return newBuff;
        }
    }

    void SetPartyBuff()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);

        if (skill == null || !skill.learnSkill)
            return;

        List<CharObj> clist = GetAllyPlayerList();

        for (int i = 0; i < clist.Count; ++i)
        {
            CharObj csi = clist[i];
            // Null and dead allies are skipped. The returned buff is not kept.
            if (csi == null || csi.IsDead())
                continue;

            KarinaPartyBuff.CastBuffTo(skill, this, csi);
        }
    }

    #endregion

    #region legend

    /// <summary>
    /// Non-null only while HP is at or below 30% and PASSIVE2 is learned; AddHp and AddDotHp create
    /// it and release it.
    /// </summary>
    KarinaLegendBuff legendBuff = null;
    [System.Serializable]
    class KarinaLegendBuff : VFXBuffAttribute, iAbilityCalculate, iAttackCalculate, iBuff
    {
        private KarinaLegendBuff(ProtoSkill _skill, CharObj _caster)
            : base(_skill, _caster, _caster)
        {
            infinite = true;

            if (_skill.effectPlayer.BuffEffGroup0.Length != 0) {
                // Uses preResource, while the passive buff resolves effect.GetValue().
                VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
            }
            vfxLifeTime = 0f;
            isPermanent = true;
            isNeedRotation = false;

            Caster = _caster;
            effectedTarget = _caster;
            incAttack = buffData.mf_Value1;
            incAbility = buffData.mf_Value2;
            buffData.buffType = eBuffType.Good;
        }

        public static KarinaLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
        {
            KarinaLegendBuff newBuff = new KarinaLegendBuff(skill, buffCaster);
            if (BuffCastChecker.IsDeniedCastBuff(newBuff, buffCaster))
                return null;

            newBuff.OnDrawBuff();

            {
                BuffMgr buffMgr = buffCaster.myBuff;
                if (buffMgr != null)
                {
                    buffMgr.InjectNewBuff(newBuff as iAttackCalculate, newBuff.isDebuff);
                    buffMgr.InjectNewBuff(newBuff as iAbilityCalculate, newBuff.isDebuff);
                }

                buffCaster.AddBuffAttr(newBuff);
            }
            return newBuff;
        }

        float incAttack;
        float incAbility;

        /// <summary>
        /// Returns the same value whatever the target or base attack.
        /// </summary>
        public float CalcAttack(CharObj hitTarget, float attack)
        {
            return incAttack;
        }

        public float CalcAbility(CharObj hitTarget, float abilityVal)
        {
            return incAbility;
        }

        public int BuffIndex
        {
            get { return 0; }
        }
    }

    #endregion

    #region captivate debuff
    private float beforePer = 1f;

    [System.Serializable]
    public class KarinaCaptivateDebuff : CaptivateAttr, iDOTattr
    {
        private float _currTickTime;
        private float _setTickTime = 1f;
        private float cycleTime;
        private float totDoTTime;
        private bool bCritical; // for use calcAttr

        [System.ObsoleteAttribute("deprecated")]
        private int iGroupNo;

        private float fTotalDotDamage;
        public int iDotAttackerLevel;
        private float effectLv;

        public KarinaCaptivateDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar) : base(_skill, _caster, _attacedChar)
        {
            SetBuffLv(_skill, buffData.mf_Value1);
            isPermanent = false;
            // A non-positive duration falls back to 7 seconds. SetDotDamageInfo then pads it by
            // 0.2, so lifeTime, totDoTTime and cycleTime all end up 7.2.
            lifeTime = buffData.mf_Value3;
            if (lifeTime <= 0f)
                lifeTime = 7f;

            SetDotDamageInfo(_skill, buffData.mf_Value2, lifeTime, buffData.mf_Value1);

            cycleTime = lifeTime;
            iGroupNo = 10;
        }

        /// <summary>
        /// Reading returns buffData.time, while writing sets lifeTime and totDoTTime, so a value
        /// written here is not what a later read returns.
        /// </summary>
        protected float dotTime
        {
            get { return buffData.time; }
            set
            {
                lifeTime = value;
                totDoTTime = lifeTime;
            }
        }

        public float TotalDoTDamage { get { return fTotalDotDamage; } }
        protected void SetDotDamageInfo(ProtoSkill skill, float totDotDamage, float _totDotTime, float _effectedLvValue)
        {
            dotTime = _totDotTime + 0.2f;
            iGroupNo = 10;

            fTotalDotDamage = totDotDamage;
            // Requires Caster and its baseObj to be set by the base constructor.
            iDotAttackerLevel = Caster.baseObj.m_iHeroLevel;
            effectLv = _effectedLvValue;
        }

        public static KarinaCaptivateDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar, bool isCritical)
        {
            // Null and dead targets are rejected before anything is built.
            if (effectedChar == null || effectedChar.IsDead()) return null;

            KarinaCaptivateDebuff newDebuff = new KarinaCaptivateDebuff(skill, buffCaster, effectedChar);
            newDebuff.bCritical = isCritical;
            
            // The crowd-control check runs before the dispel check, and either one can cancel the
            // cast. A debuff that passes is attached to the target first and drawn after.
            if (!newDebuff.CheckCrowdControlApply())
                return null;

            if (!newDebuff.CheckDispel())
                return null;

            effectedChar.AddBuffAttr(newDebuff);
            newDebuff.OnDrawBuff();

            return newDebuff;
        }

        public override void UpdateTimeDelta(float timeDelta)
        {
            // A forced destroy does not return here, so the rest of the update still runs on this
            // call.
            if (this.forceDestroy)
            {
                ForceDeleteBuff();
            }

            if (buffData == null)
                return;
            // 격돌경기 얼려버림.
            if (BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
                return;

            // Lifetime drains before the state switch. A notset debuff becomes Effected on its
            // first update, and Release or Destroy is carried out on the update after the state
            // was set.
            lifeTime -= timeDelta;
            switch (stateSign)
            {
                case iBuffAttribute.eBuffState.notset:
                    stateSign = eBuffState.Effected;
                    break;
                case iBuffAttribute.eBuffState.Release:
                    ReleaseBuff();
                    return;
                case iBuffAttribute.eBuffState.Destroy:
                    DeleteBuff();
                    return;
            }

            // Expiry only marks the debuff as Release; ReleaseBuff runs on the next update.
            if (lifeTime <= 0f)
            {
                stateSign = eBuffState.Release;
                return;
            }

            if (stateSign == eBuffState.Effected)
            {
                this.effectedTarget.isCaptivate = true;

                // The tick timer drains by Unity's frame delta, not by the timeDelta argument.
                // Because it starts at 0, the first damage lands on the first Effected update,
                // then once every _setTickTime second.
                _currTickTime -= Time.deltaTime;
                if (_currTickTime <= 0f)
                {
                    CalcDotDamage(Caster);
                    _currTickTime = _setTickTime;
                }
            }
        }

        /// <summary>
        /// Starts from the caster's race-relation ability and magic-damage terms. Each attacker
        /// buff then adds to only one of the two sums, and a buff that implements both interfaces
        /// counts only toward ability.
        /// </summary>
        public virtual float CalcDotDamage(CharObj attacker)
        {
            float dmg = 0;
            float reductionDmg = 0;

            if (effectedTarget.raceRelation != null)
            {
                dmg = Caster.raceRelation.CalcAbility(effectedTarget, attacker.baseObj.heroStatus.AbilityPower);
                reductionDmg = Caster.raceRelation.CalcMagicDamage(effectedTarget, fTotalDotDamage);
            }

            for (int i = 0; i < attacker.buffAttrList.Count; ++i)
            {
                if (attacker.buffAttrList[i] is iAbilityCalculate)
                {
                    iAbilityCalculate cal = attacker.buffAttrList[i] as iAbilityCalculate;
                    dmg += cal.CalcAbility(effectedTarget, attacker.baseObj.heroStatus.AbilityPower);
                }
                else if (attacker.buffAttrList[i] is iMagicDmgCalculate)
                {
                    iMagicDmgCalculate cal = attacker.buffAttrList[i] as iMagicDmgCalculate;
                    reductionDmg += cal.CalcMagicDamage(effectedTarget, fTotalDotDamage);
                }
            }

            // With a total of 100, ability power 50 and no bonuses, over 7.2 seconds, each tick
            // deals 150 / 7.2, about 20.8.
            float _fDamagePerSec = (fTotalDotDamage + attacker.baseObj.heroStatus.AbilityPower + dmg + reductionDmg) / totDoTTime;
            effectedTarget.SetDotHit(_fDamagePerSec, attacker, bCritical);

            return _fDamagePerSec;
        }
    }

    #endregion

    #region bleeding Debuff

    [System.Serializable]
    public class KarinaAuto1Bleeding : DoTAttr, iRemoveAbleBuff
    {
        private KarinaAuto1Bleeding(ProtoSkill skill, CharObj _caster, CharObj _attachedChar) : base(skill, _caster, _attachedChar)
        {
            buffData.mb_Permanent = false;
            SetDotDamageInfo(skill, buffData.mf_Value2, buffData.mf_Value4, buffData.mf_Value1);

            if (skill.effectPlayer.BuffEffGroup0.Length > 0)
            {
                VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
            }

            DotVFXPath = "Common/Fx_Bleeding";
            vfxLifeTime = 1;
            // The VFX is anchored to the target's head bone and shown in world position.
            liveVfxBone = _attachedChar.headBone;
            isNeedRotation = false;
            isShowOnWorldPos = true;
        }

        /// <summary>
        /// Here the VFX is drawn before the buff is added to the target, the reverse of the
        /// captivate order. Drawing also switches on the bleeding skin.
        /// </summary>
        public static KarinaAuto1Bleeding CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead()) return null;

            KarinaAuto1Bleeding newBuff = new KarinaAuto1Bleeding(skill, buffCaster, effectedTarget);

            if (!newBuff.CheckDispel())
                return null;

            newBuff.OnDrawBuff();
            effectedTarget.AddBuffAttr(newBuff);

            return newBuff;
        }

        public int buffIndex { get { return BuffIndex; } }

        public void RemoveBuff()
        {
            // Goes through ReleaseBuff, not DeleteBuff, so the normal release path runs.
            ReleaseBuff();
        }

        public override void DeleteBuff()
        {
            // Abyss bosses never get the bleeding skin toggled, either here or in OnDrawBuff.
            if (!effectedTarget.bAbyssBoss)
                effectedTarget.SetBleedingSkin(false);

            base.DeleteBuff();
        }

        protected override GameObject OnDrawBuff()
        {
            if (!effectedTarget.bAbyssBoss)
                effectedTarget.SetBleedingSkin(true);

            return base.OnDrawBuff();
        }
    }
    #endregion

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        // A null skill is ignored entirely, even by base.
        if (skill == null)
            return;

        if (BattleMgr.s_Instance != null)
        {
            bool b = true;
            BulletShooter shooter = null;
            if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter))
                b = false;

            List<CharObj> objList = new List<CharObj>(skill.objList);

            // A FINAL skill without a shooter for its type is not handled here and falls through
            // to base.SkillProcess.
            if (b == true
                && skill.m_eSkillType == eSkillType.FINAL)
            {
                // This is the only assignment of onFieldCriticalRate in this class. SetEffectApply
                // treats any positive value as a critical captivate.
                onFieldCriticalRate = maxRatio;
                Vector3 pos = skill.targetPos;
                // A non-zero targetPos on this object overrides the skill's own target position.
                if (targetPos != Vector3.zero)
                    pos = targetPos;

                HitFinalCritical(skill);

                shooter.ShootBulletByPOS(
                    this,
                    pos,
                    objList,
                    skill,
                    new BulletShooter.HitTheyEventAction(this.SetSkillHit)
                    );
                EffectSkillProcess(skill, iEffectIdx);
                return;

            }
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            {
                SetSkillHit(skill.objList, skill);
                EffectSkillProcess(skill, iEffectIdx);

                // After the auto-attack hits, the attack slot skill replaces the local skill. It
                // is the skill used for GetHitPlayer and for the base.SkillProcess call at the
                // end.
                skill = baseObj.attackSlot;
                List<CharObj> enemyList = new List<CharObj>();
                List<CharObj> allyList = new List<CharObj>();

                // A player passes arrPlayerList as the first list and arrMonsterList as the
                // second, and a monster passes them the other way round.
                if (IsPlayer())
                {
                    enemyList = BattleMgr.s_Instance.arrPlayerList;
                    allyList = BattleMgr.s_Instance.arrMonsterList;
                }
                else if (IsMonster())
                {
                    enemyList = BattleMgr.s_Instance.arrMonsterList;
                    allyList = BattleMgr.s_Instance.arrPlayerList;
                }

                skill.GetHitPlayer(m_MainTarget, enemyList, allyList);
            }
        }

        base.SkillProcess(skill, iEffectIdx);
    }

    #region special field critical

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // 1. normal attack
        if (hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                // Every active target hit by the auto-attack gets a new bleeding cast, and
                // CheckDispel decides whether it lands.
                KarinaAuto1Bleeding.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
        else if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if (CharObj.IsActiveChar(hitTarget))
            {
                bool bIsCritical = false;

                // Any positive rate makes the debuff critical; the rate is not rolled against.
                if (onFieldCriticalRate > 0f)
                    bIsCritical = true;

                KarinaCaptivateDebuff.CastBuffTo(hitSkill, this, hitTarget, bIsCritical);
            }
        }
    }

    float onFieldCriticalRate = 0f;

    #endregion

    
    public override float AddHp(CharObj attacker, float hpVal, float addHpVal)
    {
        // Base runs first so Hp already reflects this change before the bands are checked.
        float result = base.AddHp(attacker, hpVal, addHpVal);

        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || !skill.learnSkill || passiveBuff == null)
            return result;

        float per = Hp / MaxHp;
        // Moves the step until (step-1)*0.2 <= HP fraction <= step*0.2. For a fraction of 0.55
        // from step 5, the check fails at 0.8, then at 0.6, and the loop stops at step 3, whose
        // band is 0.4 to 0.6.
        while (((passiveBuff.Step - 1) * 0.2f) > per || (passiveBuff.Step * 0.2f) < per)
        {
            if (((passiveBuff.Step - 1) * 0.2f) > per)
                passiveBuff.DecStep();
            else if ((passiveBuff.Step * 0.2f) < per)
                passiveBuff.IncStep();
            else
                break;
        }

        // innate
        ProtoSkill innateSkill = baseObj.GetSkill(eSkillType.PASSIVE2);
        // This is reached only when the passive is learned and its buff exists, because of the
        // early return above.
        if (innateSkill != null && innateSkill.learnSkill)
        {
            // At 250 / 1000 HP the fraction is 0.25, so the legend buff is cast once; rising above
            // 0.3 releases it and clears the field.
            if (per <= 0.3f && legendBuff == null)
                SetLegendPassive();
            else if( per > 0.3f && legendBuff != null)
            {
                legendBuff.ReleaseBuff();
                legendBuff = null;
            }
        }

        return result;
    }

    public override float AddDotHp(float hpVal, bool bCritical = false)
    {
        // Same step and legend handling as AddHp, for damage-over-time changes.
        float result = base.AddDotHp(hpVal, bCritical);
        
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || !skill.learnSkill || passiveBuff == null)
            return result;

        float per = Hp / MaxHp;

        while (((passiveBuff.Step - 1) * 0.2f) > per || (passiveBuff.Step * 0.2f) < per)
        {
            if (((passiveBuff.Step - 1) * 0.2f) > per)
                passiveBuff.DecStep();
            else if ((passiveBuff.Step * 0.2f) < per)
                passiveBuff.IncStep();
            else
                break;
        }

        // innate
        ProtoSkill innateSkill = baseObj.GetSkill(eSkillType.PASSIVE2);
        if (innateSkill != null && innateSkill.learnSkill)
        {
            if (per <= 0.3f && legendBuff == null)
                SetLegendPassive();
            else if( per > 0.3f && legendBuff != null)
            {
                legendBuff.ReleaseBuff();
                legendBuff = null;
            }
        }

        return result;
    }

    void SetLegendPassive()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE2);

        if (skill == null || !skill.learnSkill)
            return;

        // A denied cast leaves this null, so the next HP change at or below 30% tries again.
        legendBuff = KarinaLegendBuff.CastBuffTo(skill, this);
    }
}
