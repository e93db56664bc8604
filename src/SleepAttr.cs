using System;
using UnityEngine;

/// <summary>
/// Sleep: the carrier sleeps (SetSleepCharacter) until the time runs out; manaDecPer is the
/// percent of max mana the sleep drains when it lands.
/// </summary>
[Serializable]
public class SleepAttr : CrowdControlAttr
{
	/// <summary>
	/// Percent of the carrier's max mana that the sleep takes when it lands.
	/// </summary>
	public float manaDecPer;

	public SleepAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget, float decManaPer)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Sleep";
		manaDecPer = decManaPer;
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Sleep;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.SetSleepCharacter(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.SetSleepCharacter(0f);
	}
}
