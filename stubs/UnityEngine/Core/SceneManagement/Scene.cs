// Stand-in for UnityEngine.SceneManagement.Scene: a handle on a loaded scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>A scene, known by its name.</summary>
    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name) { m_Name = name; }

        public string name { get { return m_Name; } }

        /// <summary>
        /// Only the active scene counts as loaded in this stub, while Unity reports every loaded
        /// scene as loaded, including scenes added additively.
        /// </summary>
        public bool isLoaded { get { return m_Name != null && m_Name == Engine.ActiveSceneName; } }

        public int buildIndex { get { return EngineLoop.SceneIndex(m_Name); } }

        public string path { get { return m_Name == null ? null : "Assets/Scenes/" + m_Name + ".unity"; } }

        public bool IsValid() { return m_Name != null; }

        /// <summary>The live root objects of this scene.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.Roots())
                if (go.m_SceneName == m_Name && !go.m_DontDestroyOnLoad) list.Add(go);
            return list.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Name == rhs.m_Name; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Name != rhs.m_Name; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Name == m_Name; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }
}
