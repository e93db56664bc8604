using System;
using UnityEngine;

/// <summary>
/// Tornado: the carrier spins in the air, untouchable and unable to act (SetTornadoStand is
/// called every frame and turns it a step), until the time runs out.
/// </summary>
[Serializable]
public class TornadoAttr : CrowdControlAttr
{
	public TornadoAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Tornado";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Tornado;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.SetTornadoStand(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.SetTornadoStand(0f);
	}
}
