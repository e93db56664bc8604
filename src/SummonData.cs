using System;

/// <summary>
/// What a summoned fighter takes part in: moving and bumping, being targeted by short, long,
/// range and skill attacks, heals, shields, good and bad effects, crowd control, damage over
/// time and area effects, and whether it vanishes (bExtinction) or dies with its owner
/// (bWithDead).
/// </summary>
[Serializable]
public struct SummonData
{
	public bool bMove;

	public bool bBump;

	public bool bShortTarget;

	public bool bLongTarget;

	public bool bRangeTarget;

	public bool bSkillTarget;

	public bool bExtinction;

	public bool bWithDead;

	public bool bGoodEffect;

	public bool bBadEffect;

	public bool bHeal;

	public bool bSheild;

	public bool bControl;

	public bool bContinueDamage;

	public bool bRegion;
}
