// The Unity stand-in's driver: what the player program calls to load scenes, run frames and find live objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Driver of the headless engine, used by the player program (not part of Unity's API):
    /// <list type="bullet">
    /// <item><see cref="RegisterScene"/> names a scene and the builder that creates its root objects
    /// (with their scripts, children and field wiring); messages wait until the builder has returned, then the
    /// new objects get Awake/OnEnable as in a loaded scene.</item>
    /// <item><see cref="LoadScene"/> loads a scene at once (the first one: call it before running frames).</item>
    /// <item><see cref="RunFrame()"/> runs one frame on the real clock (or <see cref="RunFrame(float)"/> with a given
    /// unscaled delta); <see cref="RunFor(float)"/> runs frames at the frame rate for some seconds of real time.</item>
    /// <item><see cref="ActiveObjects"/>, <see cref="Roots"/>, <see cref="FindScript{T}"/>, <see cref="PathOf"/> find live objects.</item>
    /// <item><see cref="PressKey"/>/<see cref="Click"/> feed input for the next frame.</item>
    /// </list>
    /// Paths: <see cref="PersistentDataPath"/>, <see cref="PlayerPrefsPath"/>, <see cref="ResourcesPath"/>.
    /// </summary>
    public static class EngineLoop
    {
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<string> s_SceneOrder = new List<string>();
        static bool s_RuntimeInitDone;

        /// <summary>Registers a scene: builder creates its root GameObjects (called each time the scene loads).</summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!s_Scenes.ContainsKey(name)) s_SceneOrder.Add(name);
            s_Scenes[name] = builder;
        }

        /// <summary>Registers a scene whose builder returns its root GameObjects.</summary>
        public static void RegisterScene(string name, Func<IEnumerable<GameObject>> builder)
        {
            RegisterScene(name, () => { builder(); });
        }

        static string s_PersistentDataPath;
        static string s_PlayerPrefsPath;
        static string s_ResourcesPath;

        /// <summary>Application.persistentDataPath: env UNITY_PERSISTENT_DATA_PATH, else "PersistentData" under the base directory.</summary>
        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = !string.IsNullOrEmpty(env) ? env : System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        /// <summary>The PlayerPrefs file: env UNITY_PLAYERPREFS_PATH, else PlayerPrefs.json in PersistentDataPath.</summary>
        public static string PlayerPrefsPath
        {
            get
            {
                if (s_PlayerPrefsPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH");
                    return !string.IsNullOrEmpty(env) ? env : System.IO.Path.Combine(PersistentDataPath, "PlayerPrefs.json");
                }
                return s_PlayerPrefsPath;
            }
            set
            {
                s_PlayerPrefsPath = value;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>The folder Resources.Load reads: env UNITY_RESOURCES_PATH, else "Resources" under the base directory.</summary>
        public static string ResourcesPath
        {
            get
            {
                if (s_ResourcesPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                    s_ResourcesPath = !string.IsNullOrEmpty(env) ? env : System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
                }
                return s_ResourcesPath;
            }
            set { s_ResourcesPath = value; }
        }

        /// <summary>Leaves a serialized reference field of a component empty: no blank placeholder is put there.</summary>
        public static void KeepNull(Component component, string field)
        {
            if (component.m_KeepNull == null) component.m_KeepNull = new HashSet<string>();
            component.m_KeepNull.Add(field);
        }

        /// <summary>Whether a scene of this name is registered.</summary>
        public static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }

        internal static string SceneNameByIndex(int index)
        {
            return index >= 0 && index < s_SceneOrder.Count ? s_SceneOrder[index] : "Scene" + index;
        }

        internal static int SceneIndex(string name) { return name == null ? -1 : s_SceneOrder.IndexOf(name); }

        /// <summary>Builds a scene's roots through its builder, holding messages back until it has returned.</summary>
        internal static void BuildScene(string name)
        {
            Action builder;
            if (!s_Scenes.TryGetValue(name, out builder))
            {
                Debug.LogWarning("Scene '" + name + "' is not in the scene table; it is loaded empty.");
                builder = null;
            }
            if (!s_RuntimeInitDone) RunRuntimeInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            Engine.Suspend();
            try
            {
                if (builder != null) builder();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.Resume();
            }
            if (!s_RuntimeInitDone)
            {
                s_RuntimeInitDone = true;
                RunRuntimeInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
            }
        }

        static readonly HashSet<RuntimeInitializeLoadType> s_InitRun = new HashSet<RuntimeInitializeLoadType>();

        /// <summary>Calls the static [RuntimeInitializeOnLoadMethod] methods of the loaded assemblies once.</summary>
        static void RunRuntimeInitializers(RuntimeInitializeLoadType when)
        {
            if (!s_InitRun.Add(when)) return;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                string an = asm.GetName().Name;
                if (an.StartsWith("System", StringComparison.Ordinal) || an.StartsWith("Microsoft", StringComparison.Ordinal)) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null) continue;
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a == null || a.loadType != when || m.GetParameters().Length != 0) continue;
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    }
                }
            }
        }

        /// <summary>Loads a scene at once (outside the frame loop: for the first scene).</summary>
        public static void LoadScene(string name) { SceneManager.LoadNow(name); }

        /// <summary>Runs one frame; time advances by the real time since the previous frame.</summary>
        public static void RunFrame() { Engine.RunFrame(null); }

        /// <summary>Runs one frame whose unscaled time step is deltaSeconds.</summary>
        public static void RunFrame(float deltaSeconds) { Engine.RunFrame(deltaSeconds); }

        /// <summary>Runs frames for the given seconds of real time at Application.targetFrameRate (30 when unset).</summary>
        public static void RunFor(float seconds)
        {
            RunFor(seconds, Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
        }

        /// <summary>Runs frames at framesPerSecond for the given seconds of real time (sleeping between frames); stops early on Application.Quit.</summary>
        public static void RunFor(float seconds, int framesPerSecond)
        {
            double frame = 1.0 / Math.Max(1, framesPerSecond);
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            double next = 0.0;
            while (sw.Elapsed.TotalSeconds < seconds && !QuitRequested)
            {
                Engine.RunFrame(null);
                next += frame;
                double wait = next - sw.Elapsed.TotalSeconds;
                if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Every live scene object that is active in the hierarchy, in creation order.</summary>
        public static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject go in Engine.LiveSceneObjects())
                if (go.activeInHierarchy) yield return go;
        }

        /// <summary>Every live scene object, active or not.</summary>
        public static IEnumerable<GameObject> AllObjects() { return Engine.LiveSceneObjects(); }

        /// <summary>The live root objects (the DontDestroyOnLoad ones included).</summary>
        public static GameObject[] Roots() { return Engine.Roots().ToArray(); }

        /// <summary>Live scripts of type T on active objects, enabled or not.</summary>
        public static List<T> FindScripts<T>() where T : class
        {
            return FindScripts(typeof(T)).ConvertAll(c => c as T);
        }

        /// <summary>Live components assignable to type on active objects.</summary>
        public static List<Component> FindScripts(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in Engine.LiveSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        /// <summary>The first live script of type T on an active object, or null.</summary>
        public static T FindScript<T>() where T : class
        {
            List<T> all = FindScripts<T>();
            return all.Count > 0 ? all[0] : null;
        }

        /// <summary>The object's path from its root ("Root/Child/Leaf").</summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent) path = t.m_GameObject.name + "/" + path;
            return path;
        }

        /// <summary>Set by Application.Quit: the player should stop running frames.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Number of coroutines running.</summary>
        public static int CoroutineCount { get { return Coroutines.Count; } }

        /// <summary>Presses a key for the next frame (GetKeyDown and GetKeyUp see it once).</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>A mouse click (button 0) at a screen position for the next frame.</summary>
        public static void Click(Vector3 screenPosition)
        {
            Input.SetMousePosition(screenPosition);
            Input.Press(KeyCode.Mouse0);
        }

        /// <summary>Sets a virtual input axis for the next frame.</summary>
        public static void SetAxis(string axisName, float value) { Input.SetAxis(axisName, value); }
    }
}
