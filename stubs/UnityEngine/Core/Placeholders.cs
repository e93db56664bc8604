// Part of the Unity stand-in: blank placeholders for serialized references that a scene or prefab would have wired.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fills a game script's null serialized reference fields (public or [SerializeField], of UnityEngine.Object
    /// types) with blank placeholders, as a loaded scene would hand them: a GameObject/Transform/component field
    /// gets a blank object hanging under the script's object (it follows that object's active state and life
    /// but is not counted among its children); a field of a game script type that already lives exactly once
    /// in the scene (and is not the script itself) gets that one; a blank script of that type whose Awake throws cannot be
    /// what a prefab holds (it needs what the game gives such objects when it makes them itself, as a fighter's data), so its
    /// object is dropped again and the field stays null, as a prefab leaves a link the game sets; an asset field (Sprite, AudioClip, Material...) gets a blank asset named
    /// after the field. Unset serialized arrays and lists are empty, and serializable class fields are created, as Unity's serializer leaves them
    /// (on placeholders made for placeholders too, where the reference fields stay null).
    /// </summary>
    internal static class Placeholders
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 2;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        /// <summary>Fills the component's null reference fields; depth counts placeholders made for placeholders.</summary>
        internal static void Fill(Component c, int depth)
        {
            Type type = c.GetType();
            if (type.Assembly == s_Engine || c.m_GameObject == null) return;
            try
            {
                for (Type t = type; t != null && t.Assembly != s_Engine; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(FieldFlags))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        Type ft = f.FieldType;
                        if ((ft.IsArray && ft.GetArrayRank() == 1) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        {
                            // Nor a serialized array or list: unset, it is empty.
                            if (ReferenceEquals(f.GetValue(c), null)) f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                            continue;
                        }
                        if (IsSerializableClass(ft))
                        {
                            // Unity's serializer never leaves a serializable class field null.
                            if (ReferenceEquals(f.GetValue(c), null)) f.SetValue(c, Activator.CreateInstance(ft));
                            continue;
                        }
                        if (depth >= MaxDepth || !typeof(Object).IsAssignableFrom(ft) || ft == typeof(Object)) continue;
                        if (!ReferenceEquals(f.GetValue(c), null)) continue;
                        if (c.m_KeepNull != null && c.m_KeepNull.Contains(f.Name)) continue;
                        // A game script's reference is left as wired (a scene or prefab leaves it null when the game sets it
                        // itself); only a blank placeholder prefab, which stands for a prefab not here, gets them filled.
                        if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly != s_Engine && !c.m_GameObject.m_AutoAddComponents) continue;
                        Object ph = Make(ft, f, c, depth);
                        if (!ReferenceEquals(ph, null)) f.SetValue(c, ph);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsArray && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static Object Make(Type ft, FieldInfo field, Component owner, int depth)
        {
            string fieldName = field.Name;
            if (ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) return null;
            if (ft == typeof(GameObject)) return NewObject(fieldName, owner);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.Assembly != s_Engine)
                {
                    Object existing = SingleLiveInstance(ft);
                    if (existing != null && !ReferenceEquals(existing, owner)) return existing;
                }
                GameObject go = NewObject(fieldName, owner);
                go.m_PlaceholderDepth = depth + 1;
                if (ft.Assembly != s_Engine)
                {
                    go.m_PlaceholderOwner = owner;
                    go.m_PlaceholderField = field;
                }
                Component made = Engine.AddComponent(go, ft, false, depth + 1);
                return made == null || made.m_Destroyed ? null : made;
            }
            return Assets.CreateBlank(ft, fieldName);
        }

        /// <summary>A blank active object hanging under the owner's object.</summary>
        static GameObject NewObject(string name, Component owner)
        {
            GameObject ownerGo = owner.m_GameObject;
            GameObject go;
            if (ownerGo.m_IsAsset)
            {
                Engine.BeginAssets();
                try { go = new GameObject(name); }
                finally { Engine.EndAssets(); }
            }
            else go = new GameObject(name);
            go.m_AutoAddComponents = true;
            go.m_Layer = ownerGo.m_Layer;
            if (ownerGo.m_Transform is RectTransform) Engine.AddComponent(go, typeof(RectTransform), false);
            Engine.Attach(ownerGo.m_Transform, go.m_Transform);
            return go;
        }

        /// <summary>
        /// A script on a blank object made for a game script reference threw in its Awake: such a blank one cannot be, so
        /// the object is dropped unawoken (no OnDestroy) and the field left null. True when dropped: the exception came from
        /// the stand-in's guess, not from the game, and is not logged.
        /// </summary>
        internal static bool DropUnwakeable(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (ReferenceEquals(go, null) || go.m_PlaceholderField == null) return false;
            if (go.m_Destroyed) return true;   // dropped already, by another script's Awake on it
            Component owner = go.m_PlaceholderOwner;
            if (owner != null && !owner.m_Destroyed)
            {
                Component linked = go.m_PlaceholderField.GetValue(owner) as Component;
                if (!ReferenceEquals(linked, null) && ReferenceEquals(linked.m_GameObject, go)) go.m_PlaceholderField.SetValue(owner, null);
            }
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour other = c as MonoBehaviour;
                if (other != null) other.m_Awoken = false;
            }
            Engine.DestroyNow(go);
            return true;
        }

        static Object SingleLiveInstance(Type t)
        {
            Component found = null;
            foreach (GameObject go in Engine.LiveSceneObjects())
            {
                if (go.m_AutoAddComponents) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c.m_Destroyed || c.GetType() != t) continue;
                    if (found != null) return null;
                    found = c;
                }
            }
            return found;
        }
    }
}
