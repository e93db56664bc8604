using System;
using UnityEngine;

/// <summary>
/// Deportation: the carrier is taken out of the fight, standing and untouchable
/// (SetDeportaionStand), until the time runs out.
/// </summary>
[Serializable]
public class DeportationAttr : CrowdControlAttr
{
	public DeportationAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Deportation";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Deportation;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.SetDeportaionStand(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.SetDeportaionStand(0f);
	}
}
