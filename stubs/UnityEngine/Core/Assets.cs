// Part of the Unity stand-in: blank placeholder assets (Sprite, AudioClip, prefab...) named after their path or field.
using System;

namespace UnityEngine
{
    /// <summary>Creates blank assets of a requested type.</summary>
    internal static class Assets
    {
        /// <summary>A blank asset of the type with the name; a blank prefab (GameObject outside the scene) for GameObject or component types.</summary>
        internal static Object CreateBlank(Type type, string name)
        {
            if (type == null || type.IsAbstract || type.IsInterface || !typeof(Object).IsAssignableFrom(type))
                type = typeof(GameObject);
            if (type == typeof(Object)) type = typeof(GameObject);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go;
                Engine.BeginAssets();
                try
                {
                    go = new GameObject(name);
                    go.m_AutoAddComponents = true;
                }
                finally
                {
                    Engine.EndAssets();
                }
                if (type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return Engine.AddComponent(go, type, false);
                return go.GetComponent(type);
            }
            Object asset = (Object)ObjectCloner.CreateBlank(type);
            asset.name = name;
            return asset;
        }
    }
}
