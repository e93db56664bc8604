// Stand-in for UnityEngine.Handheld, TouchScreenKeyboard and the Android bridge classes: phone features, absent on this Linux player.
using System;

namespace UnityEngine
{
    /// <summary>How a full-screen movie reacts to input.</summary>
    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    /// <summary>Phone functions: logged, nothing to play or shake headless.</summary>
    public class Handheld
    {
        public static void Vibrate() { }

        /// <summary>Plays a movie: headless it is logged and over at once.</summary>
        public static bool PlayFullScreenMovie(string path) { Debug.Log("Handheld.PlayFullScreenMovie: " + path); return true; }

        public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path); }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path); }
    }

    /// <summary>Kinds of on-screen keyboard.</summary>
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7
    }

    /// <summary>The on-screen keyboard: not supported on this player.</summary>
    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard(string text) { this.text = text; }

        public static bool isSupported { get { return false; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            TouchScreenKeyboard k = new TouchScreenKeyboard(text);
            k.done = true;
            return k;
        }

        public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }

        public string text { get; set; }

        public bool active { get; set; }

        public bool done { get; private set; }

        public bool wasCanceled { get; private set; }
    }

    /// <summary>A Java Runnable for the Android bridge.</summary>
    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// A Java object of the Android bridge. There is no Java VM on this Linux player: calls are logged and
    /// return default values, as the scripts only reach them on Android.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            Debug.LogWarning("AndroidJavaObject " + className + ": no Java VM on this platform.");
        }

        public void Call(string methodName, params object[] args) { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

        public void CallStatic(string methodName, params object[] args) { }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }

        public void Set<FieldType>(string fieldName, FieldType val) { }

        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

        public void SetStatic<FieldType>(string fieldName, FieldType val) { }

        public void Dispose() { }

        public override string ToString() { return m_ClassName; }
    }

    /// <summary>A Java class of the Android bridge (see AndroidJavaObject).</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
