/*
 * Holds three buffs. A captivate debuff reports a value derived from its caster's ability power
 * through CalcAttack. A permanent transform buff scales attack and reflects part of incoming
 * physical damage. A heal-disturb debuff keeps its target's isOnHealDisturb flag set while it
 * lasts. Each CastBuffTo rejects null or dead targets, builds the buff, runs its acceptance checks
 * and attaches it with AddBuffAttr, returning null on refusal.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region 스킬 타겟 변경 디버프
public class MihoCaptivateDebuff : CaptivateAttr, iAttackCalculate
{
    float criticalRatio = 0f;
    float addedVal = 0f;

    public MihoCaptivateDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar, float _criticalRatio)
        : base(_skill, _caster, _attacedChar)
    {           
        SetBuffLv(_skill, buffData.mf_Value1);
        isPermanent = false;
        lifeTime = buffData.mf_Value3;
        criticalRatio = _criticalRatio;
        // A zero or negative mf_Value3 falls back to a 7-second duration.
        if (lifeTime <= 0f)
            lifeTime = 7f;

        // addedVal starts at the caster's AbilityPower. Each caster buff that is both
        // iAbilityCalculate and FinalCriticalDmgInc adds its CalcAbility result, computed on the
        // running total. For example, 100 power and a buff returning 20 gives 120, and a second
        // such buff then sees 120. The value is fixed at construction.
        addedVal = this.Caster.baseObj.heroStatus.AbilityPower;
        //치명타 증폭 버프가 있다면,
        for (int i = 0; i < this.Caster.buffAttrList.Count; i++)
        {
            if (this.Caster.buffAttrList[i] is iAbilityCalculate && this.Caster.buffAttrList[i] is FinalCriticalDmgInc)
            {
                float res = 0f;
                iAbilityCalculate abilityVal = this.Caster.buffAttrList[i] as iAbilityCalculate;
                res = abilityVal.CalcAbility(this.Caster, addedVal);
                addedVal += res;
            }
        }
    }

    public static MihoCaptivateDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar, float criticalRatio)
    {
        if (effectedChar == null || effectedChar.IsDead())
            return null;

        MihoCaptivateDebuff _captivateDebuff = new MihoCaptivateDebuff(skill, buffCaster, effectedChar, criticalRatio);

        if (_captivateDebuff.CheckCrowdControlApply() == true &&
          _captivateDebuff.CheckDispel() == true)
        {
            // This debuff is attached before it is drawn, and it is then also handed to the
            // target's BuffMgr when one exists.
            effectedChar.AddBuffAttr(_captivateDebuff);
            _captivateDebuff.OnDrawBuff();
            BuffMgr buffmgr = effectedChar.myBuff;
            if (buffmgr != null)
                buffmgr.InjectNewBuff(_captivateDebuff);
            return _captivateDebuff;
        }

        return null;

    }

    /// <summary>
    /// Ignores attack and returns the addedVal captured at construction.
    /// </summary>
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        float res = 0;
        res = addedVal;
        return res;
    }
}
#endregion

#region 물리공격 -> 공격자에게 데미지 반사
[System.Serializable]
public class MihoTransformBuff : VFXBuffAttribute, iPhysicalAttackedBy, iAttackCalculate, iBuff
{
    int _index = 1;
    public List<Animator> animatorList = new List<Animator>();
    public List<Animation> animationList = new List<Animation>();

    protected MihoTransformBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar)
      : base(_skill, _Caster, _attacedChar)
    {
        // Uses the skill's first buff-effect prefab, placed on the center bone in world space,
        // when one exists; otherwise the effect is loaded by the fixed path.
        if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
        {
            VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
            liveVfxBone = _attacedChar.centerBone;
            isShowOnWorldPos = true;
        }
        else
        {
            VFXPath = "Skill/FX_208_Glaurung_Passive";
        }

        lifeTime = buffData.mf_Value3;
        isPermanent = true;
    }

    #region BuffIndex
    public int BuffIndex { get { return _index; } }
    #endregion

    #region buffCaster

    public static MihoTransformBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        MihoTransformBuff MihoTransformBuff = new MihoTransformBuff(skill, buffCaster, effectedTarget);

        if (BuffCastChecker.IsDeniedCastBuff(MihoTransformBuff, effectedTarget))
            return null;

        effectedTarget.AddBuffAttr(MihoTransformBuff);
        MihoTransformBuff.OnDrawBuff();

        return MihoTransformBuff;
    }
    #endregion

    #region Interface_iAttackCalculate, iPhysicalAttackedBy
    /// <summary>
    /// Returns mf_Value1 percent of the attack. For example, 200 attack with mf_Value1 30 gives 60.
    /// </summary>
    public float CalcAttack(CharObj hitTarget, float attack)
    {
        return attack * (buffData.mf_Value1 / 100f);
    }

    /// <summary>
    /// Nothing is reflected while the holder is in stun motion without guardUpBuff. Otherwise the
    /// attacker takes mf_Value2 percent of the damage, capped at 20% of the holder's MaxHp. For
    /// example, 1000 damage at 50% is 500, and with MaxHp 2000 the cap cuts it to 400. The holder's
    /// own damage is returned unchanged.
    /// </summary>
    public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
    {
        if (effectedTarget.bStunMotion && !effectedTarget.guardUpBuff)
            return physicalDmg;

        float damaged = physicalDmg * (buffData.mf_Value2 / 100f);
        damaged = Mathf.Min(Mathf.Abs(damaged), effectedTarget.MaxHp * 0.2f); // 최대 피해량 20% Capped
        attacker.AddHp(effectedTarget, -damaged); //공격자에게 데미지 반사
        attacker.PlayReflectHit();
        OnDrawBuff();
        return physicalDmg;
    }
    #endregion
}
#endregion

#region 회복 방해 디버프
[System.Serializable]
public class MihoHealDistubDeBuff : iBuffAttribute, iRemoveAbleBuff, iCheckEffectLv, iDebuff
{
    #region INIT
    float effectLv = 0f;

    int _index = 1;

    protected MihoHealDistubDeBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
        : base(_skill, _caster, _effectedTarget)
    {
        isPermanent = false;
        SetBuffLv(_skill, buffData.mf_Value3);
        // Level comes from mf_Value3 and duration from mf_Value4; the level is later rolled
        // against the target's resistance in CheckCrowdControlApply.
        lifeTime = buffData.mf_Value4;       
    }

    public static MihoHealDistubDeBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        MihoHealDistubDeBuff MihoHealDistubDeBuff = new MihoHealDistubDeBuff(skill, buffCaster, effectedTarget);

        // Unlike the other debuffs here, this one is attached without calling OnDrawBuff.
        if (MihoHealDistubDeBuff.CheckDispel() == true)
        {
            effectedTarget.AddBuffAttr(MihoHealDistubDeBuff);
            return MihoHealDistubDeBuff;
        }
        else
            return null;
    }
    #endregion

    #region Remove
    public void RemoveBuff()
    {
        ReleaseBuff();
    }
    #endregion

    #region Update
    /// <summary>
    /// The flag is set again on every tick while lifeTime is positive, and DeleteBuff clears it.
    /// </summary>
    public override void UpdateTimeDelta(float timeDelta)
    {
        base.UpdateTimeDelta(timeDelta);

        if (lifeTime > 0f)
            effectedTarget.isOnHealDisturb = true;
    }

    public override void DeleteBuff()
    {
        effectedTarget.isOnHealDisturb = false;
        base.DeleteBuff();
    }

    /// <summary>
    /// Runs the resistance roll, then the BuffCastChecker veto, then scans existing debuffs of this
    /// type. The first one with a shorter lifeTime takes this one's lifeTime, caster and level, and
    /// the new debuff is refused. When none is shorter, the new debuff is accepted alongside them.
    /// </summary>
    public bool CheckDispel()
    {
        if (CheckCrowdControlApply() == false)
            return false;

        if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
            return false;

        for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
        {
            if (effectedTarget.buffAttrList[i] is MihoHealDistubDeBuff)
            {
                MihoHealDistubDeBuff buff = effectedTarget.buffAttrList[i] as MihoHealDistubDeBuff;
                if (buff.lifeTime < lifeTime)
                {
                    buff.lifeTime = lifeTime;
                    buff.Caster = Caster;
                    buff.effectLv = effectLv;
                    return false;
                }
            }
        }

        return true;
    }
    #endregion

    #region Level

    /// <summary>
    /// Only lvVal is kept; skillInfo is not read.
    /// </summary>
    public void SetBuffLv(ProtoSkill skillInfo, float lvVal)
    {
        effectLv = lvVal;
    }

    public bool CheckCrowdControlApply()
    {
        // Passes the target's effectResistLevel and this debuff's level to
        // CharObj.IsSkillActivate, whose result decides whether the debuff applies.
        float setPer = effectedTarget.effectResistLevel;
        float getPer = effectLv;
        return CharObj.IsSkillActivate(setPer, getPer);
    }
    #endregion

    #region Interface : BuffIndex, EffectLv, GroupNum

    public int BuffIndex
    {
        get { return _index; }
    }

    public float EffectLv
    {
        get { return effectLv; }
    }

    public int GroupNum
    {
        get { return (int)eBuffGroupNum.DISTURB_HEAL; }
    }
    #endregion
}
#endregion
