/*
 * Drives a battle character whose normal attack and AUTO2 fire bullets, and whose final and AUTO1
 * move it next to their first target and back. SkillProcess routes skills to a shooter or to the
 * hit methods, and AUTO2 hits silence their targets. OnMove and OnReturn pair by index: OnMove
 * saves the position and, for indexes 1 and 2, makes the character invincible, and OnReturn undoes
 * both. Start casts a party buff on the other allies and a self passive that raises damage against
 * long-range characters and lowers damage taken from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HakaruruObj : CharObj
{
	private bool firstShot = true;

	/// <summary>
	/// Where the character stood before the AUTO1 dash; OnReturn(1) moves it back here.
	/// </summary>
	private Vector3 tempAuto1Pos = Vector3.zero;

	/// <summary>
	/// Same for the final, used by OnMove(0) and OnReturn(0).
	/// </summary>
	private Vector3 tempFinalPos = Vector3.zero;

	private Vector3 tempAuto2Pos = Vector3.zero;

	public override void Start()
	{
		base.Start();
		if (null == BattleMgr.s_Instance)
		{
			return;
		}
		HakaruruLeader();
		HakaruruPassive();
	}

	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if (null == skill)
		{
			return;
		}
		bool useShooter = true;
		if (null != BattleMgr.s_Instance)
		{
			BulletShooter bulletShooter = null;
			if (false == shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out bulletShooter))
			{
				useShooter = false;
			}
			List<CharObj> targetObjectList = new List<CharObj>(skill.objList);
			if (useShooter)
			{
				switch (skill.m_eSkillType)
				{
					case eSkillType.ATTACK:
						// The normal attack is fired only while a main target is set.
						if(m_MainTarget != null)
						bulletShooter.ShootBullet(this, skill.targetPos, targetObjectList, skill, SetAttackHit);
						break;
					case eSkillType.AUTO2:
						// AUTO2 sets the shooter's freeAimPos before firing and leaves it set for
						// later shots from that shooter.
						bulletShooter.freeAimPos = true;
						bulletShooter.ShootBullet(this, skill.targetPos, targetObjectList, skill, SetSkillHit);
						break;
				}
			}
			else
			{
				if (eSkillType.ATTACK == skill.m_eSkillType)
				{
					SetAttackHit(targetObjectList, skill);
				}
				else
				{
					SetSkillHit(targetObjectList, skill);
				}
			}
		}
		else
		{
			// Without a battle manager only AUTO2 maps to a shooter; every other type falls
			// through to EffectSkillProcess unless a None shooter exists.
			eShooterType serchType = eShooterType.None;
			switch (skill.m_eSkillType)
			{
				case eSkillType.AUTO2:
					serchType = eShooterType.Auto2;
					break;
			}
			BulletShooter shooter = null;
			if (shooterDic.TryGetValue(serchType, out shooter))
			{
				shooter.ShootBulletInViewer(this, null);
			}
			else
			{
				useShooter = false;
			}
		}
		if (!useShooter)
		{
			if (null == skill)
				return;

			EffectSkillProcess(skill, iEffectIdx);
		}
	}

	public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
	{
		// Only AUTO2 hits apply the silence debuff.
		if (hitSkill.m_eSkillType == eSkillType.AUTO2)
		{
			HakaruruSilenceDebuff.CastBuffTo(hitSkill, this, hitTarget);
		}
	}

	protected override bool OnMove(int idx)
	{
		if (null == BattleMgr.s_Instance)
		{
			return false;
		}
		// Before the final's move, each finish-notify subscriber whose target is a DamerosObj is
		// called with the final's targets; the first one returning true cancels the move and
		// clears invincibility. Subscribers of other types are not invoked.
		if (idx == 0 && finishNotifyAction != null)
		{
			ProtoSkill notifySkill = baseObj.GetSkill(eSkillType.FINAL);
			for (int j = 0; j < finishNotifyAction.GetInvocationList().Length; j++)
			{
				Delegate[] invocationList = finishNotifyAction.GetInvocationList();
				if (invocationList == null)
				{
					break;
				}
				ActionNotifyEvent invoker = (ActionNotifyEvent)invocationList[j];
				if (invoker.Target is DamerosObj && invoker(this, notifySkill.objList))
				{
					invincible = false;
					return false;
				}
			}
		}
		// The base move must succeed before any position change here.
		if (!base.OnMove(idx))
		{
			return false;
		}
		if (idx == 0)
		{
			ProtoSkill finalSkill = baseObj.GetSkill(eSkillType.FINAL);
			tempFinalPos = base.gameObject.transform.position;
			if (finalSkill.objList.Count > 0 && null != finalSkill.objList[0])
			{
				float distance = Vector3.Distance(base.transform.position, finalSkill.objList[0].transform.position);
				// Beyond 1 unit, the character is placed 1 unit back from the target along its own
				// current forward, then turned to face it; from 5 units away it ends 1 unit short
				// only if it already faced the target.
				if (distance > 1f)
				{
					base.gameObject.transform.position = finalSkill.objList[0].transform.position - base.gameObject.transform.forward * 1f;
				}
				base.gameObject.transform.LookAt(finalSkill.objList[0].transform);
				m_MainTarget = finalSkill.objList[0];
			}
		}
		else if (idx == 1)
		{
			// AUTO1 makes the character invincible for the dash; OnReturn(1) clears it.
			invincible = true;
			ProtoSkill auto1Skill = baseObj.GetSkill(eSkillType.AUTO1);
			tempAuto1Pos = base.gameObject.transform.position;
			if (auto1Skill.objList.Count > 0 && null != auto1Skill.objList[0])
			{
				float distance = Vector3.Distance(base.transform.position, auto1Skill.objList[0].transform.position);
				if (distance > 1f)
				{
					base.gameObject.transform.position = auto1Skill.objList[0].transform.position - base.gameObject.transform.forward * 1f;
				}
				base.gameObject.transform.LookAt(auto1Skill.objList[0].transform);
				m_MainTarget = auto1Skill.objList[0];
			}
		}
		else if (idx == 2)
		{
			// Index 2 only toggles invincibility, without moving.
			invincible = true;
		}
		return true;
	}

	protected override void OnReturn(int idx)
	{
		if (null == BattleMgr.s_Instance)
		{
			return;
		}
		// Returning from the final restores the saved spot but leaves invincible untouched.
		if (idx == 0)
		{
			base.gameObject.transform.position = tempFinalPos;
			if (null != m_MainTarget)
			{
				base.gameObject.transform.LookAt(m_MainTarget.transform);
			}
		}
		else if (idx == 1)
		{
			invincible = false;
			base.gameObject.transform.position = tempAuto1Pos;
			if (null != m_MainTarget)
			{
				base.gameObject.transform.LookAt(m_MainTarget.transform);
			}
		}
		else if (idx == 2)
		{
			invincible = false;
		}
	}

	private void HakaruruPassive()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill == null || !skill.learnSkill)
		{
			return;
		}
		HakaruruPassiveBuff.CastBuffTo(skill, this, this);
	}

	private void HakaruruLeader()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY);
		if (skill == null || !skill.learnSkill)
		{
			return;
		}
		List<CharObj> allyPlayerList = GetAllyPlayerList();
		for (int i = 0; i < allyPlayerList.Count; i++)
		{
			CharObj charObj = allyPlayerList[i];
			if (null == charObj || charObj.IsDead())
			{
				continue;
			}
			// The caster is left out of its own party buff.
			if (charObj.Equals(this) && skill.learnSkill)
			{
				continue;
			}
			HakaruruPartyBuff.CastBuffTo(skill, this, charObj);
		}
	}
}

[System.Serializable]
class HakaruruPassiveBuff : iBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy,
	iAbilityCalculate, iAttackCalculate, iBuff
{
	/// <summary>
	/// Flat bonus added to attack and ability against long-range targets, from mf_Value1.
	/// </summary>
	private float incDamage;
	/// <summary>
	/// Percentage cut on damage from long-range attackers, from mf_Value2.
	/// </summary>
	private float decDamage;

	public int BuffIndex { get { return 0; } }

	private HakaruruPassiveBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget)
		: base(_skill, _caster, _effectedTarget)
	{
		this.incDamage = this.buffData.mf_Value1;
		this.decDamage = this.buffData.mf_Value2;
	}

	public static HakaruruPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		HakaruruPassiveBuff buff = new HakaruruPassiveBuff(skill, buffCaster, effectedTarget);
		// The buff is built first so BuffCastChecker can inspect it; a denied cast adds nothing
		// and returns null.
		if (BuffCastChecker.IsDeniedCastBuff(buff, effectedTarget))
			return null;

		effectedTarget.AddBuffAttr(buff);
		return buff;
	}

	/// <summary>
	/// Adds incDamage only when the target's battle type is Long: 300 attack with 40 gives 340.
	/// </summary>
	public float CalcAttack(CharObj hitTarget, float attack)
	{
		float calVal = attack;
		if (hitTarget.baseObj.m_eBattleType == eBattleType.Long)
		{
			calVal = (attack + this.incDamage);
		}

		return calVal;
	}
	public float CalcAbility(CharObj hitTarget, float abilityVal)
	{
		float calVal = abilityVal;
		if (hitTarget.baseObj.m_eBattleType == eBattleType.Long)
		{
			calVal = (abilityVal + this.incDamage);
		}

		return calVal;
	}

	/// <summary>
	/// Physical hits from long-range attackers are cut by decDamage percent: 200 with 25 gives 150;
	/// others pass unchanged.
	/// </summary>
	public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
	{
		float Damage = physicalDmg;
		if (attacker.baseObj.m_eBattleType == eBattleType.Long)
		{
			physicalDmg *= (1f - this.decDamage / 100f);
			Damage = physicalDmg;
		}
		return Damage;
	}
	/// <summary>
	/// Magic from long-range attackers gets the same percentage cut.
	/// </summary>
	public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
	{
		float Damage = magicDmg;
		if (attacker.baseObj.m_eBattleType == eBattleType.Long)
		{
			magicDmg *= (1f - this.decDamage / 100f);
			Damage = magicDmg;
		}
		return Damage;
	}
}
