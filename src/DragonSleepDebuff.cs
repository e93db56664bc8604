/*
 * Sleep variant of the dragon breath crowd controls: the constructor fixes the level and duration,
 * and CastBuffTo attaches the debuff only when the crowd-control check and then the dispel check
 * pass, drawing it before adding it.
 */
using System;

/// <summary>
/// Dragon breath sleep: it lasts 3 seconds and its level is the dragon's hero level.
/// </summary>
[Serializable]
internal class DragonSleepDebuff : SleepAttr
{
	public const float Duration = 3f;

	public DragonSleepDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget, 0f)
	{
		// Level 1 is used when the caster or its baseObj is null.
		SetBuffLv(skill, (caster != null && caster.baseObj != null) ? caster.baseObj.m_iHeroLevel : 1f);
		isPermanent = false;
		lifeTime = Duration;
		vfxLifeTime = Duration;
	}

	public static DragonSleepDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
	{
		if (effectedChar == null || effectedChar.IsDead() || effectedChar.bDummyMon)
		{
			return null;
		}
		DragonSleepDebuff newDebuff = new DragonSleepDebuff(skill, caster, effectedChar);
		if (newDebuff.CheckCrowdControlApply() && newDebuff.CheckDispel())
		{
			newDebuff.OnDrawBuff();
			effectedChar.AddBuffAttr(newDebuff);
			return newDebuff;
		}
		return null;
	}
}
