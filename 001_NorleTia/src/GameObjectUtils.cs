using UnityEngine;

public static class GameObjectUtils
{
    /// <summary>
    /// Keeps the object across scene loads and returns it, so calls can be chained.
    /// </summary>
    public static GameObject DontDestroyOnLoad(this GameObject go)
    {
        Object.DontDestroyOnLoad(go);
        return go;
    }

    public static void ClearChildren(GameObject parent)
    {
        ClearChildren(parent.transform);
    }

    /// <summary>
    /// Destroys every child; they go at the end of the frame, as Destroy does.
    /// </summary>
    public static void ClearChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Object.Destroy(child.gameObject);
        }
    }

    public static T AddChild<T>(GameObject parent, T prefab, bool resetTransform, bool useParentLayer) where T : Component
    {
        return AddChildSimple(parent.transform, prefab, resetTransform, useParentLayer);
    }

    /// <summary>
    /// Instantiates the prefab under the parent and returns the clone's component.
    /// </summary>
    public static T AddChildSimple<T>(this Transform parent, T prefab, bool resetTransform = true, bool useParentLayer = true) where T : Component
    {
        var child = Object.Instantiate(prefab, parent);
        if (resetTransform)
        {
            child.transform.localPosition = Vector3.zero;
            child.transform.localEulerAngles = Vector3.zero;
            child.transform.localScale = new Vector3(1, 1, 1);
        }

        if (useParentLayer)
        {
            child.gameObject.layer = parent.gameObject.layer;
        }

        return child;
    }

    public static void SetPosY(this Transform t, float y)
    {
        var p = t.localPosition;
        p.y = y;
        t.localPosition = p;
    }

    /// <summary>
    /// Rotates about Z by the angle in degrees.
    /// </summary>
    public static void SetRotation2D(this Transform t, float angle)
    {
        t.localEulerAngles = new Vector3(0, 0, angle);
    }

    public static T GetOrAddComponent<T>(this Component c) where T : Component
    {
        var found = c.GetComponent<T>();
        return found ? found : c.gameObject.AddComponent<T>();
    }
}
