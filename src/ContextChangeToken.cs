using System;

/// <summary>
/// Lets a side effect (mana gain on hit, a transformation start...) run once per action: it is
/// open after ChangeContext (a new animation starts), SetBolckToken closes it until the next
/// ChangeContext.
/// </summary>
[Serializable]
public class ContextChangeToken
{
	private bool blocked;

	/// <summary>
	/// Whether the side effect may still run in this action.
	/// </summary>
	public bool IsExecute()
	{
		return !blocked;
	}

	/// <summary>
	/// Closes the token until the next action.
	/// </summary>
	public void SetBolckToken()
	{
		blocked = true;
	}

	/// <summary>
	/// A new action starts: the token opens again.
	/// </summary>
	public void ChangeContext()
	{
		blocked = false;
	}
}
