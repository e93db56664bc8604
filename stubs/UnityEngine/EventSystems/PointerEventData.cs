// Stand-in for UnityEngine.EventSystems.PointerEventData: where a press or drag happens.
namespace UnityEngine.EventSystems
{
    /// <summary>Data of a pointer (touch or mouse) event.</summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Mouse button of the event.</summary>
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; } = -1;

        /// <summary>Current screen position.</summary>
        public Vector2 position { get; set; }

        /// <summary>Movement since the last event.</summary>
        public Vector2 delta { get; set; }

        /// <summary>Screen position of the press.</summary>
        public Vector2 pressPosition { get; set; }

        public InputButton button { get; set; }

        public int clickCount { get; set; }

        public float clickTime { get; set; }

        public bool dragging { get; set; }

        public bool eligibleForClick { get; set; }

        public GameObject pointerPress { get; set; }

        public GameObject pointerDrag { get; set; }
    }
}
