// Stand-in for UnityEngine.UI.Scrollbar: a scroll position and handle size, held between 0 and 1.
namespace UnityEngine.UI
{
    /// <summary>A scrollbar: position (value) and handle size, each between 0 and 1.</summary>
    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;

        protected Scrollbar() { }

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
