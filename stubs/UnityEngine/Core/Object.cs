// Stand-in for UnityEngine.Object: identity, Unity's fake null, Instantiate (deep clone), Destroy and DontDestroyOnLoad.
using System;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine holds. A destroyed object compares equal to null and is false as a bool
    /// (Unity's "fake null"), though the C# reference stays valid.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceID;

        [NonSerialized] int m_InstanceID;
        [NonSerialized] string m_Name;
        [NonSerialized] HideFlags m_HideFlags;
        /// <summary>Set once the object has been destroyed: from then on it is fake null.</summary>
        [NonSerialized] internal bool m_Destroyed;
        /// <summary>Set by Destroy until the end-of-frame destruction happens.</summary>
        [NonSerialized] internal bool m_PendingDestroy;

        public Object()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
        }

        /// <summary>Gives an object made without its constructor an identity.</summary>
        internal void EnsureInstanceID()
        {
            if (m_InstanceID == 0) m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
        }

        /// <summary>The object's name (for components: the name of their GameObject).</summary>
        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name ?? ""; }
        internal virtual void SetName(string value) { m_Name = value; }

        public HideFlags hideFlags
        {
            get { return m_HideFlags; }
            set { m_HideFlags = value; }
        }

        public int GetInstanceID() { return m_InstanceID; }

        static bool IsNullOrDestroyed(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNullOrDestroyed(x), yNull = IsNullOrDestroyed(y);
            if (xNull && yNull) return true;
            if (xNull || yNull) return false;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        /// <summary>False for null and for destroyed objects.</summary>
        public static implicit operator bool(Object exists) { return !IsNullOrDestroyed(exists); }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override int GetHashCode() { return m_InstanceID; }

        public override string ToString() { return GetName() + " (" + GetType().FullName + ")"; }

        // ---- Instantiate -------------------------------------------------------------------------------

        /// <summary>Clones an object: a GameObject with its whole hierarchy and components, or a component's GameObject (returning the clone's matching component), or an asset.</summary>
        public static Object Instantiate(Object original)
        {
            CheckNull(original);
            return ObjectCloner.Clone(original, null, false, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            CheckNull(original);
            return ObjectCloner.Clone(original, null, false, new Pose(position, rotation));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            CheckNull(original);
            return ObjectCloner.Clone(original, parent, true, new Pose(position, rotation));
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            CheckNull(original);
            return ObjectCloner.Clone(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        static void CheckNull(Object original)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
        }

        // ---- Destroy -----------------------------------------------------------------------------------

        /// <summary>Destroys the object at the end of the current frame (or after t seconds of scaled time).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNullOrDestroyed(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Old name of Destroy.</summary>
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNullOrDestroyed(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>Keeps the object's root GameObject alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNullOrDestroyed(target)) return;
            GameObject go = target as GameObject;
            if (go == null)
            {
                Component c = target as Component;
                if (c != null) go = c.gameObject;
            }
            if (go == null) return;
            Transform root = go.transform.root;
            root.gameObject.m_DontDestroyOnLoad = true;
        }

        /// <summary>Every live object of a type (scene objects first, then loaded assets).</summary>
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] found = Engine.FindObjectsOfType(typeof(T));
            T[] res = new T[found.Length];
            for (int i = 0; i < found.Length; i++) res[i] = (T)found[i];
            return res;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = Engine.FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    /// <summary>A position and rotation handed to Instantiate.</summary>
    internal struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;
        public Pose(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
    }
}
