// Stand-in for UnityEngine.SystemInfo: facts about this machine (a headless PC without graphics device).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>Support of non-power-of-two textures.</summary>
    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2
    }

    /// <summary>Facts about the device; the unique id is kept in the PlayerPrefs file, so it is stable per file.</summary>
    public sealed class SystemInfo
    {
        /// <summary>A device id made once and kept in the PlayerPrefs file.</summary>
        public static string deviceUniqueIdentifier { get { return PlayerPrefs.DeviceId(); } }

        public static string deviceModel { get { return "PC"; } }

        public static string deviceName { get { return Environment.MachineName; } }

        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        /// <summary>Memory in megabytes.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }

        public static int processorCount { get { return Environment.ProcessorCount; } }

        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }

        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }

        public static int graphicsMemorySize { get { return 0; } }

        public static int maxTextureSize { get { return 8192; } }

        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }

        public static int supportedRenderTargetCount { get { return 1; } }

        public static bool supports3DTextures { get { return false; } }

        public static bool supportsComputeShaders { get { return false; } }

        public static bool supportsImageEffects { get { return false; } }

        public static bool supportsRenderTextures { get { return false; } }

        public static bool supportsRenderToCubemap { get { return false; } }

        public static bool supportsShadows { get { return false; } }

        public static bool supportsSparseTextures { get { return false; } }

        public static int supportsStencil { get { return 0; } }
    }
}
