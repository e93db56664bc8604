/*
 * Paid party buff that applies a ratio against MaxHp to the party max-HP bonus, returning the buff
 * only when CompareAfterApply accepts it.
 */
using UnityEngine;
using System;

[Serializable]
class PaidIncHpBuff : AllTypePartyBuff
{
    private PaidIncHpBuff(CharObj _effectTarget)
        : base(null, null, _effectTarget)
    { }

    public static PaidIncHpBuff CastBuffTo(float ratio, CharObj effectedTarget)
    {
        PaidIncHpBuff newBuff = new PaidIncHpBuff(effectedTarget);

        if (newBuff.CompareAfterApply(ratio, effectedTarget, effectedTarget.MaxHp, ref effectedTarget.fIncMaxHpByParty) == false)
            return null;

        return newBuff;
    }
}
