// Stand-in for UnityEngine.UI.LayoutGroup: the base of the layout groups, keeping the child alignment.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the components that lay out their children; headless they keep their settings.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected LayoutGroup() { }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }
}
