namespace NorleTia.Audio
{
    using System;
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

    public class UserAudioSettings
    {
        public bool musicOn { get; set; }

        public bool soundOn { get; set; }
    }

    /// <summary>
    /// The game's side of the audio system: which channels are music, and the user's settings that mute them.
    /// </summary>
    public abstract class AudioSystemImplementation<T> where T : struct
    {
        public abstract bool IsMusicChannel(T tag);

        public UserAudioSettings userAudioSettings
        {
            get { throw new NotImplementedException("ui"); }
        }
    }

    public class ChannelsCollection<T> where T : struct
    {
        public IChannel GetChannel(T channel)
        {
            throw new NotImplementedException("ui");
        }
    }

    /// <summary>
    /// One channel per value of T, on an object that survives scene loads.
    /// </summary>
    public static class AudioSystem<T> where T : struct
    {
        public static ChannelsCollection<T> channelsCollection
        {
            get { throw new NotImplementedException("ui"); }
        }

        public static void Init(AudioSystemImplementation<T> implementation)
        {
            throw new NotImplementedException("ui");
        }
    }
}
