// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system and the selected UI object.
namespace UnityEngine.EventSystems
{
    /// <summary>Routes input to the UI; headless it only tracks the selected object.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        GameObject m_CurrentSelected;

        /// <summary>The event system in use (the last one enabled).</summary>
        public static EventSystem current
        {
            get { return s_Current; }
            set { s_Current = value; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_CurrentSelected = selected;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Current = this;
        }

        protected override void OnDisable()
        {
            if (s_Current == this) s_Current = null;
            base.OnDisable();
        }
    }
}
