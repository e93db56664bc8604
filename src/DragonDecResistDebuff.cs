using System;
using UnityEngine;

/// <summary>
/// Dragon breath debuff that lowers the target's resist. A recast on the same target adds a stack
/// instead of a second debuff. It does not run out.
/// </summary>
[Serializable]
internal class DragonDecResistDebuff : VFXBuffAttribute, iResistCalculate, iDebuff
{
	private int count;

	public DragonDecResistDebuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		VFXPath = "Buff/Fx_Buff_DefenceDown";
		liveVfxBone = effectTarget.headBone;
		infinite = true;
		count = 1;
		isShowOnWorldPos = true;
		isNeedRotation = false;
	}

	public static DragonDecResistDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
	{
		if (effectedChar == null || effectedChar.IsDead())
		{
			return null;
		}
		BuffMgr myBuff = effectedChar.myBuff;
		for (int i = 0; i < effectedChar.buffAttrList.Count; i++)
		{
			DragonDecResistDebuff old = effectedChar.buffAttrList[i] as DragonDecResistDebuff;
			if (old != null)
			{
				old.OnDrawBuff();
				old.count++;
				return old;
			}
		}
		DragonDecResistDebuff newDebuff = new DragonDecResistDebuff(skill, caster, effectedChar);
		if (!newDebuff.CheckDispel())
		{
			return null;
		}
		newDebuff.OnDrawBuff();
		effectedChar.AddBuffAttr(newDebuff);
		if (myBuff != null)
		{
			myBuff.InjectNewBuff((iResistCalculate)newDebuff, newDebuff.isDebuff);
		}
		return newDebuff;
	}

	/// <summary>
	/// Same rule as the attack and ability breath debuffs: each stack multiplies the value by
	/// 0.7 and the result is returned as a negative amount (2 stacks on 100 return -49).
	/// </summary>
	public float CalcResist(CharObj attacker, float resistVal)
	{
		float kept = resistVal;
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
