namespace NorleTia
{
    using UnityEngine;

    /// <summary>
    /// One T, instantiated on first use from the prefab in Resources named after T and kept across scene loads.
    /// </summary>
    public abstract class ResourceSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = Instantiate(Resources.Load<T>(typeof(T).Name), (Transform)null);
                    DontDestroyOnLoad(_instance);
                }

                return _instance;
            }
        }
    }
}
