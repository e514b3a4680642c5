namespace NorleTia.Components
{
    using System;
    using System.Collections;
    using UnityEngine.SceneManagement;

    public static class LoadScene
    {
        /// <summary>
        /// Raised when a scene load starts, before the old scene goes.
        /// </summary>
        public static event Action OnSceneLoadBegin;

        /// <summary>
        /// Loads the scene in place of the current one; onLoaded runs once it is up, in the next frame.
        /// </summary>
        public static void Load(string sceneName, Action onLoaded)
        {
            OnSceneLoadBegin.Fire();
            SceneManager.LoadScene(sceneName);
            CoroutineHelper.Start(WhenLoaded(onLoaded));
        }

        private static IEnumerator WhenLoaded(Action onLoaded)
        {
            yield return null;
            onLoaded.Fire();
        }
    }
}
