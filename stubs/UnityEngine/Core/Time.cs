// Stand-in for UnityEngine.Time: frame time on the real clock, scaled by timeScale.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Frame timing. Each frame the driver advances it by the real time elapsed since the previous frame
    /// (at most maximumDeltaTime), scaled by timeScale; the unscaled values follow the real clock.
    /// </summary>
    public class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrameClock = -1.0;
        static float s_Time;
        static float s_DeltaTime;
        static float s_UnscaledTime;
        static float s_UnscaledDeltaTime;
        static float s_SmoothDeltaTime;
        static float s_FixedTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;
        static float s_MaximumDeltaTime = 1f / 3f;
        static float s_LevelLoadTime;
        static int s_FrameCount;
        internal static bool s_InFixedUpdate;

        /// <summary>Scaled time at the start of this frame (the fixed-step time inside FixedUpdate).</summary>
        public static float time { get { return s_InFixedUpdate ? s_FixedTime : s_Time; } }

        /// <summary>Scaled seconds the last frame took (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime { get { return s_InFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; } }

        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return s_SmoothDeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }

        /// <summary>Seconds of real time since the start, read live from the clock.</summary>
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        public static int frameCount { get { return s_FrameCount; } }
        public static int renderedFrameCount { get { return s_FrameCount; } }

        /// <summary>How fast scaled time runs (0 pauses it).</summary>
        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value)) throw new ArgumentException("Time.timeScale must be a positive number.");
                s_TimeScale = value;
            }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = Math.Max(value, 0.0001f); }
        }

        public static float maximumDeltaTime
        {
            get { return s_MaximumDeltaTime; }
            set { s_MaximumDeltaTime = Math.Max(value, s_FixedDeltaTime); }
        }

        public static int captureFramerate { get; set; }

        /// <summary>Starts a frame: advances the clocks by the real time elapsed, or by unscaledDelta if given.</summary>
        internal static void BeginFrame(float? unscaledDelta)
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float dt;
            if (unscaledDelta.HasValue) dt = Math.Max(0f, unscaledDelta.Value);
            else if (s_LastFrameClock < 0.0) dt = 0f;
            else dt = (float)(now - s_LastFrameClock);
            s_LastFrameClock = now;
            if (captureFramerate > 0 && !unscaledDelta.HasValue) dt = 1f / captureFramerate;
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            float clamped = Math.Min(dt, s_MaximumDeltaTime);
            s_DeltaTime = clamped * s_TimeScale;
            s_Time += s_DeltaTime;
            s_SmoothDeltaTime = s_FrameCount <= 1 ? s_DeltaTime : s_SmoothDeltaTime + (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
        }

        /// <summary>Advances the fixed-step clock by one step.</summary>
        internal static void StepFixed() { s_FixedTime += s_FixedDeltaTime; }

        /// <summary>Whether the fixed-step clock is behind the frame clock by at least one step.</summary>
        internal static bool FixedStepDue { get { return s_FixedTime + s_FixedDeltaTime <= s_Time; } }

        internal static void MarkLevelLoad() { s_LevelLoadTime = s_Time; }
    }
}
