using System;

/// <summary>
/// Race matchups. Each race beats the next one in the circle Human, Devil, Spirit, Beast (and
/// Beast beats Human): against the race it beats a fighter's attack, ability power and magic
/// damage rise by SuperiorityRatio, against the race that beats it they fall by
/// InferiorityRatio. The Calc methods return the amount to add (negative when it falls).
/// CharObj.Start gives every fighter the relation of its race.
/// </summary>
[Serializable]
public class RaceRelations
{
	public const float SuperiorityRatio = 0.2f;

	public const float InferiorityRatio = 0.2f;

	/// <summary>
	/// The fighter the relation belongs to.
	/// </summary>
	public CharObj owner;

	/// <summary>
	/// The owner's race.
	/// </summary>
	public readonly eHeroRace race;

	public RaceRelations(CharObj owner, eHeroRace race)
	{
		this.owner = owner;
		this.race = race;
	}

	/// <summary>
	/// The race that race beats.
	/// </summary>
	public static eHeroRace StrongAgainst(eHeroRace race)
	{
		switch (race)
		{
		case eHeroRace.Human:
			return eHeroRace.Devil;
		case eHeroRace.Devil:
			return eHeroRace.Spirit;
		case eHeroRace.Spirit:
			return eHeroRace.Beast;
		case eHeroRace.Beast:
			return eHeroRace.Human;
		}
		return eHeroRace.None;
	}

	/// <summary>
	/// Superiority when race beats other, Inferiority when other beats race, otherwise None.
	/// </summary>
	public static eSuperiorityType GetSuperiority(eHeroRace race, eHeroRace other)
	{
		if (race == eHeroRace.None || other == eHeroRace.None)
		{
			return eSuperiorityType.None;
		}
		if (StrongAgainst(race) == other)
		{
			return eSuperiorityType.Superiority;
		}
		if (StrongAgainst(other) == race)
		{
			return eSuperiorityType.Inferiority;
		}
		return eSuperiorityType.None;
	}

	/// <summary>
	/// The share of a value the owner gains (or, negative, loses) against hitTarget.
	/// </summary>
	protected float Ratio(CharObj hitTarget)
	{
		if (hitTarget == null || hitTarget.baseObj == null)
		{
			return 0f;
		}
		switch (GetSuperiority(race, hitTarget.baseObj.m_eHeroRace))
		{
		case eSuperiorityType.Superiority:
			return SuperiorityRatio;
		case eSuperiorityType.Inferiority:
			return -InferiorityRatio;
		}
		return 0f;
	}

	public float CalcAttack(CharObj hitTarget, float attack)
	{
		return attack * Ratio(hitTarget);
	}

	public float CalcAbility(CharObj hitTarget, float ability)
	{
		return ability * Ratio(hitTarget);
	}

	public float CalcMagicDamage(CharObj hitTarget, float magicDamage)
	{
		return magicDamage * Ratio(hitTarget);
	}
}
