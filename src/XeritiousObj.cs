/*
 * Sets up a battle character with one stun debuff, three party or personal buffs and a toggled
 * guard stance. Start casts the passive, leader and legend buffs once, and only when a battle
 * manager exists. SkillProcess routes each skill by type: basic attacks and other skills go to hit
 * handling, while AUTO1 toggles the guard stance. The guard stance runs a coroutine that casts the
 * guard buff, counts down its time and then turns the stance off. The guardUpBuff flag, the
 * guardUpBuffInst reference and the coroutine name are shared by SetGuardUp, RoundClear and the
 * buff's delete callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class XeritiousObj : CharObj
{
    [Serializable]
    class XeritiousStunDebuff : StunAttr 
    {
        /// <summary>
        /// Takes the buff level from the skill's val[1] and the duration from the buff data's third
        /// value.
        /// </summary>
        protected XeritiousStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar) : base(_skill, _caster, _attacedChar)
        {
             
            SetBuffLv(_skill, _skill.skillinfo.val[1]);
            this.lifeTime = buffData.mf_Value3;
        }

        public static XeritiousStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
        {
            if (effectedChar == null || effectedChar.IsDead())
                return null;

            XeritiousStunDebuff buffInst = new XeritiousStunDebuff(skill, buffCaster, effectedChar);

            // The debuff is drawn and attached only when both the crowd-control check and the
            // dispel check pass. Otherwise the new instance is dropped and null is returned.
            if (buffInst.CheckCrowdControlApply() && buffInst.CheckDispel())
            {
                buffInst.OnDrawBuff();
                effectedChar.AddBuffAttr(buffInst);
                return buffInst;
            }
            else
            {
                return null;
            }
        }
    }

    [Serializable]
    class XeritiousPersonalBuff : iBuffAttribute, iArmorCalculate
    {
        float incArmor;
        /// <summary>
        /// Counts allies of the Beast race, capped at 6. Each one adds Value1 to both max HP and
        /// current HP, and Value2 to armor. For example, 3 beasts with Value1 = 100 and Value2 = 5
        /// give +300 max HP, +300 HP and an incArmor of 15.
        /// </summary>
        private XeritiousPersonalBuff(ProtoSkill _skill, CharObj _effectedTarget) : base(_skill, _effectedTarget, _effectedTarget)
        {
            var list = _effectedTarget.GetAllyPlayerList();
            int beastCount = 0;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].baseObj.m_eHeroRace == eHeroRace.Beast)
                    beastCount++;
            }
            beastCount = Mathf.Clamp(beastCount, 0, 6);
            this.effectedTarget.MaxHp += buffData.mf_Value1 * beastCount;
            this.effectedTarget.Hp += buffData.mf_Value1 * beastCount;
            this.incArmor = beastCount * buffData.mf_Value2;
        }

        public static XeritiousPersonalBuff CastBuffTo(ProtoSkill skill, CharObj effectedTarget)
        {
            XeritiousPersonalBuff inst = new XeritiousPersonalBuff(skill, effectedTarget);
            effectedTarget.AddBuffAttr(inst);
            return inst;
        }

        /// <summary>
        /// Returns the stored bonus and ignores armorVal, so the result depends only on the beast
        /// count taken at cast time.
        /// </summary>
        public float CalcArmor(CharObj attacker, float armorVal)
        {
            return incArmor;
        }

        public int BuffIndex
        {
            get
            {
                return 0;
            }
        }
    }

    [Serializable]
    class XeritiousPartyBuff : BeastTypePartyBuff
    {
        private XeritiousPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
        {

        }

        public static XeritiousPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            XeritiousPartyBuff buffInst = new XeritiousPartyBuff(skill, buffCaster, effectedTarget);

            // The party comparison works on the target's fResistByParty field by reference. When
            // it reports failure, null is returned.
            if (!buffInst.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fResistByParty))
                return null;

            return buffInst;
        }
    }

    /// <summary>
    /// Holds the live guard buff while the stance lasts. It is cleared when the countdown ends or
    /// when the buff reports its own deletion.
    /// </summary>
    XeritiousAuto1Buff guardUpBuffInst;
    [Serializable]
    public class XeritiousAuto1Buff : iBuffAttribute, iArmorCalculate, iResistCalculate, iBuff
    {
        float _beforeAttackSpeed;
        int _index = 1;
        public int BuffIndex
        {
            get
            {
                return this._index;
            }
        }

        /// <summary>
        /// Saves the target's AttackDelay and then doubles it, so attacks come half as often while
        /// guarding. DeleteBuff restores the saved value.
        /// </summary>
        protected XeritiousAuto1Buff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
        {
            this.lifeTime = buffData.mf_Value3;
            this.isPermanent = true;
            this._beforeAttackSpeed = _attacedChar.AttackDelay;
            _attacedChar.AttackDelay = _attacedChar.AttackDelay * 2;
        }

        public static XeritiousAuto1Buff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
        {
            if (buffCaster == null || buffCaster.IsDead())
                return null;

            XeritiousAuto1Buff buffInst = null;

            if (BuffCastChecker.IsDeniedCastBuff(buffInst, buffCaster))
                return null;

            // If the caster already has a guard buff, that buff is reused and its lifetime is
            // reset to Value4. Because no new instance is built, AttackDelay is not doubled a
            // second time.
            for (int i = 0; i < buffCaster.buffAttrList.Count; ++i)
            {
                if (buffCaster.buffAttrList[i] is XeritiousAuto1Buff)
                {
                    XeritiousAuto1Buff buffAttr = buffCaster.buffAttrList[i] as XeritiousAuto1Buff;
                    buffAttr.lifeTime = buffAttr.buffData.mf_Value4;

                    buffInst = buffAttr;
                    break;
                }
            }

            if (buffInst == null)
            {
                buffInst = new XeritiousAuto1Buff(skill, buffCaster, buffCaster);
                buffCaster.AddBuffAttr(buffInst);
            }

            // Registers the buff with the caster's buff manager as both an armor calculator and a
            // resist calculator.
            BuffMgr buffMgr = buffCaster.myBuff;
            if (buffMgr != null)
            {
                buffMgr.InjectNewBuff(buffInst as iArmorCalculate, buffInst.isDebuff);
                buffMgr.InjectNewBuff(buffInst as iResistCalculate, buffInst.isDebuff);
            }

            return buffInst;
        }

        /// <summary>
        /// While the target is stunned, armor becomes 0. Otherwise armor is scaled by Value1
        /// percent: 200 armor with Value1 = 150 gives 300.
        /// </summary>
        public float CalcArmor(CharObj attacker, float armorVal)
        {
            if (effectedTarget.bStunMotion)
                return 0;

            return armorVal * (this.buffData.mf_Value1 / 100f);
        }

        public float CalcResist(CharObj attacker, float resistVal)
        {
            // Resist is zeroed only when the target is stunned and the guard flag is off.
            // Otherwise it is scaled by Value2 percent.
            if (effectedTarget.bStunMotion && !effectedTarget.guardUpBuff)
                return 0;

            return resistVal * (this.buffData.mf_Value2 / 100f);
        }

        public override void DeleteBuff()
        {
            this.effectedTarget.AttackDelay = this._beforeAttackSpeed;
            base.DeleteBuff();
        }
    }

    [Serializable]
    class XeritiousLegendPartyBuff : AllTypePartyBuff
    {
        private XeritiousLegendPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
        {
        }

        public static XeritiousLegendPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
        {
            // Unlike the leader buff, this one collects its result in a local value and then adds
            // it to the target's AddedEffectResistLevel.
            XeritiousLegendPartyBuff buffInst = new XeritiousLegendPartyBuff(skill, buffCaster, effectedTarget);
            float effectResist = 0;
            if (!buffInst.CompareAfterApply(skill, effectedTarget, ref effectResist))
                return null;

            effectedTarget.AddedEffectResistLevel += effectResist;

            return buffInst;
        }
    }

    public XeritiousObj()
    {

    }

    public override void Start()
    {
        base.Start();

        if (BattleMgr.s_Instance == null)
            return;

        SetPassiveBuff();
        SetLeaderBuff();
        SetLegendBuff();
    }

    /// <summary>
    /// After the type-specific handling, EffectSkillProcess always runs, including when no battle
    /// manager exists.
    /// </summary>
    public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
    {
        if (skill == null)
            return;

        if (BattleMgr.s_Instance != null)
        {
            List<CharObj> list = new List<CharObj>(skill.objList);

            if (skill.m_eSkillType == eSkillType.ATTACK)
            {
                SetAttackHit(list, skill);
            }
            else if (skill.m_eSkillType == eSkillType.AUTO1)
            {
                SetGuardUp();
            }
            else
            {
                SetSkillHit(list, skill);
            }
        }

        EffectSkillProcess(skill, iEffectIdx);
    }

    public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
    {
        // Only the FINAL skill applies the stun, and only to hit targets that pass IsActiveChar.
        if (hitSkill.m_eSkillType == eSkillType.FINAL)
        {
            if (IsActiveChar(hitTarget))
            {
                XeritiousStunDebuff.CastBuffTo(hitSkill, this, hitTarget);
            }
        }
    }

    public void SetGuardUp(bool bCooltime = true)
    {
        PlayToggleStandAnim();

        // Each call flips the stance. Turning it on starts the countdown coroutine by name, and
        // turning it off stops that coroutine by the same name.
        guardUpBuff = !guardUpBuff;

        if (!guardUpBuff)
        {
            StopCoroutine("StopGuardUp");
        }
        else
        {
            StartCoroutine("StopGuardUp");
        }
    }

    /// <summary>
    /// Once the buff is cast, the deletion callback is hooked so the reference is dropped if the
    /// buff ends early. The countdown uses the buff's time and only advances while the battle is
    /// playing, so pauses do not use it up. If the character dies, the coroutine exits without
    /// resetting the stance.
    /// </summary>
    private IEnumerator StopGuardUp()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.AUTO1);

        guardUpBuffInst = XeritiousAuto1Buff.CastBuffTo(skill, this);

        if (guardUpBuffInst == null || IsDead())
            yield break;

        float time = guardUpBuffInst.buffData.time;
        guardUpBuffInst.onDeleteDelegate = OnCrouchBuffDeleted;

        while (time > 0f)
        {
            if (BattleMgr.s_Instance.IsPlaying())
                time -= Time.deltaTime;

            if (this.IsDead())
                yield break;

            yield return null;
        }

        PlayToggleStandAnim();
        guardUpBuff = false;

        guardUpBuffInst = null;
    }

    public override void RoundClear(bool gameEnd)
    {
        // Stops the countdown, resets the stance and animation, and releases any live guard buff
        // before the base round cleanup runs.
        StopCoroutine("StopGuardUp");
        guardUpBuff = false;

        SetBaseAnim(AnimState.stand);

        if (guardUpBuffInst != null)
            guardUpBuffInst.ReleaseBuff();

        base.RoundClear(gameEnd);
    }

    void OnCrouchBuffDeleted()
    {
        guardUpBuffInst = null;
    }

    void SetPassiveBuff()
    {
        ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
        if (skill == null || skill.learnSkill == false)
            return;

        XeritiousPersonalBuff apply = XeritiousPersonalBuff.CastBuffTo(skill, this);
    }

    void SetLeaderBuff()
    {
        List<CharObj> list = new List<CharObj>(GetAllyPlayerList());

        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
        if (skill == null || skill.learnSkill == false)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            CharObj chr = list[i];
            // The party buff goes to each ally that fails IsActiveChar and is not a summon.
            if (!IsActiveChar(chr) && chr.IsSummon() == false)
            {
                XeritiousPartyBuff apply = XeritiousPartyBuff.CastBuffTo(skill, this, chr);
            }
        }
    }

    void SetLegendBuff()
    {
        List<CharObj> list = new List<CharObj>(GetAllyPlayerList());

        ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY2);
        if (skill == null || skill.learnSkill == false)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            CharObj chr = list[i];
            // Uses the same ally filter as SetLeaderBuff, but casts the legend party buff from the
            // PARTY2 skill.
            if (!IsActiveChar(chr) && chr.IsSummon() == false)
            {
                XeritiousLegendPartyBuff apply = XeritiousLegendPartyBuff.CastBuffTo(skill, this, chr);
            }
        }
    }
}
