// Stand-in for UnityEngine.AudioListener: the ears of the scene, with the global volume and pause.
namespace UnityEngine
{
    /// <summary>The scene's listener; headless it only carries the global volume and pause flags.</summary>
    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = value; } }

        public static bool pause { get; set; }
    }
}
