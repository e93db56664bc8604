// Stand-in for UnityEngine.GUI, GUILayout and GUILayoutOption: the immediate-mode debug GUI. Headless
// nothing is shown, so labels draw nothing and buttons are never clicked.
namespace UnityEngine
{
    /// <summary>Immediate-mode GUI state: skin and drawing matrix.</summary>
    public class GUI
    {
        static GUISkin s_Skin;
        static Matrix4x4 s_Matrix = Matrix4x4.identity;

        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null) s_Skin = new GUISkin();
                return s_Skin;
            }
            set { s_Skin = value; }
        }

        public static Matrix4x4 matrix { get { return s_Matrix; } set { s_Matrix = value; } }
    }

    /// <summary>A size option of an automatically laid out GUI element.</summary>
    public sealed class GUILayoutOption
    {
        internal readonly bool m_IsWidth;
        internal readonly float m_Value;

        internal GUILayoutOption(bool isWidth, float value)
        {
            m_IsWidth = isWidth;
            m_Value = value;
        }
    }

    /// <summary>Automatically laid out GUI elements.</summary>
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }

        /// <summary>A button; false, as nobody can click it headless.</summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(true, width); }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption(false, height); }
    }
}
