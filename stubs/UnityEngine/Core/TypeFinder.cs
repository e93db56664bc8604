// Part of the Unity stand-in: finds script and asset types by class name (for GetComponent(string) and data files).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Looks up a type by full or simple name in the loaded assemblies, game types before engine types.</summary>
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Cache)
            {
                Type found;
                if (s_Cache.TryGetValue(name, out found)) return found;
                found = Search(name);
                if (found == null && LoadReferencedAssemblies()) found = Search(name);
                if (found != null) s_Cache[name] = found;
                return found;
            }
        }

        static bool s_ReferencesLoaded;

        /// <summary>Loads the assemblies the program references (the game's may not be loaded yet); true if it did.</summary>
        static bool LoadReferencedAssemblies()
        {
            if (s_ReferencesLoaded) return false;
            s_ReferencesLoaded = true;
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null) return false;
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>();
            queue.Enqueue(entry);
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (r.Name.StartsWith("System", StringComparison.Ordinal) || r.Name.StartsWith("Microsoft", StringComparison.Ordinal) || !seen.Add(r.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(r)); }
                    catch (Exception) { }
                }
            }
            return true;
        }

        static Type Search(string name)
        {
            Assembly engine = typeof(Object).Assembly;
            Type engineMatch = null, gameMatch = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                string an = asm.GetName().Name;
                if (an.StartsWith("System", StringComparison.Ordinal) || an.StartsWith("Microsoft", StringComparison.Ordinal) || an == "mscorlib" || an == "netstandard") continue;
                // Only the engine and the assemblies built on it hold scripts (a test host loads others with like names).
                if (asm != engine && !Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == engine.GetName().Name)) continue;
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null) continue;
                    if (t.FullName != name && t.Name != name) continue;
                    if (t.FullName == name && asm != engine) return t;
                    if (asm == engine)
                    {
                        if (engineMatch == null || t.FullName == name) engineMatch = t;
                    }
                    else if (gameMatch == null || (gameMatch.IsNested && !t.IsNested)) gameMatch = t;
                }
            }
            return gameMatch ?? engineMatch;
        }
    }
}
