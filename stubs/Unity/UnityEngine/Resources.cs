// Stand-in for the Unity engine (UnityEngine): Resources.Load, reading one JSON file per asset: <Resources.root>/<path>.json.
//
// An asset that is not a prefab (a ScriptableObject ...):  {"type": "GameSettings", "fields": {...}}
// A prefab:  {"name": "X", "active": true, "layer": 0, "components": [{"type": "Full.Or.Short.TypeName", "fields": {...}}],
//             "children": [ ...same shape... ]}
//   "name" defaults to the file name, "active" to true, "layer" to 0. Every object has a Transform; a component entry of
//   type "Transform" sets its values ({"localPosition": {"x": 0, "y": 1, "z": 0}}).
// "fields" names serialized fields (or their FormerlySerializedAs names), else public settable properties ("enabled").
// Values: numbers, strings, bools, arrays (for arrays and List<T>), objects for [Serializable] classes and structs
// (Vector3 as {"x": 1, "y": 2, "z": 0}), enums by name, null. A field of a UnityEngine.Object type takes a string:
//   "@" the prefab's root, "@a/b" the object at that child path, "@a/b:TypeName" a component on it (without ":TypeName",
//     a component-typed field takes the first component of its type);
//   "asset:Path" another asset, loaded like this one (a component-typed field takes that prefab root's component);
//   any other string: a blank placeholder of the field's type with that name (missing art: Sprite, Texture2D, AudioClip).
// Types are found by full name, then by short name, across loaded assemblies. A loaded prefab is an asset: in no scene,
// sent no messages; Instantiate makes live copies. Loaded assets are cached until Engine.Reset, which destroys them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine;

public static class Resources
{
    private static readonly Dictionary<string, Object> _cache = new();
    private static readonly Dictionary<string, Type> _types = new();

    public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

    // Null when the asset is missing.
    public static Object Load(string path)
    {
        string file = Path.GetFullPath(Path.Combine(root, path + ".json"));
        if (_cache.TryGetValue(file, out var cached) && cached)
            return cached;
        if (!File.Exists(file))
            return null;
        using var doc = JsonDocument.Parse(File.ReadAllText(file));
        var e = doc.RootElement;
        try
        {
            var fills = new List<(object, JsonElement)>();
            Object asset;
            if (e.TryGetProperty("type", out var type))
            {
                asset = (Object)Fields.New(FindType(type.GetString()));
                asset.name = Path.GetFileName(path);
                if (e.TryGetProperty("fields", out var fields))
                    fills.Add((asset, fields));
            }
            else
            {
                asset = Build(e, Path.GetFileName(path), null, fills);
            }
            _cache[file] = asset;
            foreach (var (target, values) in fills)
                Fill(target, values, asset as GameObject);
            return asset;
        }
        catch (Exception ex) when (!(ex is InvalidDataException))
        {
            throw new InvalidDataException(file + ": " + ex.Message, ex);
        }
    }

    public static T Load<T>(string path) where T : Object => As(Load(path), typeof(T)) as T;

    // A prefab asked for as a component type is its root's component.
    private static Object As(Object asset, Type t) => asset is GameObject go && typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : asset;

    // A reference kept to an asset of before reads as destroyed, so it is loaded again.
    internal static void Reset()
    {
        foreach (var asset in _cache.Values)
            asset._destroyed = true;
        _cache.Clear();
    }

    // Objects and components first; their fields once the whole tree exists, so "@" paths resolve.
    private static GameObject Build(JsonElement e, string name, Transform parent, List<(object, JsonElement)> fills)
    {
        var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : name, true);
        go._activeSelf = !e.TryGetProperty("active", out var active) || active.GetBoolean();
        go.layer = e.TryGetProperty("layer", out var layer) ? layer.GetInt32() : 0;
        go.transform.Attach(parent);
        foreach (var c in Items(e, "components"))
        {
            var type = FindType(c.GetProperty("type").GetString());
            var component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            if (c.TryGetProperty("fields", out var fields))
                fills.Add((component, fields));
        }
        foreach (var child in Items(e, "children"))
            Build(child, "GameObject", go.transform, fills);
        return go;
    }

    private static IEnumerable<JsonElement> Items(JsonElement e, string name)
    {
        return e.TryGetProperty(name, out var items) ? items.EnumerateArray() : Enumerable.Empty<JsonElement>();
    }

    private static void Fill(object target, JsonElement values, GameObject prefab)
    {
        var type = target.GetType();
        foreach (var p in values.EnumerateObject())
        {
            var field = Fields.Of(type).FirstOrDefault(f => f.Name == p.Name
                || f.GetCustomAttributes<FormerlySerializedAsAttribute>().Any(a => a.oldName == p.Name));
            var property = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
                field.SetValue(target, Read(p.Value, field.FieldType, prefab));
            else if (property != null && property.CanWrite)
                property.SetValue(target, Read(p.Value, property.PropertyType, prefab));
            else
                throw new InvalidDataException(type.Name + " has no serialized field '" + p.Name + "'");
        }
    }

    private static object Read(JsonElement v, Type t, GameObject prefab)
    {
        if (v.ValueKind == JsonValueKind.Null)
            return null;
        if (t == typeof(string))
            return v.GetString();
        if (t == typeof(bool))
            return v.GetBoolean();
        if (t.IsEnum)
            return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
        if (t.IsPrimitive)
            return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
        if (typeof(Object).IsAssignableFrom(t))
            return Reference(v.GetString(), t, prefab);
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            var itemType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var items = v.EnumerateArray().Select(x => Read(x, itemType, prefab)).ToArray();
            var array = Array.CreateInstance(itemType, items.Length);
            Array.Copy(items, array, items.Length);
            return t.IsArray ? array : Activator.CreateInstance(t, array);
        }
        var value = Fields.New(t);
        Fill(value, v, prefab);
        return value;
    }

    private static Object Reference(string s, Type t, GameObject prefab)
    {
        if (s.StartsWith("@"))
        {
            var parts = s.Substring(1).Split(':');
            var go = prefab ?? throw new InvalidDataException("'" + s + "': '@' paths are for prefabs");
            foreach (var step in parts[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                go = go.transform._children.Find(c => c.name == step)?.gameObject
                    ?? throw new InvalidDataException("'" + s + "': no child '" + step + "'");
            }
            return parts.Length > 1 ? go.GetComponent(FindType(parts[1])) : t == typeof(GameObject) ? go : go.GetComponent(t);
        }
        if (s.StartsWith("asset:"))
            return As(Load(s.Substring(6)), t);
        string key = "placeholder " + t.FullName + ":" + s;
        if (!_cache.TryGetValue(key, out var placeholder))
        {
            if (typeof(Component).IsAssignableFrom(t))
                placeholder = new GameObject(s, true).AddComponent(t);
            else
                placeholder = t == typeof(GameObject) ? new GameObject(s, true) : (Object)Fields.New(t);
            placeholder.name = s;
            _cache[key] = placeholder;
        }
        return placeholder;
    }

    private static Type FindType(string name)
    {
        if (_types.TryGetValue(name, out var type))
            return type;
        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
        return _types[name] = assemblies.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
            ?? assemblies.SelectMany(Types).FirstOrDefault(x => x.Name == name)
            ?? throw new InvalidDataException("unknown type '" + name + "'");
    }

    private static IEnumerable<Type> Types(Assembly a)
    {
        try
        {
            return a.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            return e.Types.Where(x => x != null);
        }
    }
}
