/*
 * Waits Wait seconds after Start and then fades out the current crossfade over FadeOut seconds;
 * with no active effect, nothing is faded.
 */
using System.Collections;
using UnityEngine;

namespace Components
{
    public class EndCrossfade : MonoBehaviour
    {
        public float Wait = 0.5f;
        public float FadeOut = 0.3f;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(Wait);
            CrossfadeEffect.EndEffect(FadeOut);
        }
    }
}
