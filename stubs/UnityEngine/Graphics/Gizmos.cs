// Stand-in for UnityEngine.Gizmos: editor-only debug drawing; headless nothing is drawn.
namespace UnityEngine
{
    /// <summary>Scene-view debug drawing (editor only); the calls draw nothing headless, the colour is kept.</summary>
    public sealed class Gizmos
    {
        static Color s_Color = Color.white;

        public static Color color { get { return s_Color; } set { s_Color = value; } }

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
