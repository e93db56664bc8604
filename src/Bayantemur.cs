/*
 * Runs a character's skills either through a bullet shooter or straight into hit handlers, then
 * applies the buffs and debuffs defined below when those hits land. In battle, SkillProcess looks
 * up a shooter for the skill type. ATTACK fires a spear and hides the lightningSpear object until
 * the bullet's OnDestroy callback shows it again. AUTO1 fires a looping projectile that is
 * registered as an area effect, and FINAL fires toward a point. Without a shooter, the matching
 * hit method is called and the skill's effects are played. Outside battle, only a viewer shot is
 * played.
 */
using System;
using System.Collections.Generic;

public class BayantemurObj : CharObj
{
	public UnityEngine.GameObject lightningSpear;
	
	/// <summary>
	/// Cached in Start and read by SetAttackHit. It stays null when Start returned early outside
	/// battle, and in that case the extra shocks are skipped.
	/// </summary>
	private ProtoSkill passiveSkill;
	
	public BayantemurObj()
	{
	}
	
	public override void Start()
	{
		base.Start();
		
		// Outside battle, Start stops after base setup, so no party buff is cast, the passive is
		// not cached and the spear renderer is not added.
		if(BattleMgr.s_Instance == null) {
			return;
		}
		
		BayantemurPartyBuffCast();		// 캐릭터가 생성될땐 Start에서 우선처리
		
		passiveSkill = this.baseObj.GetSkill(eSkillType.PASSIVE);
		
		AddMyRenderer(lightningSpear);
	}
	
	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if(skill == null) {
			return;
		}
		
		// Becomes false when no shooter is registered for the skill. The final block then runs
		// EffectSkillProcess, so the skill's effects still play without a bullet.
		bool startedShoot = true;
		
		if (BattleMgr.s_Instance != null)
		{
			BulletShooter shooter = null;
			
			if (!shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out shooter)) {
				startedShoot = false; 
			}
			
			// A new list copies the target references, so the shooter and the hit handlers work on
			// a snapshot rather than on skill.objList itself.
			List<CharObj> target = new List<CharObj>(skill.objList);
			
			if (startedShoot) {
				switch (skill.m_eSkillType)
				{
				case eSkillType.ATTACK:
					if (target.Count > 0) {
						// The spear model is hidden while the bullet flies, and OnDestroySpear
						// re-activates it when the bullet is destroyed. Nothing is fired when
						// there are no targets.
						shooter.OnDestroy = OnDestroySpear;
						shooter.bulletScale = ShakeTranScale;
						shooter.ShootBullet(this, skill.targetPos, target, skill, SetAttackHit);
						
						if(lightningSpear != null) {
							lightningSpear.SetActive(false);
						}
					}
					break;
				case eSkillType.AUTO1:
					if (target.Count > 0) {
						shooter.InjectAvailable = false;
						shooter.isFirstTickHit = true;
	                    shooter.loopCount = 4;
						var shoote  = shooter.ShootBullet(this, skill.targetPos, target, skill, SetAuto1SkillHit);
	               		AOEObserver.Instance.FillNewAOE(0, shoote);
					}
					break;
               case eSkillType.FINAL:
                    // FINAL fires even with an empty target list. If the character's targetPos is
                    // zero, the shot goes 3 units ahead: standing at the origin and facing +z
                    // gives (0,0,3). The height is then replaced by the shoot bone's height.
                    UnityEngine.Vector3 shootPos = targetPos;
                    if (targetPos == UnityEngine.Vector3.zero)
                        shootPos = myTransform.position + (myTransform.forward * 3.0f);
					
					shooter.InjectAvailable = true;
					shootPos.y = ShakeTransByLocalPos(shooter.shootBone.position).y;
                    shooter.ShootBullet(this, shootPos, target, skill, SetSkillHit);
                    break;
                }
			}
			else {
				// Fallback when no shooter is registered. AUTO2 only casts shocks and deals no
				// direct damage. Every type other than ATTACK and AUTO2 goes to SetSkillHit.
				if (skill.m_eSkillType == eSkillType.ATTACK) {
					SetAttackHit(target, skill);
				}
				else if (skill.m_eSkillType == eSkillType.FINAL) {
					SetSkillHit(target, skill);
				}
				else if (skill.m_eSkillType == eSkillType.AUTO2) {
					SetAuto2SkillHit(target, skill);
				}
				else {
					SetSkillHit(target, skill);
				}
			}
		}
		else {
			// Viewer path. Only AUTO1 and ATTACK map to a shooter type, and any other skill keeps
			// None.
			eShooterType type = eShooterType.None;
			
			switch (skill.m_eSkillType)
            {
            case eSkillType.AUTO1:
                {
					type = eShooterType.Auto1;
                }
                break;
            case eSkillType.ATTACK:
                {
					type = eShooterType.Attack;
                }
                break;
            }

			BulletShooter shooter = null;
			
			if(shooterDic.TryGetValue(type, out shooter)) {
				shooter.ShootBulletInViewer(this, null);
			} 
			else {
				startedShoot = false;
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
	
	/// <summary>
	/// Only FINAL hits paralyze, and only targets that IsActiveChar accepts.
	/// </summary>
	public override void SetEffectApply (ProtoSkill hitSkill, CharObj hitTarget)
	{
		if(hitSkill.m_eSkillType == eSkillType.FINAL) {
			if(IsActiveChar(hitTarget)) {
				BayantemurParalyzeDebuff.CastBuffTo(hitSkill, this, hitTarget);
			}
		}
	}
	
	public void OnDestroySpear()
	{
		if(lightningSpear != null) {
			lightningSpear.SetActive(true);
		}
	}
	
	/// <summary>
	/// Sets the per-hit damage before the normal hit. For example, val[0] = 300 and m_fDamageDiv =
	/// 3 give 100 for each hit of the looping bullet.
	/// </summary>
	bool SetAuto1SkillHit(List<CharObj> hitTarget, ProtoSkill skillArg)
	{
		skillArg.skillinfo.tempDamage = skillArg.skillinfo.val[0] / skillArg.m_fDamageDiv;
		
		return SetSkillHit(hitTarget, skillArg);
	}
	
	/// <summary>
	/// Casts a shock on every active target of the Human race. It deals no damage itself and always
	/// returns true.
	/// </summary>
	bool SetAuto2SkillHit(List<CharObj> hitTarget, ProtoSkill skillArg)
	{
		for(int i = 0; i < hitTarget.Count; i++) {
			if(IsActiveChar(hitTarget[i]) && hitTarget[i].baseObj.m_eHeroRace == eHeroRace.Human) {
				BayantemurAuto2Shock.CastBuffTo(skillArg, this, hitTarget[i]);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// The party buff is cast only if the party skill is learned, and then only on living allies
	/// that are not summons.
	/// </summary>
	void BayantemurPartyBuffCast() {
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
			
			BayantemurPartyBuff.CastBuffTo(partySkill, this, findTarget);
		}
	}
	
	/// <summary>
	/// If the base hit succeeded and the passive is learned, every other living Human enemy that is
	/// active in the hierarchy and is not the main target receives a shock.
	/// </summary>
	public override bool SetAttackHit(List<CharObj> enemyList, ProtoSkill skill)
	{
		bool atkReturn = base.SetAttackHit(enemyList, skill);
		
		if(passiveSkill == null || passiveSkill.learnSkill == false) {
			return atkReturn;
		}
		
		if(atkReturn) {
			List<CharObj> tempList = GetEnemyPlayerList();
			
			for(int i = 0; i < tempList.Count; i++) {
				var findObj = tempList[i];
				
				if(findObj == null) {
					continue;
				}
				
				// Among dummy monsters, only the one at index 0 of the enemy list can be shocked.
				if(findObj.bDummyMon && i > 0) {
					continue;
				}
				
				// 현재 선택한타겟은 데미지 받기때문에 제외, 쉐이크등으로 타겟과 근접타겟이 같은경우 예외처리
				if(findObj == m_MainTarget || findObj.gameObject.activeInHierarchy == false)
					continue;

				if(findObj.baseObj.m_eHeroRace == eHeroRace.Human && findObj.IsDead() == false) {
					var buffObj = BayantemurShock.CastBuffTo(passiveSkill, this, findObj);
					
					if(buffObj == null) {
						DBG.LogError("not maked Human Shock debuff. Taget(" + findObj.name + ") isDead: " + findObj.IsDead());
						continue;
					}
					
					// The setter scales the damage by mf_Value1 percent. For example, an attack
					// damage of 200 with a value of 25 gives 50 per tick.
					buffObj.shockDmg = this.baseObj.heroStatus.AttackDamage;
				}
			}
		}
		
		return atkReturn;
	}
	
	protected void OnDrawGizmos()
	{
		UnityEngine.Gizmos.DrawWireSphere(transform.position, 3f);
	}
	
	public override bool SetDead (bool notifyAction = true)
	{
		var result = base.SetDead(notifyAction);
		
		// The spear is hidden only when the base class reports that the death actually happened.
		if(result && this.lightningSpear != null) {
			this.lightningSpear.SetActive(false);
		}
		
		return result;
	}
}

/// <summary>
/// A non-permanent damage-over-time debuff. Its first tick waits 0.3 seconds, and CalcDotDamage
/// raises the interval to 1 second after that.
/// </summary>
[System.Serializable]
public class BayantemurShock : DoTAttr
{
	private float _dmg = 0;
	
	private BayantemurShock(ProtoSkill skill, CharObj _Caster, CharObj _attachedChar) : base(skill, _Caster, _attachedChar)
	{
		buffData.mb_Permanent = false;
		
		tickTime = 0.3f;
		
		SetDotDamageInfo(skill, buffData.mf_Value1, 0.5f, CharObj.MAX_RESIST_LEVEL);
		
		// Uses the skill's first buff effect resource if one exists, and otherwise falls back to
		// the effect path.
		if(skill.effectPlayer.BuffEffGroup0.Length > 0) {
			VfxResource = skill.effectPlayer.BuffEffGroup0[0].preResource;
		}
		else {
			VFXPath = "Skill/Fx_205_Bayantemur_Skill_Passive";
		}
	}
	
	/// <summary>
	/// Write-only property. _dmg stays 0 until it is set, so a shock left unset deals no damage.
	/// </summary>
	public float shockDmg {
		set {
			_dmg = value * (buffData.mf_Value1 / 100f);
		}
	}
	
	public static BayantemurShock CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if(effectedTarget == null || effectedTarget.IsDead()) {
			return null;
		}
		
		var newBuff = new BayantemurShock(skill, buffCaster, effectedTarget);
		
		// The buff is drawn and attached only when CheckDispel passes. Otherwise the method
		// returns null and nothing is attached.
		if (newBuff.CheckDispel()) {
			newBuff.OnDrawBuff();
			effectedTarget.AddBuffAttr(newBuff);
			
			return newBuff;
		}
		
		return null;
	}
	
	/// <summary>
	/// Deals the fixed _dmg regardless of the attacker, starts the target's hit reaction and sets
	/// the interval for later ticks to 1 second.
	/// </summary>
	public override float CalcDotDamage(CharObj attacker)
	{
		float resultValue = _dmg;
		
		effectedTarget.SetDotHit(resultValue, attacker, false);
		effectedTarget.StartCoroutine(effectedTarget.HitApply());
		
		tickTime = 1f;
		
		return resultValue;
	}

	/// <summary>
	/// Besides the base drawing, plays the caster's hit effects for the dot skill on the target.
	/// </summary>
	protected override UnityEngine.GameObject OnDrawBuff()
	{
		base.OnDrawBuff();

		Caster.EffectHitProcess(effectedTarget, dotSkill);

		return liveVfx;
	}
}

/// <summary>
/// A non-permanent damage-over-time debuff. Its damage settings come from mf_Value2, mf_Value3 and
/// mf_Value1, in that order, and it is shown at a world position without rotation.
/// </summary>
[System.Serializable]
public class BayantemurAuto2Shock : DoTAttr
{
	private BayantemurAuto2Shock(ProtoSkill skill, CharObj _Caster, CharObj _attachedChar) : base(skill, _Caster, _attachedChar)
	{
		buffData.mb_Permanent = false;
		
		SetDotDamageInfo(skill, buffData.mf_Value2, buffData.mf_Value3, buffData.mf_Value1);
		
		isShowOnWorldPos = true;
		isNeedRotation = false;
	}
	
	public static BayantemurAuto2Shock CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if(effectedTarget == null || effectedTarget.IsDead()) {
			return null;
		}
		
		var newBuff = new BayantemurAuto2Shock(skill, buffCaster, effectedTarget);
		
		if (newBuff.CheckDispel()) {
			newBuff.OnDrawBuff();
			effectedTarget.AddBuffAttr(newBuff);
			
			return newBuff;
		}
		
		return null;
	}
}

/// <summary>
/// Returns null when CompareAfterApply reports false for the target's fAbilityByParty.
/// </summary>
[System.Serializable]
class BayantemurPartyBuff : BeastTypePartyBuff
{
	private BayantemurPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget) : base(_skill, _caster, _effectTarget) {
	}

	public static BayantemurPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		var newBuff = new BayantemurPartyBuff(skill, buffCaster, effectedTarget);
		
		if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fAbilityByParty)) {
			return null;
		}

		return newBuff;
	}
}

/// <summary>
/// The paralyze level comes from mf_Value2 and the lifetime from mf_Value3. It is attached only if
/// both the crowd-control check and the dispel check pass.
/// </summary>
[System.Serializable]
class BayantemurParalyzeDebuff : ParalyzeAttr
{
	private BayantemurParalyzeDebuff(ProtoSkill _skill, CharObj _Caster, CharObj _attacedChar) : base (_skill, _Caster, _attacedChar) 
	{
		SetBuffLv(_skill, buffData.mf_Value2);
		
		isPermanent = false;
		lifeTime = buffData.mf_Value3;
	}
	
	public static BayantemurParalyzeDebuff CastBuffTo(ProtoSkill skill, CharObj caster, CharObj effectedChar)
	{
		var newBuff = new BayantemurParalyzeDebuff(skill, caster, effectedChar);
			
		if(newBuff.CheckCrowdControlApply() && newBuff.CheckDispel()) {
			newBuff.OnDrawBuff();
			effectedChar.AddBuffAttr(newBuff);

			return newBuff;
		}
		
		return null;
	}
}
