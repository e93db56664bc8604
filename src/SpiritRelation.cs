using System;

/// <summary>
/// The race matchups of a Spirit fighter.
/// </summary>
[Serializable]
public class SpiritRelation : RaceRelations
{
	public SpiritRelation(CharObj owner)
		: base(owner, eHeroRace.Spirit)
	{
	}

	/// <summary>
	/// Gives target the Spirit matchups.
	/// </summary>
	public static SpiritRelation CastBuffTo(CharObj target)
	{
		if (target == null)
		{
			return null;
		}
		SpiritRelation relation = new SpiritRelation(target);
		target.raceRelation = relation;
		return relation;
	}
}
