/*
 * Party buff Veronica gives to her allies. Whether it takes hold is decided by CompareAfterApply
 * on the target's fAttackByParty value. CastBuffTo does no null or dead check, so callers must
 * filter targets first.
 */
using UnityEngine;

[System.Serializable]
class VeronicaPartyPassiveBuff : DevilTypePartyBuff
{
    private VeronicaPartyPassiveBuff(ProtoSkill _skill, CharObj _caster, CharObj _attachChar)
        :base(_skill, _caster, _attachChar)
    { 

    }

    public static VeronicaPartyPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
    {

        VeronicaPartyPassiveBuff newVeronicaPartyPassive
        = new VeronicaPartyPassiveBuff(skill, buffCaster, effectedTarget);

        if (newVeronicaPartyPassive.CompareAfterApply
        (skill, effectedTarget, ref effectedTarget.fAttackByParty))
        {
            return newVeronicaPartyPassive;
        }
        else
        {
            return null;
        }

    }

}
