// Stand-in for UnityEngine.Application: the running player (a Linux player, never the editor).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Facts about the running player and its platform.</summary>
    public sealed class Application
    {
        static int s_TargetFrameRate = -1;

        /// <summary>Always false: this is a player, not the editor.</summary>
        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static bool isMobilePlatform { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>The device language: env UNITY_SYSTEM_LANGUAGE (a SystemLanguage name), else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
                SystemLanguage lang;
                if (!string.IsNullOrEmpty(env) && Enum.TryParse(env, true, out lang)) return lang;
                return SystemLanguage.English;
            }
        }

        /// <summary>Reachable through the local network (the game's servers answer on this machine).</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The folder for files kept between runs (<see cref="EngineLoop.PersistentDataPath"/>), created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = EngineLoop.PersistentDataPath;
                try { Directory.CreateDirectory(path); }
                catch (Exception e) { Debug.LogWarning("persistentDataPath: " + e.Message); }
                return path;
            }
        }

        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static bool runInBackground { get; set; }

        /// <summary>The frame rate the game asks for (the player's frame loop may read it).</summary>
        public static int targetFrameRate
        {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        public static string version { get { return "1.0"; } }

        public static string unityVersion { get { return "5.4.0f3"; } }

        /// <summary>Opening a URL headless: logged.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>Asks the player to stop (<see cref="EngineLoop.QuitRequested"/>).</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }
    }
}
