using System;
using UnityEngine;

/// <summary>
/// Freeze: the carrier moves and attacks at half speed (SetFreezeCharacter) until the time runs
/// out.
/// </summary>
[Serializable]
public class FreezeAttr : CrowdControlAttr
{
	public FreezeAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Freeze";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Freezing;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.SetFreezeCharacter(leftTime);
	}

	protected override void ClearControl()
	{
		effectedTarget.SetFreezeCharacter(0f);
	}

	/// <summary>
	/// The slowed animation is lifted while a final skill cut-in freezes the buff.
	/// </summary>
	protected override void OnFinalSkillPause()
	{
		effectedTarget.SetFreezeCharacter(lifeTime, true);
	}
}
