namespace NorleTia.Audio
{
    using UnityEngine;

    /// <summary>
    /// What a channel does when a clip starts while another plays.
    /// </summary>
    public enum NewSoundBehaviour
    {
        Mix,
        FallInAndMixWithDelay,
    }

    public interface IChannel
    {
        float masterVolume { get; set; }

        void Play(AudioClip clip, NewSoundBehaviour behaviour, bool loop, float delay);
    }
}
