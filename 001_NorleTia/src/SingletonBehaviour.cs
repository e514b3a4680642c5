using UnityEngine;

/// <summary>
/// One T on an object of its own that survives scene loads, made on first use and again after it is destroyed.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (!_instance)
            {
                _instance = new GameObject(typeof(T).Name).DontDestroyOnLoad().AddComponent<T>();
            }

            return _instance;
        }
    }
}
