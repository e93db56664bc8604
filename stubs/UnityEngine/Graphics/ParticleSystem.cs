// Stand-in for UnityEngine.ParticleSystem: the settings and the play state of an effect, on scaled game time.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A particle effect. No particles exist headless; the system keeps its settings and a play state whose
    /// time runs on scaled game time. A system that does not loop stops once its duration and the lifetime
    /// of its last particles have passed. A system that plays on awake starts when it is first looked at
    /// while its object is active (headless there is no frame of its own to start it).
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        enum State { Stopped, Playing, Paused }

        float m_Duration = 1f;
        bool m_Loop;
        bool m_PlayOnAwake = true;
        float m_StartLifetime = 1f;
        float m_StartSize = 1f;
        Color m_StartColor = Color.white;
        bool m_EmissionEnabled = true;
        MinMaxCurve m_Rate = new MinMaxCurve(10f);

        State m_State = State.Stopped;
        bool m_EverStarted;
        /// <summary>Seconds since the play started, as of m_Stamp.</summary>
        float m_Elapsed;
        /// <summary>Time.time when m_Elapsed was taken.</summary>
        float m_Stamp;

        /// <summary>Length of one emission cycle in seconds.</summary>
        public float duration { get { return m_Duration; } }

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }

        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }

        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }

        /// <summary>The emission settings (a view on this system, as in Unity).</summary>
        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>Brings the play state up to the current game time.</summary>
        void Advance()
        {
            float now = Time.time;
            if (!m_EverStarted && m_PlayOnAwake && m_State == State.Stopped && gameObject != null && gameObject.activeInHierarchy)
            {
                m_EverStarted = true;
                m_State = State.Playing;
                m_Elapsed = 0f;
                m_Stamp = now;
            }
            if (m_State == State.Playing)
            {
                m_Elapsed += now - m_Stamp;
                if (!m_Loop && m_Elapsed >= m_Duration + Math.Max(0f, m_StartLifetime))
                {
                    m_State = State.Stopped;
                    m_Elapsed = 0f;
                }
            }
            m_Stamp = now;
        }

        /// <summary>Playback position within the current cycle, in seconds.</summary>
        public float time
        {
            get
            {
                Advance();
                if (m_Duration <= 0f) return 0f;
                return m_Loop ? m_Elapsed % m_Duration : Math.Min(m_Elapsed, m_Duration);
            }
            set
            {
                Advance();
                m_Elapsed = Math.Max(0f, value);
            }
        }

        public bool isPlaying { get { Advance(); return m_State == State.Playing; } }

        public bool isPaused { get { Advance(); return m_State == State.Paused; } }

        public void Play() { Play(true); }

        /// <summary>Starts from the beginning, or resumes when paused.</summary>
        public void Play(bool withChildren)
        {
            ForEach(withChildren, ps => ps.PlaySelf());
        }

        void PlaySelf()
        {
            Advance();
            m_EverStarted = true;
            if (m_State == State.Stopped) m_Elapsed = 0f;
            m_State = State.Playing;
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            ForEach(withChildren, ps =>
            {
                ps.Advance();
                ps.m_EverStarted = true;
                if (ps.m_State == State.Playing) ps.m_State = State.Paused;
            });
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            ForEach(withChildren, ps =>
            {
                ps.Advance();
                ps.m_EverStarted = true;
                ps.m_State = State.Stopped;
                ps.m_Elapsed = 0f;
            });
        }

        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }

        /// <summary>Moves the system forward by t seconds (from the start when restart) and leaves it paused there.</summary>
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            ForEach(withChildren, ps =>
            {
                ps.Advance();
                ps.m_EverStarted = true;
                if (restart) ps.m_Elapsed = 0f;
                ps.m_Elapsed = Math.Max(0f, ps.m_Elapsed + t);
                ps.m_State = State.Paused;
            });
        }

        void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren || gameObject == null)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                action(ps);
        }

        /// <summary>A value that is a constant or a range between two constants (Unity's MinMaxCurve, constant modes).</summary>
        public struct MinMaxCurve
        {
            float m_ConstantMin;
            float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }

            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

            /// <summary>The value when the curve is a single constant.</summary>
            public float constant { get { return m_ConstantMax; } set { m_ConstantMin = value; m_ConstantMax = value; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>A view on the emission settings of its particle system; changes apply to the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled
            {
                get { return m_ParticleSystem.m_EmissionEnabled; }
                set { m_ParticleSystem.m_EmissionEnabled = value; }
            }

            /// <summary>Particles emitted per second.</summary>
            public MinMaxCurve rate
            {
                get { return m_ParticleSystem.m_Rate; }
                set { m_ParticleSystem.m_Rate = value; }
            }
        }
    }
}
