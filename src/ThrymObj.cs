using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Thrym's passive strikes on its own: BattleMgr counts down the passive's time and calls
/// ThrymPassiveAction, which hits every living enemy with the passive skill and returns the time
/// until the next strike; half a second before a strike ShowPrecastVFX shows the warning effect.
/// </summary>
public class ThrymObj : CharObj
{
	/// <summary>
	/// Effect shown before a strike (under Prefabs/Effect/).
	/// </summary>
	public string precastVfxPath = "Common/FX_Precast";

	private bool onPreCastVFX;

	/// <summary>
	/// Whether the warning effect of the coming strike shows.
	/// </summary>
	public bool OnPreCastVFX
	{
		get
		{
			return onPreCastVFX;
		}
	}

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
			BattleMgr.s_Instance.RegistThrym(IsPlayer(), this, skill.skillinfo.time);
		}
	}

	/// <summary>
	/// Strikes every living enemy with the passive skill; returns the seconds to the next strike.
	/// </summary>
	public float ThrymPassiveAction()
	{
		onPreCastVFX = false;
		ProtoSkill skill = baseObj.GetSkill(eSkillType.PASSIVE);
		if (skill == null)
		{
			return 0f;
		}
		if (!IsDead())
		{
			List<CharObj> targets = new List<CharObj>();
			List<CharObj> enemies = GetEnemyCharList();
			for (int i = 0; i < enemies.Count; i++)
			{
				if (IsActiveChar(enemies[i]))
				{
					targets.Add(enemies[i]);
				}
			}
			if (targets.Count > 0)
			{
				DBG.Log(string.Format("[Battle] {0} passive strikes {1} enemies", name, targets.Count));
				SetSkillHit(targets, skill);
			}
		}
		return (skill.skillinfo.time > 0f) ? skill.skillinfo.time : 1f;
	}

	/// <summary>
	/// Shows the warning effect of the coming strike.
	/// </summary>
	public void ShowPrecastVFX()
	{
		onPreCastVFX = true;
		if (!IsDead())
		{
			CreateVFX(precastVfxPath, 0.5f, true);
		}
	}

	public override bool SetDead(bool notifyAction = true)
	{
		bool dead = base.SetDead(notifyAction);
		if (dead && BattleMgr.s_Instance != null)
		{
			BattleMgr.s_Instance.ReleaseThrym(this);
		}
		return dead;
	}
}
