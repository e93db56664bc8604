/*
 * Battle behaviour for one character. In battle, Start casts a permanent personal buff on the
 * character itself and a party buff on each living ally. SkillProcess copies the skill's targets
 * and branches on skill type. A normal attack can add an off-cooldown PASSIVE2 damage debuff.
 * AUTO1 can add an armor debuff before its hit. Every other type just applies the skill hit.
 * EffectSkillProcess runs afterwards, even outside battle. Each nested buff class has a static
 * CastBuffTo that builds the buff, checks whether the target may receive it, and registers it,
 * returning null when it is refused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SerinbellObj : CharObj
{
	// Use this for initialization
	override public void Start ()
	{
		base.Start ();
	
		if (BattleMgr.s_Instance == null) {
			return;
		}

		SerinbellPersonalPassive ();
		SerinbellPartyBuffCast ();
	}

	override public void Update ()
	{
		base.Update ();
	}

	public override void SkillProcess (ProtoSkill skill, int iEffectIdx)
	{
		if (skill == null) {
			return;
		}

		if (BattleMgr.s_Instance != null) {

			// The loops below walk this new list rather than skill.objList itself.
			List<CharObj> enemyList = new List<CharObj> (skill.objList);

			switch (skill.m_eSkillType) {
			case eSkillType.ATTACK:
				SetAttackHit (enemyList, skill);

				// The PASSIVE2 cooldown is kept in skillCoolTime at the slot given by
				// GetSkillIndex. It is restarted to the full m_fSkillCooltime after each debuffed
				// enemy.
				ProtoSkill passive2 = baseObj.GetSkill (eSkillType.PASSIVE2);

				if (passive2.learnSkill && skillCoolTime [baseObj.GetSkillIndex (passive2.m_eSkillType)] <= 0f) {
					for (int i = 0; i < enemyList.Count; i++) {
						if (CharObj.IsActiveChar (enemyList [i])) {
							SerinbellPassive2Debuff.CastBuffTo (passive2, this, enemyList [i]);

							skillCoolTime [baseObj.GetSkillIndex (passive2.m_eSkillType)] = passive2.m_fSkillCooltime;
						}
					}
				}
				break;
			case eSkillType.AUTO1:
				// Returning here skips EffectSkillProcess, so an AUTO1 cast with no targets plays
				// no effect either.
				if (enemyList.Count == 0) {
					return;
				}
				for (int i = 0; i < enemyList.Count; i++) {
					// skillSideEffectsToken.IsExecute() is asked once per enemy. Each target can
					// get or miss the armor debuff on its own.
					if (enemyList [i] != null && skillSideEffectsToken.IsExecute ()) {
						SerinbellAuto1DeBuff.CastBuffTo (skill, this, enemyList [i]);
					}
				}
				SetSkillHit (enemyList, skill);
				break;
			case eSkillType.FINAL:
				SetSkillHit (enemyList, skill);
				break;
			default:
				SetSkillHit (enemyList, skill);
				break;
			}
		}
		
		// Runs after the hits and also when BattleMgr.s_Instance is null, so effects still play
		// outside battle.
		EffectSkillProcess (skill, iEffectIdx);
	}

	override public void SetEffectApply (ProtoSkill hitSkill, CharObj hitTarget)
	{

	}

	void SerinbellPersonalPassive ()
	{
		ProtoSkill passive = baseObj.GetSkill (eSkillType.PASSIVE);
		if (passive == null || !passive.learnSkill) {
			return;
		}

		SerinbellPersonalBuff.CastBuffTo (passive, this, this);
	}

	void SerinbellPartyBuffCast ()
	{
		ProtoSkill passive = baseObj.GetSkill (eSkillType.PARTY);
		if (passive == null || !passive.learnSkill) {
			return;
		}

		List<CharObj> allyPlayerList = GetAllyPlayerList ();
		for (int i = 0; i < allyPlayerList.Count; ++i) {
			CharObj allyChar = allyPlayerList [i];
			if (allyChar == null || allyChar.IsDead ()) {
				continue;
			}
			SerinbellPartyBuff.CastBuffTo (passive, this, allyChar);
		}
	}

	/// <summary>
	/// An idx of exactly 0 turns the rim outline on with width 0.003. Any other value turns it off
	/// with width 0.0146. Both branches use the same color.
	/// </summary>
	public void RimEffect (float idx)
	{
		if (idx == 0f) {
			CharRimOutline (true, new Color (68f / 255f, 185f / 255f, 255f / 255f), 0.003f);
		} else {
			CharRimOutline (false, new Color (68f / 255f, 185f / 255f, 255f / 255f), 0.0146f);
		}
	}

	/// <summary>
	/// Armor debuff from AUTO1 that lasts buffData.mf_Value3. It can be removed through RemoveBuff.
	/// </summary>
	[System.Serializable]
	public class SerinbellAuto1DeBuff:
		iBuffAttribute,
		iArmorCalculate,
		iRemoveAbleBuff,
		iDebuff {

		private int _index = 1;

		public int BuffIndex {
			get {
				return _index;
			}
		}

		protected SerinbellAuto1DeBuff (ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base (_skill, _Caster, _attacedChar)
		{
			isPermanent = false;
			lifeTime = buffData.mf_Value3;
		}

		/// <summary>
		/// Order of steps: reject a null or dead target, build the buff, check whether it is
		/// denied, then register it. It is registered both in the target's buff list and in its
		/// BuffMgr as a debuff.
		/// </summary>
		public static SerinbellAuto1DeBuff CastBuffTo (ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			if (effectedTarget == null || effectedTarget.IsDead ()) {
				return null;
			}

			SerinbellAuto1DeBuff skillBuff = new SerinbellAuto1DeBuff (skill, buffCaster, effectedTarget); 

			if (!skillBuff.CheckDispel ()) {
				return null;
			}

			effectedTarget.AddBuffAttr (skillBuff);

			BuffMgr buffer = effectedTarget.myBuff;
			buffer.InjectNewBuff (skillBuff, skillBuff.isDebuff);

			return skillBuff;
		}

		/// <summary>
		/// Ignores armorVal and always contributes minus mf_Value1; for example, mf_Value1 = 20
		/// returns -20.
		/// </summary>
		public float CalcArmor (CharObj attacker, float armorVal)
		{
			return -buffData.mf_Value1;
		}

		public bool CheckDispel ()
		{
			if (BuffCastChecker.IsDeniedCastDebuff (this, effectedTarget)) {
				return false;
			}
			return true;
		}

		public void RemoveBuff ()
		{
			ReleaseBuff ();
		}
	}

	/// <summary>
	/// Debuff from PASSIVE2 that raises physical damage the target takes from this caster. It lasts
	/// mf_Value2 and draws two reusable VFX, both torn down together in ReleaseBuff.
	/// </summary>
	[System.Serializable]
	public class SerinbellPassive2Debuff: VFXBuffAttribute,
		iPhysicalAttackedBy,
		iRemoveAbleBuff,
		iDebuff {

		private ReUseVFX reuseVFX_1;
		private ReUseVFX reuseVFX_2;

		private int _index = 1;

		public int BuffIndex {
			get {
				return _index;
			}
		}

		protected SerinbellPassive2Debuff (ProtoSkill _skill, CharObj _caster, CharObj _attachedChar) : base (_skill, _caster, _attachedChar)
		{
			isPermanent = false;
			lifeTime = buffData.mf_Value2;

			isNeedRotation = false;
			isShowOnWorldPos = true;
			vfxLifeTime = buffData.mf_Value2;
		}

		public static SerinbellPassive2Debuff CastBuffTo (ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			if (effectedTarget == null || effectedTarget.IsDead ()) {
				return null;
			}

			SerinbellPassive2Debuff skillBuff = new SerinbellPassive2Debuff (skill, buffCaster, effectedTarget); 

			if (!skillBuff.CheckDispel ()) {
				return null;
			}

			// The first draw uses the buff's default VFX resource and is kept as reuseVFX_1. The
			// resource is then switched to BuffEffGroup0[1] and drawn again as reuseVFX_2.
			skillBuff.OnDrawBuff ();
			skillBuff.reuseVFX_1 = skillBuff.liveReuseVfx;
			skillBuff.VfxResource = skill.effectPlayer.BuffEffGroup0 [1].preResource;
			// Picks the target bone for the second VFX from posType. For any other posType,
			// liveVfxBone keeps its previous value.
			switch (skill.effectPlayer.BuffEffGroup0 [1].posType) {
			case eEffectFirePos.top:
				skillBuff.liveVfxBone = effectedTarget.headBone;
				break;
			case eEffectFirePos.center:
				skillBuff.liveVfxBone = effectedTarget.centerBone;
				break;
			case eEffectFirePos.bottom:
				skillBuff.liveVfxBone = effectedTarget.transform;
				break;
			}

			skillBuff.OnDrawBuff ();
			skillBuff.reuseVFX_2 = skillBuff.liveReuseVfx;

			effectedTarget.AddBuffAttr (skillBuff);
			return skillBuff;
		}

		/// <summary>
		/// Only hits from the caster are boosted. With mf_Value1 = 30, 100 damage becomes 130; hits
		/// from anyone else pass through unchanged.
		/// </summary>
		public float CalcPhysicalAttackedkBy (CharObj attacker, float physicalDmg)
		{
			if (attacker == Caster) {
				physicalDmg *= 1f + (buffData.mf_Value1 / 100f);
			}

			return physicalDmg;
		}

		public bool CheckDispel ()
		{
			if (BuffCastChecker.IsDeniedCastDebuff (this, effectedTarget)) {
				return false;
			}
			return true;
		}

		public void RemoveBuff ()
		{
			ReleaseBuff ();
		}

		public override void ReleaseBuff ()
		{
			// A buff already in the Destroy state is not released twice.
			if (stateSign == eBuffState.Destroy) {
				return;
			}

			// When a release VFX resource is set but not yet drawn, it is drawn and the base
			// release runs. The live VFX branch is skipped.
			if (deadlyVfxResource != null && deadlyVfx == null) {
				DrawReleaseVFX ();
				base.ReleaseBuff ();
				return;
			} else {
				if (null != liveVfx) {
					if (liveReuseVfx == null) {
						// A non-reused live VFX object is destroyed after a 1-second delay.
						GameObject.DestroyObject (liveVfx, 1f);
					} else if (liveReuseVfx.releaseAction != null) {
						// Both reused handles from CastBuffTo are released and all references
						// cleared, so no VFX outlives the buff.
						reuseVFX_1.Release ();
						reuseVFX_1 = null;
						reuseVFX_2.Release ();
						reuseVFX_2 = null;
						liveReuseVfx = null;
						liveVfx = null;
					}
				}
				base.ReleaseBuff ();
			}
		}
	}

	/// <summary>
	/// Party buff built on HumanTypePartyBuff.
	/// </summary>
	[System.Serializable]
	class SerinbellPartyBuff : HumanTypePartyBuff {

		private SerinbellPartyBuff (ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
			: base (_skill, _caster, _effectTarget)
		{
		}

		public static SerinbellPartyBuff CastBuffTo (ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			SerinbellPartyBuff skillBuff = new SerinbellPartyBuff (skill, buffCaster, effectedTarget);

			// If the attack bonus is not applied, null is returned and the ability bonus is never
			// tried. The ability call's result is ignored.
			if (!skillBuff.CompareAfterApply (skill, effectedTarget, ref effectedTarget.fAttackByParty)) {
				return null;
			}
			skillBuff.CompareAfterApply (skill, effectedTarget, ref effectedTarget.fAbilityByParty);
			return skillBuff;
		}
	}

	/// <summary>
	/// Permanent self buff from the PASSIVE skill.
	/// </summary>
	[System.Serializable]
	public class SerinbellPersonalBuff: iBuffAttribute,
		iSubAttackCalculate,
		iBuff {

		private int _index = 1;

		public int BuffIndex {
			get {
				return _index;
			}
		}

		protected SerinbellPersonalBuff (ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base (_skill, _Caster, _attacedChar)
		{
			isPermanent = true;
		}

		public static SerinbellPersonalBuff CastBuffTo (ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			if (effectedTarget == null || effectedTarget.IsDead ()) {
				return null;
			}

			SerinbellPersonalBuff skillBuff = new SerinbellPersonalBuff (skill, buffCaster, effectedTarget); 

			if (BuffCastChecker.IsDeniedCastBuff (skillBuff, effectedTarget)) {
				return null;
			}

			effectedTarget.AddBuffAttr (skillBuff);
			return skillBuff;
		}

		/// <summary>
		/// Adds mf_Value1 to attack only against targets whose hero class is Defense, and 0
		/// otherwise. The incoming attack value is not used.
		/// </summary>
		public float CalcAttack (CharObj hitTarget, float attack)
		{
			if (hitTarget.baseObj.m_eHeroClass == eHeroClass.Defense) {
				return buffData.mf_Value1;
			}

			return 0f;
		}
	}
}
