// Stand-in for UnityEngine.UI.ScrollRect: a scroll view whose drags move its content along the allowed axes.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A scroll view. A drag (begun, moved, ended) moves the content by the pointer's movement along the
    /// allowed axes; the settings are kept.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        Vector2 m_Velocity;
        bool m_Dragging;
        Vector2 m_PointerStart;
        Vector2 m_ContentStart;

        protected ScrollRect() { }

        /// <summary>The scrolled content.</summary>
        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { m_HorizontalScrollbar = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }

        /// <summary>Scroll speed in units per second (zero headless once a drag ends: there is no inertia).</summary>
        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>Stops any scrolling movement.</summary>
        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>Starts a drag from the pointer's position.</summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData == null || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
            m_Velocity = Vector2.zero;
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content != null ? m_Content.anchoredPosition : Vector2.zero;
        }

        /// <summary>Moves the content by the pointer's movement since the drag began, on the allowed axes.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData == null || !IsActive() || m_Content == null) return;
            Vector2 move = eventData.position - m_PointerStart;
            Vector2 pos = m_ContentStart;
            if (m_Horizontal) pos.x += move.x;
            if (m_Vertical) pos.y += move.y;
            m_Content.anchoredPosition = pos;
        }

        /// <summary>Ends the drag.</summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
