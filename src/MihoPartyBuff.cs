/*
 * Wraps a BeastTypePartyBuff whose effect is applied through CompareAfterApply against the
 * target's fAbilityByParty field, passed by reference; CastBuffTo returns null when that call
 * reports false, otherwise the new buff.
 */
using System;
using UnityEngine;

[System.Serializable]
class MihoPartyBuff : BeastTypePartyBuff
{
    MihoPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
    : base(_skill, _caster, _effectTarget) { }

    public static MihoPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        MihoPartyBuff MihoPartyBuff = new MihoPartyBuff(skill, buffCaster, effectedTarget);
        if (MihoPartyBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAbilityByParty) == false)
            return null;
        return MihoPartyBuff;
    }
}
