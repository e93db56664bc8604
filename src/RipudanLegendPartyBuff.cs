using System;

/// <summary>
/// Ripudan's legend party skill (PARTY2): the resistance of Beast allies (fResistByParty).
/// </summary>
[Serializable]
public class RipudanLegendPartyBuff : BeastTypePartyBuff
{
	protected RipudanLegendPartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	public static RipudanLegendPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if (effectedTarget == null)
		{
			return null;
		}
		RipudanLegendPartyBuff newBuff = new RipudanLegendPartyBuff(skill, buffCaster, effectedTarget);
		if (newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fResistByParty))
		{
			return newBuff;
		}
		return null;
	}
}
