using System;

/// <summary>
/// A timed state a skill puts on a fighter (a forced move): its duration, the time left, whether
/// it is on the fighter, and whether a clear removes it.
/// </summary>
[Serializable]
public class StateSkillData
{
	public float mf_Time;

	public float mf_NowTime;

	public bool mb_TargetState;

	public bool clear;
}
