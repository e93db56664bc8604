// Part of the Unity stand-in: Instantiate's deep clone of a hierarchy or an asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones like Instantiate: the whole GameObject hierarchy with its components; serialized fields are
    /// copied (engine types: all their fields; game scripts: public or [SerializeField] ones, as Unity
    /// serializes them) and references to objects inside the clone are remapped to the copies.
    /// </summary>
    internal static class ObjectCloner
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        sealed class RefComparer : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Pose? pose)
        {
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp != null) srcGo = srcComp.m_GameObject;
            if (srcGo == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
            GameObject clone;
            Engine.Suspend();
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                clone = CreateTree(srcGo, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
                clone.name = srcGo.name + "(Clone)";
                Transform ct = clone.m_Transform, st = srcGo.m_Transform;
                if (parent != null)
                {
                    if (pose.HasValue)
                    {
                        ct.SetParent(parent, false);
                        ct.position = pose.Value.position;
                        ct.rotation = pose.Value.rotation;
                    }
                    else if (worldSpace)
                    {
                        ct.SetParent(parent, false);
                        ct.position = st.position;
                        ct.rotation = st.rotation;
                    }
                    else ct.SetParent(parent, false);
                }
                else if (pose.HasValue)
                {
                    ct.m_LocalPosition = pose.Value.position;
                    ct.m_LocalRotation = pose.Value.rotation;
                }
                else if (st.m_Parent != null)
                {
                    ct.m_LocalPosition = st.position;
                    ct.m_LocalRotation = st.rotation;
                    ct.m_LocalScale = st.lossyScale;
                }
                foreach (KeyValuePair<Component, Component> p in pairs)
                    if (!clone.m_IsAsset) Engine.DeferFill(p.Value);
                if (!clone.m_IsAsset) Engine.DeferRefresh(clone);
            }
            finally
            {
                Engine.Resume();
            }
            if (srcComp != null)
            {
                Object mapped;
                return map.TryGetValue(srcComp, out mapped) ? mapped : null;
            }
            return clone;
        }

        /// <summary>Creates the copy's objects, transforms and (still blank) components, recording source→copy.</summary>
        static GameObject CreateTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            go.m_AutoAddComponents = src.m_AutoAddComponents;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform st = src.m_Transform;
            if (st is RectTransform) Engine.AddComponent(go, typeof(RectTransform), false);
            Transform ct = go.m_Transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            RectTransform srt = st as RectTransform, crt = ct as RectTransform;
            if (srt != null && crt != null)
            {
                crt.m_AnchorMin = srt.m_AnchorMin;
                crt.m_AnchorMax = srt.m_AnchorMax;
                crt.m_SizeDelta = srt.m_SizeDelta;
                crt.m_Pivot = srt.m_Pivot;
            }
            map[st] = ct;
            foreach (Component sc in src.m_Components)
            {
                if (sc is Transform || sc.m_Destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                cc.m_GameObject = go;
                cc.hideFlags = sc.hideFlags;
                cc.m_KeepNull = sc.m_KeepNull;
                Behaviour sb = sc as Behaviour;
                if (sb != null) ((Behaviour)cc).m_Enabled = sb.m_Enabled;
                go.m_Components.Add(cc);
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null) Engine.RegisterScript(mb);
                map[sc] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(sc, cc));
            }
            foreach (Transform child in st.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = CreateTree(child.m_GameObject, map, pairs);
                cg.m_Transform.m_Parent = ct;
                ct.m_Children.Add(cg.m_Transform);
            }
            foreach (Transform child in st.m_Attached)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = CreateTree(child.m_GameObject, map, pairs);
                Engine.Attach(ct, cg.m_Transform);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)CreateBlank(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object>(new RefComparer()));
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            return copy;
        }

        /// <summary>A new object of the type, through its parameterless constructor if it has one.</summary>
        internal static object CreateBlank(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                object o = RuntimeHelpers.GetUninitializedObject(type);
                Object uo = o as Object;
                if (uo != null) uo.EnsureInstanceID();
                return o;
            }
        }

        static bool IsSerializedField(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (engineType) return true;
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        /// <summary>Whether Unity's serializer keeps values of this type.</summary>
        internal static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Assembly == s_Engine) return !typeof(Delegate).IsAssignableFrom(t);
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Copies the serialized fields of src into dst, remapping references through map.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (!IsSerializedField(f, engineType)) continue;
                    object value = f.GetValue(src);
                    f.SetValue(dst, CloneValue(value, map, engineType, 0));
                }
            }
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, bool engineOwner, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if (uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = value.GetType();
            // A struct, like every other value type, is returned as it is, so Object references
            // inside it still point into the source hierarchy and arrays or lists inside it are
            // shared with the source; Unity instead copies a serializable struct's fields through
            // its serializer and remaps its references to the copies.
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (depth > 8) return value;
            Array arr = value as Array;
            if (arr != null)
            {
                if (arr.Rank != 1) return value;
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, engineOwner, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t, list.Count);
                foreach (object item in list) copy.Add(CloneValue(item, map, engineOwner, depth + 1));
                return copy;
            }
            if (JsonAssets.DictionaryBase(t) != null)
            {
                IDictionary dict = (IDictionary)value;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CloneValue(e.Value, map, engineOwner, depth + 1);
                return copy;
            }
            Delegate del = value as Delegate;
            if (del != null) return RemapDelegate(del, map);
            if (t.Assembly == s_Engine || (t.IsDefined(typeof(SerializableAttribute), false) && IsSerializableType(t, 0)))
            {
                object copy = CreateBlank(t);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    bool engineType = bt.Assembly == s_Engine;
                    foreach (FieldInfo f in bt.GetFields(FieldFlags))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!engineType && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))) continue;
                        f.SetValue(copy, CloneValue(f.GetValue(value), map, engineType, depth + 1));
                    }
                }
                return copy;
            }
            return value;
        }

        /// <summary>A delegate whose targets inside the clone point at their copies.</summary>
        static Delegate RemapDelegate(Delegate del, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate d in del.GetInvocationList())
            {
                Delegate part = d;
                Object target = d.Target as Object;
                Object mapped;
                if (target != null && map.TryGetValue(target, out mapped))
                    part = Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                result = Delegate.Combine(result, part);
            }
            return result;
        }
    }
}
