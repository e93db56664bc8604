// Stand-in for UnityEngine.SceneManagement.SceneManager: scene loading through the player's scene table.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>
    /// Loads scenes: a load asked for during a frame happens at the end of that frame; it destroys the root
    /// objects not kept by DontDestroyOnLoad and builds the new scene's roots with the builder the player
    /// registered for that name (<see cref="EngineLoop.RegisterScene"/>).
    /// </summary>
    public class SceneManager
    {
        sealed class PendingLoad
        {
            public string name;
            public AsyncOperation operation;
        }

        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();

        public static int sceneCount { get { return 1; } }

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneName); }

        public static Scene GetSceneByName(string name)
        {
            return name == Engine.ActiveSceneName ? new Scene(name) : new Scene(null);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(EngineLoop.SceneNameByIndex(sceneBuildIndex)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        /// <summary>Loads the scene at the end of this frame; the operation is done from then on.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(EngineLoop.SceneNameByIndex(sceneBuildIndex)); }

        static AsyncOperation Queue(string sceneName)
        {
            PendingLoad p = new PendingLoad();
            p.name = sceneName;
            p.operation = new AsyncOperation();
            p.operation.m_Progress = 0.1f;
            s_Pending.Add(p);
            return p.operation;
        }

        /// <summary>Raised after a scene has been loaded.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Runs the loads asked for (end of frame).</summary>
        internal static void ProcessPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                PendingLoad p = s_Pending[0];
                s_Pending.RemoveAt(0);
                LoadNow(p.name);
                p.operation.Complete();
            }
        }

        /// <summary>Replaces the scene at once: destroys the roots not kept, then builds the new scene's roots.</summary>
        internal static void LoadNow(string sceneName)
        {
            foreach (GameObject root in Engine.Roots())
                if (!root.m_DontDestroyOnLoad) Engine.DestroyNow(root);
            Engine.ProcessDestroys();
            Engine.ActiveSceneName = sceneName;
            Time.MarkLevelLoad();
            EngineLoop.BuildScene(sceneName);
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null) handler(new Scene(sceneName), LoadSceneMode.Single);
        }
    }
}
