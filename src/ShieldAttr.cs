using System;
using UnityEngine;

/// <summary>
/// A shield: it takes DamageDecRatio percent of each hit on its carrier out of shieldAmount,
/// until the amount is used up, and then breaks. CharObj.SetProtectHp runs the carrier's shields
/// in ascending BuffIndex (_index) order.
/// </summary>
[Serializable]
public class ShieldAttr : VFXBuffAttribute, iProtectByShield, iRemoveAbleBuff, iBuff
{
	/// <summary>
	/// What the shield can still absorb.
	/// </summary>
	public float shieldAmount;

	/// <summary>
	/// Percent of each hit the shield absorbs (100 takes the whole hit).
	/// </summary>
	public float DamageDecRatio = 100f;

	protected int _index;

	public ShieldAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		isNeedRotation = false;
	}

	public new int BuffIndex
	{
		get
		{
			return _index;
		}
	}

	/// <summary>
	/// Whether the shield can go on target: a living fighter that takes buffs. An older shield of
	/// the same class on target gives way to this one.
	/// </summary>
	public bool IsEffected(CharObj target)
	{
		if (target == null || target.IsDead() || target.bDummyMon)
		{
			return false;
		}
		if (BuffCastChecker.IsDeniedCastBuff(this, target))
		{
			return false;
		}
		for (int i = target.buffAttrList.Count - 1; i >= 0; i--)
		{
			if (i >= target.buffAttrList.Count)
			{
				continue;
			}
			ShieldAttr old = target.buffAttrList[i] as ShieldAttr;
			if (old != null && old != this && old.GetType() == GetType())
			{
				old.RemoveBuff();
			}
		}
		return true;
	}

	/// <summary>
	/// dmg is a hit (negative). Takes DamageDecRatio percent of it out of shieldAmount, passes
	/// the rest on in calcDmg and returns the amount absorbed. A used-up shield breaks.
	/// </summary>
	public virtual float CalcProtectShield(float dmg, float addDmg, out float calcDmg)
	{
		calcDmg = dmg;
		if (stateSign == eBuffState.Release || stateSign == eBuffState.Destroy || dmg >= 0f || shieldAmount <= 0f)
		{
			return 0f;
		}
		float wanted = -dmg * (DamageDecRatio / 100f);
		float absorbed = Mathf.Min(wanted, shieldAmount);
		shieldAmount -= absorbed;
		calcDmg = dmg + absorbed;
		DBG.Log(string.Format("[Battle] {0}'s shield absorbs {1:0} ({2:0} left)", effectedTarget.name, absorbed, shieldAmount));
		if (shieldAmount <= 0f)
		{
			shieldAmount = 0f;
			RemoveBuff();
		}
		return absorbed;
	}

	public void RemoveBuff()
	{
		ReleaseBuff();
	}
}
