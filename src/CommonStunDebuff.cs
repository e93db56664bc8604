/*
 * Stun debuff whose level comes from the buff data's first value and whose duration comes from the
 * second; the same duration is used for the effect and its visuals. CastBuffTo applies it only to
 * a living target that passes both the crowd-control and dispel checks, drawing it before adding
 * it.
 */
using UnityEngine;
using System;

[Serializable]
class CommonStunDebuff : StunAttr
{
    protected CommonStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        :base(_skill, _caster, _attacedChar)
    {
        SetBuffLv(_skill, buffData.mf_Value1);
        isPermanent = false;
        lifeTime = buffData.mf_Value2;
        vfxLifeTime = lifeTime;
    }

    public static CommonStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
    {
        if (effectedChar == null || effectedChar.IsDead())
            return null;

        CommonStunDebuff newDebuff = new CommonStunDebuff(skill, buffCaster, effectedChar);

        if (newDebuff.CheckCrowdControlApply()
            && newDebuff.CheckDispel())
        {
            newDebuff.OnDrawBuff();
            effectedChar.AddBuffAttr(newDebuff);
            return newDebuff;
        }

        return null;
    }
}
