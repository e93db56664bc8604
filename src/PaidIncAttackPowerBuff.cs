/*
 * Paid party buff for attack power. The ratio is applied to ability power first, and only when
 * that CompareAfterApply returns false is attack damage tried; null is then returned whatever the
 * second result.
 */
using UnityEngine;
using System;

[Serializable]
class PaidIncAttackPowerBuff : AllTypePartyBuff
{
    private PaidIncAttackPowerBuff(CharObj _effectTarget)
        : base(null, null, _effectTarget)
    {}

    public static PaidIncAttackPowerBuff CastBuffTo(float ratio, CharObj effectedTarget)
    {
        PaidIncAttackPowerBuff newBuff = new PaidIncAttackPowerBuff(effectedTarget);

        if (newBuff.CompareAfterApply(ratio, effectedTarget, effectedTarget.baseObj.heroStatus.AbilityPower, ref effectedTarget.fAbilityByParty) == false)
        {
            newBuff.CompareAfterApply(ratio, effectedTarget, effectedTarget.baseObj.heroStatus.AttackDamage, ref effectedTarget.fAttackByParty);
            return null;
        }

        return newBuff;
    }
}
