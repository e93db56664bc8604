/*
 * Party passive whose cast only runs CompareAfterApply against the target's fAttackByParty value.
 * The comparison result is ignored and CastBuffTo returns null in every case.
 */
using UnityEngine;
using System;

[Serializable]
class YuiPartyPassiveBuff : HumanTypePartyBuff
{
    YuiPartyPassiveBuff(ProtoSkill _skill, CharObj _caster, CharObj _attachChar)
        : base(_skill, _caster, _attachChar)
    {
    }

    public static YuiPartyPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {
        YuiPartyPassiveBuff newBuff = new YuiPartyPassiveBuff(skill, buffCaster, effectedTarget);

        newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAttackByParty);

        return null;
    }
}
