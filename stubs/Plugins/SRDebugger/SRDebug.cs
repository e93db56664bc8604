// Stand-in for SRDebugger's global SRDebug entry point.
using System;

/// <summary>
/// Starts the debugger. This build has no debug panel, so Init only records that it ran.
/// </summary>
public static class SRDebug
{
	public static bool IsInitialized { get; private set; }

	public static void Init()
	{
		if (IsInitialized)
			return;
		IsInitialized = true;
		Console.WriteLine("[SRDebugger] initialised (no debug panel in this build)");
	}
}
