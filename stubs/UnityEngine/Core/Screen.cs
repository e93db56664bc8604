// Stand-in for UnityEngine.Screen: the (virtual) screen of the headless player.
using System;

namespace UnityEngine
{
    /// <summary>Screen size and power settings; headless the screen is a fixed 1280x720 landscape one.</summary>
    public sealed class Screen
    {
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }

        public static float dpi { get { return 96f; } }

        /// <summary>Screen dimming timeout (kept).</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static bool fullScreen { get; set; }
    }
}
