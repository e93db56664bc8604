// Stand-in for UnityEngine.Debug: logging to the console.
using System;

namespace UnityEngine
{
    /// <summary>Console logging (Unity's Debug): everything goes to standard output, warnings and errors with a prefix.</summary>
    public class Debug
    {
        /// <summary>
        /// Each message is written as one line to standard output, under a lock, with a prefix for
        /// warnings, errors and exceptions.
        /// </summary>
        static readonly object s_Lock = new object();

        /// <summary>Whether Debug.isDebugBuild (true: a development player).</summary>
        public static bool isDebugBuild { get { return true; } }

        /// <summary>
        /// The context object is ignored here, unlike Unity, which uses it to highlight the object
        /// in the editor console.
        /// </summary>
        static void Write(string kind, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                Console.Out.WriteLine(kind == null ? text : kind + text);
            }
        }

        public static void Log(object message) { Write(null, message, null); }
        public static void Log(object message, Object context) { Write(null, message, context); }
        public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write("Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args), null); }
        public static void LogError(object message) { Write("Error: ", message, null); }
        public static void LogError(object message, Object context) { Write("Error: ", message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args), null); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception, context); }

        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", "", null); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message, null); }

        /// <summary>Draws a line in the scene view: nothing to draw headless.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which pauses the editor.
        /// </summary>
        public static void Break() { }
    }
}
