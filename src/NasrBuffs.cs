/*
 * Defines Nasr's buff types. Each is made through a static CastBuffTo that builds the instance and
 * then either attaches it with AddBuffAttr after checks or, for the party buff, hands it to
 * CompareAfterApply. NasrTornadoDebuff deals damage over time on a one-second tick, and
 * NasrPersonalBuff restores mana and HP by percentage on its own interval. NasrFreezeDebuff is a
 * timed freeze, and NasrPartyBuff feeds the target's party mana recovery field. The two ticking
 * buffs advance through UpdateTimeDelta.
 */
using UnityEngine;
using System;

[Serializable]
class NasrTornadoDebuff : TornadoAttr, iDOTattr
{
    private float tickTime = 0f;
    private float fTotalDotDamage = 0f;
    private float fDotDamage = 0f;
    private float totDoTTime = 0f;

    private System.Collections.Generic.List<ReUseVFX> vfxList = new System.Collections.Generic.List<ReUseVFX>();

    public NasrTornadoDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar) : base(_skill, _caster, _attacedChar)
    {
        // lifeTime and totDoTTime both come from buff value 3, so the total damage in value 2 is
        // spread across the whole duration.
        SetBuffLv(_skill, buffData.mf_Value1);

        isPermanent = false;
        lifeTime = buffData.mf_Value3;

        fTotalDotDamage = buffData.mf_Value2;
        totDoTTime = buffData.mf_Value3;
    }

    public static NasrTornadoDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
    {
        if (effectedChar == null || effectedChar.IsDead())
            return null;

        NasrTornadoDebuff instance = new NasrTornadoDebuff(skill, buffCaster, effectedChar);

        if (instance.CheckCrowdControlApply() && instance.CheckDispel())
        {
            effectedChar.AddBuffAttr(instance);
            return instance;
        }
        return null;
    }

    public override void UpdateTimeDelta(float timeDelta)
    {
        base.UpdateTimeDelta(timeDelta);
        // Ticking is paused while a final skill is playing.
        if (BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
            return;

        if (lifeTime > 0f)
        {
            // tickTime starts at 0, so the first update with life left deals damage at once and
            // then once per second after that.
            if (tickTime <= 0f)
            {
                tickTime = 1f;      // 1초마다 도트딜량 갱신.

                OnDrawBuff();

                // The current reusable effect gets a Time of 2 seconds, and then both of this
                // buff's references to it are cleared.
                liveReuseVfx.Time = 2f;
                liveReuseVfx = null;
                liveVfx = null;

                CalcDotDamage(Caster);
            }
            else
                tickTime -= timeDelta;
        }
    }

    public float CalcDotDamage(CharObj attacker)
    {
        float fExtraDotDamage = 0f;
        float fTotalExtDmg = 0f;

        // NASR 특별 증폭
        if (effectedTarget.raceRelation != null && Caster.raceRelation != null)
        {
            // The race bonus is read from the caster's raceRelation, and applies only when both the
            // caster and the target have one.
            fExtraDotDamage = Caster.raceRelation.CalcAbility(effectedTarget, attacker.baseObj.heroStatus.AbilityPower);
            fTotalExtDmg = Caster.raceRelation.CalcMagicDamage(effectedTarget, fTotalDotDamage);
        }

        // Each caster buff is counted as either an ability calculator or a magic-damage
        // calculator; a buff that implements both is counted only as an ability calculator.
        for (int i = 0; i < attacker.buffAttrList.Count; i++)
        {
            if (attacker.buffAttrList[i] is iAbilityCalculate)
            {
                iAbilityCalculate abilityCal = attacker.buffAttrList[i] as iAbilityCalculate;
                fExtraDotDamage += abilityCal.CalcAbility(effectedTarget, attacker.baseObj.heroStatus.AbilityPower);
            }
            else if (attacker.buffAttrList[i] is iMagicDmgCalculate)
            {
                iMagicDmgCalculate magicCal = attacker.buffAttrList[i] as iMagicDmgCalculate;
                fTotalExtDmg += magicCal.CalcMagicDamage(effectedTarget, fTotalDotDamage);
            }
        }

        // 마법 공격
        float dotDamage = (fTotalDotDamage + attacker.baseObj.heroStatus.AbilityPower + fExtraDotDamage + fTotalExtDmg) / totDoTTime;
        effectedTarget.SetDotHit(dotDamage, attacker);

        return dotDamage;
    }
}

[Serializable]
public class NasrPersonalBuff : VFXBuffAttribute
{
    private float tickTime = 0f;
    private float currentTickTime = 0f;
    private float hpHealRatio = 0f;
    private float mpHealRatio = 0f;

    private NasrPersonalBuff(ProtoSkill skill, CharObj _Caster, CharObj _attachedChar) : base(skill, _Caster, _attachedChar)
    {
        // The buff is permanent and infinite, and tickTime from value 3 sets the restore interval.
        buffData.mb_Permanent = true;

        tickTime = buffData.mf_Value3;

        infinite = true;

        VFXPath = "Skill/FX_218_Nasr_Skill_Auto_02_Tigon";
        vfxLifeTime = 4f;
    }

    public static NasrPersonalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        NasrPersonalBuff instance = new NasrPersonalBuff(skill, buffCaster, effectedTarget);

        effectedTarget.AddBuffAttr(instance);

        return instance;
    }

    public override void UpdateTimeDelta(float timeDelta)
    {
        base.UpdateTimeDelta(timeDelta);

        currentTickTime += timeDelta;

        // currentTickTime is reset to 0, so any overshoot past tickTime is dropped rather than
        // carried over.
        if (currentTickTime >= tickTime)
        {
            OnDrawBuff();

            currentTickTime = 0f;

            // Each restore is skipped when that pool is already at its max within Mathf.Epsilon.
            // Example: MaxHp 1000 with value 1 of 5 restores 50 HP.
            if (Math.Abs(effectedTarget.ManaPoint - effectedTarget.MaxManaPoint) > Mathf.Epsilon)
            {
                float recoverMp = effectedTarget.MaxManaPoint * (buffData.mf_Value2 / 100f);

                effectedTarget.AddMana(recoverMp, true);
            }

            if (Math.Abs(effectedTarget.Hp - effectedTarget.MaxHp) > Mathf.Epsilon)
            {
                float recoverHp = effectedTarget.MaxHp * (buffData.mf_Value1 / 100f);

                effectedTarget.AddHp(Caster, recoverHp);
            }
        }
    }

    protected override GameObject OnDrawBuff()
    {
        // Releases the effect from the previous draw before the base draws again.
        if (liveReuseVfx != null)
        {
            liveReuseVfx.Release();
        }

        return base.OnDrawBuff();
    }
}

#region CROWDCONTROL
[Serializable]
class NasrFreezeDebuff : FreezeAttr
{
    private NasrFreezeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar)
    {
        SetBuffLv(_skill, buffData.mf_Value2);

        isPermanent = false;
        lifeTime = buffData.mf_Value3;
        // A zero or negative value 3 falls back to 7 seconds.
        if (lifeTime <= 0f)
            lifeTime = 7f;
    }

    public static NasrFreezeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
    {
        NasrFreezeDebuff instance = new NasrFreezeDebuff(skill, caster, effectedChar);
        if (instance.CheckCrowdControlApply() && instance.CheckDispel())
        {
            instance.OnDrawBuff();
            effectedChar.AddBuffAttr(instance);
            return instance;
        }

        return null;
    }
}
#endregion

#region PARTY
[Serializable]
class NasrPartyBuff : AllTypePartyBuff
{
    private NasrPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget)
    {
    }

    public static NasrPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        NasrPartyBuff instance = new NasrPartyBuff(skill, buffCaster, effectedTarget);

        // Passes the target's fIncManaRecoverByParty by ref and returns null when the buff is
        // rejected.
        if (instance.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncManaRecoverByParty))
        {
            return instance;
        }

        return null;
    }
}
#endregion
