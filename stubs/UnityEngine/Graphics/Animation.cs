// Stand-in for UnityEngine.Animation (legacy): named clips whose states play for their length and then stop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The legacy animation component. Headless there is no pose: each clip has a state whose time runs
    /// while it plays, and a clip asked for by a name the component lacks is made blank (one second long),
    /// as the prefab the component comes from would hold it.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        /// <summary>The default clip, played by Play().</summary>
        AnimationClip m_Animation;
        readonly List<AnimationState> m_States = new List<AnimationState>();

        /// <summary>The default clip.</summary>
        public AnimationClip clip
        {
            get { return m_Animation; }
            set
            {
                m_Animation = value;
                if (value != null && Find(value.name) == null)
                    AddState(value, value.name);
            }
        }

        /// <summary>True while any state plays.</summary>
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.enabled) return true;
                return false;
            }
        }

        /// <summary>The state of the named clip (made blank if the component lacks it).</summary>
        public AnimationState this[string name]
        {
            get { return name == null ? null : State(name); }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States)
                if (s.name == name) return s;
            return null;
        }

        AnimationState State(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                AnimationClip c = m_Animation != null && m_Animation.name == name ? m_Animation : new AnimationClip(name);
                s = AddState(c, name);
            }
            return s;
        }

        AnimationState AddState(AnimationClip clip, string name)
        {
            AnimationState s = new AnimationState(name, clip);
            m_States.Add(s);
            return s;
        }

        /// <summary>The clip of that name (made blank if the component lacks it).</summary>
        public AnimationClip GetClip(string name)
        {
            return name == null ? null : State(name).clip;
        }

        /// <summary>Plays the default clip from its start.</summary>
        public bool Play()
        {
            if (m_Animation == null) return false;
            return Play(m_Animation.name);
        }

        /// <summary>Plays the named clip from its start, stopping the others.</summary>
        public bool Play(string animation)
        {
            if (animation == null) return false;
            AnimationState target = State(animation);
            foreach (AnimationState s in m_States)
                if (s != target) s.Stop();
            target.Start();
            return true;
        }

        /// <summary>Stops and rewinds every state.</summary>
        public void Stop()
        {
            foreach (AnimationState s in m_States) s.Stop();
        }

        /// <summary>Applies the current pose; headless there is none to apply.</summary>
        public void Sample() { }

        /// <summary>The states, in the order they were added.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_States.ToArray().GetEnumerator();
        }
    }
}
