using System;

/// <summary>
/// The race matchups of a Human fighter.
/// </summary>
[Serializable]
public class HumanRelation : RaceRelations
{
	public HumanRelation(CharObj owner)
		: base(owner, eHeroRace.Human)
	{
	}

	/// <summary>
	/// Gives target the Human matchups.
	/// </summary>
	public static HumanRelation CastBuffTo(CharObj target)
	{
		if (target == null)
		{
			return null;
		}
		HumanRelation relation = new HumanRelation(target);
		target.raceRelation = relation;
		return relation;
	}
}
