// Stand-in for UnityEngine.Shader: a named shader; Find hands out one object per name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader known only by its name (headless there is no shader code).</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>Blank shader (a placeholder asset).</summary>
        public Shader() { }

        /// <summary>The shader of that name; every name is known headless, and the same object comes back each time.</summary>
        public static Shader Find(string name)
        {
            if (name == null)
                return null;
            Shader s;
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out s) || s == null)
                {
                    s = new Shader();
                    s.name = name;
                    s_Shaders[name] = s;
                }
            }
            return s;
        }
    }
}
