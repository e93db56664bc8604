using System;
using System.Collections.Generic;

/// <summary>
/// Enum member names, cached per value so that the animation and resource lookups that build
/// names every frame do not allocate a new string each time.
/// </summary>
public static class EnumNames
{
    private static class Cache<T> where T : struct, Enum
    {
        public static readonly Dictionary<T, string> Names = new Dictionary<T, string>();
    }

    /// <summary>The member name of value (its number when it names no member).</summary>
    public static string GetName<T>(this T value) where T : struct, Enum
    {
        string name;
        if (!Cache<T>.Names.TryGetValue(value, out name))
        {
            name = value.ToString();
            Cache<T>.Names[value] = name;
        }
        return name;
    }
}
