using System;

/// <summary>
/// The boss of a round: its hero id, grade, level, model scale and hit point multiplier.
/// </summary>
[Serializable]
public class BossData
{
	public int BossId;

	public int BossGrade;

	public int BossLevel;

	/// <summary>Scale of the boss model.</summary>
	public float BossBig = 1f;

	/// <summary>Hit point multiplier of the boss.</summary>
	public float BossHp = 1f;
}
