using System;
using UnityEngine;

/// <summary>
/// Paralysis: the carrier's motion stops (SetParalyzeCharacter) until the time runs out.
/// </summary>
[Serializable]
public class ParalyzeAttr : CrowdControlAttr
{
	public ParalyzeAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Paralysis";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Paralysis;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.SetParalyzeCharacter(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.SetParalyzeCharacter(0f);
	}
}
