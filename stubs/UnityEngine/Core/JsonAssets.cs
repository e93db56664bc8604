// Part of the Unity stand-in: builds prefabs and table objects from the JSON files under Resources/ (format in Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Reads a Resources JSON file into a prefab (GameObject asset) or a table object.</summary>
    internal static class JsonAssets
    {
        const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A component whose fields are set once the whole prefab exists (so that refs resolve).</summary>
        sealed class PendingFields
        {
            public object target;
            public JsonElement fields;
        }

        /// <summary>
        /// Unity loads prefabs and other assets from its own serialized asset data, while this stub
        /// parses JSON text instead. The text becomes a prefab when it has "components" or
        /// "children", or when it has no "type"; otherwise it becomes a table object of the named
        /// type.
        /// </summary>
        internal static Object Read(string json, string name)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object) throw new FormatException("the file does not hold a JSON object");
                if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _) || !root.TryGetProperty("type", out _))
                    return ReadPrefab(root, name);
                return ReadTable(root, name);
            }
        }

        static Object ReadTable(JsonElement root, string name)
        {
            string typeName = root.GetProperty("type").GetString();
            Type type = TypeFinder.Find(typeName);
            if (type == null || !typeof(Object).IsAssignableFrom(type)) throw new FormatException("unknown object type " + typeName);
            Object obj = (Object)ObjectCloner.CreateBlank(type);
            obj.name = name;
            JsonElement fields;
            if (root.TryGetProperty("fields", out fields)) SetMembers(obj, fields, null);
            else
            {
                foreach (JsonProperty p in root.EnumerateObject())
                    if (p.Name != "type") SetMember(obj, p.Name, p.Value, null);
            }
            return obj;
        }

        static GameObject ReadPrefab(JsonElement root, string name)
        {
            List<PendingFields> pending = new List<PendingFields>();
            GameObject prefab;
            Engine.BeginAssets();
            try
            {
                prefab = Build(root, name, null, pending);
                foreach (PendingFields p in pending) SetMembers(p.target, p.fields, prefab);
            }
            finally
            {
                Engine.EndAssets();
            }
            return prefab;
        }

        static GameObject Build(JsonElement e, string defaultName, Transform parent, List<PendingFields> pending)
        {
            JsonElement v;
            string name = e.TryGetProperty("name", out v) ? v.GetString() : defaultName;
            GameObject go = new GameObject(name ?? "GameObject");
            if (e.TryGetProperty("rect", out v) && v.ValueKind == JsonValueKind.True) Engine.AddComponent(go, typeof(RectTransform), false);
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.m_Children.Add(go.m_Transform);
            }
            if (e.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
            if (e.TryGetProperty("layer", out v)) go.m_Layer = v.GetInt32();
            if (e.TryGetProperty("tag", out v)) go.m_Tag = v.GetString();
            if (e.TryGetProperty("position", out v)) go.m_Transform.m_LocalPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out v)) go.m_Transform.m_LocalRotation = (Quaternion)Convert(v, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out v)) go.m_Transform.m_LocalScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement ce in v.EnumerateArray())
                {
                    string typeName = ce.ValueKind == JsonValueKind.String ? ce.GetString() : ce.GetProperty("type").GetString();
                    Type type = TypeFinder.Find(typeName);
                    if (type == null)
                    {
                        Debug.LogWarning("Resources: unknown component type " + typeName + " in prefab " + name);
                        continue;
                    }
                    Component c = Engine.AddComponent(go, type, true);
                    if (c == null || ce.ValueKind != JsonValueKind.Object) continue;
                    JsonElement f;
                    if (ce.TryGetProperty("enabled", out f) && c is Behaviour) ((Behaviour)c).m_Enabled = f.GetBoolean();
                    if (ce.TryGetProperty("fields", out f)) pending.Add(new PendingFields { target = c, fields = f.Clone() });
                }
            }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement ch in v.EnumerateArray()) Build(ch, "GameObject", go.m_Transform, pending);
            return go;
        }

        static void SetMembers(object target, JsonElement fields, GameObject prefab)
        {
            foreach (JsonProperty p in fields.EnumerateObject()) SetMember(target, p.Name, p.Value, prefab);
        }

        /// <summary>Sets a field (or else a property with a setter) of the target, searching base classes too.</summary>
        static void SetMember(object target, string member, JsonElement value, GameObject prefab)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, MemberFlags | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsLiteral)
                {
                    Component owner = target as Component;
                    if (owner != null && value.ValueKind == JsonValueKind.Null && typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        if (owner.m_KeepNull == null) owner.m_KeepNull = new HashSet<string>();
                        owner.m_KeepNull.Add(member);
                    }
                    f.SetValue(target, Convert(value, f.FieldType, prefab));
                    return;
                }
                PropertyInfo p = t.GetProperty(member, MemberFlags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, prefab));
                    return;
                }
            }
            Debug.LogWarning("Resources: " + target.GetType().Name + " has no member " + member);
        }

        /// <summary>Converts a JSON value to the given type (see Resources for the forms).</summary>
        /// <summary>The Dictionary&lt;,&gt; a type is or derives from (the game's serializable tables subclass it), else null.</summary>
        internal static Type DictionaryBase(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return t;
            return null;
        }

        internal static object Convert(JsonElement v, Type type, GameObject prefab)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null) return Convert(v, nullable, prefab);
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
            if (type.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.String) return Enum.Parse(type, v.GetString(), true);
                return Enum.ToObject(type, v.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (v.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(v.GetString(), type, CultureInfo.InvariantCulture);
                return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type)) return ConvertReference(v, type, prefab);
            if (type == typeof(Quaternion) && v.ValueKind == JsonValueKind.Array && v.GetArrayLength() == 3)
            {
                return Quaternion.Euler(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
            }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array arr = Array.CreateInstance(et, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray()) arr.SetValue(Convert(item, et, prefab), i++);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, et, prefab));
                return list;
            }
            Type dictType = DictionaryBase(type);
            if (dictType != null)
            {
                Type[] args = dictType.GetGenericArguments();
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    object key = args[0] == typeof(string) ? p.Name
                        : args[0].IsEnum ? Enum.Parse(args[0], p.Name, true)
                        : System.Convert.ChangeType(p.Name, args[0], CultureInfo.InvariantCulture);
                    dict[key] = Convert(p.Value, args[1], prefab);
                }
                return dict;
            }
            object obj = ObjectCloner.CreateBlank(type);
            if (v.ValueKind == JsonValueKind.Array)
            {
                // Vectors, colours and other float structs: the elements fill the public fields in order.
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    if (i >= fields.Length) break;
                    fields[i].SetValue(obj, Convert(item, fields[i].FieldType, prefab));
                    i++;
                }
                return obj;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, prefab);
                return obj;
            }
            throw new FormatException("cannot read " + v.GetRawText() + " as " + type.Name);
        }

        static object ConvertReference(JsonElement v, Type type, GameObject prefab)
        {
            JsonElement inner;
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out inner))
            {
                if (prefab == null) return null;
                string path = inner.GetString() ?? "";
                Transform t = path.Length == 0 || path == "." ? prefab.m_Transform : prefab.m_Transform.Find(path);
                if (t == null)
                {
                    Debug.LogWarning("Resources: no object at " + path + " in prefab " + prefab.name);
                    return null;
                }
                if (type == typeof(GameObject) || type == typeof(Object)) return t.m_GameObject;
                Component c = t.m_GameObject.GetComponent(type);
                if (c == null && typeof(Component).IsAssignableFrom(type)) c = Engine.AddComponent(t.m_GameObject, type, true);
                return c;
            }
            string asset = null;
            if (v.ValueKind == JsonValueKind.String) asset = v.GetString();
            else if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out inner)) asset = inner.GetString();
            if (asset == null) throw new FormatException("cannot read " + v.GetRawText() + " as " + type.Name);
            return Resources.Load(asset, type);
        }
    }
}
