using System;

/// <summary>
/// Helpers for the fighter AI.
/// </summary>
public static class AIUtility
{
	/// <summary>
	/// Logs an error the AI ran into, with its stack; the battle goes on.
	/// </summary>
	public static void LogErrorAndPause(Exception e)
	{
		DBG.LogError("AI error: " + e);
	}
}
