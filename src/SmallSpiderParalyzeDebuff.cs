using System;

/// <summary>
/// Paralysis from the small spiders a summoner calls: the summoner's PASSIVE2 gives the level
/// (Value1) and the duration (Value2).
/// </summary>
[Serializable]
public class SmallSpiderParalyzeDebuff : ParalyzeAttr
{
	protected SmallSpiderParalyzeDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		SetBuffLv(skill, buffData.mf_Value1);
		isPermanent = false;
		lifeTime = buffData.mf_Value2;
	}

	public static SmallSpiderParalyzeDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedChar)
	{
		if (skill == null || effectedChar == null || effectedChar.IsDead())
		{
			return null;
		}
		SmallSpiderParalyzeDebuff newDebuff = new SmallSpiderParalyzeDebuff(skill, buffCaster, effectedChar);
		if (newDebuff.CheckCrowdControlApply() && newDebuff.CheckDispel())
		{
			newDebuff.OnDrawBuff();
			effectedChar.AddBuffAttr(newDebuff);
			return newDebuff;
		}
		return null;
	}
}
