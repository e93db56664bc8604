// Stand-in for UnityEngine.CanvasGroup: alpha and interaction switches for a UI subtree, kept as values.
namespace UnityEngine
{
    /// <summary>Groups UI elements for a shared alpha and interaction settings (values only headless).</summary>
    public sealed class CanvasGroup : Component
    {
        float m_Alpha = 1f;
        bool m_Interactable = true;
        bool m_BlocksRaycasts = true;
        bool m_IgnoreParentGroups;

        /// <summary>Opacity of the group, held between 0 and 1.</summary>
        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }

        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }
}
