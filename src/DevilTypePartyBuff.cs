using System;

/// <summary>
/// A party (leader) buff that only reaches allies of the Devil race.
/// </summary>
[Serializable]
public class DevilTypePartyBuff : AllTypePartyBuff
{
	public DevilTypePartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	protected override eHeroRace TargetRace
	{
		get
		{
			return eHeroRace.Devil;
		}
	}
}
