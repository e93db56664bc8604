/*
 * A party buff that the Cami character casts on allied players, built on DevilTypePartyBuff.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CamiPartyBuff : DevilTypePartyBuff
{
    protected CamiPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
        : base(_skill, _caster, _effectedTarget)
    {
        
    }

    /// <summary>
    /// Returns null for a null or dead target, or when CompareAfterApply rejects the buff. The
    /// target's fIncMaxHpByParty is passed by ref, so that call can write to the field directly.
    /// </summary>
    static public CamiPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        if (effectedTarget == null || effectedTarget.IsDead())
            return null;

        CamiPartyBuff appliedBuff = new CamiPartyBuff(skill, buffCaster, effectedTarget);

        if (appliedBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncMaxHpByParty))
        {
            return appliedBuff;
        }

        return null;
    }
}
