using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Captain Silver's passive fires on its own: BattleMgr counts down the passive's time and calls
/// CaptainSilverPassiveAction, which shoots the passive skill at the weakest living enemy (lowest
/// HP) and returns the time until the next shot.
/// </summary>
public class CaptainSilverObj : CharObj
{
	public override void Start()
	{
		base.Start();
		if (BattleMgr.s_Instance == null)
		{
			return;
		}
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill != null && skill.learnSkill)
		{
			BattleMgr.s_Instance.RegistCaptain(IsPlayer(), this, skill.skillinfo.time);
		}
	}

	/// <summary>
	/// Shoots the weakest living enemy with the passive skill; returns the seconds to the next
	/// shot.
	/// </summary>
	public float CaptainSilverPassiveAction()
	{
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill == null)
		{
			return 0f;
		}
		if (!IsDead())
		{
			CharObj weakest = null;
			List<CharObj> enemies = GetEnemyCharList();
			for (int i = 0; i < enemies.Count; i++)
			{
				if (IsActiveChar(enemies[i]) && (weakest == null || enemies[i].Hp < weakest.Hp))
				{
					weakest = enemies[i];
				}
			}
			if (weakest != null)
			{
				DBG.Log(string.Format("[Battle] {0} passive shoots {1}", name, weakest.name));
				SetSkillHit(new List<CharObj> { weakest }, skill);
			}
		}
		return (skill.skillinfo.time > 0f) ? skill.skillinfo.time : 1f;
	}

	public override bool SetDead(bool notifyAction = true)
	{
		bool dead = base.SetDead(notifyAction);
		if (dead && BattleMgr.s_Instance != null)
		{
			BattleMgr.s_Instance.ReleaseCaptain(this);
		}
		return dead;
	}
}
