/*
 * A party buff that raises the target's fSilenceResistByParty through CompareAfterApply.
 */
using System;

/// <summary>
/// Hakaruru's party skill: every ally's silence resistance (fSilenceResistByParty, a percent).
/// </summary>
[Serializable]
public class HakaruruPartyBuff : AllTypePartyBuff
{
	protected HakaruruPartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	/// <summary>
	/// Returns null for a missing target or when CompareAfterApply returns false; only a true
	/// result hands back the new buff.
	/// </summary>
	public static HakaruruPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if (effectedTarget == null)
		{
			return null;
		}
		HakaruruPartyBuff newBuff = new HakaruruPartyBuff(skill, buffCaster, effectedTarget);
		if (newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fSilenceResistByParty))
		{
			return newBuff;
		}
		return null;
	}
}
