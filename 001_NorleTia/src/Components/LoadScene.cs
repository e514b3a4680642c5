namespace NorleTia.Components
{
    using System;

    public static class LoadScene
    {
        /// <summary>
        /// Raised when a scene load starts, before the old scene goes.
        /// </summary>
        public static event Action OnSceneLoadBegin;
    }
}
