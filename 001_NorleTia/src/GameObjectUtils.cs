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
}
