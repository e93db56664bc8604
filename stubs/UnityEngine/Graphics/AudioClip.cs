// Stand-in for UnityEngine.AudioClip: a sound asset known by name and length.
namespace UnityEngine
{
    /// <summary>A sound asset; headless it has no samples, only a length (one second for a blank clip).</summary>
    public sealed class AudioClip : Object
    {
        float m_Length = 1f;
        int m_Frequency = 44100;
        int m_Channels = 1;

        /// <summary>Blank clip (a placeholder asset) one second long.</summary>
        public AudioClip() { }

        /// <summary>Length in seconds (above zero).</summary>
        public float length { get { return m_Length; } }

        public int frequency { get { return m_Frequency; } }

        public int channels { get { return m_Channels; } }

        public int samples { get { return (int)(m_Length * m_Frequency); } }
    }
}
