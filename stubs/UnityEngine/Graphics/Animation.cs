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
        WrapMode m_WrapMode = WrapMode.Default;
        bool m_PlayAutomatically = true;

        /// <summary>The default clip.</summary>
        public AnimationClip clip
        {
            get { return m_Animation; }
            set
            {
                m_Animation = value;
                if (value != null && Find(value.name) == null)
                    AddClip(value, value.name);
            }
        }

        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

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
            if (m_WrapMode != WrapMode.Default && clip.wrapMode == WrapMode.Default)
                s.wrapMode = m_WrapMode;
            m_States.Add(s);
            return s;
        }

        /// <summary>Adds a clip under a name (replacing a state of the same name).</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null || newName == null) return;
            RemoveClip(newName);
            AddState(clip, newName);
        }

        /// <summary>Removes the state of that name.</summary>
        public void RemoveClip(string clipName)
        {
            m_States.RemoveAll(s => s.name == clipName);
        }

        public int GetClipCount() { return m_States.Count; }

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
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            if (animation == null) return false;
            AnimationState target = State(animation);
            foreach (AnimationState s in m_States)
                if (s != target) s.Stop();
            target.Start();
            return true;
        }

        public bool Play(PlayMode mode) { return Play(); }

        /// <summary>Switches to the named clip (headless the fade is immediate).</summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
        }

        /// <summary>Stops and rewinds every state.</summary>
        public void Stop()
        {
            foreach (AnimationState s in m_States) s.Stop();
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null) s.Stop();
        }

        /// <summary>Rewinds every state to time 0.</summary>
        public void Rewind()
        {
            foreach (AnimationState s in m_States) s.time = 0f;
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
