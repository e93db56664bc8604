// Stand-in for UnityEngine.GUIStyle and UnityEngine.GUISkin: immediate-mode GUI styles, kept as values.
namespace UnityEngine
{
    /// <summary>Look of an immediate-mode GUI element (values only headless).</summary>
    public sealed class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>Copy of another style.</summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }

        public int fontSize { get; set; }

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public bool wordWrap { get; set; }
    }

    /// <summary>A set of GUI styles.</summary>
    public sealed class GUISkin : Object
    {
        GUIStyle m_Label = new GUIStyle();
        GUIStyle m_Button = new GUIStyle { alignment = TextAnchor.MiddleCenter };

        public GUIStyle label { get { return m_Label; } set { m_Label = value; } }

        public GUIStyle button { get { return m_Button; } set { m_Button = value; } }
    }
}
