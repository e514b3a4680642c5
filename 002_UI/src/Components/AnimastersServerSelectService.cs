using System;
using System.Collections;

namespace Components
{
    /// <summary>
    /// Picks the game server before the model is made: the address after the command line's -server option. While not
    /// initialized, the settings address stands.
    /// </summary>
    public static class AnimastersServerSelectService
    {
        public static bool isInitialized { get; private set; }

        public static Uri serverUrl { get; private set; }

        public static IEnumerator Initialize()
        {
            var args = Environment.GetCommandLineArgs();
            var index = Array.IndexOf(args, "-server");
            isInitialized = index >= 0 && index + 1 < args.Length;
            serverUrl = isInitialized ? new Uri(args[index + 1]) : null;
            yield break;
        }
    }
}
