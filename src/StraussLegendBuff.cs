using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Strauss' legend passive: while Strauss fights an enemy, Value1 percent of the HP drained from
/// that enemy (its straussNotifyAciton) goes into Strauss' blood pool (straussHp, at most his max
/// HP), which StraussObj heals him from.
/// </summary>
[Serializable]
public class StraussLegendBuff : iBuffAttribute, iBuff
{
	private readonly List<CharObj> watched = new List<CharObj>();

	protected StraussLegendBuff(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		isPermanent = true;
		infinite = true;
	}

	public static StraussLegendBuff CastBuffTo(ProtoSkill skill, CharObj buffCaster, CharObj effectedTarget)
	{
		if (effectedTarget == null || effectedTarget.IsDead() || skill == null)
		{
			return null;
		}
		StraussLegendBuff newBuff = new StraussLegendBuff(skill, buffCaster, effectedTarget);
		if (BuffCastChecker.IsDeniedCastBuff(newBuff, effectedTarget))
		{
			return null;
		}
		effectedTarget.AddBuffAttr(newBuff);
		return newBuff;
	}

	public override void UpdateTimeDelta(float timeDelta)
	{
		base.UpdateTimeDelta(timeDelta);
		if (stateSign != eBuffState.Effected || BattleMgr.s_Instance == null)
		{
			return;
		}
		// Enemies that join later (waves, summons) are picked up as they appear.
		List<CharObj> enemies = effectedTarget.GetEnemyCharList();
		for (int i = 0; i < enemies.Count; i++)
		{
			CharObj enemy = enemies[i];
			if (enemy == null || watched.Contains(enemy))
			{
				continue;
			}
			watched.Add(enemy);
			enemy.straussNotifyAciton += OnBloodDrained;
		}
	}

	private bool OnBloodDrained(CharObj drainedChar, float stealHp)
	{
		if (stealHp <= 0f || effectedTarget == null || effectedTarget.IsDead() || effectedTarget.m_MainTarget != drainedChar)
		{
			return false;
		}
		float gain = stealHp * (buffData.mf_Value1 / 100f);
		effectedTarget.straussHp = Mathf.Min(effectedTarget.straussHp + gain, effectedTarget.MaxHp);
		if (effectedTarget.myHud != null)
		{
			effectedTarget.myHud.SetTagText("straussBlood", Mathf.RoundToInt(effectedTarget.straussHp).ToString());
		}
		return false;
	}

	public override void DeleteBuff()
	{
		for (int i = 0; i < watched.Count; i++)
		{
			if (watched[i] != null)
			{
				watched[i].straussNotifyAciton -= OnBloodDrained;
			}
		}
		watched.Clear();
		base.DeleteBuff();
	}
}
