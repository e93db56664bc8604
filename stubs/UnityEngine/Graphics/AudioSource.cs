// Stand-in for UnityEngine.AudioSource: plays a clip for the clip's length on the real clock (silently).
namespace UnityEngine
{
    /// <summary>
    /// A sound player. Nothing is heard headless; a clip that is played counts as playing for its length in
    /// real time (audio ignores timeScale), or until stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        AudioClip m_audioClip;
        float m_Volume = 1f;
        bool m_Mute;
        bool m_Playing;
        /// <summary>Real time when the current play started.</summary>
        float m_StartedAt;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { m_audioClip = value; }
        }

        /// <summary>Volume, held between 0 and 1.</summary>
        public float volume { get { return m_Volume; } set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); } }

        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        /// <summary>True from Play until the clip's length has passed (or Stop).</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                float length = m_audioClip != null ? m_audioClip.length : 0f;
                if (Time.realtimeSinceStartup - m_StartedAt >= length)
                    m_Playing = false;
                return m_Playing;
            }
        }

        /// <summary>Starts the clip from its beginning (nothing happens without a clip).</summary>
        public void Play()
        {
            if (m_audioClip == null) return;
            m_Playing = true;
            m_StartedAt = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
