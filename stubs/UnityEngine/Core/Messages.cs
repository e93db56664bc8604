// Part of the Unity stand-in: engine messages (Awake, Update, SendMessage...) called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Calls script methods by name, as the engine does: the method is looked up from the script's own
    /// class upwards (public or not) and the first one found is invoked once; a virtual one thereby runs its
    /// most derived override. A method returning IEnumerator is started as a coroutine.
    /// </summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The method a message of this name reaches on the type; argCount 0 or 1 (-1: either, preferring 0).</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero = m;
                    else if (n == 1) one = m;
                }
                if (argCount == 0) found = zero;
                else if (argCount == 1) found = one ?? zero;
                else found = zero ?? one;
                if (found != null) break;
            }
            s_Cache[key] = found;
            return found;
        }

        /// <summary>Sends an engine message (no argument) to a script; IEnumerator results run as coroutines.</summary>
        internal static void SendLifecycle(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m == null || m.GetParameters().Length != 0) return;
            Invoke(target, m, null);
        }

        /// <summary>Sends a message with an optional argument; false if the script has no such method.</summary>
        internal static bool Send(MonoBehaviour target, string name, object value, bool hasValue)
        {
            MethodInfo m = Find(target.GetType(), name, hasValue ? 1 : 0);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (value != null && !ps[0].ParameterType.IsInstanceOfType(value))
                {
                    Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the argument does not match.");
                    return true;
                }
                args = new object[] { value };
            }
            Invoke(target, m, args);
            return true;
        }

        static void Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                if (m.Name == "Awake" && Placeholders.DropUnwakeable(target)) return;
                Debug.LogException(e.InnerException ?? e, target);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && target.m_GameObject != null && target.m_GameObject.activeInHierarchy) Coroutines.Start(target, routine, m.Name);
        }

        /// <summary>
        /// SendMessage to every script on the object (disabled scripts too, as in Unity; nothing reaches an
        /// inactive object); true if any script has the method.
        /// </summary>
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            if (go.m_Destroyed || !go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Find(mb.GetType(), name, value != null ? 1 : -1);
                if (m == null) continue;
                received = true;
                Send(mb, name, value, m.GetParameters().Length == 1);
            }
            return received;
        }

        /// <summary>Calls the named coroutine method of a script (for StartCoroutine(string)).</summary>
        internal static IEnumerator InvokeForCoroutine(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, value != null ? 1 : 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            try
            {
                return m.Invoke(target, args) as IEnumerator;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }
    }
}
