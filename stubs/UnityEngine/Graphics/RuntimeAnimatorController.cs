// Stand-in for UnityEngine.RuntimeAnimatorController: the state machine asset of an Animator, known by its clips.
namespace UnityEngine
{
    /// <summary>An Animator's controller asset; headless it only lists its clips.</summary>
    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] m_Clips;

        /// <summary>Blank controller (a placeholder asset).</summary>
        public RuntimeAnimatorController() { }

        /// <summary>The clips the controller uses; a blank controller holds one blank clip named after it.</summary>
        public AnimationClip[] animationClips
        {
            get
            {
                if (m_Clips == null || m_Clips.Length == 0)
                    m_Clips = new AnimationClip[] { new AnimationClip(name) };
                return (AnimationClip[])m_Clips.Clone();
            }
        }
    }
}
