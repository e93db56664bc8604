using System;
using UnityEngine;

/// <summary>
/// Damage over time (bleeding, burning, shock). SetDotDamageInfo spreads a damage pool over a
/// duration: every tickTime seconds the carrier takes (pool + caster's ability power + the
/// caster's race and ability/magic buff bonuses) / duration as magic damage through
/// CharObj.SetDotHit, after the carrier's iDotAttackBy buffs have adjusted it. The duration gets
/// 0.2 s extra so that the last tick lands before the buff ends.
/// </summary>
[Serializable]
public class DoTAttr : VFXBuffAttribute, iDOTattr, iDebuff, iCheckEffectLv
{
	/// <summary>
	/// Seconds between ticks; the first tick comes tickTime seconds after the DoT starts.
	/// </summary>
	public float tickTime = 1f;

	/// <summary>
	/// The skill that inflicted the DoT.
	/// </summary>
	public ProtoSkill dotSkill;

	/// <summary>
	/// Effect under Prefabs/Effect/ shown on every tick; when empty a tick redraws the live
	/// effect.
	/// </summary>
	public string DotVFXPath = string.Empty;

	/// <summary>
	/// Whether a tick shows an effect (subclasses that draw their own set it false).
	/// </summary>
	public bool isTickDraw = true;

	/// <summary>
	/// Group of the DoT, reported as GroupNum.
	/// </summary>
	public int iGroupNo = (int)eBuffLevelType.Bleeding;

	public int iDotAttackerLevel;

	protected float fTotalDotDamage;

	protected float totDoTTime;

	protected float effectLv;

	protected bool bCritical;

	private float currTickTime;

	public DoTAttr(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		dotSkill = skill;
		isPermanent = false;
		if (caster != null && caster.baseObj != null)
		{
			iDotAttackerLevel = caster.baseObj.m_iHeroLevel;
		}
	}

	public float TotalDoTDamage
	{
		get
		{
			return fTotalDotDamage;
		}
	}

	public float EffectLv
	{
		get
		{
			return effectLv;
		}
	}

	public int GroupNum
	{
		get
		{
			return iGroupNo;
		}
	}

	/// <summary>
	/// Sets the damage pool, its duration in seconds and the DoT's effect level (what a cleanse
	/// rolls against).
	/// </summary>
	protected void SetDotDamageInfo(ProtoSkill skill, float totDotDamage, float totDotTime, float effectedLvValue)
	{
		dotSkill = skill;
		fTotalDotDamage = totDotDamage;
		totDoTTime = totDotTime + 0.2f;
		lifeTime = totDoTTime;
		effectLv = effectedLvValue;
		if (Caster != null && Caster.baseObj != null)
		{
			iDotAttackerLevel = Caster.baseObj.m_iHeroLevel;
		}
	}

	public void SetBuffLv(ProtoSkill skillInfo, float lvVal)
	{
		effectLv = lvVal;
	}

	public bool CheckCrowdControlApply()
	{
		return IsSkillActivate(effectedTarget.effectResistLevel, effectLv);
	}

	/// <summary>
	/// False for a carrier that takes no bad effects or whose buffs dispel damage over time.
	/// </summary>
	public virtual bool CheckDispel()
	{
		if (BuffCastChecker.IsDeniedCastDebuff(this, effectedTarget))
		{
			return false;
		}
		for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
		{
			iBuffAttribute attr = effectedTarget.buffAttrList[i];
			if (!attr.IsEffected)
			{
				continue;
			}
			iDispelDoT dispel = attr as iDispelDoT;
			if (dispel != null && CharObj.IsEffectResist(dispel.dispelRatio))
			{
				dispel.AfterDispelAction();
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Deals one tick of damage from attacker to the carrier and returns it.
	/// </summary>
	public virtual float CalcDotDamage(CharObj attacker)
	{
		if (attacker == null || effectedTarget == null || effectedTarget.IsDead())
		{
			return 0f;
		}
		float abilityPower = attacker.baseObj.heroStatus.AbilityPower;
		float extraAbility = 0f;
		float extraMagic = 0f;
		if (attacker.raceRelation != null)
		{
			extraAbility = attacker.raceRelation.CalcAbility(effectedTarget, abilityPower);
			extraMagic = attacker.raceRelation.CalcMagicDamage(effectedTarget, fTotalDotDamage);
		}
		for (int i = 0; i < attacker.buffAttrList.Count; i++)
		{
			iBuffAttribute attr = attacker.buffAttrList[i];
			if (!attr.IsEffected)
			{
				continue;
			}
			if (attr is iAbilityCalculate)
			{
				extraAbility += (attr as iAbilityCalculate).CalcAbility(effectedTarget, abilityPower);
			}
			else if (attr is iMagicDmgCalculate)
			{
				extraMagic += (attr as iMagicDmgCalculate).CalcMagicDamage(effectedTarget, fTotalDotDamage);
			}
		}
		float duration = (totDoTTime > 0f) ? totDoTTime : 1f;
		float damage = (fTotalDotDamage + abilityPower + extraAbility + extraMagic) / duration * tickTime;
		damage = ApplyDotAttackedBy(attacker, damage);
		if (damage <= 0f)
		{
			return 0f;
		}
		DBG.Log(string.Format("[Battle] {0} takes {1:0} damage over time from {2} ({3})", effectedTarget.name, damage, attacker.name, GetType().Name));
		effectedTarget.SetDotHit(damage, attacker, bCritical);
		return damage;
	}

	/// <summary>
	/// Lets the carrier's iDotAttackBy buffs, in ascending BuffIndex order, adjust the tick.
	/// </summary>
	protected float ApplyDotAttackedBy(CharObj attacker, float damage)
	{
		System.Collections.Generic.List<iDotAttackBy> list = new System.Collections.Generic.List<iDotAttackBy>();
		for (int i = 0; i < effectedTarget.buffAttrList.Count; i++)
		{
			iBuffAttribute attr = effectedTarget.buffAttrList[i];
			if (attr.IsEffected && attr is iDotAttackBy)
			{
				list.Add(attr as iDotAttackBy);
			}
		}
		list.Sort((iDotAttackBy x, iDotAttackBy y) => x.BuffIndex.CompareTo(y.BuffIndex));
		for (int i = 0; i < list.Count; i++)
		{
			damage = list[i].CalcDotAttackBy(attacker, damage);
		}
		return damage;
	}

	public override void UpdateTimeDelta(float timeDelta)
	{
		base.UpdateTimeDelta(timeDelta);
		if (stateSign != eBuffState.Effected || effectedTarget == null || effectedTarget.IsDead())
		{
			return;
		}
		if (BattleMgr.s_Instance != null && BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
		{
			return;
		}
		currTickTime += timeDelta;
		if (currTickTime >= tickTime)
		{
			currTickTime = 0f;
			if (isTickDraw)
			{
				DrawTick();
			}
			CalcDotDamage(Caster);
		}
	}

	private void DrawTick()
	{
		if (!string.IsNullOrEmpty(DotVFXPath))
		{
			effectedTarget.CreateVFX(DotVFXPath, (vfxLifeTime > 0f) ? vfxLifeTime : 1f, true);
		}
		else if (vfxLifeTime > 0f)
		{
			OnDrawBuff();
		}
	}
}
