/*
 * Drives a battle character whose final skill toggles a crouch. While crouching, a self buff
 * doubles its attack delay, scales its armor and resist, and reflects part of incoming damage. The
 * crouch also gives its normal attack a chance of a bonus-damage hit. SkillProcess routes skills
 * to the hit methods, and GraylordCrouch starts the StopCrouch coroutine, which waits for the
 * crouch buff to end; RoundClear and SetDead stop it. AUTO1 hits on secondary targets apply a
 * damage-over-time shock that slows attacks. Start casts a party buff on the other allies and a
 * damage-reduction passive on itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraylordObj : CharObj
{
	/// <summary>
	/// Chance and flat bonus damage for crouching normal attacks, read from PASSIVE2 val[1] and
	/// val[2] in Start; both stay 0 if that skill is not learned.
	/// </summary>
	private float crouchCriticalHitRatio;
	private float crouchCriticalHitDmg;

	private GraylordPassiveBuff passiveBuff;
	private GraylordFinalBuff crouchBuff;



	public override void Start()
	{
		base.Start();
		if (null == BattleMgr.s_Instance)
		{
			return;
		}
		SetLeaderBuff();
		SetPassiveBuff();
		ProtoSkill passive2Skill = baseObj.GetSkill(eSkillType.PASSIVE2);
		if (passive2Skill.learnSkill)
		{
			crouchCriticalHitRatio = passive2Skill.skillinfo.val[1];
			crouchCriticalHitDmg = passive2Skill.skillinfo.val[2];
		}
	}

	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null)
		{
			return;
		}
		if (null != BattleMgr.s_Instance)
		{
			List<CharObj> targetObjectList = new List<CharObj>(skill.objList);
			if (eSkillType.ATTACK == skill.m_eSkillType)
			{
				// While crouched, a passed IsEffectResist roll adds the bonus to tempDamage for
				// this hit: damage 100 plus a bonus of 40 gives 140.
				if (guardUpBuff && IsEffectResist(crouchCriticalHitRatio))
				{
					myHud.AddText(Translation.GetStr(2009), Color.white, 0.1f);
					m_MainTarget.CreateVFX("Skill/FX_013_Graylord_Attack_02_Lightning", 1f, true);
					skill.skillinfo.tempDamage = skill.skillinfo.damage + crouchCriticalHitDmg;
				}
				SetAttackHit(targetObjectList, skill);
			}
			// Other skills go through SetSkillHit; the final starts the crouch.
			else if (skill.m_eSkillType == eSkillType.FINAL)
			{
				GraylordCrouch();
			}
			else
			{
				SetSkillHit(targetObjectList, skill);
			}
		}
		// Effects are processed for every non-null skill, with or without a battle manager.
		EffectSkillProcess(skill, iEffectIdx);
	}

	public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget)
	{
		// Only AUTO1 hits on targets other than the main target get a shock.
		if (hitSkill.m_eSkillType == eSkillType.AUTO1 && hitTarget != m_MainTarget)
		{
			GraylordShock.CastBuffTo(hitSkill, this, hitTarget);
		}
	}

	/// <summary>
	/// A first final starts the crouch; a final while already crouched only refreshes the buff
	/// lifetime.
	/// </summary>
	public void GraylordCrouch(bool bCooltime = true)
	{
		if (null == crouchBuff)
		{
			PlayToggleStandAnim();
			// Started by name so RoundClear can stop it by the same name. The coroutine runs up to
			// its first yield here, so crouchBuff is already cast before guardUpBuff is set.
			StartCoroutine("StopCrouch");
			guardUpBuff = true;
		}
		else
		{
			crouchBuff.Reset();
		}
	}

	private void SetLeaderBuff()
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
			GrayLordPartyBuff.CastBuffTo(skill, this, charObj);
		}
	}

	private void SetPassiveBuff()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill == null || !skill.learnSkill)
		{
			return;
		}
		// The passive goes on the caster itself and is kept in a field.
		passiveBuff = GraylordPassiveBuff.CastBuffTo(skill, this);
	}

	private IEnumerator StopCrouch()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.FINAL);
		// maxRatio becomes the buff's criticalRate, which scales its armor and resist results.
		crouchBuff = GraylordFinalBuff.CastBuffTo(skill, this, this, maxRatio);

		if(crouchBuff == null)
		{
			yield break;
		}

		float time = crouchBuff.buffData.time;

		// The delete callback clears crouchBuff, which ends the loop below.
		crouchBuff.onDeleteDelegate = OnCrouchBuffDeleted;
		while (null != crouchBuff && true == crouchBuff.IsEffected)
		{
			if (true == BattleMgr.s_Instance.IsPlaying())
				time -= Time.deltaTime;

			if (IsDead()) yield break;
			yield return null;
		}

		// Reached once the buff is gone or no longer effected: guarding ends and the stand
		// animation returns.
		guardUpBuff = false;
		crouchBuff = null;
		SetBaseAnim(AnimState.stand);
	}

	public override void RoundClear(bool gameEnd)
	{
		// Crouch state is torn down before the base round clear: coroutine stopped, guard cleared,
		// buff released.
		StopCoroutine("StopCrouch");
		guardUpBuff = false;
		SetBaseAnim(AnimState.stand);
		if (null != crouchBuff)
		{
			crouchBuff.ReleaseBuff();
		}
		base.RoundClear(gameEnd);
	}

	private void OnCrouchBuffDeleted()
	{
		crouchBuff = null;
	}

	public override bool SetDead(bool notifyAction = true)
	{
		// Stopping every coroutine first keeps the crouch loop from running on a dead character.
		StopAllCoroutines();
		bool result = base.SetDead(notifyAction);
		return result;
	}

	[Serializable]
	public class GraylordFinalBuff : VFXBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy,
		iArmorCalculate, iResistCalculate, iBuff
	{
		/// <summary>
		/// AttackDelay before the doubling; DeleteBuff writes it back as an absolute value, so
		/// other changes made to AttackDelay during the crouch are discarded.
		/// </summary>
		private float _beforeAttackSpeed;

		private int _index = 1;

		private float criticalRate;

		public List<Animator> animatorList = new List<Animator>();
		public List<Animation> animationList = new List<Animation>();

		public int BuffIndex { get { return _index; } }

		protected GraylordFinalBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar, float _criticalRate)
			: base(_skill, _Caster, _attacedChar)
		{
			if (_skill.effectPlayer.BuffEffGroup0.Length > 0)
			{
				this.VfxResource = _skill.effectPlayer.BuffEffGroup0[0].preResource;
				this.liveVfxBone = _skill.effectPlayer.BuffEffGroup0[0].bone;
				this.isShowOnWorldPos = true;
			}
			else
			{
				this.VFXPath = "Skill/FX_208_Glaurung_Passive";
			}
			this.vfxLifeTime = -1f;
			this.lifeTime = this.buffData.mf_Value4;
			this.criticalRate = _criticalRate;
			this.isPermanent = true;
			this._beforeAttackSpeed = _attacedChar.AttackDelay;
			// Example: an attack delay of 1.2 s becomes 2.4 s while crouching.
			_attacedChar.AttackDelay *= 2f;
		}

		public static GraylordFinalBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget, float criticalRate)
		{
			if (effectedTarget == null || true == effectedTarget.IsDead())
				return null;

			GraylordFinalBuff prevBuff = null;
			if (true == BuffCastChecker.IsDeniedCastBuff(prevBuff, effectedTarget))
				return null;

			// A target already holding this buff has its lifetime refreshed and the buff is
			// reused, so this method adds at most one crouch buff per target.
			for (int index = 0; index < effectedTarget.buffAttrList.Count; index++)
			{
				if (effectedTarget.buffAttrList[index] is GraylordFinalBuff)
				{
					GraylordFinalBuff buff = effectedTarget.buffAttrList[index] as GraylordFinalBuff;
					buff.lifeTime = buff.buffData.mf_Value4;
					prevBuff = buff;
					break;
				}
			}

			if (prevBuff == null)
			{
				prevBuff = new GraylordFinalBuff(skill, buffCaster, effectedTarget, criticalRate);
				effectedTarget.AddBuffAttr(prevBuff);
				prevBuff.OnDrawBuff();
			}

			BuffMgr buffMgr = effectedTarget.myBuff;

			if (null != buffMgr)
			{
				// Both the new and the refreshed buff are registered with the target's BuffMgr as
				// armor and resist calculator.
				buffMgr.InjectNewBuff((iArmorCalculate)prevBuff, prevBuff.isDebuff);
				buffMgr.InjectNewBuff((iResistCalculate)prevBuff, prevBuff.isDebuff);
			}

			return prevBuff;
		}

		/// <summary>
		/// Scales armor by mf_Value1 percent, then by criticalRate percent on top: armor 200,
		/// mf_Value1 50 and criticalRate 20 give 100 * 1.2 = 120. Stun motion drops armor to 0.
		/// </summary>
		public float CalcArmor(CharObj attacker, float armorVal)
		{
			if (effectedTarget.bStunMotion)
				return 0f;

			if (criticalRate == 0)
				return (armorVal * (buffData.mf_Value1 / 100));
			else
				return (armorVal * (buffData.mf_Value1 / 100)) * (1 + (criticalRate / 100));
		}

		/// <summary>
		/// Same scaling with mf_Value2, but resist drops to 0 only when stunned and not guarding.
		/// </summary>
		public float CalcResist(CharObj attacker, float resistVal)
		{
			if (effectedTarget.bStunMotion && !effectedTarget.guardUpBuff)
				return 0f;

			if (criticalRate == 0)
				return (resistVal * (buffData.mf_Value2 / 100));
			else
				return (resistVal * (buffData.mf_Value2 / 100)) * (1 + (criticalRate / 100));
		}

		/// <summary>
		/// Reflects mf_Value3 percent of the hit to the attacker, capped at 20% of the wearer's max
		/// HP, and returns the incoming damage unchanged. Example: 500 damage at 30% is 150, capped
		/// to 120 for a 600 HP wearer.
		/// </summary>
		public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
		{
			if (effectedTarget.bStunMotion && !effectedTarget.guardUpBuff)
				return physicalDmg;

			float damage = physicalDmg * (buffData.mf_Value3 / 100f);
			damage = Mathf.Min(Mathf.Abs(damage), effectedTarget.MaxHp * 0.2f);

			attacker.AddHp(effectedTarget, -damage);

			attacker.PlayReflectHit();
			OnDrawBuff();

			return physicalDmg;
		}

		public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
		{
			// Magic reflection is skipped whenever the wearer is in stun motion, guarded or not.
			if (effectedTarget.bStunMotion)
				return magicDmg;

			float damage = magicDmg * (buffData.mf_Value3 / 100f);
			damage = Mathf.Min(Mathf.Abs(damage), effectedTarget.MaxHp * 0.2f);

			attacker.AddHp(effectedTarget, -damage);

			attacker.PlayReflectHit();
			OnDrawBuff();

			return magicDmg;
		}

		protected override GameObject OnDrawBuff()
		{
			// The VFX object and its animator and animation lists are built once and reused on
			// every redraw.
			if (this.liveVfx == null)
				base.OnDrawBuff();

			if (this.animatorList.Count == 0)
				GetChildObjList<Animator>(this.liveVfx.transform, ref this.animatorList);

			if (this.animationList.Count == 0)
				GetChildObjList<Animation>(this.liveVfx.transform, ref this.animationList);

			for (int index = 0; index < this.animatorList.Count; index++)
			{
				// Animators at speed 0 are restarted before the hit trigger fires.
				if (this.animatorList[index].speed == 0f)
					this.animatorList[index].speed = 1f;

				this.animatorList[index].SetTrigger("playHit");
			}

			return this.liveVfx;
		}

		public override void DeleteBuff()
		{
			effectedTarget.AttackDelay = _beforeAttackSpeed;
			base.DeleteBuff();
		}

		public void Reset()
		{
			this.lifeTime = this.buffData.mf_Value4;
		}

		/// <summary>
		/// Depth-first: the component on each transform, the starting one included, is added before
		/// those of its children.
		/// </summary>
		protected void GetChildObjList<T>(Transform child, ref List<T> list) where T : UnityEngine.Object
		{
			if (child.childCount == 0)
			{
				T comp = child.GetComponent(typeof(T)) as T;
				if (comp != null)
				{
					list.Add(comp);
				}
			}
			else
			{
				T comp = child.GetComponent(typeof(T)) as T;
				if (comp != null)
				{
					list.Add(comp);
				}

				for (int index = 0; index < child.childCount; index++)
				{
					GetChildObjList<T>(child.GetChild(index), ref list);
				}
			}
		}
	}

	[Serializable]
	public class GraylordShock : DoTAttr
	{
		private GraylordShock(ProtoSkill skill, CharObj _Caster, CharObj _attachedChar)
			: base(skill, _Caster, _attachedChar)
		{
			this.buffData.mb_Permanent = false;
			SetDotDamageInfo(skill, this.buffData.mf_Value3, this.buffData.mf_Value4, this.buffData.mf_Value2);
			if (skill.effectPlayer.BuffEffGroup0.Length > 0)
			{
				this.VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
			}
			else
			{
				this.VFXPath = "Skill/Fx_205_Bayantemur_Skill_Passive";
			}
			// Each shock adds 0.5 s to the target's attack delay; a shock that does not land and
			// DeleteBuff take it back.
			_attachedChar.AttackDelay += 0.5f;
		}

		public static GraylordShock CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			if (effectedTarget == null || true == effectedTarget.IsDead())
				return null;

			GraylordShock buff = new GraylordShock(skill, buffCaster, effectedTarget);

			// Only a shock that passes CheckDispel is drawn, added and reported through
			// EffectHitProcess; otherwise the constructor's 0.5 s is taken back and null returned.
			if(true == buff.CheckDispel())
			{
				buff.OnDrawBuff();
				effectedTarget.AddBuffAttr(buff);
				buffCaster.EffectHitProcess(effectedTarget, skill);
				return buff;
			}

			effectedTarget.AttackDelay -= 0.5f;
			return null;
		}

		public override float CalcDotDamage(CharObj attacker)
		{
			float damage = base.CalcDotDamage(attacker);

			// The VFX is redrawn on each damage tick.
			OnDrawBuff();

			return damage;
		}

		public override void DeleteBuff()
		{
			effectedTarget.AttackDelay -= 0.5f;
			base.DeleteBuff();
		}
	}

	[Serializable]
	private class GrayLordPartyBuff : BeastTypePartyBuff
	{
		private GrayLordPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
			: base(_skill, _caster, _effectTarget)
		{
		}

		public static GrayLordPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			GrayLordPartyBuff newBuff = new GrayLordPartyBuff(skill, buffCaster, effectedTarget);
			// The target's fArmorByParty is passed by reference for CompareAfterApply; null is
			// returned when it reports false.
			if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fArmorByParty))
			{
				return null;
			}
			return newBuff;
		}
	}

	[Serializable]
	private class GraylordPassiveBuff : iBuffAttribute, iPhysicalAttackedBy, iMagicAttackedBy, iDotAttackBy
	{
		public int BuffIndex { get { return 0; } }

		private GraylordPassiveBuff(ProtoSkill _skill, CharObj _Caster, CharObj _attachedChar)
			: base(_skill, _Caster, _attachedChar)
		{
			this.isPermanent = false;
			this.infinite = true;
		}

		public static GraylordPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
		{
			if (buffCaster == null || true == buffCaster.IsDead())
				return null;

			GraylordPassiveBuff buff = new GraylordPassiveBuff(skill, buffCaster, buffCaster);
			buffCaster.AddBuffAttr(buff);
			return buff;
		}

		/// <summary>
		/// Cuts region-type magic by mf_Value1 percent: 100 damage with 25 gives 75; other magic
		/// passes unchanged.
		/// </summary>
		public float CalcMagicAttackedBy(CharObj attacker, float magicDmg, ProtoSkill skill)
		{
			if (skill.skillinfo.buffType == eBuffType.Region)
				return magicDmg * (1 - buffData.mf_Value1 / 100);

			return magicDmg;
		}

		/// <summary>
		/// Every damage-over-time tick is cut by mf_Value2 percent.
		/// </summary>
		public float CalcDotAttackBy(CharObj attacker, float dotDmg)
		{
			return dotDmg * (1 - buffData.mf_Value2 / 100);
		}

		public float CalcPhysicalAttackedkBy(CharObj attacker, float physicalDmg)
		{
			// Only physical hits from Human-race attackers are cut, by mf_Value3 percent.
			if (attacker.baseObj.m_eHeroRace == eHeroRace.Human)
				return physicalDmg * (1 - buffData.mf_Value3 / 100);

			return physicalDmg;
		}
	}
}
