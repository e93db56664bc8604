using System.Diagnostics;

/// <summary>
/// The game's real-time clock, in seconds since start. Remaining times from the server are
/// stored as "server seconds + realtimeSinceStartup" and compared against it later, so it must
/// not stop or slow down: it ignores Time.timeScale (battles pause with timeScale 0) and keeps
/// running while the application is in the background.
/// </summary>
public static class TimeManager
{
    private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
    // The engine clock at the moment this clock started, so both agree on the starting point.
    private static readonly float s_Offset = UnityEngine.Time.realtimeSinceStartup;

    /// <summary>Seconds of real time since the game started.</summary>
    public static float realtimeSinceStartup
    {
        get { return s_Offset + (float)s_Clock.Elapsed.TotalSeconds; }
    }
}
