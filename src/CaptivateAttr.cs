using System;
using UnityEngine;

/// <summary>
/// Captivation: the charmed carrier (isCaptivate) turns its basic attacks on its own side and,
/// silenced as well, uses no skills until the time runs out. It is a crowd control (dispelled by
/// iDispelCrowdControl buffs), and shows the silence icon.
/// </summary>
[Serializable]
public class CaptivateAttr : SilenceAttr
{
	public CaptivateAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Captivate";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Captivate;
		}
	}

	protected override bool IsSilenceKind
	{
		get
		{
			return false;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.isCaptivate = true;
		base.ApplyControl(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.isCaptivate = false;
		base.ClearControl();
	}
}
