using System;
using UnityEngine;

/// <summary>
/// Dragon breath debuff that lowers the target's armor. A recast on the same target adds a stack
/// instead of a second debuff. It does not run out.
/// </summary>
[Serializable]
internal class DragonDecArmorDebuff : VFXBuffAttribute, iArmorCalculate, iDebuff
{
	private int count;

	public DragonDecArmorDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Buff/Fx_Buff_DefenceDown";
		liveVfxBone = effectTarget.headBone;
		infinite = true;
		count = 1;
		isShowOnWorldPos = true;
		isNeedRotation = false;
	}

	public static DragonDecArmorDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
	{
		if (effectedChar == null || effectedChar.IsDead())
		{
			return null;
		}
		BuffMgr myBuff = effectedChar.myBuff;
		for (int i = 0; i < effectedChar.buffAttrList.Count; i++)
		{
			DragonDecArmorDebuff old = effectedChar.buffAttrList[i] as DragonDecArmorDebuff;
			if (old != null)
			{
				old.OnDrawBuff();
				old.count++;
				return old;
			}
		}
		DragonDecArmorDebuff newDebuff = new DragonDecArmorDebuff(skill, caster, effectedChar);
		if (!newDebuff.CheckDispel())
		{
			return null;
		}
		newDebuff.OnDrawBuff();
		effectedChar.AddBuffAttr(newDebuff);
		if (myBuff != null)
		{
			myBuff.InjectNewBuff((iArmorCalculate)newDebuff, newDebuff.isDebuff);
		}
		return newDebuff;
	}

	/// <summary>
	/// Same rule as the attack and ability breath debuffs: each stack multiplies the value by
	/// 0.7 and the result is returned as a negative amount (2 stacks on 100 return -49).
	/// </summary>
	public float CalcArmor(CharObj attacker, float armorVal)
	{
		float kept = armorVal;
		for (int i = 0; i < count; i++)
		{
			kept *= 0.7f;
		}
		return -Mathf.Abs(kept);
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
