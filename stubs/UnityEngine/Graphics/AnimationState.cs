// Stand-in for UnityEngine.AnimationState: the play state of one clip in a legacy Animation.
namespace UnityEngine
{
    /// <summary>
    /// Play state of one clip of an Animation: time runs on scaled game time times speed while the state
    /// is playing, and a state that does not loop stops at the clip's end.
    /// </summary>
    public sealed class AnimationState
    {
        readonly string m_Name;
        AnimationClip m_Clip;
        float m_Speed = 1f;
        float m_Weight = 1f;
        WrapMode m_WrapMode = WrapMode.Default;
        bool m_Playing;
        /// <summary>State time at the moment m_Stamp was taken.</summary>
        float m_BaseTime;
        /// <summary>Time.time when m_BaseTime was taken.</summary>
        float m_Stamp;

        internal AnimationState(string name, AnimationClip clip)
        {
            m_Name = name;
            m_Clip = clip;
            if (clip != null)
                m_WrapMode = clip.wrapMode;
        }

        public string name { get { return m_Name; } }

        public AnimationClip clip { get { return m_Clip; } }

        /// <summary>Length of the clip in seconds.</summary>
        public float length { get { return m_Clip != null ? m_Clip.length : AnimationClip.DefaultLength; } }

        /// <summary>Play speed (1 = normal); changing it keeps the current time.</summary>
        public float speed
        {
            get { return m_Speed; }
            set { Rebase(); m_Speed = value; }
        }

        public float weight { get { return m_Weight; } set { m_Weight = value; } }

        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        bool Loops { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong; } }

        /// <summary>Current time in seconds; setting it jumps there.</summary>
        public float time
        {
            get { Update(); return m_BaseTime; }
            set { m_BaseTime = value; m_Stamp = Time.time; }
        }

        /// <summary>Time as a fraction of the clip's length.</summary>
        public float normalizedTime
        {
            get { return time / length; }
            set { time = value * length; }
        }

        /// <summary>True while the state plays (the Animation's playing state).</summary>
        public bool enabled
        {
            get { Update(); return m_Playing; }
            set
            {
                Rebase();
                m_Playing = value;
            }
        }

        /// <summary>Starts playing from time 0.</summary>
        internal void Start()
        {
            m_BaseTime = 0f;
            m_Stamp = Time.time;
            m_Playing = true;
        }

        /// <summary>Stops and rewinds.</summary>
        internal void Stop()
        {
            m_Playing = false;
            m_BaseTime = 0f;
            m_Stamp = Time.time;
        }

        void Rebase()
        {
            Update();
            m_Stamp = Time.time;
        }

        /// <summary>Advances the time by the game time passed; a non-looping state stops at its end.</summary>
        void Update()
        {
            float now = Time.time;
            if (m_Playing)
            {
                m_BaseTime += (now - m_Stamp) * m_Speed;
                float len = length;
                if (!Loops && ((m_Speed >= 0f && m_BaseTime >= len) || (m_Speed < 0f && m_BaseTime <= 0f)))
                {
                    m_BaseTime = m_Speed >= 0f ? len : 0f;
                    m_Playing = false;
                }
            }
            m_Stamp = now;
        }
    }
}
