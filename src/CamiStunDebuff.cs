/*
 * A timed stun that Cami's AUTO1 hits apply: its level is set from Value2 and its lifetime from
 * Value3.
 */
using UnityEngine;
using System;

[System.Serializable]
class CamiStunDebuff : StunAttr
{
    protected CamiStunDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
        : base(_skill, _caster, _attacedChar)
    {
        SetBuffLv(_skill, buffData.mf_Value2);

        isPermanent = false;

        lifeTime = buffData.mf_Value3;
    }

    /// <summary>
    /// Hides the base StunAttr.CastBuffTo. The stun is drawn and added only when both the
    /// crowd-control check and the dispel check pass; otherwise it returns null.
    /// </summary>
    static public new CamiStunDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
    {
        if (effectedChar == null || effectedChar.IsDead())
            return null;

        CamiStunDebuff appliedBuff = new CamiStunDebuff(skill, buffCaster, effectedChar);
        if (appliedBuff.CheckCrowdControlApply() && appliedBuff.CheckDispel())
        {
            appliedBuff.OnDrawBuff();
            effectedChar.AddBuffAttr(appliedBuff);
            return appliedBuff;
        }

        return null;
    }
}
