/*
 * Two stacking debuffs that a dragon's breath applies: one lowers attack through iAttackCalculate
 * and the other lowers ability through iAbilityCalculate. CastBuffTo looks through the target's
 * buffAttrList for an instance of the same class and, if one is found, redraws it and raises its
 * count instead of adding a second instance. Each stack multiplies the value by 0.7. The sign is
 * then forced negative, so count 2 on 100 gives 100 × 0.7 × 0.7 = 49, returned as -49.
 */
using System;
using UnityEngine;

[Serializable]
internal class DragonDecAttackDebuff : VFXBuffAttribute, iAttackCalculate, iDebuff
{
	/// <summary>
	/// Number of casts stacked on this target; starts at 1 and each repeat cast adds 1. It is also
	/// the exponent of the 0.7 factor.
	/// </summary>
	private int count;

	public int BuffIndex => 0;

	public DragonDecAttackDebuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
		: base(_skill, _caster, _effectedTarget)
	{
		VFXPath = "Buff/Fx_Buff_DamageDown";
		liveVfxBone = _effectedTarget.headBone;
		infinite = true;
		count = 1;
		isShowOnWorldPos = true;
		isNeedRotation = false;
	}

	/// <summary>
	/// When the target already has this debuff, it is only redrawn and its count raised, and it is
	/// not passed to BuffMgr again. Only a newly created instance is added to the target's list and
	/// injected.
	/// </summary>
	public static DragonDecAttackDebuff CastBuffTo(ProtoSkill SkillBtn, CharObj Caster, CharObj effectedChar)
	{
		for (int i = 0; i < effectedChar.buffAttrList.Count; i++)
		{
			if (effectedChar.buffAttrList[i] is DragonDecAttackDebuff)
			{
				DragonDecAttackDebuff dragonDecAttackDebuff = effectedChar.buffAttrList[i] as DragonDecAttackDebuff;
				dragonDecAttackDebuff.OnDrawBuff();
				dragonDecAttackDebuff.count++;
				return dragonDecAttackDebuff;
			}
		}
		DragonDecAttackDebuff newDebuff;
		if ((newDebuff = new DragonDecAttackDebuff(SkillBtn, Caster, effectedChar)) != null)
		{
			newDebuff.OnDrawBuff();
			effectedChar.AddBuffAttr(newDebuff);
			BuffMgr myBuff = effectedChar.myBuff;
			if (myBuff != null)
			{
				myBuff.InjectNewBuff(newDebuff, newDebuff.isDebuff);
			}
			return newDebuff;
		}
		return null;
	}

	public float CalcAttack(CharObj hitTarget, float attack)
	{
		float reduced = attack;
		for (int i = 0; i < count; i++)
		{
			reduced *= 0.7f;
		}
		// The result is zero or negative whatever the sign of attack.
		reduced = (0f - Mathf.Abs(reduced));
		DBG.Log(reduced);
		return reduced;
	}

	/// <summary>
	/// Returns false for dummy monsters and whenever BuffCastChecker denies the debuff on this
	/// target, and true otherwise.
	/// </summary>
	public bool CheckDispel()
	{
		if (effectedTarget.bDummyMon || BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
		{
			return false;
		}
		return true;
	}
}
[Serializable]
internal class DragonDecAbilityDebuff : VFXBuffAttribute, iAbilityCalculate, iDebuff
{
	private int count;

	public int BuffIndex => 0;

	public DragonDecAbilityDebuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
		: base(_skill, _caster, _effectedTarget)
	{
		VFXPath = "Buff/Fx_Buff_DamageDown";
		liveVfxBone = _effectedTarget.headBone;
		infinite = true;
		count = 1;
		isShowOnWorldPos = true;
		isNeedRotation = false;
	}

	/// <summary>
	/// Unlike the attack variant, a repeat cast also re-injects the existing instance into BuffMgr
	/// before raising its count. A new instance is added to the list before it is drawn.
	/// </summary>
	public static DragonDecAbilityDebuff CastBuffTo(ProtoSkill SkillBtn, CharObj Caster, CharObj effectedChar)
	{
		BuffMgr myBuff = effectedChar.myBuff;
		for (int i = 0; i < effectedChar.buffAttrList.Count; i++)
		{
			if (effectedChar.buffAttrList[i] is DragonDecAbilityDebuff)
			{
				DragonDecAbilityDebuff dragonDecAbilityDebuff = effectedChar.buffAttrList[i] as DragonDecAbilityDebuff;
				dragonDecAbilityDebuff.OnDrawBuff();
				if (myBuff != null)
				{
					myBuff.InjectNewBuff(dragonDecAbilityDebuff, dragonDecAbilityDebuff.isDebuff);
				}
				dragonDecAbilityDebuff.count++;
				return dragonDecAbilityDebuff;
			}
		}
		DragonDecAbilityDebuff newDebuff;
		if ((newDebuff = new DragonDecAbilityDebuff(SkillBtn, Caster, effectedChar)) != null)
		{
			effectedChar.AddBuffAttr(newDebuff);
			newDebuff.OnDrawBuff();
			if (myBuff != null)
			{
				myBuff.InjectNewBuff(newDebuff, newDebuff.isDebuff);
			}
			return newDebuff;
		}
		return null;
	}

	/// <summary>
	/// Uses the same stacking as CalcAttack, for example 200 at count 1 gives -140, but logs
	/// nothing.
	/// </summary>
	public float CalcAbility(CharObj hitTarget, float attack)
	{
		float reduced = attack;
		for (int i = 0; i < count; i++)
		{
			reduced *= 0.7f;
		}
		reduced = (0f - Mathf.Abs(reduced));
		return reduced;
	}

	public bool CheckDispel()
	{
		if (effectedTarget.bDummyMon || BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
		{
			return false;
		}
		return true;
	}
}
