using System;
using UnityEngine;

/// <summary>
/// Common part of the crowd-control debuffs (stun, paralyze, freeze, silence, sleep, deportation,
/// captivate, tornado). The effect level set by SetBuffLv is rolled against the carrier's
/// effectResistLevel (CharObj.IsSkillActivate: a level at or above the resistance always lands);
/// CheckDispel refuses summons that take no bad effects, invincible carriers and carriers whose
/// buffs dispel this kind of control. While the debuff is Effected it holds the control on the
/// carrier with the time left; releasing it lets the carrier go. A new control of the same class
/// replaces the old one.
/// </summary>
[Serializable]
public abstract class CrowdControlAttr : VFXBuffAttribute, iDebuff, iCheckEffectLv, iRemoveAbleBuff
{
	protected float effectLv;

	/// <summary>
	/// Set on a control that a newer one of the same class replaced: its release leaves the
	/// carrier controlled.
	/// </summary>
	private bool replaced;

	private bool replacedOlder;

	protected CrowdControlAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		isPermanent = false;
		isNeedRotation = false;
	}

	/// <summary>
	/// The kind of control, for the log and the group number.
	/// </summary>
	protected abstract eBuffLevelType CCType { get; }

	/// <summary>
	/// Puts the control on the carrier (or keeps it there) for leftTime more seconds.
	/// </summary>
	protected abstract void ApplyControl(float leftTime);

	/// <summary>
	/// Takes the control off the carrier.
	/// </summary>
	protected abstract void ClearControl();

	public float EffectLv
	{
		get
		{
			return effectLv;
		}
	}

	public virtual int GroupNum
	{
		get
		{
			return (int)CCType;
		}
	}

	public void SetBuffLv(ProtoSkill skillInfo, float lvVal)
	{
		effectLv = lvVal;
	}

	/// <summary>
	/// Rolls the effect level against the carrier's resistance level.
	/// </summary>
	public virtual bool CheckCrowdControlApply()
	{
		if (effectedTarget == null)
		{
			return false;
		}
		if (IsSilenceKind && CharObj.IsEffectResist(effectedTarget.fSilenceResistByParty))
		{
			DBG.Log(string.Format("[Battle] {0} resists {1}", effectedTarget.name, CCType));
			return false;
		}
		if (Caster != null && Caster.baseObj != null && Caster.baseObj.m_eHeroRace == eHeroRace.Devil && CharObj.IsEffectResist(effectedTarget.fDevilFromEffectResistPer))
		{
			DBG.Log(string.Format("[Battle] {0} resists {1} from {2}", effectedTarget.name, CCType, Caster.name));
			return false;
		}
		if (!IsSkillActivate(effectedTarget.effectResistLevel, effectLv))
		{
			DBG.Log(string.Format("[Battle] {0} resists {1} (level {2} vs resist {3})", effectedTarget.name, CCType, effectLv, effectedTarget.effectResistLevel));
			return false;
		}
		return true;
	}

	/// <summary>
	/// False when the carrier cannot take the control.
	/// </summary>
	public virtual bool CheckDispel()
	{
		if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
		{
			return false;
		}
		if (effectedTarget.invincible)
		{
			return false;
		}
		if (IsDispelledByCarrier())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Releases older controls of the same class on the carrier, leaving the carrier controlled
	/// by this one; runs once, when this control first takes hold.
	/// </summary>
	private void ReplaceOlder()
	{
		if (replacedOlder || effectedTarget == null)
		{
			return;
		}
		replacedOlder = true;
		for (int i = effectedTarget.buffAttrList.Count - 1; i >= 0; i--)
		{
			if (i >= effectedTarget.buffAttrList.Count)
			{
				continue;
			}
			CrowdControlAttr old = effectedTarget.buffAttrList[i] as CrowdControlAttr;
			if (old != null && old != this && old.GetType() == GetType() && old.IsEffected)
			{
				old.replaced = true;
				old.ReleaseBuff();
			}
		}
	}

	/// <summary>
	/// Whether the control is a silence (dispelled by iDispelSilence buffs and resisted by the
	/// party silence resistance) rather than a crowd control (dispelled by iDispelCrowdControl
	/// buffs).
	/// </summary>
	protected virtual bool IsSilenceKind
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Whether one of the carrier's dispelling buffs, each by its own chance, dispels the
	/// control; a buff that dispels runs its AfterDispelAction.
	/// </summary>
	protected bool IsDispelledByCarrier()
	{
		for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
		{
			iBuffAttribute attr = effectedTarget.buffAttrList[i];
			if (!attr.IsEffected)
			{
				continue;
			}
			float ratio = -1f;
			if (IsSilenceKind)
			{
				iDispelSilence dispelSilence = attr as iDispelSilence;
				if (dispelSilence != null && CharObj.IsEffectResist(dispelSilence.dispelRatio))
				{
					dispelSilence.AfterDispelAction();
					ratio = dispelSilence.dispelRatio;
				}
			}
			else
			{
				iDispelCrowdControl dispel = attr as iDispelCrowdControl;
				if (dispel != null && CharObj.IsEffectResist(dispel.dispelRatio))
				{
					dispel.AfterDispelAction();
					ratio = dispel.dispelRatio;
				}
			}
			if (ratio >= 0f)
			{
				DBG.Log(string.Format("[Battle] {0} dispels {1}", effectedTarget.name, CCType));
				return true;
			}
		}
		return false;
	}

	public void RemoveBuff()
	{
		ReleaseBuff();
	}

	/// <summary>
	/// Shows the control's effect (once) and puts the control on the carrier.
	/// </summary>
	protected override GameObject OnDrawBuff()
	{
		ReplaceOlder();
		GameObject vfx = liveVfx;
		if (vfx == null)
		{
			vfx = base.OnDrawBuff();
		}
		if (effectedTarget != null && !effectedTarget.IsDead() && lifeTime > 0f && stateSign != eBuffState.Destroy)
		{
			ApplyControl(lifeTime);
		}
		return vfx;
	}

	protected override void OnEffected()
	{
		ReplaceOlder();
		base.OnEffected();
		DBG.Log(string.Format("[Battle] {0} is under {1} for {2:0.0}s (cast by {3}, level {4})", effectedTarget.name, CCType, lifeTime, (Caster != null) ? Caster.name : "-", effectLv));
	}

	public override void UpdateTimeDelta(float timeDelta)
	{
		if (stateSign == eBuffState.notset && lifeTime <= 0f && buffData != null)
		{
			// A control without a duration does not hold.
			stateSign = eBuffState.Release;
		}
		base.UpdateTimeDelta(timeDelta);
		if (stateSign != eBuffState.Effected || effectedTarget == null || effectedTarget.IsDead())
		{
			return;
		}
		if (BattleMgr.s_Instance != null && BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
		{
			OnFinalSkillPause();
			return;
		}
		if (lifeTime > 0f)
		{
			ApplyControl(lifeTime);
		}
	}

	/// <summary>
	/// Called each frame while a final skill cut-in freezes the buff.
	/// </summary>
	protected virtual void OnFinalSkillPause()
	{
	}

	public override void ReleaseBuff()
	{
		if (stateSign == eBuffState.Destroy)
		{
			return;
		}
		if (!replaced && effectedTarget != null)
		{
			ClearControl();
			DBG.Log(string.Format("[Battle] {0} is free of {1}", effectedTarget.name, CCType));
		}
		base.ReleaseBuff();
	}
}
