/*
 * Defines the deportation and silence debuffs used by the Daeho character's skills. Each has a
 * CastBuffTo factory that builds the debuff and keeps it only when the crowd-control and dispel
 * checks both pass; otherwise it returns null.
 */
using UnityEngine;
using System;
using Locus.NetMessage;


class DaehoDeportaionDebuff : DeportationAttr
{
	public DaehoDeportaionDebuff(ProtoSkill _skill, CharObj _caster, CharObj _attacedChar)
		:base(_skill, _caster, _attacedChar)
	{
        SetBuffLv(_skill, buffData.mf_Value3);
        isPermanent = false;
        lifeTime = buffData.mf_Value4;
        // A missing or non-positive fourth value falls back to a lifetime of 12; e.g. 0 or -1 both
        // give 12.
        if(lifeTime <= 0)
            lifeTime = 12;
	}

    public static DaehoDeportaionDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
    {
        if (effectedChar == null || effectedChar.IsDead())
            return null;

        DaehoDeportaionDebuff newDebuff = new DaehoDeportaionDebuff(skill, buffCaster, effectedChar);

        if (newDebuff.CheckCrowdControlApply()
            && newDebuff.CheckDispel())
        {
            // Unlike the silence debuff, this one is added to the target before its visuals are
            // drawn.
            effectedChar.AddBuffAttr(newDebuff);
            newDebuff.OnDrawBuff();
            return newDebuff;
        }

        return null;
    }
}

[Serializable]
class DaehoSilenceDebuff : SilenceAttr
{
    private DaehoSilenceDebuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
        :base(_skill, _caster, _effectedTarget)
    {
        // The level comes from the second data value and the duration from the third.
        SetBuffLv(_skill, buffData.mf_Value2);
        lifeTime = buffData.mf_Value3;
    }

    /// <summary>
    /// Makes no null or death check of its own; the shown caller checks IsActiveChar first.
    /// </summary>
    public static DaehoSilenceDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
    {
        DaehoSilenceDebuff newDebuff = new DaehoSilenceDebuff(skill, caster, effectedChar);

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
