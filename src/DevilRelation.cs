using System;

/// <summary>
/// The race matchups of a Devil fighter.
/// </summary>
[Serializable]
public class DevilRelation : RaceRelations
{
	public DevilRelation(CharObj owner)
		: base(owner, eHeroRace.Devil)
	{
	}

	/// <summary>
	/// Gives target the Devil matchups.
	/// </summary>
	public static DevilRelation CastBuffTo(CharObj target)
	{
		if (target == null)
		{
			return null;
		}
		DevilRelation relation = new DevilRelation(target);
		target.raceRelation = relation;
		return relation;
	}
}
