using System;

/// <summary>
/// A dragon stage weakness to one attack range: weakness code 8 is melee (eBattleType.Short),
/// 9 is ranged (eBattleType.Long); attackers of that range deal 50% more damage to the dragon.
/// </summary>
[Serializable]
internal class DragonWeakAttackType : iBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy
{
	public const float IncRatio = 0.5f;

	public readonly eBattleType weakType;

	protected DragonWeakAttackType(CharObj dragon, eBattleType type)
		: base(null, dragon, dragon)
	{
		weakType = type;
		isPermanent = true;
		infinite = true;
	}

	public static DragonWeakAttackType CastBuffTo(CharObj dragon, int weaknessCode)
	{
		if (dragon == null)
		{
			return null;
		}
		DragonWeakAttackType weakness = new DragonWeakAttackType(dragon, (weaknessCode == 8) ? eBattleType.Short : eBattleType.Long);
		dragon.AddBuffAttr(weakness);
		return weakness;
	}

	private float Scale(CharObj attacker, float dmg)
	{
		if (attacker != null && attacker.baseObj != null && attacker.baseObj.m_eBattleType == weakType)
		{
			return dmg * (1f + IncRatio);
		}
		return dmg;
	}

	public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
	{
		return Scale(attacker, physicalDmg);
	}

	public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
	{
		return Scale(attacker, magicDmg);
	}
}
