using System;
using System.Collections;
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
            M3AudioController.PlayEvent(hintShowSoundTag);
            hint.gameObject.SetActive(true);
            hint.StartCoroutine(hint.HideLater(onHide));
        }

        private IEnumerator HideLater(Action onHide)
        {
            // Read every frame: the time may be changed after the hint is shown.
            for (float shown = 0; shown < defaultTimeToHide; shown += Time.deltaTime)
            {
                yield return null;
            }

            Destroy(gameObject);
            onHide.Fire();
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

        /// <summary>
        /// Instantiates the prefab of that name from Resources under the parent.
        /// </summary>
        public static T CreatePrefab<T>(Prefabs prefab, Transform parent, bool resetTransform) where T : Component
        {
            return parent.AddChildSimple(Resources.Load<T>(prefab.ToString()), resetTransform);
        }
    }
}
