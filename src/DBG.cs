using UnityEngine;

/// <summary>
/// The game's logger. It forwards to UnityEngine.Debug while bDebugEnable is set; PatchManager
/// turns it off for live builds (build type 0 and above). Errors are always logged.
/// </summary>
public static class DBG
{
    /// <summary>Enables Log and LogWarning output.</summary>
    public static bool bDebugEnable = true;

    public static void Log(object message)
    {
        if (bDebugEnable)
            Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        if (bDebugEnable)
            Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }
}
