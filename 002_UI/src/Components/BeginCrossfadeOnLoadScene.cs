/*
 * Starts the crossfade capture each time LoadScene reports that a scene load is beginning, and
 * unsubscribes on destroy so the static event keeps no destroyed listener.
 */
using UnityEngine;

namespace Components
{
    public class BeginCrossfadeOnLoadScene : MonoBehaviour
    {
        public void Awake()
        {
            NorleTia.Components.LoadScene.OnSceneLoadBegin += OnSceneLoadBegin;
        }

        public void OnDestroy()
        {
            NorleTia.Components.LoadScene.OnSceneLoadBegin -= OnSceneLoadBegin;
        }
        
        private static void OnSceneLoadBegin()
        {
            CrossfadeEffect.BeginEffect();
        }
    }
}
