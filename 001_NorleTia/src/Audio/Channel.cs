/*
 * Plays clips through an AudioSource that Init adds, so Init must run before Play or masterVolume.
 * The mute state follows isOn each time the settings raise OnChanged. Looped clips take over the
 * source's clip and loop, while other clips wait in a coroutine and then play as one-shots.
 */
namespace NorleTia.Audio
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Plays through its object's AudioSource: a looped clip replaces the channel's loop, others mix in. A clip that
    /// falls in starts at least FallInGap after the one before it on the channel.
    /// </summary>
    internal sealed class Channel : MonoBehaviour, IChannel
    {
        private const float FallInGap = 0.1f;
        private AudioSource _source;
        private Func<bool> _isOn;
        private float _nextFallIn;

        public float masterVolume
        {
            get { return _source.volume; }
            set { _source.volume = value; }
        }

        public void Init(UserAudioSettings settings, Func<bool> isOn)
        {
            _source = gameObject.AddComponent<AudioSource>();
            _isOn = isOn;
            settings.OnChanged += UpdateMute;
            // Applies the current settings now, since OnChanged is raised only on a later change.
            UpdateMute();
        }

        public void Play(AudioClip clip, NewSoundBehaviour behaviour, bool loop, float delay)
        {
            if (behaviour == NewSoundBehaviour.FallInAndMixWithDelay)
            {
                // Pushes the start back to at least the reserved slot, e.g. at 5.00 a clip
                // reserves 5.10, and a clip asked at 5.02 with no delay gets 0.08 and reserves
                // 5.20.
                delay = Math.Max(delay, _nextFallIn - Time.unscaledTime);
                _nextFallIn = Time.unscaledTime + delay + FallInGap;
            }

            if (loop)
            {
                _source.clip = clip;
                _source.loop = true;
                _source.PlayDelayed(delay);
            }
            else
            {
                StartCoroutine(PlayOneShot(clip, delay));
            }
        }

        private IEnumerator PlayOneShot(AudioClip clip, float delay)
        {
            if (delay > 0)
            {
                // Real-time wait, so the delay is not scaled by Time.timeScale.
                yield return new WaitForSecondsRealtime(delay);
            }

            _source.PlayOneShot(clip);
        }

        private void UpdateMute()
        {
            _source.mute = !_isOn();
        }
    }
}
