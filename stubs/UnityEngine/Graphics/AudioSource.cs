// Stand-in for UnityEngine.AudioSource: plays a clip for the clip's length on the real clock (silently).
namespace UnityEngine
{
    /// <summary>
    /// A sound player. Nothing is heard headless; a clip that is played counts as playing for its length
    /// in real time (audio ignores timeScale), or until stopped when it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        AudioClip m_audioClip;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        bool m_Mute;
        bool m_Loop;
        bool m_PlayOnAwake = true;
        bool m_Playing;
        bool m_Paused;
        /// <summary>Real time when the current play started (shifted by pauses).</summary>
        float m_StartedAt;
        /// <summary>Play position kept while paused.</summary>
        float m_PausedAt;

        public AudioClip clip
        {
            get { return m_audioClip; }
            set { m_audioClip = value; }
        }

        public float volume { get { return m_Volume; } set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); } }

        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }

        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        static float Now { get { return Time.realtimeSinceStartup; } }

        float ClipLength { get { return m_audioClip != null ? m_audioClip.length : 0f; } }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get
            {
                if (!m_Playing) return 0f;
                float t = m_Paused ? m_PausedAt : (Now - m_StartedAt) * System.Math.Abs(m_Pitch);
                float len = ClipLength;
                if (len <= 0f) return 0f;
                return m_Loop ? t % len : System.Math.Min(t, len);
            }
            set
            {
                float pos = value < 0f ? 0f : value;
                if (m_Paused) m_PausedAt = pos;
                else m_StartedAt = Now - pos / System.Math.Max(0.0001f, System.Math.Abs(m_Pitch));
            }
        }

        /// <summary>True from Play until the clip's end (or Stop); a looping clip plays until stopped; false while paused.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (m_Loop) return m_audioClip != null;
                if ((Now - m_StartedAt) * System.Math.Abs(m_Pitch) >= ClipLength)
                {
                    m_Playing = false;
                    return false;
                }
                return true;
            }
        }

        /// <summary>Starts the clip from its beginning (nothing happens without a clip).</summary>
        public void Play()
        {
            if (m_audioClip == null) return;
            m_Playing = true;
            m_Paused = false;
            m_StartedAt = Now;
        }

        public void Play(ulong delay) { Play(); }

        /// <summary>Plays a clip once over whatever plays; headless this changes no state.</summary>
        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = (Now - m_StartedAt) * System.Math.Abs(m_Pitch);
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartedAt = Now - m_PausedAt / System.Math.Max(0.0001f, System.Math.Abs(m_Pitch));
        }
    }
}
