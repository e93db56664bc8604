// Stand-in for UnityEngine.AnimationClip: an animation asset known by name and length.
namespace UnityEngine
{
    /// <summary>An animation asset; headless it only has a name, a length and a wrap mode.</summary>
    public sealed class AnimationClip : Object
    {
        /// <summary>Length of a blank (placeholder) clip in seconds.</summary>
        internal const float DefaultLength = 1f;

        float m_Length = DefaultLength;
        float m_FrameRate = 30f;
        WrapMode m_WrapMode = WrapMode.Default;
        bool m_Legacy = true;

        /// <summary>Blank clip (a placeholder asset) one second long.</summary>
        public AnimationClip() { }

        /// <summary>Blank clip of that name, one second long.</summary>
        internal AnimationClip(string name)
        {
            this.name = name;
        }

        /// <summary>Length in seconds (above zero for every clip made here).</summary>
        public float length { get { return m_Length; } }

        /// <summary>Sets the length (used by data files and the scene table).</summary>
        internal void SetLength(float seconds)
        {
            m_Length = seconds > 0f ? seconds : DefaultLength;
        }

        public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }

        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
    }
}
