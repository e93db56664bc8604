/*
 * Paid party buff for defence. The ratio is applied to resistance first, and only when that
 * CompareAfterApply returns false is armor tried; null is then returned whatever the second
 * result.
 */
using UnityEngine;
using System;

[Serializable]
class PaidIncDefencePowerBuff : AllTypePartyBuff
{
    private PaidIncDefencePowerBuff(CharObj _effectTarget)
        : base(null, null, _effectTarget)
    { }

    public static PaidIncDefencePowerBuff CastBuffTo(float ratio, CharObj effectedTarget)
    {
        PaidIncDefencePowerBuff newBuff = new PaidIncDefencePowerBuff(effectedTarget);
        
        if (newBuff.CompareAfterApply(ratio, effectedTarget, effectedTarget.baseObj.heroStatus.Resistance, ref effectedTarget.fResistByParty) == false)
        {
            newBuff.CompareAfterApply(ratio, effectedTarget, effectedTarget.baseObj.heroStatus.Armor, ref effectedTarget.fArmorByParty);
            return null;
        }

        return newBuff;
    }
}
