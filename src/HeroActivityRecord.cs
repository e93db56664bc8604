using System;

/// <summary>
/// One hero's battle record for the result screens and the server's damage log: the damage it
/// dealt (totDmg, kept negative like the HP changes it sums), what it healed and how many it
/// killed.
/// </summary>
[Serializable]
public class HeroActivityRecord
{
	public int vnum;

	public bool friendHero;

	/// <summary>
	/// Sum of the HP changes the hero caused on enemies (negative).
	/// </summary>
	public int totDmg;

	public int HealAmount;

	public int KillCount;

	/// <summary>
	/// Damage dealt: setting it adds one hit's HP change (negative) to totDmg; reading it gives
	/// the total.
	/// </summary>
	public int HitDamage
	{
		get
		{
			return totDmg;
		}
		set
		{
			totDmg += value;
		}
	}
}
