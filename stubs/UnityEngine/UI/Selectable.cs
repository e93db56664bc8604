// Stand-in for UnityEngine.UI.Selectable: the base of interactive controls (interactable, target graphic, selection).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the controls the user can interact with.</summary>
    public class Selectable : UIBehaviour
    {
        static Selectable s_Selected;

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        protected Selectable() { }

        /// <summary>Whether the control reacts to the user.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The graphic that shows the control's state.</summary>
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>The target graphic when it is an Image.</summary>
        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        /// <summary>Interactable, and no CanvasGroup above it (up to one that ignores its parents) turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = ComponentLookup.Existing<CanvasGroup>(t.gameObject);
                if (g == null) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        /// <summary>Makes this the selected control (and the event system's selected object).</summary>
        public virtual void Select()
        {
            s_Selected = this;
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>True while this control is the selected one.</summary>
        internal bool IsSelected { get { return s_Selected == this; } }
    }
}
