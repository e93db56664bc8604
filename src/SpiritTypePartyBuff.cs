using System;

/// <summary>
/// A party (leader) buff that only reaches allies of the Spirit race.
/// </summary>
[Serializable]
public class SpiritTypePartyBuff : AllTypePartyBuff
{
	public SpiritTypePartyBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	protected override eHeroRace TargetRace
	{
		get
		{
			return eHeroRace.Spirit;
		}
	}
}
