// Stand-in for the Unity engine (UnityEngine): Object (destroyed objects read as null), FindObjectsOfType, Instantiate and the serialized-field rules it copies by.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
    private string _name;
    internal bool _destroyed;

    // A component's name is its GameObject's.
    public string name
    {
        get => this is Component c && c._gameObject != null ? c._gameObject.name : _name;
        set
        {
            if (this is Component c && c._gameObject != null)
                c._gameObject.name = value;
            else
                _name = value;
        }
    }

    public static implicit operator bool(Object o) => o is not null && !o._destroyed;

    public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public override bool Equals(object other) => ReferenceEquals(this, other);

    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

    // Deferred to the end of the frame.
    public static void Destroy(Object obj) => Engine.Destroy(obj);

    // The active behaviours of that type.
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine._behaviours.Where(b => b && b.gameObject.activeInHierarchy).OfType<T>().ToArray();

    // Marks the root of the object's hierarchy, which scene loads then keep.
    public static void DontDestroyOnLoad(Object target)
    {
        var t = (target as GameObject)?.transform ?? (target as Component)?.transform;
        while (t?._parent != null)
            t = t._parent;
        if (t != null)
            t.gameObject._keep = true;
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return Clone(original, null, t =>
        {
            t.position = position;
            t.localEulerAngles = rotation.Euler();
        });
    }

    // Keeps the original's local position under the new parent, as Unity does.
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);

    private static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
    {
        if (!original)
            throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var src = (original as GameObject) ?? (original as Component)?._gameObject;
        if (src == null)
        {
            // Unlike Unity, which builds a new instance and copies only its serialized fields,
            // MemberwiseClone here also carries every non-serialized field of the original over
            // into the copy.
            var copy = (Object)original.MemberwiseClone();
            Fields.Copy(original, copy, map);
            copy.name = original.name + "(Clone)";
            return (T)copy;
        }
        var root = CloneTree(src, map);
        foreach (var pair in map.Where(p => p.Key is Component))
            Fields.Copy(pair.Key, pair.Value, map);
        root.name = src.name + "(Clone)";
        root.transform.Attach(parent);
        place?.Invoke(root.transform);
        if (parent == null || !parent.gameObject._asset)
        {
            foreach (var o in map.Values)
            {
                if (o is GameObject go)
                {
                    go._asset = false;
                    Engine._objects.Add(go);
                }
                else if (o is MonoBehaviour b)
                    Engine._behaviours.Add(b);
            }
            if (root.activeInHierarchy)
                Engine.Walk(root, true, false);
        }
        return (T)map[original];
    }

    // Objects and components without messages; their fields are copied once every clone exists.
    private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.name, true) { layer = src.layer, _activeSelf = src._activeSelf };
        map[src] = go;
        map[src.transform] = go.transform;
        foreach (var c in src._components.Where(c => !(c is Transform)))
        {
            var copy = (Component)Fields.New(c.GetType());
            copy._gameObject = go;
            go._components.Add(copy);
            map[c] = copy;
        }
        foreach (var child in src.transform._children)
            CloneTree(child.gameObject, map).transform.Attach(go.transform);
        return go;
    }
}

// Unity's serialization rules: public or [SerializeField] fields, not static, readonly or [NonSerialized], of a serializable type.
internal static class Fields
{
    private static readonly Dictionary<Type, List<FieldInfo>> _cache = new();

    public static List<FieldInfo> Of(Type type)
    {
        if (_cache.TryGetValue(type, out var list))
            return list;
        list = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
        {
            list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    && Serializable(f.FieldType)));
        }
        return _cache[type] = list;
    }

    private static bool Serializable(Type t)
    {
        // This stub accepts nested containers such as List<int[]> or arrays of lists, but Unity
        // does not serialize such multilevel types, so Unity's Instantiate would not copy them.
        if (t.IsArray)
            return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return Serializable(t.GetGenericArguments()[0]);
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"));
    }

    public static object New(Type t)
    {
        return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
    }

    public static void Copy(object src, object dst, Dictionary<Object, Object> map)
    {
        foreach (var f in Of(src.GetType()))
            f.SetValue(dst, Remap(f.GetValue(src), map));
    }

    // References into the cloned hierarchy go to their clones, others are kept; lists and [Serializable] values are copied.
    private static object Remap(object v, Dictionary<Object, Object> map)
    {
        var t = v?.GetType();
        // A null string or a null [Serializable] class value stays null in the copy in this stub,
        // but Unity's Instantiate gives an empty string or a new default instance.
        if (v is null || v is string || t.IsPrimitive || t.IsEnum)
            return v;
        if (v is Object o)
            return map.TryGetValue(o, out var clone) ? clone : o;
        if (v is Array a)
        {
            var copy = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++)
                copy.SetValue(Remap(a.GetValue(i), map), i);
            return copy;
        }
        if (v is IList list)
        {
            var copy = (IList)Activator.CreateInstance(t);
            foreach (var item in list)
                copy.Add(Remap(item, map));
            return copy;
        }
        // GetValue hands a fresh box for a struct, so it can be filled in place.
        var value = t.IsValueType ? v : New(t);
        Copy(v, value, map);
        return value;
    }
}
