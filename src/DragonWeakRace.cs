using System;

/// <summary>
/// A dragon stage weakness to one race: stage weakness codes 4 to 7 stand for Human, Spirit,
/// Beast and Devil (the eHeroRace value plus 3), whose attackers deal 50% more damage to the
/// dragon.
/// </summary>
[Serializable]
internal class DragonWeakRace : iBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy
{
	public const float IncRatio = 0.5f;

	public readonly eHeroRace weakRace;

	protected DragonWeakRace(CharObj dragon, eHeroRace race)
		: base(null, dragon, dragon)
	{
		weakRace = race;
		isPermanent = true;
		infinite = true;
	}

	public static DragonWeakRace CastBuffTo(CharObj dragon, int weaknessCode)
	{
		if (dragon == null)
		{
			return null;
		}
		DragonWeakRace weakness = new DragonWeakRace(dragon, (eHeroRace)(weaknessCode - 3));
		dragon.AddBuffAttr(weakness);
		return weakness;
	}

	private float Scale(CharObj attacker, float dmg)
	{
		if (attacker != null && attacker.baseObj != null && attacker.baseObj.m_eHeroRace == weakRace)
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
