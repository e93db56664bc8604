namespace SRDebugger
{
    using UnityEngine;

    public static class AutoInitialize
    {
        /// <summary>
        /// Runs once after the first scene loads, with no scene object needed. The console starts
        /// only when both settings are on.
        /// </summary>
        [RuntimeInitializeOnLoadMethod()]
        public static void OnLoad()
        {
            if (Settings.Instance.IsEnabled && Settings.Instance.AutoLoad)
            {
                SRDebug.Init();
            }
        }
    }
}
