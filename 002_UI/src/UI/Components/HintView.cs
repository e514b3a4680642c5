using System;
using Audio;
using UnityEngine;

namespace UI.Components
{
    /// <summary>
    /// A hint that hides itself after defaultTimeToHide seconds.
    /// </summary>
    public class HintView : MonoBehaviour
    {
        public float defaultTimeToHide;

        protected static void ShowHint(HintView hint, Action onHide, EAudioEventTag hintShowSoundTag = EAudioEventTag.None)
        {
            throw new NotImplementedException("lobby");
        }
    }

    public class InstantiateById : MonoBehaviour
    {
    }

    public static class PrefabsCreator
    {
        public enum Prefabs
        {
            FlyingText,
        }

        public static T CreatePrefab<T>(Prefabs prefab, Transform parent, bool worldPositionStays) where T : Component
        {
            throw new NotImplementedException("lobby");
        }
    }
}
