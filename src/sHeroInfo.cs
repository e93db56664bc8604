using System;

/// <summary>
/// What a fighter's AI works on: the fighter and its target, the state (animation) it orders
/// next, whether the active skill is wanted and whether the fighter fights on its own.
/// </summary>
[Serializable]
public struct sHeroInfo
{
	public AnimState state;

	public bool bActiveSkill;

	public bool autoBattle;

	public CharObj heroObj;

	public CharObj targetObj;

	/// <summary>
	/// Clears the order.
	/// </summary>
	public void Init()
	{
		state = AnimState.none;
		bActiveSkill = false;
		autoBattle = false;
		heroObj = null;
		targetObj = null;
	}
}
