using System;
using UnityEngine;

/// <summary>
/// Silence: the carrier cannot use skills (fSilenceTime) until the time runs out. Its icon shows
/// over the carrier (BuffMgr).
/// </summary>
[Serializable]
public class SilenceAttr : CrowdControlAttr
{
	public SilenceAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Common/FX_Silence";
	}

	protected override eBuffLevelType CCType
	{
		get
		{
			return eBuffLevelType.Silence;
		}
	}

	protected override void ApplyControl(float leftTime)
	{
		effectedTarget.fSilenceTime = leftTime;
	}

	protected override void ClearControl()
	{
		effectedTarget.fSilenceTime = 0f;
	}

	protected override bool IsSilenceKind
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Shows the silence icon over the carrier the first time.
	/// </summary>
	protected override GameObject OnDrawBuff()
	{
		bool first = liveVfx == null && stateSign == eBuffState.notset;
		GameObject vfx = base.OnDrawBuff();
		if (first && IsSilenceKind && effectedTarget != null && effectedTarget.myBuff != null)
		{
			effectedTarget.myBuff.InjectNewBuff(this);
		}
		return vfx;
	}
}
