// Stand-in for UnityEngine.EventSystems.AbstractEventData and BaseEventData: the data handed to UI event handlers.
namespace UnityEngine.EventSystems
{
    /// <summary>Event data that a handler can mark as used.</summary>
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used { get { return m_Used; } }

        public virtual void Use() { m_Used = true; }

        public virtual void Reset() { m_Used = false; }
    }

    /// <summary>Event data tied to an event system.</summary>
    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
            set { if (m_EventSystem != null) m_EventSystem.SetSelectedGameObject(value); }
        }
    }
}
