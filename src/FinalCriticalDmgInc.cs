/*
 * Critical bonuses for damage and healing. Each CastBuffTo reuses a bonus of the same type already
 * on the target, refreshing its ratio, or else uses a new one. It then marks the bonus effected,
 * adds it and sets the target's hasOnCritical flag, which DeleteBuff clears. The ratio is given as
 * a percentage and stored as a fraction, and every calculation call returns its input scaled by it
 * and sets forceDestroy.
 */
using UnityEngine;
using System;
using Locus.NetMessage;

[Serializable]
public class FinalCriticalDmgInc : iBuffAttribute, iAbilityCalculate, iMagicDmgCalculate
{
    private float criticalRatio;
    private float decResist;

    private int _index = 1;

    protected FinalCriticalDmgInc(float _criticalRatio, CharObj _caster, CharObj _attacedChar)
        :base(null, _caster, _attacedChar)
    {
        // Stored as a fraction: 150 becomes 1.5 and 50 becomes 0.5.
        criticalRatio = (_criticalRatio / 100f);
    }

    public int BuffIndex
    {
        get { return _index; }
    }

    public static FinalCriticalDmgInc CastBuffTo(float criticalRatio, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;
        
        FinalCriticalDmgInc newDebuff = new FinalCriticalDmgInc(criticalRatio, buffCaster, effectedTarget);

        // An existing bonus of this type takes over from the new one and only its ratio is
        // refreshed; the loop stops at the first match.
        for (int i = 0; i < effectedTarget.buffAttrList.Count; ++i)
        {
            if (effectedTarget.buffAttrList[i] is FinalCriticalDmgInc)
            {
                newDebuff = effectedTarget.buffAttrList[i] as FinalCriticalDmgInc;
                newDebuff.criticalRatio = (criticalRatio / 100f);
                break;
            }
        }        
        
        newDebuff.stateSign = eBuffState.Effected;
        effectedTarget.AddBuffAttr(newDebuff);
        effectedTarget.hasOnCritical = true;
        return newDebuff;
    }

    public override void DeleteBuff()
    {
        base.DeleteBuff();
        effectedTarget.hasOnCritical = false;
    }
	
	public float CalcAbility(CharObj hitTarget, float abilityVal)
    {
        forceDestroy = true;
        // Returns the input times the ratio; e.g. 200 ability at 0.5 gives 100. CalcMagicDamage
        // scales magic damage the same way.
        return abilityVal*criticalRatio;
    }

    public float CalcMagicDamage(CharObj hitTarget, float magicDamage)
    {
        forceDestroy = true;
        return magicDamage*criticalRatio;
    }
}

[Serializable]
public class FinalCriticalHealPowerInc : iBuffAttribute, iAbilityCalculate, iHealPowerCalculate
{
    private float criticalRatio;
    private float decResist;
    
    /// <summary>
    /// Last targets seen by the ability and heal calculations. A run of consecutive calls on the
    /// same target gets the bonus only once.
    /// </summary>
    CharObj beforeTarget;
    CharObj beforeHealTarget;

    private int _index = 1;

    protected FinalCriticalHealPowerInc(float _criticalRatio, CharObj _caster, CharObj _attacedChar)
        :base(null, _caster, _attacedChar)
    {
        criticalRatio = (_criticalRatio / 100f);
    }

    public int BuffIndex
    {
        get { return _index; }
    }

    public static FinalCriticalHealPowerInc CastBuffTo(float criticalRatio, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;
        
        FinalCriticalHealPowerInc newDebuff = new FinalCriticalHealPowerInc(criticalRatio, buffCaster, effectedTarget);

        // Same reuse rule as the damage version, but with no break: if several are present, the
        // last one found is kept.
        for (int i = 0; i < effectedTarget.buffAttrList.Count; ++i)
        {
            if (effectedTarget.buffAttrList[i] is FinalCriticalHealPowerInc)
            {
                newDebuff = effectedTarget.buffAttrList[i] as FinalCriticalHealPowerInc;
                newDebuff.criticalRatio = (criticalRatio / 100f);
            }
        }
        
        newDebuff.stateSign = eBuffState.Effected;
        effectedTarget.AddBuffAttr(newDebuff);
        effectedTarget.hasOnCritical = true;
        return newDebuff;
    }

    public override void DeleteBuff()
    {
        base.DeleteBuff();
        effectedTarget.hasOnCritical = false;
    }

    public float CalcAbility(CharObj hitTarget, float abilityVal)
    {
        forceDestroy = true;
        // A repeated call for the same target returns 0; e.g. targets A, A, B get the bonus, 0,
        // then the bonus again. The heal calculation tracks its own last target the same way.
        if (hitTarget == beforeTarget)
            return 0f;
        beforeTarget = hitTarget;
        return abilityVal * criticalRatio;
    }

    public float CalcHealPower(CharObj hitTarget, CharObj healer, float healAmount, float ability)
    {
        forceDestroy = true;
        if (hitTarget == beforeHealTarget)
            return 0f;
        beforeHealTarget = hitTarget;
        return healAmount * criticalRatio;
    }
}
