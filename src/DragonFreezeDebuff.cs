/*
 * Builds a FreezeAttr variant with a fixed 3-second life. CastBuffTo skips a missing, dead or
 * dummy target, then lets CheckCrowdControlApply and CheckDispel veto the new instance; only if
 * both pass is it drawn and added to the target.
 */
using System;

/// <summary>
/// Dragon breath freeze: it lasts 3 seconds and its level is the dragon's hero level.
/// </summary>
[Serializable]
internal class DragonFreezeDebuff : FreezeAttr
{
	public const float Duration = 3f;

	public DragonFreezeDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		// Without a caster or its baseObj, the level falls back to 1.
		SetBuffLv(skill, (caster != null && caster.baseObj != null) ? caster.baseObj.m_iHeroLevel : 1f);
		isPermanent = false;
		lifeTime = Duration;
		vfxLifeTime = Duration;
	}

	public static DragonFreezeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
	{
		if (effectedChar == null || effectedChar.IsDead() || effectedChar.bDummyMon)
		{
			return null;
		}
		DragonFreezeDebuff newDebuff = new DragonFreezeDebuff(skill, caster, effectedChar);
		if (newDebuff.CheckCrowdControlApply() && newDebuff.CheckDispel())
		{
			newDebuff.OnDrawBuff();
			effectedChar.AddBuffAttr(newDebuff);
			return newDebuff;
		}
		return null;
	}
}
