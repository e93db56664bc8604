using System;

/// <summary>
/// A party (leader) buff that only reaches allies of the Beast race.
/// </summary>
[Serializable]
public class BeastTypePartyBuff : AllTypePartyBuff
{
	public BeastTypePartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	protected override eHeroRace TargetRace
	{
		get
		{
			return eHeroRace.Beast;
		}
	}
}
