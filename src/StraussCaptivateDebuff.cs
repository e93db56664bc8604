using System;
using UnityEngine;

/// <summary>
/// Strauss' charm (AUTO1 and final): level Value1 plus the passive's bonus level, duration
/// Value2 (5 s when the table gives none). StraussObj releases the charms it keeps with
/// RemoveBuff.
/// </summary>
[Serializable]
public class StraussCaptivateDebuff : CaptivateAttr
{
	protected StraussCaptivateDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget, float addEffectLv)
		: base(skill, caster, effectTarget)
	{
		SetBuffLv(skill, buffData.mf_Value1 + addEffectLv);
		isPermanent = false;
		lifeTime = buffData.mf_Value2;
		if (lifeTime <= 0f)
		{
			lifeTime = 5f;
		}
	}

	public static StraussCaptivateDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar, float addEffectLv)
	{
		if (effectedChar == null || effectedChar.IsDead() || skill == null)
		{
			return null;
		}
		StraussCaptivateDebuff newDebuff = new StraussCaptivateDebuff(skill, buffCaster, effectedChar, addEffectLv);
		if (newDebuff.CheckCrowdControlApply() && newDebuff.CheckDispel())
		{
			effectedChar.AddBuffAttr(newDebuff);
			newDebuff.OnDrawBuff();
			return newDebuff;
		}
		return null;
	}
}
