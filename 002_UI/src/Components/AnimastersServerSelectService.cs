using System;
using System.Collections;

namespace Components
{
    /// <summary>
    /// Picks the game server before the model is made; while not initialized, the settings address stands.
    /// </summary>
    public static class AnimastersServerSelectService
    {
        public static bool isInitialized { get; private set; }

        public static Uri serverUrl { get; private set; }

        public static IEnumerator Initialize()
        {
            throw new NotImplementedException("start-up");
        }
    }
}
