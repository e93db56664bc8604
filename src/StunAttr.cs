using System;
using UnityEngine;

/// <summary>
/// Stun: the carrier stops acting (SetStunCharacter) until the time runs out.
/// </summary>
[Serializable]
public class StunAttr : CrowdControlAttr
{
	public StunAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Stun";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Stun;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.SetStunCharacter(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.SetStunCharacter(0f);
	}
}
