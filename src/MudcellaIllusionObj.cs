using UnityEngine;

/// <summary>
/// An illusion Mudcella summons: a copy of her that fights beside her. Once passiveActive is set
/// (when it is fully set up) it lasts the summoning skill's (AUTO1) time and then vanishes; with
/// no time it lasts until it dies or the round ends.
/// </summary>
public class MudcellaIllusionObj : CharObj
{
	/// <summary>
	/// Set by Mudcella when the illusion is ready: its time starts running.
	/// </summary>
	public bool passiveActive;

	private float leftTime = -1f;

	public override void Update()
	{
		base.Update();
		if (!passiveActive || BattleMgr.s_Instance == null || IsDead())
		{
			return;
		}
		if (leftTime < 0f)
		{
			ProtoSkill skill = (ownerObj != null && ownerObj.baseObj != null) ? ownerObj.baseObj.GetSkill(eSkillType.AUTO1) : null;
			leftTime = (skill != null && skill.skillinfo.time > 0f) ? skill.skillinfo.time : 0f;
			if (leftTime <= 0f)
			{
				passiveActive = false;
				return;
			}
		}
		if (BattleMgr.s_Instance.IsPlaying() && BattleMgr.s_Instance.m_iFinalSkillTime <= 0f)
		{
			leftTime -= Time.deltaTime;
			if (leftTime <= 0f)
			{
				passiveActive = false;
				SetExtinction(null);
			}
		}
	}
}
