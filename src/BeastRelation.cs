using System;

/// <summary>
/// The race matchups of a Beast fighter.
/// </summary>
[Serializable]
public class BeastRelation : RaceRelations
{
	public BeastRelation(CharObj owner)
		: base(owner, eHeroRace.Beast)
	{
	}

	/// <summary>
	/// Gives target the Beast matchups.
	/// </summary>
	public static BeastRelation CastBuffTo(CharObj target)
	{
		if (target == null)
		{
			return null;
		}
		BeastRelation relation = new BeastRelation(target);
		target.raceRelation = relation;
		return relation;
	}
}
