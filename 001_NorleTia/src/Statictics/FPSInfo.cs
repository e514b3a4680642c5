/*
 * The first read of median creates the sampler, so median returns 0 until that sampler has run
 * Update once. Samples use the unscaled frame time, so time-scale changes do not alter them, and
 * each read sorts a copy of the window.
 */
namespace NorleTia.Statictics
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The median frame rate over the last frames, sampled by a hidden object that survives scene loads.
    /// </summary>
    public static class FPSInfo
    {
        private const int SamplesCount = 60;
        private static FPSSampler _sampler;

        public static float median
        {
            get
            {
                // Unity's overloaded equality treats a destroyed sampler as null, so a lost
                // sampler is created again.
                if (_sampler == null)
                {
                    _sampler = new GameObject("[FPSInfo]").DontDestroyOnLoad().AddComponent<FPSSampler>();
                }

                return _sampler.Median();
            }
        }

        private class FPSSampler : MonoBehaviour
        {
            private readonly Queue<float> _samples = new Queue<float>();

            private void Update()
            {
                // A zero delta would make an infinite sample.
                if (Time.unscaledDeltaTime <= 0)
                {
                    return;
                }

                _samples.Enqueue(1 / Time.unscaledDeltaTime);
                if (_samples.Count > SamplesCount)
                {
                    _samples.Dequeue();
                }
            }

            public float Median()
            {
                if (_samples.Count == 0)
                {
                    return 0;
                }

                var sorted = new List<float>(_samples);
                sorted.Sort();
                int middle = sorted.Count / 2;
                // E.g. rates 30, 58, 60, 61 give a middle of 2 and a result of (58 + 60) / 2 = 59;
                // with three rates the result is sorted[1].
                return sorted.Count % 2 == 1 ? sorted[middle] : (sorted[middle - 1] + sorted[middle]) / 2;
            }
        }
    }
}
