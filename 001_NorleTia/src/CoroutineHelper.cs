namespace NorleTia
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Runs coroutines on a hidden behaviour that survives scene loads.
    /// </summary>
    public class CoroutineHelper : SingletonBehaviour<CoroutineHelper>
    {
        public static Coroutine Start(IEnumerator routine)
        {
            return instance.StartCoroutine(routine);
        }

        public static void Stop(Coroutine routine)
        {
            instance.StopCoroutine(routine);
        }
    }
}
