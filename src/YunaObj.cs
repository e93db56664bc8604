/*
 * Character logic for Yuna. On Start in a battle it casts her passive on herself and her party
 * buff on each living ally player. Each skill is then routed either through a bullet shooter or
 * straight to the hit handlers. SetEffectApply picks the follow-up by skill type: FINAL attaches a
 * draining buff, AUTO1 a stun and AUTO2 an armor and resist buff. The nested buff classes read
 * their numbers from buffData.mf_Value1 to mf_Value4, and outside a battle only viewer bullets or
 * event effects are played.
 */
using System.Collections.Generic;
using UnityEngine;

public class YunaObj : CharObj
{
    public YunaObj()
    {

    }

    public override void Start()
    {
        base.Start();

        // SkillProcess Call을 위한 BM이 없으므로 Return.
        if (BattleMgr.s_Instance == null)
            return;

        // The passive goes on first, then the party buff.
        YunaPassive();
        YunaPartyBuffCast();
    }

    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        // Stays true only when a shooter exists for this skill; when it ends up false,
        // EffectSkillProcess plays the event effects at the end.
        bool ifCanShooter = true;
        if (BattleMgr.s_Instance != null)
        {
            BulletShooter shooter = null;
            if (shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter) == false)
                ifCanShooter = false;

            // Copied so later changes to skill.objList do not alter the list handed to the shooter
            // or the hit handlers.
            var hitTarget = new List<CharObj>(skill.objList);

            // With a shooter, ATTACK bullets take SetAttackHit as their hit callback and AUTO1 or
            // AUTO2 bullets take SetSkillHit. An empty target list fires nothing, and other types
            // such as FINAL fire nothing here and also skip EffectSkillProcess.
            if (ifCanShooter == true)
            {
                if (skill.m_eSkillType == eSkillType.ATTACK)
                {
                    if (hitTarget.Count > 0)
                        shooter.ShootBullet(this, skill.targetPos, hitTarget, skill, SetAttackHit);
                }
                else if (skill.m_eSkillType == eSkillType.AUTO1)
                {
                    if (hitTarget.Count > 0)
                        shooter.ShootBullet(this, skill.targetPos, hitTarget, skill, SetSkillHit);
                }
                else if (skill.m_eSkillType == eSkillType.AUTO2)
                {
                    if (hitTarget.Count > 0)
                        shooter.ShootBullet(this, skill.targetPos, hitTarget, skill, SetSkillHit);
                }
            }
            else
            {
                // Without a shooter the hit is applied at once: ATTACK uses SetAttackHit and every
                // other type, FINAL included, uses SetSkillHit.
                if (skill.m_eSkillType == eSkillType.ATTACK)
                    SetAttackHit(hitTarget, skill);
                else
                    SetSkillHit(hitTarget, skill);
            }
        }
        else
        {
            // Viewer path: only FINAL and ATTACK map to a shooter type, and any other type is
            // looked up as None.
            eShooterType shooterType = eShooterType.None;
            if (skill.m_eSkillType == eSkillType.FINAL)
                shooterType = eShooterType.Final;
            else if (skill.m_eSkillType == eSkillType.ATTACK)
                shooterType = eShooterType.Attack;

            BulletShooter shooter;
            if (shooterDic.TryGetValue(shooterType, out shooter))
                shooter.ShootBulletInViewer(this, null);
            else
                ifCanShooter = false;
        }

        if (ifCanShooter == false)
        {
            if (skill == null)
                return;

            EffectSkillProcess(skill, iEffectIdx); // event 조사후 Eff 생성
        }
    }
    
    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Each branch requires an active target, and other skill types apply nothing. FINAL passes
        // maxRatio as the critical ratio that scales its drain.
        if (CharObj.IsActiveChar(hitTarget) == true && hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            YunaFinalBuff.CastBuffTo(hitSkill, this, hitTarget, maxRatio);
        }
        else if (CharObj.IsActiveChar(hitTarget) == true && hitSkill.m_eSkillType == eSkillType.AUTO1)
        {
            YunaStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
        }
        else if (CharObj.IsActiveChar(hitTarget) == true && hitSkill.m_eSkillType == eSkillType.AUTO2)
        {
            YunaLegendBuff.CastBuffTo(hitSkill, this, hitTarget);
        }
    }

    void YunaPartyBuffCast()
    {
        // Requires a learned PARTY skill; each non-null, living entry of the ally player list then
        // gets its own YunaPartyBuff.
        var partySkill = baseObj.GetSkill(eSkillType.PARTY);

        if (partySkill == null || partySkill.learnSkill == false)
            return;

        var OriginalCharList = GetAllyPlayerList();

        for (int i = 0; i < OriginalCharList.Count; i++)
        {
            var originObj = OriginalCharList[i];

            if (originObj == null || originObj.IsDead())
                continue;

            YunaPartyBuff.CastBuffTo(partySkill, this, originObj);
        }
    }

    void YunaPassive()
    {
        var passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);

        if (passiveSkill == null || passiveSkill.learnSkill == false)
            return;

        YunaPassiveBuff.CastBuffTo(passiveSkill, this, this);
    }

    protected override void OnEffectAuto2(int idx)
    {
        var autoSkill2 = baseObj.GetSkill(eSkillType.AUTO2);

        if (autoSkill2 == null || autoSkill2.learnSkill == false)
            return;

        // For each AUTO2 target except Yuna, every effect in event group idx is spawned at that
        // target's position, and the base handler runs afterwards.
        var originalHitList = new List<CharObj>(autoSkill2.objList);

        for (int i = 0; i < originalHitList.Count; i++)
        {
            if (originalHitList[i] == this)
                continue;

            var effandPos = autoSkill2.effectPlayer.eventEffGroup[idx];

            for (int j = 0; j < effandPos.Length; j++)
            {
                originalHitList[i].CreateVFX(effandPos[j].effect.GetValue(), originalHitList[i].transform.position, effandPos[j].playTime, true);
            }
        }

        base.OnEffectAuto2(idx);
    }

    // 유나 캐릭 자체적인 버프 및 디버프들, 초기에 저장 처리

    [System.Serializable]
    class YunaPartyBuff : HumanTypePartyBuff
    {
        YunaPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
            : base(_skill, _caster, _effectTarget)
        {
        }

        public new static YunaPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            // Returns null when CompareAfterApply on fAbilityByParty reports false, and otherwise
            // returns the new buff; no AddBuffAttr call is made here.
            YunaPartyBuff newBuff = new YunaPartyBuff(skill, buffCaster, effectedTarget);

            if (newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAbilityByParty) == false)
            {
                return null;
            }


            return newBuff;
        }
    }

    /// <summary>
    /// Buff that works as both an attack calculator and an ability calculator. CalcAttack returns
    /// mf_Value1 and CalcAbility returns mf_Value2 whatever value is passed in, and lifeTime comes
    /// from mf_Value3.
    /// </summary>
    [System.Serializable]
    public class YunaLegendBuff : VFXBuffAttribute, iAbilityCalculate, iAttackCalculate, iRemoveAbleBuff, iBuff
    {
        float incArmor = 0;
        float incResist = 0;

        private int _index = 1;

        protected YunaLegendBuff(ProtoSkill _skill, CharObj _Caster, CharObj _effectedTarget)
            : base(_skill, _Caster, _effectedTarget)
        {
            // The first BuffEffGroup0 entry is used as the effect when the group is not empty.
            if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
                VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;

            lifeTime = buffData.mf_Value3;
            vfxLifeTime = 0;
            isPermanent = false;
            isNeedRotation = false;
            Caster = _Caster;
            effectedTarget = _effectedTarget;
            incArmor = buffData.mf_Value1;
            incResist = buffData.mf_Value2;
            buffData.buffType = eBuffType.Good;
        } 
        public int BuffIndex { get { return _index; } }

        public static YunaLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead())
                return null;

            YunaLegendBuff newBuff = new YunaLegendBuff(skill, buffCaster, effectedTarget);

            if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
                return null;

            // The effect is drawn only when the buff goes on someone other than the caster.
            if (buffCaster != effectedTarget)
                newBuff.OnDrawBuff();

            // Add BuffMgr BuffList
            BuffMgr buffMgr = effectedTarget.myBuff;
            if (buffMgr != null)
            {
                // Registered with the target's BuffMgr once per calculator interface before it is
                // added to the attribute list. A target without a BuffMgr gets only the attribute
                // entry.
                buffMgr.InjectNewBuff((iAttackCalculate)newBuff, newBuff.isDebuff);
                buffMgr.InjectNewBuff((iAbilityCalculate)newBuff, newBuff.isDebuff);
            }

            effectedTarget.AddBuffAttr(newBuff);

            return newBuff;
        }

        public void RemoveBuff()
        {
            ReleaseBuff();
        }

        public float CalcAttack(CharObj hitTarget, float attack)
        {
            // Returns the configured value by itself; the attack argument is not read.
            return buffData.mf_Value1;
        }

        public float CalcAbility(CharObj hitTarget, float abilityVal)
        {
            return buffData.mf_Value2;
        }
    }

    /// <summary>
    /// Drain buff for Yuna's final. Whenever the buffed character deals pure damage, a share of
    /// that damage is queued, and the next update heals the buffed character by the queued total.
    /// </summary>
    [System.Serializable]
    class YunaFinalBuff : VFXBuffAttribute, iPureDamageBuff
    {
        private float criticalRatio;
        private readonly ProtoSkill skillArg;
        private bool needDrainCalc;
        /// <summary>
        /// Holds drain amounts from CalcPureDamage until UpdateTimeDelta sums them and empties the
        /// queue.
        /// </summary>
        private System.Collections.Generic.Queue<float> totDrains = new System.Collections.Generic.Queue<float>();

        YunaFinalBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget, float _criticalRatio)
            : base(_skill, _caster, _effectTarget)
        {
            isNeedRotation = false;

            lifeTime = buffData.mf_Value2;

            // A non-positive mf_Value2 falls back to a lifetime of 10, and the effect lives as
            // long as the buff.
            if (lifeTime <= 0)
            {
                lifeTime = 10;
            }

            vfxLifeTime = lifeTime;
            skillArg = _skill;
            criticalRatio = _criticalRatio;
        }

        public new static YunaFinalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float criticalRatio)
        {
            YunaFinalBuff newBuff = new YunaFinalBuff(skill, buffCaster, effectedTarget, criticalRatio);

            // Drawn for any target other than the caster, including when an existing buff is
            // refreshed below.
            if (effectedTarget != buffCaster)
                newBuff.OnDrawBuff();

            // Keeps at most one YunaFinalBuff per target. An existing one gets mf_Value2 as its
            // new lifetime and the new critical ratio, and it is returned instead of the new buff.
            for (int i = 0; i < effectedTarget.buffAttrList.Count; ++i)
            {
                var originBuff = effectedTarget.buffAttrList[i] as YunaFinalBuff;
                if (originBuff != null)
                {
                    originBuff.lifeTime = newBuff.buffData.mf_Value2;
                    originBuff.criticalRatio = criticalRatio;
                    return originBuff;
                }
            }

            effectedTarget.AddBuffAttr(newBuff);

            return newBuff;
        }

        public override void UpdateTimeDelta(float timeDelta)
        {
            base.UpdateTimeDelta(timeDelta);

            // needDrainCalc is set only by a positive drain, so zero-valued entries stay queued
            // until one arrives. All entries are then summed into a single SetHeal with Caster as
            // the source.
            if (needDrainCalc)
            { 
                var totCalc = 0.0f;

                DBG.Log("Queue count: " + totDrains.Count);

                while (totDrains.Count != 0)
                {
                    totCalc += totDrains.Dequeue();
                }
                effectedTarget.SetHeal(Caster, totCalc, 0);

                DBG.Log("tot Drain: " + totCalc);
                needDrainCalc = false;
            }
        }

        // 스킬 계수는 크리티컬이 터지는 영역만을 참조해서 계산을 해야 하므로, 여기서 영역을 특정하여 계산을 수행한다.
        public float CalcPureDamage(CharObj attacker, float pureDamage, eSkillType atkType)
        {
            // Only damage dealt by the buffed character itself counts, and the method returns 0 in
            // every case.
            if (attacker != effectedTarget)
                return 0;

            // Example: mf_Value1 of 20 and a critical ratio of 50 give 20 * 1.5 = 30, so 1000 pure
            // damage queues a drain of 300.
            var criticalRatio = buffData.mf_Value1 * (1 + this.criticalRatio / 100);
            var doDrain = pureDamage * (criticalRatio / 100);

            totDrains.Enqueue(doDrain);

            if (doDrain > 0)
                needDrainCalc = true;

            return 0;
        }

        public int BuffIndex
        {
            get { return 1; }
        }
    }

    [System.Serializable]
    class YunaStunDebuff : StunAttr
    {
        protected YunaStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
            : base(_skill, _caster, _attacedChar)
        {
            // Stun level comes from mf_Value2 and duration from mf_Value3.
            SetBuffLv(_skill, buffData.mf_Value2);
            lifeTime = buffData.mf_Value3;
        }

        public new static YunaStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
        {
            if (effectedChar == null || effectedChar.IsDead())
                return null;

            YunaStunDebuff newBuff = new YunaStunDebuff(skill, buffCaster, effectedChar);

            // Drawn and attached only when both the crowd-control check and the dispel check pass;
            // otherwise the method returns null and the debuff is discarded.
            if (newBuff.CheckCrowdControlApply() && newBuff.CheckDispel())
            {
                newBuff.OnDrawBuff();
                effectedChar.AddBuffAttr(newBuff);
                return newBuff;
            }
            return null;
        }
    }


    /// <summary>
    /// Permanent passive that ticks every tickTime (mf_Value3). Each tick heals mf_Value1 percent
    /// of max HP, or at full HP restores mf_Value2 percent of max mana instead.
    /// </summary>
    [System.Serializable]
    public class YunaPassiveBuff : VFXBuffAttribute, iBuff
    {
        private float tickTime;
        private float currentTickTime;

        protected YunaPassiveBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
            : base(_skill, _caster, _effectedTarget)
        {
            tickTime = buffData.mf_Value3;

            // Uses the first BuffEffGroup0 resource when it exists, and otherwise loads the effect
            // by path.
            if (_skill.effectPlayer.BuffEffGroup0.Length > 0 && _skill.effectPlayer.BuffEffGroup0[0].preResource != null)
                VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
            else
                VFXPath = "Skill/FX_15031_Yuna_Skill_Passive";

            vfxLifeTime = -1;
            isPermanent = true;
            isNeedRotation = false;
            lifeTime = 0;
            // Starting the counter at tickTime makes the first update tick immediately.
            currentTickTime = tickTime;
        }

        public new static YunaPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            if (effectedTarget == null || effectedTarget.IsDead())
                return null;

            YunaPassiveBuff newBuff = new YunaPassiveBuff(skill, buffCaster, effectedTarget);

            if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
                return null;

            effectedTarget.AddBuffAttr(newBuff);
            newBuff.OnDrawBuff();

            return newBuff;
        }

        public override void UpdateTimeDelta(float timeDelta)
        {
            base.UpdateTimeDelta(timeDelta);

            currentTickTime += timeDelta;

            if (currentTickTime >= tickTime)
            {
                // At full mana and full HP nothing happens and the counter is not reset, so the tick
                // fires again on the next frame.
                if (System.Math.Abs(effectedTarget.ManaPoint - effectedTarget.MaxManaPoint) < Mathf.Epsilon && effectedTarget.MaxHp <= effectedTarget.Hp)
                    return;

                // Example: MaxHp 5000 and mf_Value1 of 2 heal 100. At full HP, MaxManaPoint 200
                // and mf_Value2 of 10 restore 20 mana instead.
                if (effectedTarget.MaxHp <= effectedTarget.Hp)
                    effectedTarget.HealMana(effectedTarget.MaxManaPoint * (buffData.mf_Value2 / 100), true);
                else
                    effectedTarget.SetHeal(Caster, effectedTarget.MaxHp * (buffData.mf_Value1 / 100), 0);

                currentTickTime = 0.0f;
            }
        }
    }
}
