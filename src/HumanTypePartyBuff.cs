using System;

/// <summary>
/// A party (leader) buff that only reaches allies of the Human race.
/// </summary>
[Serializable]
public class HumanTypePartyBuff : AllTypePartyBuff
{
	public HumanTypePartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	protected override eHeroRace TargetRace
	{
		get
		{
			return eHeroRace.Human;
		}
	}
}
