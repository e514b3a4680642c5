/*
 * Builds one child GameObject with a Channel for each member of the enum T, under a root kept
 * across scene loads, and hands the channels out by member.
 */
namespace NorleTia.Audio
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A child object per channel under one object kept across scene loads; music channels follow musicOn, the
    /// others soundOn.
    /// </summary>
    public class ChannelsCollection<T> where T : struct
    {
        private readonly Dictionary<T, IChannel> _channels = new Dictionary<T, IChannel>();

        internal ChannelsCollection(AudioSystemImplementation<T> implementation)
        {
            var root = new GameObject("AudioSystem").DontDestroyOnLoad();
            var settings = implementation.userAudioSettings;
            // T must be an enum, because Enum.GetValues throws otherwise.
            foreach (T tag in Enum.GetValues(typeof(T)))
            {
                var go = new GameObject(tag.ToString());
                go.transform.parent = root.transform;
                var isMusic = implementation.IsMusicChannel(tag);
                var channel = go.AddComponent<Channel>();
                // The lambda reads the settings on every call, so each channel follows later
                // changes to musicOn or soundOn.
                channel.Init(settings, () => isMusic ? settings.musicOn : settings.soundOn);
                _channels[tag] = channel;
            }
        }

        public IChannel GetChannel(T channel)
        {
            // Throws for a value that is not one of the enum's members.
            return _channels[channel];
        }
    }
}
