namespace NorleTia.Audio
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Kept in PlayerPrefs, on by default; a change is raised at once so the channels mute or unmute.
    /// </summary>
    public class UserAudioSettings
    {
        private const string MusicKey = "NorleTia.Audio.musicOn";
        private const string SoundKey = "NorleTia.Audio.soundOn";

        public event Action OnChanged;

        public bool musicOn
        {
            get { return PlayerPrefs.GetInt(MusicKey, 1) != 0; }
            set { Set(MusicKey, value); }
        }

        public bool soundOn
        {
            get { return PlayerPrefs.GetInt(SoundKey, 1) != 0; }
            set { Set(SoundKey, value); }
        }

        private void Set(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
            OnChanged.Fire();
        }
    }
}
