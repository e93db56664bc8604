/*
 * Drives one battle character's skills. Its skill handler sends each skill either to a bullet
 * shooter with a hit callback or straight to the hit methods. Without a battle manager it only
 * plays the bullet visuals. The final skill drains mana from enemies and splits the total among
 * living allies, and the caster gets an extra passive bonus. On start in battle it casts a
 * mana-recovery party buff on allies and a self buff that alternates between a wait and an active
 * window raising allies' mana gain and effect resistance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoldenwingObj : CharObj
{
	/// <summary>
	/// Party and self buffs are cast only when a battle manager exists; in a viewer without one,
	/// only the base setup runs.
	/// </summary>
	public override void Start()
	{
		base.Start();
		if (null == BattleMgr.s_Instance)
		{
			return;
		}
		GoldenwingLeader();
		CastParty2Buff();
	}

	public override void SkillProcess(ProtoSkill skill, int iEffectIdx)
	{
		if (null == skill)
		{
			return;
		}
		// Stays true when a shooter handles the skill; only when it turns false does
		// EffectSkillProcess run at the end.
		bool useShooter = true;
		if(null != BattleMgr.s_Instance)
		{
			BulletShooter bulletShooter = null;
			if (false == shooterDic.TryGetValue(GetShooterTypeBySkill(skill), out bulletShooter))
			{
				useShooter = false;
			}
			// A copy of the skill's target list, so GoldenWingFinal can clear and refill it for a
			// dragon battle without touching skill.objList.
			List<CharObj> targetObjectList = new List<CharObj>(skill.objList);
			if (useShooter)
			{
				// With a shooter, only ATTACK and AUTO1 fire bullets, which call SetAttackHit or
				// SetSkillHit on impact; other skill types do nothing on this path.
				switch (skill.m_eSkillType)
				{
					case eSkillType.ATTACK:
						bulletShooter.ShootBullet(this, skill.targetPos, targetObjectList, skill, SetAttackHit);
						break;
					case eSkillType.AUTO1:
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
				else if(skill.m_eSkillType == eSkillType.FINAL)
				{
					GoldenWingFinal(targetObjectList, skill);
				}
				else
				{
					SetSkillHit(targetObjectList, skill);
				}
			}
		}
		else
		{
			// Without a battle manager only the visual shot plays; ATTACK and AUTO1 pick their
			// shooter, and any other type looks up None and falls through to EffectSkillProcess if
			// no such shooter exists.
			eShooterType serchType = eShooterType.None;
			switch (skill.m_eSkillType)
			{
				case eSkillType.AUTO1:
					serchType = eShooterType.Auto1;
					break;
				case eSkillType.ATTACK:
					serchType = eShooterType.Attack;
					break;
			}
			BulletShooter shooter = null;
			if (shooterDic.TryGetValue(serchType, out shooter))
			{
				shooter.ShootBulletInViewer((CharObj)this, null);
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

	/// <summary>
	/// Drains mana from each target that fails its resist check and shares the total evenly among
	/// allies. Example: val[1] 50 and maxRatio 20 drain 50 * 1.2 = 60 per target; two targets
	/// yielding 120 with four allies give 30 each.
	/// </summary>
	public void GoldenWingFinal(List<CharObj> enemyList, ProtoSkill skill)
	{
		ProtoSkill passiveSkill = baseObj.GetSkill(eSkillType.PASSIVE);
		float selfBonusMana = 0f;
		if (null != passiveSkill && passiveSkill.learnSkill)
		{
			// Caster-only bonus as a percentage of its own max mana: 1000 max mana and val[0] 10
			// give 100.
			selfBonusMana = MaxManaPoint * (passiveSkill.skillinfo.val[0] / 100f);
		}
		float drainedMana = 0f;
		// In a dragon battle the targets chosen by the skill are replaced by the first entry of
		// the enemy list alone.
		if (BattleMgr.IsDragonBattle())
		{
			enemyList.Clear();
			enemyList.Add(BattleMgr.s_Instance.m_EnemyCharList[0]);
		}
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (CharObj.IsSkillActivate(enemyList[i].effectResistLevel, skill.skillinfo.val[0]))
			{
				float drainAmount = skill.skillinfo.val[1] * (1f + maxRatio / 100f);
				// The value AddMana returns is summed as the amount drained; a zero result shows a
				// notice instead.
				float drained = enemyList[i].AddMana(-drainAmount);
				if (Mathf.Abs(drained) <= 0f)
				{
					if (enemyList[i].myHud != null)
					{
						enemyList[i].myHud.AddText(Translation.GetStr(2007), Color.white);
					}
					else if (enemyList[i].bDummyMon)
					{
						myHud.AddText(Translation.GetStr(2041), Color.white);
					}
				}
				else
				{
					drainedMana += drained;
				}
			}
			else if (enemyList[i].bAbyssBoss)
			{
				myHud.AddText(Translation.GetStr(2041), Color.white);
			}
			else if (enemyList[i].myHud != null)
			{
				enemyList[i].myHud.AddText(Translation.GetStr(2041), Color.white);
			}
		}
		List<CharObj> allyPlayerList = GetAllyPlayerList();
		// The divisor counts every entry in the ally list, including dead or null ones skipped
		// below, so their shares are not handed out again.
		float sharedMana = Mathf.Abs(drainedMana) / (float)allyPlayerList.Count;
		for (int j = 0; j < allyPlayerList.Count; j++)
		{
			CharObj charObj = allyPlayerList[j];
			if (null == charObj || charObj.IsDead())
			{
				continue;
			}
			// The caster receives its share plus the passive bonus in one AddMana call.
			if (charObj == this)
			{
				charObj.AddMana(sharedMana + selfBonusMana);
				continue;
			}
			charObj.AddMana(sharedMana);
		}
	}

	/// <summary>
	/// Casts the party buff on every living ally, the caster included, when the PARTY skill is
	/// learned.
	/// </summary>
	private void GoldenwingLeader()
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
			GoldenWingPartyBuff.CastBuffTo(skill, this, charObj);
		}
	}

	private void CastParty2Buff()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PARTY2);
		if (skill == null || !skill.learnSkill)
		{
			return;
		}
		// The legend buff goes only on the caster; its timer then drives the ally-wide effect.
		GoldenWingLegendBuff.CastBuffTo(skill, this, this);
	}
}

[System.Serializable]
class GoldenWingPartyBuff : AllTypePartyBuff
{
	private GoldenWingPartyBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectTarget)
		: base(_skill, _caster, _effectTarget)
	{
	}

	public static GoldenWingPartyBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		GoldenWingPartyBuff newBuff = new GoldenWingPartyBuff(skill, buffCaster, effectedTarget);
		// The target's fIncManaRecoverByParty is passed by reference for CompareAfterApply to work
		// on; when it returns false the caller gets null instead of the buff.
		if (!newBuff.CompareAfterApply(skill, effectedTarget, ref effectedTarget.fIncManaRecoverByParty))
		{
			return null;
		}
		return newBuff;
	}
}

[System.Serializable]
public class GoldenWingLegendBuff : VFXBuffAttribute
{

	/// <summary>
	/// Length of the wait before each active window, taken from the skill's cooldown.
	/// </summary>
	private float tickTime;
	/// <summary>
	/// Counts up while waiting and down while active; see UpdateTimeDelta.
	/// </summary>
	private float durTime;
	private float currentTickTime;

	/// <summary>
	/// Added to each ally's incManaGainVal and AddedEffectResistLevel on activation and subtracted
	/// on expiry.
	/// </summary>
	private float mpHealRatio;
	private float addResistVal;

	private bool isEffect;

	protected GoldenWingLegendBuff(ProtoSkill _skill, CharObj _caster, CharObj _effectedTarget) :
		base(_skill, _caster, _effectedTarget)
	{
		this.mpHealRatio = this.buffData.mf_Value1;
		this.addResistVal = this.buffData.mf_Value2;
		this.tickTime = _skill.m_fSkillCooltime;
		// durTime starts at the window length, so the first wait ends after tickTime minus
		// mf_Value3: a 20 s cooldown and a 5 s window activate after 15 s.
		this.durTime = this.buffData.mf_Value3;

		this.isNeedRotation = false;
		this.VFXPath = "Skill/Fx_112_Goldenwing_Auto_02_passive";
		this.vfxLifeTime = 1f;
	}

	public static GoldenWingLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if (effectedTarget == null || true == effectedTarget.IsDead())
			return null;

		GoldenWingLegendBuff newBuff = new GoldenWingLegendBuff(skill, buffCaster, effectedTarget);
		effectedTarget.AddBuffAttr(newBuff);

		return newBuff;
	}

	public override void UpdateTimeDelta(float timeDelta)
	{
		base.UpdateTimeDelta(timeDelta);

		// currentTickTime also grows while waiting, so a window starting after a wait of 0.3 s or
		// more redraws the VFX on its first update, then every 0.3 s.
		this.currentTickTime += timeDelta;
		if (this.isEffect)
		{
			if (this.currentTickTime >= 0.3f)
			{
				this.OnDrawBuff();

				this.currentTickTime = 0f;
			}

			this.durTime -= timeDelta;
			// On expiry the ally list is fetched again, so the bonuses come off whoever is an ally
			// at that moment.
			if (this.durTime <= 0f)
			{
				this.isEffect = false;

				List<CharObj> allyList = this.effectedTarget.GetAllyCharList();

				for (int index = 0; index < allyList.Count; index++)
				{
					allyList[index].incManaGainVal -= this.mpHealRatio;
					// Clamping to the value itself enforces only the lower bound of 0.
					allyList[index].incManaGainVal = Mathf.Clamp(allyList[index].incManaGainVal, 0f, allyList[index].incManaGainVal);

					allyList[index].AddedEffectResistLevel -= this.addResistVal;
				}
			}

		}
		else
		{
			// durTime counts up while waiting; on activation it is reset to the duration from
			// buff data before counting down again.
			this.durTime += timeDelta;
			// Expiry leaves durTime at zero or slightly below, so later waits last about tickTime
			// from expiry.
			if(this.durTime >= this.tickTime)
			{
				this.isEffect = true;
				this.durTime = this.buffData.mf_Value3;

				List<CharObj> allyList = this.effectedTarget.GetAllyCharList();

				for(int index = 0; index < allyList.Count; index++)
				{
					allyList[index].incManaGainVal += this.mpHealRatio;
					allyList[index].AddedEffectResistLevel += this.addResistVal;
				}
			}
		}
	}
}
