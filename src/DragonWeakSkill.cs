using System;

/// <summary>
/// A dragon stage weakness: the dragon takes 50% more damage from skills (magic damage and
/// physical hits of any skill but the basic attack).
/// </summary>
[Serializable]
internal class DragonWeakSkill : iBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy
{
	public const float IncRatio = 0.5f;

	protected DragonWeakSkill(CharObj dragon)
		: base(null, dragon, dragon)
	{
		isPermanent = true;
		infinite = true;
	}

	public static DragonWeakSkill CastBuffTo(CharObj dragon)
	{
		if (dragon == null)
		{
			return null;
		}
		DragonWeakSkill weakness = new DragonWeakSkill(dragon);
		dragon.AddBuffAttr(weakness);
		return weakness;
	}

	public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
	{
		if (attacker != null && (attacker.m_bUsingSkill || attacker.m_bUsingUserSkill))
		{
			return physicalDmg * (1f + IncRatio);
		}
		return physicalDmg;
	}

	public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
	{
		if (skill != null && skill.m_eSkillType == eSkillType.ATTACK)
		{
			return magicDmg;
		}
		return magicDmg * (1f + IncRatio);
	}
}
