// Stand-in for the Unity engine (UnityEngine): GameObject, its components and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> _components = new();
    internal bool _activeSelf = true;
    // A prefab loaded by Resources: in no scene, sent no messages.
    internal bool _asset;
    // Kept by scene loads (DontDestroyOnLoad); read on roots.
    internal bool _keep;

    public GameObject(string name) : this(name, false)
    {
    }

    internal GameObject(string name, bool asset)
    {
        this.name = name;
        _asset = asset;
        transform = new Transform { _gameObject = this };
        _components.Add(transform);
        if (!asset)
            Engine._objects.Add(this);
    }

    public Transform transform { get; }

    /// <summary>
    /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error for any other.
    /// </summary>
    public int layer { get; set; }

    public bool activeSelf => _activeSelf;

    public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (_activeSelf == value)
            return;
        bool was = activeInHierarchy;
        _activeSelf = value;
        Engine.Refresh(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
            throw new ArgumentException("Cannot add a component of type " + componentType);
        // Only the given type is added: Unity also adds the components named by a RequireComponent
        // attribute on that type, and this stub does not.
        var c = (Component)Activator.CreateInstance(componentType, true);
        Engine.Attach(this, c);
        return c;
    }

    public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

    internal Component GetComponent(Type type) => _components.Find(type.IsInstanceOfType);

    public T GetComponentInChildren<T>()
    {
        var found = new List<T>(1);
        Collect(found, true);
        return found.Count > 0 ? found[0] : default;
    }

    public T[] GetComponentsInChildren<T>()
    {
        var found = new List<T>();
        Collect(found, false);
        return found.ToArray();
    }

    // Depth first from this object; inactive objects are left out, as by Unity's default.
    private void Collect<T>(List<T> found, bool first)
    {
        if (!activeInHierarchy)
            return;
        foreach (var c in _components)
        {
            if (c is T t)
            {
                found.Add(t);
                if (first)
                    return;
            }
        }
        foreach (var child in transform._children)
        {
            child.gameObject.Collect(found, first);
            if (first && found.Count > 0)
                return;
        }
    }
}

public class Component : Object
{
    internal GameObject _gameObject;

    public GameObject gameObject => _gameObject;

    public Transform transform => _gameObject?.transform;

    public T GetComponent<T>() => _gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();

    public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
}

public class Behaviour : Component
{
    [SerializeField]
    private bool _enabled = true;

    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value)
                return;
            _enabled = value;
            if (this is MonoBehaviour b && b._awoken && !_destroyed && _gameObject.activeInHierarchy)
            {
                if (value)
                    Engine.Activate(b);
                else
                    Engine.Deactivate(b, false);
            }
        }
    }

    internal bool running => !_destroyed && _enabled && _gameObject != null && _gameObject.activeInHierarchy;
}

// Position, scale and Euler angles are stored; the world position applies the parents' positions and scales, no rotation.
public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> _children = new();

    internal Transform()
    {
    }

    [field: SerializeField]
    public Vector3 localPosition { get; set; }

    [field: SerializeField]
    public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

    [field: SerializeField]
    public Vector3 localEulerAngles { get; set; }

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + Mul(_parent.lossyScale, localPosition);
        set => localPosition = _parent == null ? value : Div(new Vector3(value.x - _parent.position.x, value.y - _parent.position.y, value.z - _parent.position.z), _parent.lossyScale);
    }

    internal Vector3 lossyScale => _parent == null ? localScale : Mul(_parent.lossyScale, localScale);

    // Re-parents keeping the world position and scale, as Unity's parent setter does.
    public Transform parent
    {
        get => _parent;
        set
        {
            if (ReferenceEquals(value, _parent))
                return;
            for (var p = value; p != null; p = p._parent)
            {
                if (ReferenceEquals(p, this))
                    throw new InvalidOperationException("A transform cannot be parented to itself or its children.");
            }
            bool was = gameObject.activeInHierarchy;
            var pos = position;
            var scale = lossyScale;
            _parent?._children.Remove(this);
            Attach(value);
            position = pos;
            localScale = value == null ? scale : Div(scale, value.lossyScale);
            Engine.Refresh(gameObject, was);
        }
    }

    public int childCount => _children.Count;

    /// <summary>
    /// A root gives 0 here, and SetSiblingIndex leaves a root where it is; in Unity, roots have
    /// their own order in the scene, which both methods read and change.
    /// </summary>
    public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

    public void SetSiblingIndex(int index)
    {
        if (_parent == null)
            return;
        _parent._children.Remove(this);
        _parent._children.Insert(Math.Min(index, _parent._children.Count), this);
    }

    // Links without keeping the world position or sending messages.
    internal void Attach(Transform parent)
    {
        _parent = parent;
        parent?._children.Add(this);
    }

    public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

    private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    private static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
}
