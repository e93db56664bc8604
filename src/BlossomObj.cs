/*
 * Gives a character a spore summon on AUTO1, a freeze on FINAL, and a one-time revival as a bud
 * instead of dying. Start casts a permanent heal-power buff on itself and a max-HP party buff, and
 * caches the spore prefab when a summon is available. On the first real death with PASSIVE2
 * learned, SetDead makes the character invincible, starts ReviveToBud and reports no death. The
 * coroutine waits, restores the body models, sets HP as a percentage of max HP, and attaches a
 * permanent debuff that lowers armor and resist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlossomObj : TransformCharObj
{
	/// <summary>
	/// Holds the spore prefab. While it is null, SetAuto1Skill summons nothing.
	/// </summary>
	private CharObj findObj;
	
	public GameObject budModel;
	public GameObject budLine;
	public GameObject shadow;
	public GameObject bodyModel;
	public GameObject bodyLine;
	
	/// <summary>
	/// Allows the bud revival only once for each instance, even when later deaths go through
	/// SetDead again.
	/// </summary>
	private bool isPassiveUsed = false;
	
	public BlossomObj()
	{
	}
	
	public override void Start()
	{
		base.Start();
		
		if(BattleMgr.s_Instance == null) {
			return;
		}
		
		SetPassiveBuff();
		SetLeaderBuff();
		
		// The spore prefab is loaded only when a summon is available. Otherwise findObj stays
		// null.
		if(EpicTales.s_Instance.IsSkillSummon(this.baseObj, 1)) {
			findObj = EpicTales.s_Instance.m_protoDataMgr.GetCharObj("WorldObj/Player/1306_Blossom_Spore");
		} 
	}
	
	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if(skill == null) {
			return;
		}
		
		bool startedShoot = true;
		
		if (BattleMgr.s_Instance != null)
		{
			BulletShooter shooter = null;
			
			if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter)) {
				startedShoot = false; 
			}
			
			List<CharObj> target = new List<CharObj>(skill.objList);
			
			if (startedShoot)
            {
                // Only FINAL fires through a shooter. Other skill types that have a shooter do
                // nothing here, and no effects are played for them, because startedShoot stays
                // true.
                switch (skill.m_eSkillType)
                {
                case eSkillType.FINAL:
                    // The character's own targetPos is preferred, and the skill's targetPos is
                    // used when it is zero.
                    if (targetPos != Vector3.zero) {
                        shooter.ShootBulletByPOS(this, targetPos, target, skill, SetSkillHit);
                    }
                    else {
                        shooter.ShootBulletByPOS(this, skill.targetPos, target, skill, SetSkillHit);
                    }
                    break;
                }
            }
			else
            {
                // ATTACK and AUTO1 play their effects and return at once, so the effect call at
                // the end does not run a second time. Outside battle, startedShoot stays true and
                // nothing happens.
                if (skill.m_eSkillType == eSkillType.ATTACK)
                {
					SetAttackHit(target, skill);
					EffectSkillProcess(skill, iEffectIdx);
                    return;
                }
                else if (skill.m_eSkillType == eSkillType.AUTO1)
                {
					EffectSkillProcess(skill, iEffectIdx);

					// A summon needs a target, because its spawn position is taken from the first
					// entry of objList.
					if (skill.objList.Count > 0) {
						SetAuto1Skill(skill);
					}
					
                    return;
                }
				else {
					SetSkillHit(target, skill);
				}
            }
		}
		
		if (!startedShoot)
        {
			if(skill == null) {
				return;
			}
			
            EffectSkillProcess(skill, iEffectIdx);
        }
	}
	
	
	public override void SetEffectApply(ProtoSkill hitSkill, CharObj hitTarget) {
		if(hitSkill.m_eSkillType == eSkillType.FINAL) {
			if(IsActiveChar(hitTarget)) {
				BlossomFreezeDebuff.CastBuffTo(hitSkill, this, hitTarget);
			}
		}
	}
	
	void SetAuto1Skill(ProtoSkill skill)		// 서브스킬 발동
	{
		if(findObj == null) {
			return;
		}
		
		if(BattleMgr.s_Instance.IsGameOver()) {
			return;
		}
		
		// Spawns 1.25 units ahead of the first target along that target's forward direction. For
		// example, a target at (2,0,0) facing +x gives (3.25,0,0). The spore takes Blossom's own
		// rotation.
		Vector3 summonPos = skill.objList[0].transform.position + skill.objList[0].transform.forward * 1.25f;
		
		GameObject summoned = GameObject.Instantiate(findObj.gameObject, summonPos, transform.rotation) as GameObject;
		GameObject smokeEffect = Resources.Load("Prefabs/Effect/Common/FX_Smoke_002") as GameObject;
		base.CreateVFX(smokeEffect, summonPos, 0f, true);
		
		CharObj summonedCharObj = summoned.GetComponent<CharObj>();
		RuntimeAnimAdder charAnimAdd = summoned.GetComponent<RuntimeAnimAdder>();
		
		summonedCharObj.animNameList = charAnimAdd.AddClipsFromResources();
		// A fresh BaseObj is built from the spore's own vnum, and its hero level is matched to the
		// owner's.
		summonedCharObj.baseObj = new BaseObj(summonedCharObj.m_iVnum);
		summonedCharObj.baseObj.m_iHeroLevel = baseObj.m_iHeroLevel;
		
		summonedCharObj.ownerObj = this;
		
		summonedCharObj.bSummon = true;
		summonedCharObj.summonData.bBump = true;
		summonedCharObj.summonData.bShortTarget = true;
		summonedCharObj.summonData.bLongTarget = true;
		summonedCharObj.summonData.bRangeTarget = true;
		summonedCharObj.summonData.bSkillTarget = true;
		summonedCharObj.summonData.bExtinction = true;
		summonedCharObj.summonData.bHeal = true;
		summonedCharObj.summonData.bWithDead = true;
		summonedCharObj.fAttackByTokko = fAttackByTokko;
		summonedCharObj.fAttackDecByTokko = fAttackDecByTokko;
		summonedCharObj.fArmorByTokko = fArmorByTokko;
		
		// The type is 0 under a player owner and 1 under a monster owner. In any other case the
		// new BaseObj's value is kept.
		if(IsPlayer()) {
			summonedCharObj.baseObj.m_iObjType = 0;
		} else if(IsMonster()) {
			summonedCharObj.baseObj.m_iObjType = 1;
		}

		summonList.Add(summonedCharObj);
		
		summonedCharObj.baseObj.m_fAttackRange = 0.0f;
		// HP comes from the skill's first value: val[0] = 500 gives a spore with 500 HP. Range and
		// HP are set before InitCharacter is called.
		summonedCharObj.baseObj.heroStatus.HitPoint = skill.skillinfo.val[0];
		summonedCharObj.InitCharacter();
		
		// The HUD and the buff display are each cloned from the battle templates, parented to
		// their canvases, reset to the local origin and unit scale, and linked both ways with the
		// summon.
		HudMgr summonedHudMgr = (GameObject.Instantiate(BattleMgr.s_Instance.hudText.gameObject) as GameObject).GetComponent<HudMgr>();
		summonedHudMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudHpCanvas.gameObject.transform);
		summonedHudMgr.gameObject.transform.localPosition = Vector3.zero;
		summonedHudMgr.gameObject.transform.localScale = Vector3.one;
		summonedHudMgr.charObj = summonedCharObj;
		summonedCharObj.myHud = summonedHudMgr;
		
		BuffMgr summonedBuffMgr = (GameObject.Instantiate(BattleMgr.s_Instance.buffMgr.gameObject) as GameObject).GetComponent<BuffMgr>();
		summonedBuffMgr.gameObject.transform.SetParent(BattleMgr.s_Instance.hudBuffCanvas.gameObject.transform);
		summonedBuffMgr.gameObject.transform.localPosition = Vector3.zero;
		summonedBuffMgr.gameObject.transform.localScale = Vector3.one;
		summonedBuffMgr.charObj = summonedCharObj;
		summonedCharObj.myBuff = summonedBuffMgr;
	}
	
	public override bool SetDead (bool notifyAction = true)
	{
		// A death without notification skips the revival entirely.
		if(notifyAction == false) {
			return base.SetDead(notifyAction);
		}
		
		invincible = true;
		
		ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE2);
		
		// Revives only on the first notified death with PASSIVE2 learned. Returning false reports
		// that the character did not die.
		if(isPassiveUsed == false && passiveSkill != null && passiveSkill.learnSkill == true) {
			IsReviveTarget = true;
			bSelfPassive = true;
			isPassiveUsed = true;
			transformEnumerator = ReviveToBud(3f);
			StartCoroutine(transformEnumerator);
			ReviveDead();
			return false;
		}
		
		return base.SetDead(notifyAction);
	}
	
	void OnDead ()
	{
		ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE2);
		
		// Switches to the bud model only while a revival is pending and reviveCount is at most 1.
		if(isPassiveUsed == true && IsReviveTarget == true) {
			if(passiveSkill != null && passiveSkill.learnSkill == true) {
				if(this.reviveCount <= 1) {
					this.PlayForceStandAnim();
					this.bodyModel.SetActive(false);
					this.bodyLine.SetActive(false);
					this.shadow.SetActive(false);
					this.budModel.SetActive(true);
					this.budLine.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Counts time only on frames where no final skill is playing, so the delay pauses during
	/// finals. A 3-second delay at 60 frames per second needs about 180 counted frames.
	/// </summary>
	IEnumerator ReviveToBud(float reviveDelayTime)
    {
        float duringTime = 0f;

        while (IsReviveTarget)
        {
            // The loop yields before it checks the timer, so at least one frame passes before the
            // revival.
            yield return null;
			
			if (BattleMgr.s_Instance.m_iFinalSkillTime <= 0f)
            {
                duringTime = duringTime + Time.deltaTime;

                if (duringTime >= reviveDelayTime)
                {
                    IsReviveTarget = false;
                }
            }
        }
        
		invincible = false;
		
		this.budModel.SetActive(false);
		this.budLine.SetActive(false);
		this.shadow.SetActive(true);
		this.bodyModel.SetActive(true);
		this.bodyLine.SetActive(true);
		
		
        ReviveStatus();
		
		ProtoSkill reviveSkill = baseObj.GetSkill(eSkillType.PASSIVE2);
		
		// HP is set to PASSIVE2's val[1] percent of max HP. For example, 1000 max HP with a value
		// of 40 gives 400.
		this.Hp = this.MaxHp * (reviveSkill.skillinfo.val[1] / 100f); 
		
		if(myHud) {
			myHud.SetPoint(Hp / MaxHp);
			myHud.AddText(Translation.GetStr(2006), Color.white, 0f, 0f, 0f);
		}
		
		BlossomExhaustDebuff.CastBuffTo(reviveSkill, this, this);
    }
	
	/// <summary>
	/// A permanent buff on the caster. CalcHealPower returns healAmount times mf_Value1 percent: a
	/// heal of 200 with a value of 30 returns 60.
	/// </summary>
	[System.Serializable]
	public class BlossomPassiveBuff : iBuffAttribute, iHealPowerCalculate, iBuff
	{
		private int _index = 1;
		public int BuffIndex {
			get { return this._index; }
		}
		
		protected BlossomPassiveBuff(ProtoSkill _skill, CharObj _Caster) : base(_skill, _Caster, _Caster) {
			this.isPermanent = true;
		}
		
		public static BlossomPassiveBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster)
		{
			// There is no dispel check. The buff is attached directly unless the caster is null or
			// dead.
			if(buffCaster == null || buffCaster.IsDead()) {
				return null;
			}
			
			var newBuff = new BlossomPassiveBuff(skill, buffCaster);
			
			buffCaster.AddBuffAttr(newBuff);
			
			return newBuff;
		}
		
		public float CalcHealPower (CharObj hitTarget, CharObj healer, float healAmount, float ability)
		{
			return healAmount * (this.buffData.mf_Value1 / 100f);
		}
	}
	
	void SetPassiveBuff ()
	{
		ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
		
		if(passiveSkill == null || passiveSkill.learnSkill == false) {
			return;
		}
		
		BlossomPassiveBuff.CastBuffTo(passiveSkill, this);
	}
	
	/// <summary>
	/// Casts the max-HP party buff on living allies that are not summons, and only if the party
	/// skill is learned.
	/// </summary>
	void SetLeaderBuff ()
	{
		ProtoSkill partySkill = baseObj.GetSkill(eSkillType.PARTY);
		
		if(partySkill == null || partySkill.learnSkill == false) {
			return;
		}
		
		List<CharObj> target = GetAllyPlayerList();
		
		for(int i = 0; i < target.Count; i++) {
			CharObj findTarget = target[i];
			
			if(findTarget == null || findTarget.IsDead() || findTarget.IsSummon()) {
				continue;
			}
			
			BlossomPartyBuff.CastBuffTo(partySkill, this, findTarget);
		}
	}
	
	[System.Serializable]
	class BlossomPartyBuff : SpiritTypePartyBuff
	{
		private BlossomPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget) {
		}
		
		public static BlossomPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			var newBuff = new BlossomPartyBuff(skill, buffCaster, effectedTarget);
			
			// Returns null when CompareAfterApply reports false for the target's fIncMaxHpByParty.
			if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncMaxHpByParty)) {
				return null;
			}

			return newBuff;
		}
	}
	
	[System.Serializable]
	class BlossomFreezeDebuff : FreezeAttr
	{
		/// <summary>
		/// The freeze level comes from mf_Value2 and the lifetime from mf_Value3. It is attached
		/// only if both the crowd-control check and the dispel check pass.
		/// </summary>
		private BlossomFreezeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base (_skill, _Caster, _attacedChar) 
		{
			SetBuffLv(_skill, this.buffData.mf_Value2);
			
			isPermanent = false;
			lifeTime = this.buffData.mf_Value3;
		}
		public static BlossomFreezeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
		{
			var newBuff = new BlossomFreezeDebuff(skill, caster, effectedChar);
				
			if(newBuff.CheckCrowdControlApply() && newBuff.CheckDispel()) {
				newBuff.OnDrawBuff();
				effectedChar.AddBuffAttr(newBuff);

				return newBuff;
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// A permanent debuff attached after revival. If the target has a buff display, it is added
	/// there under both the armor interface and the resist interface.
	/// </summary>
	[System.Serializable]
	public class BlossomExhaustDebuff : iBuffAttribute, iArmorCalculate, iResistCalculate
	{
		private int _index = 1;
		public int BuffIndex {
			get { return _index; }
		}
		protected BlossomExhaustDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base(_skill, _Caster, _attacedChar) {
			this.isPermanent = true;
		}
		
		public static BlossomExhaustDebuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
		{
			if(effectedTarget == null || effectedTarget.IsDead()) {
				return null;
			}
			
			var newBuff = new BlossomExhaustDebuff(skill, buffCaster, effectedTarget);
			
			effectedTarget.AddBuffAttr(newBuff);
			
			BuffMgr buffSprite = effectedTarget.myBuff;
			
			if (buffSprite != null) {
				buffSprite.InjectNewBuff((iArmorCalculate)newBuff, newBuff.isDebuff);
				buffSprite.InjectNewBuff((iResistCalculate)newBuff, newBuff.isDebuff);
			}
			
			return newBuff;
		}
		
		public float CalcArmor (CharObj attacker, float armorVal)
		{
			// Returns a negative amount. With 100 armor and mf_Value1 = 70, the result is -(100 ×
			// 0.3) = -30.
			return -(armorVal * (1f - (this.buffData.mf_Value1 / 100f)));
		}
				
		public float CalcResist (CharObj attacker, float resistVal)
		{
			// Works like CalcArmor but uses mf_Value2. With 50 resist and a value of 80, the
			// result is -10.
			return -(resistVal * (1f - (this.buffData.mf_Value2 / 100f)));
		}
	}
}
