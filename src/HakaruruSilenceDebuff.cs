/*
 * A silence debuff whose level comes from the skill's Value2 and whose duration comes from Value3.
 */
using System;

/// <summary>
/// Hakaruru's AUTO2 silence: level Value2, duration Value3.
/// </summary>
[Serializable]
public class HakaruruSilenceDebuff : SilenceAttr
{
	protected HakaruruSilenceDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		SetBuffLv(skill, buffData.mf_Value2);
		// With isPermanent cleared and lifeTime set from mf_Value3, the silence runs out.
		isPermanent = false;
		lifeTime = buffData.mf_Value3;
	}

	public static HakaruruSilenceDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
	{
		if (skill == null || effectedChar == null || effectedChar.IsDead())
		{
			return null;
		}
		HakaruruSilenceDebuff newDebuff = new HakaruruSilenceDebuff(skill, buffCaster, effectedChar);
		// The debuff is drawn and added only when both the crowd-control check and the dispel
		// check pass; otherwise null is returned.
		if (newDebuff.CheckCrowdControlApply() && newDebuff.CheckDispel())
		{
			newDebuff.OnDrawBuff();
			effectedChar.AddBuffAttr(newDebuff);
			return newDebuff;
		}
		return null;
	}
}
