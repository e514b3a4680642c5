/*
 * Turns Unity's application quit and pause callbacks into C# events that other code can subscribe
 * to; ApplicationResumed fires only when the pause flag is false.
 */
using System;
using JetBrains.Annotations;

namespace Networking
{
    public class NetworkApplicationDelegates : SingletonBehaviour<NetworkApplicationDelegates>
    {
        public event Action ApplicationQuitting;
        public event Action ApplicationResumed;

        [UsedImplicitly]
        private void OnApplicationQuit()
        {
            if (ApplicationQuitting != null)
                ApplicationQuitting();
        }

        [UsedImplicitly]
        private void OnApplicationPause(bool pause)
        {
            if (!pause && ApplicationResumed != null)
                ApplicationResumed();
        }
    }
}
