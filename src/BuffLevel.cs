using System;

/// <summary>
/// The level of one kind of effect a skill carries (for an instant kill, the percent that scales
/// the kill chance).
/// </summary>
[Serializable]
public class BuffLevel
{
	public eBuffLevelType type;

	public float val;

	public BuffLevel()
	{
	}

	public BuffLevel(eBuffLevelType type, float val)
	{
		this.type = type;
		this.val = val;
	}
}
