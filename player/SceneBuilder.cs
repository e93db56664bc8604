using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One object of a scene in the scene table: its name, the scripts it carries (by class name, so
/// that the player builds while some game classes are not in the build yet), the fields wired on
/// them and its children.
/// </summary>
public sealed class SceneObject
{
    public readonly string Name;
    /// <summary>Class names of the scripts (and engine components) on the object.</summary>
    public readonly string[] Scripts;
    public bool Active = true;
    public string TagName;
    public readonly List<SceneObject> Children = new List<SceneObject>();
    /// <summary>Wired fields: name ("field" or "Script.field") and value (see <see cref="SceneBuilder"/>).</summary>
    public readonly List<KeyValuePair<string, object>> Fields = new List<KeyValuePair<string, object>>();
    /// <summary>Reference fields that are empty (None) in the saved scene.</summary>
    public readonly List<string> EmptyFields = new List<string>();
    /// <summary>When set, the only reference fields that are not empty: these and the wired ones (see <see cref="EmptyAllBut"/>).</summary>
    public string[] NonEmptyFields;

    public SceneObject(string name, string[] scripts)
    {
        Name = name;
        Scripts = scripts;
    }

    /// <summary>Wires a field (or settable property) of the first script that has it; "Script.field" picks the script.</summary>
    public SceneObject Set(string field, object value)
    {
        Fields.Add(new KeyValuePair<string, object>(field, value));
        return this;
    }

    /// <summary>Adds children.</summary>
    public SceneObject With(params SceneObject[] children)
    {
        Children.AddRange(children);
        return this;
    }

    /// <summary>
    /// These reference fields are empty (None) in the saved scene, as code fills them itself (a menu loaded on
    /// first use, a figure made in battle): they stay null instead of getting blank placeholders.
    /// </summary>
    public SceneObject Empty(params string[] fields)
    {
        EmptyFields.AddRange(fields);
        return this;
    }

    /// <summary>Every reference field of the object's scripts is empty in the saved scene except those wired and these.</summary>
    public SceneObject EmptyAllBut(params string[] fields)
    {
        NonEmptyFields = fields;
        return this;
    }

    /// <summary>The object's tag (e.g. "MainCamera").</summary>
    public SceneObject Tag(string tag)
    {
        TagName = tag;
        return this;
    }

    /// <summary>The object starts inactive, as in the saved scene.</summary>
    public SceneObject Off()
    {
        Active = false;
        return this;
    }
}

/// <summary>A reference to an object of the scene by path ("Root/Child"; "./Child" is relative to the object being wired).</summary>
public sealed class SceneRef
{
    public readonly string Path;
    public SceneRef(string path) { Path = path; }
}

/// <summary>An asset loaded through Resources.Load by path, as the scene's asset references are.</summary>
public sealed class SceneAsset
{
    public readonly string Path;
    public SceneAsset(string path) { Path = path; }
}

/// <summary>A plain serialized object (a [Serializable] class or struct) given by its field values.</summary>
public sealed class SceneRecord
{
    public readonly KeyValuePair<string, object>[] Values;
    public SceneRecord(KeyValuePair<string, object>[] values) { Values = values; }
}

/// <summary>
/// Builds scene objects from the scene table inside an <see cref="EngineLoop"/> scene builder: creates the objects,
/// adds the scripts found by name in the loaded assemblies (warning about those not in the build), then wires the
/// fields once every object exists, so that references between objects resolve. Field values: a
/// <see cref="SceneRef"/> (or a plain string for an object field) gives the object at that path, or its component
/// of the field's type (a UI part such as Text or Image is added there when missing); a <see cref="SceneAsset"/> an
/// asset through Resources.Load; a <see cref="SceneRecord"/> a serialized plain object; an object[] an array or
/// List of the field's element type; numbers, strings and enum names are converted to the field's type.
/// </summary>
public static class SceneBuilder
{
    const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    static Dictionary<string, Type> s_Types;
    static readonly HashSet<string> s_Warned = new HashSet<string>();
    /// <summary>Objects built without some of their scripts: their fields are not reported again.</summary>
    static readonly HashSet<GameObject> s_Incomplete = new HashSet<GameObject>();

    /// <summary>The type of a script or engine component by class name (game types first), or null.</summary>
    public static Type FindType(string name)
    {
        if (s_Types == null)
        {
            s_Types = new Dictionary<string, Type>();
            List<Assembly> assemblies = new List<Assembly>();
            foreach (string an in new[] { "Game", "UnityEngine", "Plugins", "Locus.NetMessage" })
            {
                try { assemblies.Add(Assembly.Load(an)); }
                catch (Exception) { }
            }
            foreach (Assembly asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null) continue;
                    if (!s_Types.ContainsKey(t.FullName)) s_Types[t.FullName] = t;
                    if (!t.IsNested && !s_Types.ContainsKey(t.Name)) s_Types[t.Name] = t;
                }
            }
        }
        Type found;
        return s_Types.TryGetValue(name, out found) ? found : null;
    }

    /// <summary>Fields that are empty in the saved scene (handed to EngineLoop.KeepNull).</summary>
    static readonly List<KeyValuePair<Component, FieldInfo>> s_PendingEmpty = new List<KeyValuePair<Component, FieldInfo>>();

    /// <summary>
    /// Builds the roots of a scene (call inside the scene's builder). Reference fields that are empty in the saved
    /// scene are handed to EngineLoop.KeepNull, so the engine puts no blank placeholder there.
    /// </summary>
    public static void Build(string scene, SceneObject[] roots)
    {
        s_Incomplete.Clear();
        s_PendingEmpty.Clear();

        Dictionary<string, GameObject> rootObjects = new Dictionary<string, GameObject>();
        List<KeyValuePair<SceneObject, GameObject>> built = new List<KeyValuePair<SceneObject, GameObject>>();
        foreach (SceneObject root in roots)
        {
            GameObject go = Create(scene, root, null, built);
            if (!rootObjects.ContainsKey(root.Name)) rootObjects[root.Name] = go;
        }
        foreach (KeyValuePair<SceneObject, GameObject> kv in built)
        {
            foreach (KeyValuePair<string, object> field in kv.Key.Fields)
                Wire(scene, kv.Value, field.Key, field.Value, rootObjects);
            CollectEmptyFields(scene, kv.Key, kv.Value);
        }
        foreach (KeyValuePair<Component, FieldInfo> kv in s_PendingEmpty) EngineLoop.KeepNull(kv.Key, kv.Value.Name);
        s_PendingEmpty.Clear();
    }

    /// <summary>The serialized reference fields of a script that the engine would fill with placeholders.</summary>
    static IEnumerable<FieldInfo> ReferenceFields(Component c)
    {
        Assembly engine = typeof(UnityEngine.Object).Assembly;
        for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(MemberFlags))
            {
                if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(UnityEngine.Object)) yield return f;
            }
        }
    }

    static void CollectEmptyFields(string scene, SceneObject node, GameObject go)
    {
        if (node.EmptyFields.Count == 0 && node.NonEmptyFields == null) return;
        HashSet<string> wired = new HashSet<string>();
        foreach (KeyValuePair<string, object> kv in node.Fields) wired.Add(kv.Key.Substring(kv.Key.IndexOf('.') + 1));
        HashSet<string> found = new HashSet<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c == null) continue;
            foreach (FieldInfo f in ReferenceFields(c))
            {
                bool empty = node.EmptyFields.Contains(f.Name)
                    || (node.NonEmptyFields != null && !wired.Contains(f.Name) && Array.IndexOf(node.NonEmptyFields, f.Name) < 0);
                if (!empty) continue;
                found.Add(f.Name);
                s_PendingEmpty.Add(new KeyValuePair<Component, FieldInfo>(c, f));
            }
        }
        foreach (string name in node.EmptyFields)
            if (!found.Contains(name) && !s_Incomplete.Contains(go))
                Warn(scene + "/" + EngineLoop.PathOf(go) + ": no script there has a reference field " + name + " to leave empty");
    }

    static GameObject Create(string scene, SceneObject node, Transform parent, List<KeyValuePair<SceneObject, GameObject>> built)
    {
        GameObject go = new GameObject(node.Name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(node.Active);
        if (node.TagName != null) go.tag = node.TagName;
        foreach (string script in node.Scripts)
        {
            Type t = FindType(script);
            if (t == null || !typeof(Component).IsAssignableFrom(t))
            {
                Warn(scene + "/" + EngineLoop.PathOf(go) + ": script type " + script + " is not in the build (yet); left out");
                s_Incomplete.Add(go);
                continue;
            }
            if (go.GetComponent(t) == null) go.AddComponent(t);
        }
        built.Add(new KeyValuePair<SceneObject, GameObject>(node, go));
        foreach (SceneObject child in node.Children) Create(scene, child, go.transform, built);
        return go;
    }

    static void Warn(string message)
    {
        if (s_Warned.Add(message)) Debug.LogWarning("player: " + message);
    }

    /// <summary>Sets one field on the object's scripts ("field" on the first script that has it, or "Script.field").</summary>
    static void Wire(string scene, GameObject go, string field, object value, Dictionary<string, GameObject> roots)
    {
        string scriptName = null;
        int dot = field.IndexOf('.');
        if (dot > 0)
        {
            scriptName = field.Substring(0, dot);
            field = field.Substring(dot + 1);
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c == null || (scriptName != null && c.GetType().Name != scriptName)) continue;
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, MemberFlags);
                PropertyInfo p = f == null ? t.GetProperty(field, MemberFlags) : null;
                if (f == null && (p == null || !p.CanWrite)) continue;
                Type ft = f != null ? f.FieldType : p.PropertyType;
                object v;
                try
                {
                    v = Convert(scene, go, value, ft, roots);
                }
                catch (Exception e)
                {
                    Warn(scene + "/" + EngineLoop.PathOf(go) + ": cannot wire " + field + ": " + e.Message);
                    return;
                }
                if (f != null) f.SetValue(c, v);
                else p.SetValue(c, v);
                return;
            }
        }
        if (!s_Incomplete.Contains(go)) Warn(scene + "/" + EngineLoop.PathOf(go) + ": no script there has a field " + field);
    }

    static object Convert(string scene, GameObject go, object value, Type type, Dictionary<string, GameObject> roots)
    {
        if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        SceneRef r = value as SceneRef;
        if (r != null) return Resolve(scene, go, r.Path, type, roots);
        SceneAsset a = value as SceneAsset;
        if (a != null)
        {
            if (type == typeof(GameObject) || type == typeof(UnityEngine.Object)) return Resources.Load(a.Path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Resources.Load(a.Path) as GameObject;
                return prefab != null ? prefab.GetComponent(type) : null;
            }
            return Resources.Load(a.Path, type);
        }
        SceneRecord rec = value as SceneRecord;
        if (rec != null)
        {
            object obj = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            foreach (KeyValuePair<string, object> kv in rec.Values)
            {
                bool set = false;
                for (Type t = type; t != null && t != typeof(object) && !set; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(kv.Key, MemberFlags);
                    if (f == null) continue;
                    f.SetValue(obj, Convert(scene, go, kv.Value, f.FieldType, roots));
                    set = true;
                }
                if (!set) throw new MissingFieldException(type.Name, kv.Key);
            }
            return obj;
        }
        if (value is string && type != typeof(string) && !type.IsPrimitive && !type.IsEnum)
        {
            // A plain string for an object field is a path in the scene.
            return Resolve(scene, go, (string)value, type, roots);
        }
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            IList items = value as IList;
            if (items == null) throw new FormatException("a list is needed for " + type.Name);
            Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            if (type.IsArray)
            {
                Array arr = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(scene, go, items[i], et, roots), i);
                return arr;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items) list.Add(Convert(scene, go, item, et, roots));
            return list;
        }
        if (type.IsEnum) return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
        if (type.IsInstanceOfType(value)) return value;
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The object at path (from a root of this scene, or "./" from the object itself) as the field's type.</summary>
    static object Resolve(string scene, GameObject go, string path, Type type, Dictionary<string, GameObject> roots)
    {
        Transform t;
        if (path == ".") t = go.transform;
        else if (path.StartsWith("./", StringComparison.Ordinal)) t = go.transform.Find(path.Substring(2));
        else
        {
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            GameObject root;
            t = roots.TryGetValue(rootName, out root) ? (slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1))) : null;
        }
        if (t == null) throw new ArgumentException("no object at " + path);
        if (type == typeof(GameObject) || type == typeof(UnityEngine.Object)) return t.gameObject;
        if (type == typeof(Transform)) return t;
        if (typeof(Component).IsAssignableFrom(type))
        {
            // A UI part (Text, Image, Button...) that a field names is on its object in the scene.
            Component c = t.gameObject.GetComponent(type);
            if (c == null && !type.IsAbstract) c = t.gameObject.AddComponent(type);
            if (c == null) throw new ArgumentException("no " + type.Name + " on " + path);
            return c;
        }
        throw new ArgumentException(type.Name + " is not an object type");
    }
}
