// Part of the Unity stand-in: the object registry, life cycle (Awake/OnEnable/OnDisable/OnDestroy), destruction and the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's inside: which scene objects and scripts live, when scripts get their messages,
    /// deferred destruction and one frame of the player loop. Driven through <see cref="EngineLoop"/>.
    /// </summary>
    internal static class Engine
    {
        /// <summary>
        /// Live scene objects and scripts are kept in static lists. Scripts get Awake, OnEnable,
        /// OnDisable and OnDestroy as their objects change state, and destruction is queued.
        /// RunFrame plays one frame. While Suspend is held, component setup and life-cycle messages
        /// wait in queues, and the outermost Resume drains them.
        /// </summary>
        static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<GameObject> s_DeferredRefresh = new List<GameObject>();
        static readonly List<Component> s_DeferredFill = new List<Component>();
        static int s_Suspend;
        static int s_CreatingAssets;
        static bool s_NeedCompact;

        /// <summary>Name of the active scene; new scene objects belong to it.</summary>
        internal static string ActiveSceneName = "";

        internal static bool CreatingAssets { get { return s_CreatingAssets > 0; } }

        /// <summary>Objects created until EndAssets are assets (prefabs): outside the scene, no messages.</summary>
        internal static void BeginAssets() { s_CreatingAssets++; }

        internal static void EndAssets() { s_CreatingAssets--; }

        /// <summary>Holds back messages and placeholder filling (while a scene or a clone is being built).</summary>
        internal static void Suspend() { s_Suspend++; }

        /// <summary>Ends a Suspend; the outermost one fills placeholders and sends the held-back messages.</summary>
        internal static void Resume()
        {
            if (--s_Suspend > 0) return;
            while (s_DeferredFill.Count > 0 || s_DeferredRefresh.Count > 0)
            {
                Component[] fill = s_DeferredFill.ToArray();
                s_DeferredFill.Clear();
                foreach (Component c in fill)
                    if (!c.m_Destroyed) Placeholders.Fill(c, 0);
                GameObject[] refresh = s_DeferredRefresh.ToArray();
                s_DeferredRefresh.Clear();
                foreach (GameObject go in refresh)
                    if (!go.m_Destroyed) RefreshHierarchy(go);
            }
        }

        /// <summary>Registers a script created outside AddComponent (by Instantiate).</summary>
        internal static void RegisterScript(MonoBehaviour mb)
        {
            if (!mb.m_GameObject.m_IsAsset) s_Scripts.Add(mb);
        }

        /// <summary>Queues placeholder filling for a new component (done when the outermost Suspend ends).</summary>
        internal static void DeferFill(Component c) { s_DeferredFill.Add(c); }

        /// <summary>Queues a life-cycle refresh of an object (done when the outermost Suspend ends).</summary>
        internal static void DeferRefresh(GameObject go)
        {
            if (!s_DeferredRefresh.Contains(go)) s_DeferredRefresh.Add(go);
        }

        internal static void Register(GameObject go)
        {
            if (go.m_IsAsset) return;
            go.m_SceneName = ActiveSceneName;
            s_SceneObjects.Add(go);
        }

        /// <summary>Live scene objects in creation order.</summary>
        internal static IEnumerable<GameObject> LiveSceneObjects()
        {
            for (int i = 0; i < s_SceneObjects.Count; i++)
            {
                GameObject go = s_SceneObjects[i];
                if (!go.m_Destroyed) yield return go;
            }
        }

        /// <summary>Live root objects of the scene in sibling order.</summary>
        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_SceneObjects)
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) roots.Add(go);
            return roots;
        }

        internal static int RootSiblingIndex(Transform t) { return Roots().IndexOf(t.m_GameObject); }

        // ---- components -------------------------------------------------------------------------------

        /// <summary>Adds a component; fillDepth is how deep in placeholder creation this happens (0: a normal add).</summary>
        internal static Component AddComponent(GameObject go, Type type, bool log, int fillDepth = 0)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
            {
                if (log) Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (go.m_Destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.m_Transform)) return go.m_Transform;
                if (type == typeof(RectTransform)) return MakeRectTransform(go);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && FindComponent(go, r) == null) AddComponent(go, r, log, fillDepth);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.m_IsAsset) s_Scripts.Add(mb);
            if (!go.m_IsAsset)
            {
                if (s_Suspend > 0) s_DeferredFill.Add(c);
                else Placeholders.Fill(c, fillDepth);
                RefreshComponent(c);
            }
            return c;
        }

        static Component FindComponent(GameObject go, Type type)
        {
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// <summary>GetComponent on a blank placeholder: adds the missing component the real object would hold.</summary>
        internal static Component AutoAdd(GameObject go, Type type)
        {
            if (go.m_Destroyed || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface) return null;
            return AddComponent(go, type, false, go.m_PlaceholderDepth);
        }

        /// <summary>Replaces a GameObject's plain Transform by a RectTransform with the same values and place.</summary>
        static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            rt.m_IsAttached = old.m_IsAttached;
            if (old.m_Parent != null)
            {
                List<Transform> list = old.m_IsAttached ? old.m_Parent.m_Attached : old.m_Parent.m_Children;
                int i = list.IndexOf(old);
                if (i >= 0) list[i] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            foreach (Transform child in old.m_Attached)
            {
                child.m_Parent = rt;
                rt.m_Attached.Add(child);
            }
            old.m_Children.Clear();
            old.m_Attached.Clear();
            int index = go.m_Components.IndexOf(old);
            go.m_Components[index] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        // ---- life cycle -------------------------------------------------------------------------------

        static bool IsLive(GameObject go) { return !go.m_IsAsset && !go.m_Destroyed && go.activeInHierarchy; }

        /// <summary>Brings every script on the object and below it in line with its active state.</summary>
        internal static void RefreshHierarchy(GameObject go)
        {
            if (go.m_Destroyed || go.m_IsAsset) return;
            if (s_Suspend > 0)
            {
                if (!s_DeferredRefresh.Contains(go)) s_DeferredRefresh.Add(go);
                return;
            }
            foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
            Transform t = go.m_Transform;
            foreach (Transform child in t.m_Children.ToArray())
                if (child.m_Parent == t) RefreshHierarchy(child.m_GameObject);
            foreach (Transform child in t.m_Attached.ToArray())
                if (child.m_Parent == t) RefreshHierarchy(child.m_GameObject);
        }

        /// <summary>
        /// Sends what a script is owed: Awake once its object is active, OnEnable when it becomes active and
        /// enabled, OnDisable when it stops being so; stops its coroutines when its object goes inactive.
        /// </summary>
        internal static void RefreshComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (go == null || go.m_IsAsset) return;
            if (s_Suspend > 0)
            {
                if (!s_DeferredRefresh.Contains(go)) s_DeferredRefresh.Add(go);
                return;
            }
            if (!mb.m_Awoken && IsLive(go))
            {
                mb.m_Awoken = true;
                Messages.SendLifecycle(mb, "Awake");
                if (mb.m_Destroyed) return;
            }
            bool shouldEnable = mb.m_Enabled && mb.m_Awoken && IsLive(go) && !mb.m_Destroyed;
            if (shouldEnable && !mb.m_EnableSent)
            {
                mb.m_EnableSent = true;
                Messages.SendLifecycle(mb, "OnEnable");
            }
            else if (!shouldEnable && mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Messages.SendLifecycle(mb, "OnDisable");
            }
            if (!IsLive(go)) Coroutines.StopAll(mb);
        }

        // ---- hierarchy --------------------------------------------------------------------------------

        /// <summary>Moves t under parent (or to the root) and updates the scripts' active state.</summary>
        internal static void Reparent(Transform t, Transform parent)
        {
            Transform old = t.m_Parent;
            GameObject oldRoot = t.root.m_GameObject;
            if (old != null)
            {
                if (t.m_IsAttached) old.m_Attached.Remove(t);
                else old.m_Children.Remove(t);
            }
            t.m_IsAttached = false;
            t.m_Parent = parent;
            GameObject go = t.m_GameObject;
            if (parent != null) parent.m_Children.Add(t);
            else if (old != null)
            {
                // A new root stays in the scene of its former root and goes last.
                go.m_DontDestroyOnLoad = oldRoot.m_DontDestroyOnLoad;
                go.m_SceneName = oldRoot.m_SceneName;
                int i = s_SceneObjects.IndexOf(go);
                if (i >= 0)
                {
                    s_SceneObjects.RemoveAt(i);
                    s_SceneObjects.Add(go);
                }
            }
            RefreshHierarchy(go);
        }

        /// <summary>Hangs a placeholder object under owner without making it a counted child.</summary>
        internal static void Attach(Transform owner, Transform placeholder)
        {
            placeholder.m_Parent = owner;
            placeholder.m_IsAttached = true;
            owner.m_Attached.Add(placeholder);
        }

        // ---- destruction ------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
                return;
            }
            if (obj.m_PendingDestroy) return;
            obj.m_PendingDestroy = true;
            s_DestroyQueue.Add(obj);
        }

        /// <summary>Destroys what Destroy asked for (now due).</summary>
        internal static void ProcessDestroys()
        {
            if (s_TimedDestroy.Count > 0)
            {
                float now = Time.time;
                for (int i = 0; i < s_TimedDestroy.Count; i++)
                {
                    if (s_TimedDestroy[i].Key <= now)
                    {
                        ScheduleDestroy(s_TimedDestroy[i].Value, 0f);
                        s_TimedDestroy.RemoveAt(i);
                        i--;
                    }
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                obj.m_PendingDestroy = false;
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) SendDestroyMessages(mb);
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                s_NeedCompact = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        static void SendDestroyMessages(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            Coroutines.StopAll(mb);
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Messages.SendLifecycle(mb, "OnDisable");
            }
            if (mb.m_Awoken)
            {
                mb.m_Awoken = false;
                Messages.SendLifecycle(mb, "OnDestroy");
            }
            Coroutines.StopAll(mb);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            go.m_PendingDestroy = true;
            SendDestroyMessagesTree(go);
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                if (t.m_IsAttached) t.m_Parent.m_Attached.Remove(t);
                else t.m_Parent.m_Children.Remove(t);
            }
            MarkDestroyed(go);
            s_NeedCompact = true;
        }

        static void SendDestroyMessagesTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_EnableSent)
                {
                    mb.m_EnableSent = false;
                    Coroutines.StopAll(mb);
                    Messages.SendLifecycle(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) SendDestroyMessagesTree(child.m_GameObject);
            foreach (Transform child in go.m_Transform.m_Attached.ToArray()) SendDestroyMessagesTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) SendDestroyMessages(mb);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) MarkDestroyed(child.m_GameObject);
            foreach (Transform child in go.m_Transform.m_Attached.ToArray()) MarkDestroyed(child.m_GameObject);
        }

        static void Compact()
        {
            if (!s_NeedCompact) return;
            s_NeedCompact = false;
            s_SceneObjects.RemoveAll(go => go.m_Destroyed);
            s_Scripts.RemoveAll(mb => mb.m_Destroyed);
        }

        // ---- finding ----------------------------------------------------------------------------------

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in LiveSceneObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool rootOnly = name[0] == '/';
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? "" : path.Substring(slash + 1);
            foreach (GameObject go in LiveSceneObjects())
            {
                if (go.name != first || (rootOnly && go.m_Transform.m_Parent != null)) continue;
                Transform t = rest.Length == 0 ? go.m_Transform : go.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }

        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in LiveSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.m_Enabled) continue;
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        /// <summary>Live scripts (MonoBehaviours) of scene objects in creation order.</summary>
        internal static IEnumerable<MonoBehaviour> LiveScripts()
        {
            for (int i = 0; i < s_Scripts.Count; i++)
            {
                MonoBehaviour mb = s_Scripts[i];
                if (!mb.m_Destroyed) yield return mb;
            }
        }

        // ---- the frame --------------------------------------------------------------------------------

        static void CallAll(string message)
        {
            MonoBehaviour[] scripts = s_Scripts.ToArray();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.m_Destroyed || !mb.m_EnableSent || !mb.m_Started) continue;
                Messages.SendLifecycle(mb, message);
            }
        }

        static void CallStarts()
        {
            MonoBehaviour[] scripts = s_Scripts.ToArray();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb.m_Destroyed || !mb.m_EnableSent || mb.m_Started) continue;
                mb.m_Started = true;
                Messages.SendLifecycle(mb, "Start");
            }
        }

        /// <summary>
        /// One frame: time, fixed steps (FixedUpdate), Start of new scripts, Update, coroutines, LateUpdate,
        /// end-of-frame coroutines, destruction, then pending scene loads.
        /// </summary>
        internal static void RunFrame(float? unscaledDelta)
        {
            Time.BeginFrame(unscaledDelta);
            int steps = 0;
            // This stub runs at most 8 fixed steps per frame, unlike Unity, which limits the
            // catch-up through Time.maximumDeltaTime.
            while (Time.FixedStepDue && steps < 8)
            {
                Time.StepFixed();
                Time.s_InFixedUpdate = true;
                try
                {
                    CallAll("FixedUpdate");
                    Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedUpdate = false;
                }
                steps++;
            }
            while (Time.FixedStepDue) Time.StepFixed();
            CallStarts();
            CallAll("Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            CallAll("LateUpdate");
            // End-of-frame coroutines resume right after LateUpdate with no rendering in between,
            // unlike Unity, which resumes them after every camera and GUI has rendered.
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            Input.EndFrame();
            ProcessDestroys();
            SceneManagement.SceneManager.ProcessPendingLoads();
            ProcessDestroys();
            Compact();
        }
    }
}
