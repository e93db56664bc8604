// Part of the Unity stand-in: a component lookup for the UI code that, unlike GetComponent on a blank placeholder, never adds one.
namespace UnityEngine.UI
{
    /// <summary>Finds a component already on an object without auto-adding it.</summary>
    internal static class ComponentLookup
    {
        internal static T Existing<T>(GameObject go) where T : Component
        {
            if (go == null) return null;
            foreach (Component c in go.m_Components)
            {
                T t = c as T;
                if (t != null && !t.m_Destroyed) return t;
            }
            return null;
        }
    }
}
