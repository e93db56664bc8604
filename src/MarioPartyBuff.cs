/*
 * Wraps a DevilTypePartyBuff whose effect is applied through CompareAfterApply against the
 * target's fArmorByParty field, passed by reference; CastBuffTo returns null when that call
 * reports false, otherwise the new buff.
 */
using System;
using UnityEngine;

[System.Serializable]
class MarioPartyBuff : DevilTypePartyBuff
{
    MarioPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
    : base(_skill, _caster, _effectTarget) { }

    public static MarioPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        MarioPartyBuff MarioPartyBuff = new MarioPartyBuff(skill, buffCaster, effectedTarget);
        if (MarioPartyBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fArmorByParty) == false)
            return null;
        return MarioPartyBuff;
    }
}
